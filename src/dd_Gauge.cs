/*
 * Moves a UISlider linearly from its current value to the target given to SetGauge, over a time
 * that grows with the size of the change. When it ends, it sends "GaugeChangeEnd" and removes this
 * component.
 */
using UnityEngine;

//経験値表示用ゲージ//
public class dd_Gauge : MonoBehaviour {
	
	const			float							CHANGE_BASE_FRAME = 1f;		// static
	const			float							CHANGE_MIN_FRAME  = 0.2f;		// static
	
	private			UISlider						mSlider;
	private			float							mLastValue;
	private			float							mNewValue;
	private			int								mCount;
	private			float							mStartTime;
	private			float							mChangeFrame;
	
	System.Action<string> _listener;
	bool					_stop;
	
	public void SetGauge(float value, System.Action<string> listener)
	{
		_listener = listener;
		
		mNewValue    = value;
		mSlider      = this.GetComponent<UISlider>();
		mLastValue   = mSlider.sliderValue;
		mStartTime   = Time.time;
		// A change of 0.5 takes 0.5 s; a change of 0.1 is raised to the 0.2 s minimum.
		mChangeFrame = Mathf.Abs(mNewValue - mLastValue) * CHANGE_BASE_FRAME;
		if(mChangeFrame < CHANGE_MIN_FRAME)
			mChangeFrame = CHANGE_MIN_FRAME;
		
		// UnityEngine.Mathf.Abs は 絶対値を返す
		
		if(mNewValue == mLastValue)
			DestroyThis();
	}
	public void Stop()
	{
		_stop = true;
	}

	void Update()
	{
		if(mSlider == null)
		{
			return;
		}
		// Stop jumps straight to the target on the next frame.
		if ( _stop )
		{
			mSlider.sliderValue = mNewValue;
			DestroyThis();
		}
		else
		{
			float nowTime = Time.time;
			if(nowTime < (mStartTime + mChangeFrame))
			{
				// Elapsed fraction from 0 to 1; e.g. 0.1 s into 0.4 s gives 0.25 of the way.
				float per = (nowTime - mStartTime) / mChangeFrame;
				float value = mLastValue + ((mNewValue - mLastValue) * per);
				mSlider.sliderValue = value;
			}
			else
			{
				mSlider.sliderValue = mNewValue;
				DestroyThis();
			}
		}
	}
	
	private void DestroyThis()
	{
		if ( _listener != null )
			_listener( "GaugeChangeEnd" );
		
		// DestroyインスタンスはMonobehaviourを継承しているのでサクジョ
		UnityEngine.Object.Destroy (this);
	}
}
