// Stand-in for the NGUI widget kit: UIAnchor, keeps an object at a side of the screen (nothing is laid out on a screen here).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
