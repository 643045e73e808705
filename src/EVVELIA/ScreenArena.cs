using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// The arena lobby (ARENA_SCREEN): the arena on now and the player's standing in it. Battle joins the arena
	/// (or rejoins it when the player was in the last one), loads the battle list and goes to the rival select.
	/// The other arena screens use its sprite name helpers.
	/// </summary>
	public class ScreenArena : ScreenBase
	{
		public UILabel _labelName;
		public UILabel _labelTerm;
		public dd_Number _numPoint;
		public dd_Number _numRank;
		public dd_Number _numTicket;

		public override void CreateScreen()
		{
			RootController.root.mainStatus.SetMainMenuSelected(3);
			RootController.root.networkController.GetArenaInfo(OnGetArenaInfo);
		}

		private void OnGetArenaInfo(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnGetArenaInfo error = " + result);
				return;
			}
			// Null outside the arena's term; the screens that read it are only reached during it.
			DataArena.root._SelectedArena = dd_DataPool.root.GetArenaInfo();

			arena_t arena = DATAPOOL.root.arena.list != null && DATAPOOL.root.arena.list.Length > 0 ? DATAPOOL.root.arena.list[0] : null;
			_labelName.text = arena != null ? arena.name : string.Empty;
			_labelTerm.text = arena != null ? dd_TextFunction.GetTerm(arena.start_time, arena.end_time) : string.Empty;

			pc data = DATAPOOL.root.pc;
			_numPoint.UpdateNumber(data.arena_point.ToString(), dd_Number.NumberColor.WHITE);
			_numRank.UpdateNumber(data.arena_rank.ToString(), dd_Number.NumberColor.WHITE);
			_numTicket.UpdateNumber(data.arena_ticket_num.ToString() + "/" + data.arena_ticket_max.ToString(), dd_Number.NumberColor.WHITE);

			base.CreateScreen();
		}

		public void ButtonClicked(string btnname)
		{
			switch (btnname) {
			case "Button_Back":
				RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
				break;
			case "Button_Rule":
				RootController.root.dialogController.SetDialog(DIALOG_ID.ARENA_RULE_DIALOG, null);
				break;
			case "Button_ArenaForm":
				dd_DataCommon.root._partyKind = 1;
				RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_FORMATAION_SCREEN);
				break;
			case "Button_Ranking":
			case "Button_Reward":
				if (DataArena.root._SelectedArena == null) {
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.ARENA_NOT_START);
					return;
				}
				RootController.root.screenController.SetScreen(btnname == "Button_Ranking" ? SCREEN_ID.ARENA_RANKING_SCREEN : SCREEN_ID.ARENA_REWARD_SCREEN);
				break;
			case "Button_Battle":
				if (DataArena.root._SelectedArena == null) {
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.ARENA_NOT_START);
					return;
				}
				if (DATAPOOL.root.pc.arena_ticket_num <= 0) {
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.TICKET_SHORTAGE);
					return;
				}
				if (DataArena.root._SelectedArena.is_joined != 0) {
					RootController.root.networkController.GetBattleList(OnGetBattleList);
				} else if (DATAPOOL.root.pc.last_arena_id != 0) {
					RootController.root.networkController.ReJoinArena(OnJoinArena);
				} else {
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnJoinConfirm, CDIALOG_ID.ARENA_JOIN_CONFIRM);
				}
				break;
			}
		}

		private void OnJoinConfirm(GameObject go, string param)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			if (param == "Button_Yes") {
				RootController.root.networkController.JoinArena(DataArena.root._SelectedArena.ID, OnJoinArena);
			}
		}

		private void OnJoinArena(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnJoinArena error = " + result);
				return;
			}
			DataArena.root._SelectedArena = dd_DataPool.root.GetArenaInfo();
			RootController.root.networkController.GetBattleList(OnGetBattleList);
		}

		private void OnGetBattleList(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnGetBattleList error = " + result);
				return;
			}
			RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_SELECT_RIVAL_SCREEN);
		}

		/// <summary>
		/// The ordinal suffix sprite shown after a rank number: prefix + "st", "nd", "rd" or "th",
		/// e.g. 1 gives "st", 12 gives "th" and 22 gives "nd".
		/// </summary>
		public static string GetRankingTextSpriteName( int rank, string prefix )
		{
			string suffix = "th";
			if( rank % 100 < 11 || rank % 100 > 13 )
			{
				switch( rank % 10 )
				{
				case 1:
					suffix = "st";
					break;
				case 2:
					suffix = "nd";
					break;
				case 3:
					suffix = "rd";
					break;
				}
			}
			return prefix + suffix;
		}

		/// <summary>
		/// The emblem sprite of an arena reward grade, e.g. grade 0 gives "arena_grade_01".
		/// </summary>
		public static string GetGradeSpriteName( int grade )
		{
			return "arena_grade_" + ( grade + 1 ).ToString( "D2" );
		}
	}
}
