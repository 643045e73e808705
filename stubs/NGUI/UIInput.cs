// Stand-in for the NGUI widget kit: UIInput, a text field (nothing is typed here; the value is set by code or the host).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// The input whose onChange is running.
	public static UIInput current;

	// The label that shows the text.
	public UILabel label;

	public Color activeTextColor = Color.white;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (mValue == v) return;
			mValue = v;
			if (label != null) label.text = v;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}
