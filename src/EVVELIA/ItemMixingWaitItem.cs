/*
 * Drives one crafting wait slot: sprites for empty, locked, running and finished states, the slot
 * number, the item count and a countdown. SetTime starts a countdown that reschedules itself once
 * a second through Invoke, computing each tick from the real time elapsed since SetTime. When the
 * count reaches zero, _eventFinishTimer is raised with this slot so the owner can rebuild the
 * queue display.
 */
using UnityEngine;

namespace EVVELIA
{
	public class ItemMixingWaitItem : MonoBehaviour
	{
		public UITexture 	_texture;
		[SerializeField] public UISprite _spriteSlot;
		[SerializeField] private UISprite _spriteEmpty;
		[SerializeField] private UISprite _spriteLock;
		[SerializeField] private UISprite _spriteTime;
		[SerializeField] private dd_Number _numberTime;
		[SerializeField] private dd_Number _numberCount;
		[SerializeField] private UISprite _spriteFinish;

		private const string PREFIX_SLOT_SPRITE = "mypage_slot_";

		/// <summary>
		/// Raised once when the countdown reaches zero or below.
		/// </summary>
		public event System.Action<ItemMixingWaitItem> _eventFinishTimer;

		private int	 _currentTime;
		private float _initTime;

		public void SetLockVisible(bool value)
		{
			_spriteEmpty.gameObject.SetActive(!value);
			_spriteLock.gameObject.SetActive(value);
		}

		public void SetTimeVisible(bool value)
		{
			_spriteTime.gameObject.SetActive(value);
			_numberTime.gameObject.SetActive(value);
		}

		public void SetFinishVisible(bool value)
		{
			_spriteFinish.gameObject.SetActive(value);
		}

		/// <summary>
		/// Builds the slot sprite name with two digits; slot 1 becomes mypage_slot_01.
		/// </summary>
		public void SetSlotIndex(int value)
		{
			_spriteSlot.spriteName = PREFIX_SLOT_SPRITE + value.ToString("00");
		}

		public void SetButtonName(string name)
		{
			// Renames the icon's GameObject, which is the name a screen's tap handler receives.
			_texture.gameObject.name = name;
		}

		public void SetTime(int time)
		{
			_initTime = Time.realtimeSinceStartup;
			_currentTime = time;
			UpdateTime();
		}

		private void UpdateTime()
		{
			// The elapsed time is taken from the starting point each tick, so delays in Invoke do
			// not build up; after 2.4 s this truncates to 2.
			int disable = (int)(Time.realtimeSinceStartup - _initTime);
			UpdateViewTime(_currentTime - disable);
		}

		private void UpdateViewTime(int time)
		{
			// Example: 3725 s gives 1, 2, 5 and is shown as 1:02:05; 125 s has no hours and shows
			// 02:05.
			int hours = time / 3600;
			int minutes = (time / 60) % 60;
			int seconds = (time % 60);
			if (hours > 0)
			{
				_numberTime.UpdateNumber(hours.ToString() + ":" + minutes.ToString("00") + ":" + seconds.ToString("00"),
                                         dd_Number.NumberColor.BASECOLOR, false);
			}
			else
			{
				_numberTime.UpdateNumber(minutes.ToString("00") + ":" + seconds.ToString("00"),
                                         dd_Number.NumberColor.BASECOLOR, false);
			}
			_numberTime.UpdateDepth(10);

			// Schedules the next tick while time is left; at zero or below it stops rescheduling
			// and raises the finish event.
			if (time > 0)
			{
				Invoke("UpdateTime", 1.0f);
			}
			else
			{
				if (_eventFinishTimer != null)
				{
					_eventFinishTimer(this);
				}
			}
		}

		public void SetCount(int count)
		{
			_numberCount.UpdateNumber("x" + count, dd_Number.NumberColor.BASECOLOR, false);
			_numberCount.UpdateDepth(10);
			

		}

	}
}
