using UnityEngine;
using DDBattle;
using EVVELIA;

namespace DD
{
	/// <summary>
	/// The arena battle screen (ARENA_BATTLE_SCREEN). It replays the battle that Arena/battle handed out, its
	/// seed and both sides, on two auto wheels and goes on to the result when BattleAutoScript is done.
	/// _EffectSpeed, the player's arena speed setting, divides all the arena's waits and tweens: 1 is normal.
	/// </summary>
	public class ArenaScreen : ScreenBase
	{
		public static float _EffectSpeed = 1f;

		public BattleAutoScript _battleAutoScript;
		public PlayerAutoRoll _playerRoll;
		public PlayerAutoRoll _rivalRoll;

		private XorShiftRnd _rnd;

		public override void CreateScreen()
		{
			_EffectSpeed = LocalStore.ArenaSpeed;
			DataArena.root._speedup = ( LocalStore.ArenaSpeed > 1 );

			// Both sides draw on the one random source, which the battle then goes on with, so the same seed and
			// decks always play out the same.
			btl_data_t data = DATAPOOL.root.btl_request_data.btl_data;
			_rnd = new XorShiftRnd( XorShiftRnd.ConvertIntArrayToLongArray( data.rnd_seed.seeds ) );
			quest_map_t map = new quest_map_t();
			map.players = data.btl_chars;
			map.player_form = data.player_form;
			map.enemies = data.btl_chars;
			map.enemy_form = new btl_formation_t[] { data.enemy_form };
			SetDeck( _playerRoll, BattleDeckParam.MakePlayerSide( map, _rnd, true ) );
			SetDeck( _rivalRoll, BattleDeckParam.MakeEnemySide( map, 0, _rnd, true ) );

			base.CreateScreen();
		}

		private static void SetDeck( PlayerAutoRoll roll, BattleDeckParam deck )
		{
			roll.SetDeck( deck );
			roll.playerInfo.maxHP = deck.GetMaxHP( 0 );
			roll.playerInfo.currentHP = deck.GetHP( 0 );
		}

		public override void OnFinishScreen()
		{
			base.OnFinishScreen();
			_battleAutoScript.SetUp( _playerRoll, _rivalRoll, _rnd, OnBattleDone );
		}

		private void OnBattleDone( bool requestEnemyRemove, bool usePortal, bool isWon )
		{
			RootController.root.screenController.SetScreen( SCREEN_ID.ARENA_RESULT_SCREEN );
		}
	}
}
