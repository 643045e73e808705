/*
 * Every frame, moves a value up by _addNum until it reaches _maxNum, then down until it reaches
 * _minNum, and writes it to the sprite's alpha. When _scaleFlag is set, it also writes it to the
 * object's uniform scale. Enabling the object restarts the cycle at zero.
 */
using UnityEngine;

namespace EVVELIA
{
	public class ObjectBlink : MonoBehaviour
	{
		public UISprite _spirte;

		public float _addNum = 0.04f;			///< 変化量
		public float _maxNum = 1f;				///< 最大値
		public float _minNum;					///< 最小値
		private float _changeNum;				///< 変化後の数値
		private bool _upFlag = true;            ///< フラグ
		
		public bool _scaleFlag;

		void Update()
		{
			if(_spirte == null)
			{
				return;
			}
			
			if(_upFlag == true)
			{
				_changeNum += _addNum;
				// The value is clamped to the bound before reversing, so it never overshoots. With
				// the defaults (step 0.04, range 0 to 1), one rise takes about 25 frames.
				if(_changeNum >= _maxNum)
				{
					_changeNum = _maxNum;
					_upFlag = false;
				}
				
			}else{
				_changeNum -= _addNum;
				if(_changeNum <= _minNum)
				{
					_changeNum = _minNum;
					_upFlag = true;
				}
			}
			
			_spirte.alpha = _changeNum;
			
			if(_scaleFlag)
			{
				this.gameObject.transform.localScale = new Vector3(_changeNum, _changeNum, _changeNum);
			}
		}				
	
		void OnEnable()
		{
			_changeNum = 0f;
			_spirte.alpha = _changeNum;
			
			if(_scaleFlag)
			{
				this.gameObject.transform.localScale = new Vector3(_changeNum, _changeNum, _changeNum);
			}
		}
	
	}
	
}
