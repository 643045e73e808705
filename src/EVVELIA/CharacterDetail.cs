namespace EVVELIA
{
	/// <summary>
	/// Values of DataCharacter._detailType. NONE is the plain view of an own character
	/// (CharacterDetailScreen._TYPE_NORMAL).
	/// </summary>
	public class CharacterDetail
	{
		public const int NONE = 0;
	}
}
