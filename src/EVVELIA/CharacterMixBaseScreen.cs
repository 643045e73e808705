namespace EVVELIA
{
	/// <summary>
	/// Picks the character to strengthen by fusion; the confirm screen then takes its materials.
	/// </summary>
	public class CharacterMixBaseScreen : CharacterListScreen
	{
		protected override void SelectChara( int index )
		{
			// A new base starts with no materials (the slots may still hold a party's deck).
			dd_DataCommon.root._selectChara = _charactersparamlist[index];
			dd_DataCommon.root._charaSelect = new int[CharacterMixConfirm._MAX_MATERIAL];
			RootController.root.screenController.SetScreen( SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN );
		}
	}
}
