namespace EVVELIA
{
	public class TextDataTopScreen
	{
		/// <summary>
		/// Index order matches the DialogModelChange labels: code title, code input, code note,
		/// password title, password input, password note.
		/// </summary>
		public static string[] MODELCHANGE_TEXT = { "Transfer code",
													"Enter your transfer code",
													"The code was shown on your old device.",
													"Password",
													"Enter your password",
													"The password you set on your old device." };

		public static string NETWORK_ERROR_TITLE = "Network error";
		public static string NETWORK_ERROR_MESSAGE = "Could not connect to the server.\nRetry?";

		public static string[] WARNING_TEXT_SELECT_CHARACTER = { "You cannot change your partner later.",
																 "Choose carefully." };

		/// <summary>
		/// The prologue pleas, one more each time the player refuses to help.
		/// </summary>
		public static string[] _HELP_WORLD_MESSAGES = { "Please...\nsomeone, help this world...",
														"Please...\nyou are the only one who can help...",
														"Please...\nwe have no one else..." };
	}
}
