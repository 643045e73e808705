/*
 * Fixed shop texts: five age-check lines that DialogShopCheckAge copies onto its labels by index,
 * and one charge list title.
 */
namespace EVVELIA
{
	using UnityEngine;

	public class TextDataShopScreen 
	{
		public static string[] CHECK_AGE_TEXT_LIST = { "[英語]年齢別制限",
													   "[英語]クリスタルの購入に関しては、\n年齢によって、購入額の上限が\n決まっております。\n正しい年齢を選択して下さい。",
													   "[英語]【1ヶ月    5000円】",
													   "[英語]【1ヶ月   20000円】",
													   "[英語]【1ヶ月  制限なし】" };
		
		
		public static string[] CHARGE_SELECT_TEXT_LIST = { "[英語]クリスタル一覧" };
		
	}
}
