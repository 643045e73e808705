namespace EVVELIA
{
	/// <summary>
	/// The scenario script the scenario player reads next.
	/// </summary>
	public class DataScenario
	{
		public string scenario_data;

		public static readonly DataScenario root = new DataScenario();
	}
}
