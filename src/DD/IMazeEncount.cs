namespace DD {
	/// <summary>
	/// What the maze asks of the dungeon screen: battles, the goal, and the dialogs of the objects in front
	/// (implemented by DungeonScreen).
	/// </summary>
	public interface IMazeEncount {
		void StartBossBattle( System.Action<string> listener );
		void PlayBeforeBossScenario( System.Action<string> listener );
		void ResetPlayerCamera();
		btl_formation_t PrepareForBattle( int id );
		void BattleStart( BattleDoneCallback cb );
		void DidGoalIn( bool isGoalIn, string[] gotItemIds, bool usePortal );
		PlayerRoll GetPlayerData();
		void ShakePlayerCamera( float shakePower, int shakeCountMax = 10 );
		void OpenTresureBoxDialog( IDungeonDataControle idc, int dungeonTresureId, TresureBoxCallback cb, System.Action<string> openBox );
		void OpenMagicalSpringDialog( IDungeonDataControle idc, UseMagicalSpringCallback cb );
		void OpenAltarDialog( IDungeonDataControle idc, UseAltarFuncCallback cb );
		void ZoomOutDungeonObject( System.Action<string> listener );
		void OpenItemDialog( IDungeonDataControle idc, UseItemCallback cb, EVVELIA.DungeonKnapsack.TYPE type );
		void OpenSkillDialog( IDungeonDataControle idc, SkillRequestCallback cb );
		void DestroyScenarioPlayerSmall();
		void ReleaseEnemyImages();
	}
}
