using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// The arrow that tells the player to flick up to fire a charged skill: its frames are shown
	/// one after another, and the arrow rises and fades again and again until it is released.
	/// </summary>
	public class EffectSkillGuide : MonoBehaviour
	{
		private const float FRAME_TIME = 0.1f;

		public GameObject _goArrow;
		public List<GameObject> _frameList;

		private int _frame;
		private float _time;
		private Vector3 _basePos;
		private bool _released;

		public void StartEffect(Vector3 localPos)
		{
			gameObject.transform.localPosition = localPos;
			_basePos = _goArrow.transform.localPosition;
			_frame = 0;
			_time = 0f;
			_released = false;
			ShowFrame();
			Flick();
		}

		private void Flick()
		{
			_goArrow.transform.localPosition = _basePos;
			TweenAlpha.Begin(_goArrow, 0f, 1f);
			TweenPosition tp = TweenPosition.Begin(_goArrow, 0.6f, _basePos + new Vector3(0f, 60f, 0f));
			tp.method = UITweener.Method.EaseOut;
			TweenAlpha.Begin(_goArrow, 0.6f, 0f);
			VGEventDelegate.Set(tp.onFinished, delegate() {
				if (!_released)
				{
					Flick();
				}
			}, true);
		}

		void Update()
		{
			if (_frameList == null || _frameList.Count == 0)
			{
				return;
			}
			_time += Time.deltaTime;
			if (_time >= FRAME_TIME)
			{
				_time -= FRAME_TIME;
				_frame = (_frame + 1) % _frameList.Count;
				ShowFrame();
			}
		}

		private void ShowFrame()
		{
			if (_frameList == null)
			{
				return;
			}
			for (int i = 0; i < _frameList.Count; i++)
			{
				_frameList[i].SetActive(i == _frame);
			}
		}

		public void ReleaseFrameList()
		{
			_released = true;
			if (_frameList != null)
			{
				_frameList.Clear();
			}
			_frameList = null;
		}
	}
}
