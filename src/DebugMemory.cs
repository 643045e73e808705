/*
 * Sets the assigned label's text to an empty string on every frame.
 */
using UnityEngine;
using EVVELIA;

public class DebugMemory : MonoBehaviour {
	public UILabel _label;

	void Update () {
		_label.text = string.Empty;
	}
}
