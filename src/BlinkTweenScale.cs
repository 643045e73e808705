using UnityEngine;

/// <summary>
/// Pops an object to a scale and back to where it was, over the given time.
/// </summary>
public class BlinkTweenScale : MonoBehaviour
{
	private Vector3 _baseScale;

	public static BlinkTweenScale Begin( GameObject go, float duration, Vector3 scale )
	{
		BlinkTweenScale blink = go.GetComponent<BlinkTweenScale>();
		if( blink == null )
		{
			blink = go.AddComponent<BlinkTweenScale>();
			blink._baseScale = go.transform.localScale;
		}

		// Half the time out, half back; a blink started mid-way still returns to the first scale.
		TweenScale ts = TweenScale.Begin( go, duration * 0.5f, scale );
		ts.from = blink._baseScale;
		VGEventDelegate.Set( ts.onFinished, delegate() {
			TweenScale.Begin( go, duration * 0.5f, blink._baseScale );
		}, true );
		return blink;
	}
}
