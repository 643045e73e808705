/*
 * Shows a row of ten action pips and a marker over the next pip to be spent. Initialize must run
 * first: it builds the pips as children and fills _countList, which every other method indexes.
 * UseAction spends pips one at a time from the highest index down. UpdateCanUseStateAll refills
 * all ten, sets their bonus types and flashes them. Both move the marker through
 * SetCanUsePosition, which places it with the same x formula as the pips.
 */
using System;
using DDBattle;
using UnityEngine;

namespace DD
{
	public class BattleActionCount : MonoBehaviour
	{
		/// <summary>
		/// アクションしていい最大数
		/// </summary>
		public const int _ACTION_MAX = 10;

		/// <summary>
		/// OneのPrefab
		/// </summary>
		public GameObject _prefabCountOne;

		/// <summary>
		/// カウント位置指定する奴
		/// </summary>
		public GameObject _goUseCount;

		/// <summary>
		/// 表示する奴
		/// </summary>
		private BattleActionCountOne[] _countList;

		/// <summary>
		/// 現在のカウント
		/// </summary>
		private int _count;

		public int count
		{
			get { return _count; }
		}

		public void Initialize()
		{
			_goUseCount.SetActive(false);
			_countList = new BattleActionCountOne[BattleActionCount._ACTION_MAX];
			for (int i = 0; i < BattleActionCount._ACTION_MAX; ++i)
			{
				GameObject obj = NGUITools.AddChild(gameObject, _prefabCountOne);
				// Pips run right to left, 50 units apart: index 0 sits at x 250 and index 9 at x
				// -200.
				obj.transform.localPosition = new Vector3(250f - 50f * i, -180f, 0f);
				_countList[i] = obj.GetComponent<BattleActionCountOne>();
			}
			_count = BattleActionCount._ACTION_MAX;
		}

		public bool UseAction()
		{
			// The highest remaining index is spent first. From a full row, _count 10 turns off
			// index 9, drops to 9 and puts the marker on index 8. Spending index 0 leaves _count
			// 0, so the marker gets -1 and is hidden.
			if (_count > 0)
			{
				_countList[_count - 1].Off();
				--_count;

				SetCanUsePosition(_count - 1);

				return true;
			}
			else
			{
				SetCanUsePosition(-1);
				return false;
			}
		}

		public void UpdateCanUseStateAll()
		{
			// ボーナス値
			BattleActor.BONUS_TYPE[] addBonus = DrawAtatckBonus();
			
			for (int i = 0; i < BattleActionCount._ACTION_MAX; ++i)
			{
				_countList[i].SetBonus(addBonus[i]);
				_countList[i].FlashOn();
			}
			_count = BattleActionCount._ACTION_MAX;

			// The marker returns to index 9, the first pip UseAction will spend.
			SetCanUsePosition(_count - 1);
		}

		private void SetCanUsePosition(int pos)
		{
			// -1以上のときのみ
			if (-1 < pos)
			{
				_goUseCount.SetActive(true);
				_goUseCount.transform.localPosition = new Vector3(250f - 50f * pos, -180f, 0f);
			}
			else
			{
				_goUseCount.SetActive(false);
			}
		}

		public void SetAllOff()
		{
			for (int i = 0; i < BattleActionCount._ACTION_MAX; ++i)
			{
				_countList[i].Off();
			}
			SetCanUsePosition(-1);
		}

		public BattleActionCountOne GetNowBattleActionCountOne()
		{
			if( _count > -1)
			{
				// After UseAction lowers _count to n, index n is the pip it just turned off.
				return _countList[ _count ];
			}

			return null;
		}

		public BattleActionCountOne GetBattleActionCountOne(int num)
		{
			// num counts pips in spending order, so 0 gives index 9, the first pip UseAction turns
			// off.
			return _countList[BattleActionCount._ACTION_MAX - 1 - num];
		}

		/// <summary>
		/// ボーナスを引く
		/// </summary>
		public BattleActor.BONUS_TYPE[] DrawAtatckBonus()
		{
			BattleActor.BONUS_TYPE[] addBonus =
				new BattleActor.BONUS_TYPE[BattleActionCount._ACTION_MAX];
			for (int i = 0; i < addBonus.Length; ++i)
			{
				// Every slot is NORMAL, so refilled pips show no bonus icon.
				addBonus[i] = BattleActor.BONUS_TYPE.NORMAL;
			}

			return addBonus;
		}

		/// <summary>
		/// ボーナス加算するかどうかを引く
		/// </summary>
		private bool CheckBonusAdd()
		{
			// Unity's integer Range excludes its maximum, so r is 0 to 98, and 90 of those 99
			// values return true.
			int r = UnityEngine.Random.Range(0, 99);

			if (r < 90)
			{
				return true;
			}

			return false;
		}

		private BattleActor.BONUS_TYPE ChooseBonusType()
		{
			int r = UnityEngine.Random.Range(0, 99);

			// 50 of the 99 possible values give ATK_UP; the other 49 give HP_RECOVER.
			if (r < 50)
			{
				return BattleActor.BONUS_TYPE.ATK_UP;
			}

			return BattleActor.BONUS_TYPE.HP_RECOVER;
		}

		/// <summary>
		/// 追加位置を引く
		/// </summary>
		private int ChooseBonusPos()
		{
			// Range excludes the maximum, so the result is 0 to 8.
			return UnityEngine.Random.Range(0, BattleActionCount._ACTION_MAX - 1);
		}
	}
}
