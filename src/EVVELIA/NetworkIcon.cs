/*
 * Unity component holding a background object, a change amount defaulting to 30, and a private
 * float.
 */
using UnityEngine;

namespace EVVELIA
{
	public class NetworkIcon : MonoBehaviour
	{
		public GameObject _bg;
		public float _changeNum = 30.0f;
		float _rect;
	}
}
