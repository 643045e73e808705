namespace EVVELIA
{
	/// <summary>
	/// One placeholder of a dialog text: every "$KEY$" in the text is replaced by the value.
	/// </summary>
	public class ReplaceTable
	{
		public string key;
		public string value;

		public ReplaceTable( string key, string value )
		{
			this.key = key;
			this.value = value;
		}

		public static string Apply( string text, ReplaceTable[] table )
		{
			foreach( ReplaceTable rt in table )
			{
				text = text.Replace( rt.key, rt.value );
			}
			return text;
		}
	}
}
