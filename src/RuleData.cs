/// <summary>
/// Holds one rule's menu title, body text and button sprite name.
/// </summary>
public class RuleData {

	public string _menu;
	public string _text;
	public string _graId;

	public RuleData(string menu, string text, string graId)
	{
		_menu = menu;
		_text = text;
		_graId = graId;
	}
}
