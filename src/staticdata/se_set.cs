namespace staticdata
{
	/// <summary>
	/// SE ids (indexes of SoundController.SE_NAME_).
	/// </summary>
	public enum se_set
	{
		POP				= 17,
		RESULT_LEVELUP	= 20,
	}
}
