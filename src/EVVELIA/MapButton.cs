/*
 * Drives one map button's display: a level number, an mm:ss countdown that reschedules itself each
 * second until it reaches zero, and an optional mixing effect. It also switches between greyed and
 * normal tinting of the button and every child widget.
 */
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
	/// <summary>
	/// マップボタンを管理するクラス
	/// </summary>
	public class MapButton : MonoBehaviour {

		[SerializeField]
		private dd_Number _numberLevel;
		[SerializeField]
		private dd_Number _numberTime;
		[SerializeField]
		private UISprite _spriteTime;
		[SerializeField]
		private UIButton _button;
		private int _currentTime;       //　開始時点での時間
		private float _initTime;        //　開始時点の時間
		public GameObject _gomixing;

		/// <summary>
		/// レベル情報をセットする
		/// </summary>
		/// <param name="level">レベル</param>
		public void SetLevel(int level)
		{
			// Level 0 is shown as a dash instead of a number.
			if(level == 0)
			{
				_numberLevel.UpdateNumber("-", dd_Number.NumberColor.BASECOLOR, false);
			}
			else
			{
				_numberLevel.UpdateNumber(level.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			}
			_numberLevel.UpdateDepth( 10 );
		}

		/// <summary>
		/// 秒数設定
		/// </summary>
		/// <param name="time">残り秒数</param>
		public void SetTime(int time)
		{
			// The countdown is measured against realtimeSinceStartup, which keeps running
			// regardless of Time.timeScale.
			_initTime = Time.realtimeSinceStartup;
			_currentTime = time;
			UpdateTime();
		}
		
		private void UpdateTime()
		{
			// Elapsed whole seconds are subtracted from the start value: with 90 set and 30.7
			// seconds passed, 60 is shown.
			int currtime = (int)(Time.realtimeSinceStartup - _initTime);
            UpdateViewTime(_currentTime - currtime);
		}

		private void UpdateViewTime(int time)
		{
			// For example, 125 seconds gives 2 and 5, shown as 02:05.
			int min = time / 60;
			int sec = time % 60;

			_numberTime.UpdateNumber(min.ToString("00") + ":" + sec.ToString("00"), dd_Number.NumberColor.BASECOLOR, false);
			_numberTime.UpdateDepth( 10 );

        	if(time <= 0)
            {
                SetTimeVisible(false);
            }
            else
            {
                // Invoke finds UpdateTime by name, so this string must stay in step with the
                // method's name.
                Invoke("UpdateTime", 1f);
            }
		}
		
		/// <summary>
		/// 時間を見えなくする。
		/// </summary>
		/// <param name="visible">If set to <c>true</c> is visible.</param>
		public void SetTimeVisible(bool visible)
		{
			_spriteTime.gameObject.SetActive(visible);
		}
		
		/// <summary>
		/// ボタンのGameObject名を変更
		/// </summary>
		/// <param name="name">The button name.</param>
		public void SetButtonName(string name)
		{
			_button.gameObject.name = name;
		}

		/// <summary>
		/// ミキシング火炎のＯＮ/ＯＦＦ
		/// </summary>
		/// <param name="ismixing">If set to <c>true</c> is mixing.</param>
		public void SetMixing(bool ismixing)
		{
			if(_gomixing == null)
				return;
			_gomixing.SetActive(ismixing);
		}
		
		/// <summary>
		/// ボタンを押せなくして、グレー表示にする
		/// </summary>
		/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
		public void SetButtonEnabeld(bool isEnabled)
		{
			// Hover and pressed use fixed tints given as 0-255 channel values scaled to 0-1; both
			// branches change colours only.
			if(isEnabled)
			{
				_button.defaultColor = Color.white;
				_button.hover = new Color(225.0f / 255.0f, 200.0f / 255.0f, 150.0f / 255.0f, 1);
				_button.pressed = new Color(183.0f / 255.0f, 163.0f / 255.0f, 123.0f / 255.0f, 1);
			}
			else
			{
				_button.defaultColor = Color.grey;
				_button.hover = Color.grey;
				_button.pressed = Color.grey;
			}

			// Passing true includes inactive children, so hidden widgets are tinted too and show
			// the right colour once activated.
			var widgetList = gameObject.GetComponentsInChildren<UIWidget>(true);
			if(widgetList != null)
			{
				for(int i = 0, count = widgetList.Length ; i < count ; i++)
				{
					var widget = widgetList[i];
					widget.color = isEnabled ? Color.white : Color.grey;
				}
			}
		}
	}
}
