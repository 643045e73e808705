// Stand-in for the NGUI widget kit: UIButtonScale, a button part that scales its target on press (nothing is drawn here).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
