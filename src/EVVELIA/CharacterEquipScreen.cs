namespace EVVELIA
{
	/// <summary>
	/// The dormitory's equipment overview: the player's characters, each marked when it holds a weapon; a tap
	/// shows the detail, where the weapon slots are changed.
	/// </summary>
	public class CharacterEquipScreen : CharacterListScreen
	{
		protected override void SetDataOne( int index )
		{
			base.SetDataOne( index );
			_charaList[index].UpdateActiveEquip();
		}

		/// <summary>
		/// Back from the detail: the equipment may have changed there.
		/// </summary>
		public override void OnPopScreen()
		{
			foreach( dd_Character chara in _charaList )
			{
				chara.UpdateActiveEquip();
			}
		}
	}
}
