/*
 * Draws a number string as a row of NGUI sprites cloned from numBase, one per character.
 * UpdateNumber picks the colour and calls CreateNumber. CreateNumber destroys the previous
 * sprites, inserts thousands separators, lays the characters out from the last one leftward, and
 * then shifts them by pivot. type selects the name prefix and size tables, so each of the five
 * table entries must match a Type value. UpdateDepth reads numbers without a null check, so it
 * must follow CreateNumber.
 */
using UnityEngine;

// Lv表示用
public class dd_Number : MonoBehaviour {
	
	///////////////////////////////////////////////////////////////////////////////
	// タイプ
	public enum Type {
		s18 = 0,
		s24,
		s30,
		s48,
		small,
	};
	
	public enum Pivot {
		Left = 0,
		Center,
		Right,
	};
	
	// 表示色
	public enum NumberColor {
		WHITE = 0,
		BLUE ,
		RED ,
		YELLOW ,
		GREEN,
		GRAY,
		BROWN,
		ORANGE,
		BLACK,
		PUZZLE_SCORE,
		
		PINK,            // 10
		EXP_GREEN = 11,  // 経験値右上緑
		TRESURE_ORANGE,  // 宝箱右上オレンジ
		PARAM_YELLOW,    // パラメータ黄色
		CHARGE_RED,      // チャージ赤
		CHARGE_YELLOW,   // チャージ黄色

		HP_GRAY,         // HP灰色
		ORANGE2,         // 17
		PARAM_HP,        // パラメータHP
		PARAM_SPD,       // パラメータSPD
		
		PARAM_ATK,		 // 20 パラメータATK
		PARAM_DEF,	 	 // パラメータDEF
		MAXLEVEL,        // 最大Lv
		RED255,			 // リーグ通信エラー
		RED_ENEMY_TURN,  // 敵ターン
		FLOOR,           // フロア

		/// <summary>
		/// Passed to UpdateNumber, it keeps the current colour. It has no entry in nColor, so the
		/// stored color field must stay between 0 and 25.
		/// </summary>
		BASECOLOR = 99,  // ベースから色変更
	};
	
	// 寄せ方
	public Pivot pivot;

	// タイプ
	public Type type;

	// 表示色
	public NumberColor color;

	// 数字のベースオブジェクト
	public GameObject numBase;

	// 生成した数字
	public GameObject[] numbers;
	
	// 基礎色
	NumberColor baseColor;
	
	// 描画色
	Color32 drawColor;
	
	// 基礎サイズ
	int baseWidth;

	// サイズ
	int[] nSizeX = {20, 20, 30, 40, 12};
	/// <summary>
	/// Every table is indexed by (int)type in the order s18, s24, s30, s48, small.
	/// </summary>
	int[] nSizeY = {20, 26, 30, 50, 12};

	// カンマのサイズ
	int[] cSizeX = {12, 10, 17, 20, 6};

	// 次の位置の差分
	int[] nNextX = {9, 7, 14, 13, 3};
	
	// ラベル
	string[] nLabel = {"fonts_18_", "fonts_24_", "fonts_30_", "fonts_48_", "fonts_small_"};

	// 色
	Color32[] nColor = {
		new Color32(255, 255, 255, 255), // 0     white
		new Color32(148, 202, 255, 255), // 1     blue
		new Color32(209, 51, 69, 255),   // 2     red
		new Color32(255, 238, 96, 255),  // 3     yellow
		new Color32(124, 255, 121, 255), // 4     green
		new Color32(128, 128, 128, 255), // 5     gray
		new Color32(80, 41, 0, 255),     // 6     brown
		new Color32(255, 195, 52, 255),  // 7     orange
		new Color32(0, 0, 0, 255),       // 8     black
		new Color32(239, 222, 187, 255), // 9     puzzle score
		new Color32(255, 132, 132, 255), // 10    PINK
		new Color32(110, 255, 176, 255), // 11    EXP_GREEN
		new Color32(255, 180, 63, 255), // 12    TRESURE_ORANGE
		new Color32(241, 221, 146, 255), // 13    PARAM_YELLOW
		new Color32(255, 132, 132, 255), // 14    CHARGE_RED
		new Color32(255, 192, 0, 255), // 15    CHARGE_YELLOW
		new Color32(181, 181, 181, 255), // 16    HP_GRAY
		new Color32(255, 156, 3, 255), // 17    ORANGE2
		new Color32(132, 255, 144, 255), // 18    PARAM_HP
		new Color32(155, 214, 255, 255), // 19    PARAM_SPD
		new Color32(255, 107, 107, 255), // 20    PARAM_ATK
		new Color32(255, 242, 102, 255), // 21    PARAM_DEF
		new Color32(255, 132, 132, 255),     // 22    MAXLEVEL
		new Color32(255, 0, 0, 255),         // 23    RED255
		new Color32(254, 127, 127, 255),     // 24    RED_ENEMY_TURN
		new Color32(180, 255, 111, 255),     // 25    FLOOR
	};	
	
	///////////////////////////////////////////////////////////////////////////////
	// 数字更新
	public void UpdateNumber(string num, NumberColor changecolor = NumberColor.BASECOLOR, bool firstChar = false)
	{
		// Any colour other than BASECOLOR is saved in color, so later BASECOLOR calls reuse it.
		if(changecolor != dd_Number.NumberColor.BASECOLOR){
			color = changecolor;
		}
		CreateNumber(num, nColor[(int)color], firstChar);
	}

	///////////////////////////////////////////////////////////////////////////////
	// 数字を作り直す
	public void CreateNumber(string num, Color32 numColor, bool firstChar = false)
	{
		ReleaseNumber();

		// Separators are added before layout, so commas become sprites too.
		num = SetNumberToComma(num, firstChar);
		
		// 数字のサイズ
		int numsize = num.Length;
		
		// for用のカウンター
		int cntStart = 0;
		int cntEnd = num.Length-1;
		
		// 生成に使う変数
		float nextpos = 0.0f;
		int width_sum = 0;
		char c, cm;
		int sx, sy;
		string sl;
		
		// numbers配列初期化
		numbers = new GameObject[numsize];
		
		// 右から左に伸ばす
		for(int i = cntEnd; i >= cntStart; i--)
		{
			// 次の文字のための保存変数
			c = num[i];
			// cm is the character to the left of c, or a space for the first character; it decides
			// how far the next sprite moves.
			cm = (char)' ';
			if(i != cntStart){
				cm = (char)num[i-1];
			}
			
			// サイズの決定
			sx = nSizeX[(int)type];
			sy = nSizeY[(int)type];
			
			// Symbols map to named sprites. Anything else, digits and commas included, uses the
			// prefix plus the character itself, e.g. "fonts_24_7".
			switch(c)
			{
			case ':':
				sl = nLabel[(int)type]+"colon";
				break;
				
			case '/':
				sl = nLabel[(int)type]+"slash";
				break;

			case '.':
				sl = nLabel[(int)type]+"period";
				break;

			case 'y':
				sl = nLabel[(int)type]+"yen";
				break;
				
			case 'x':
			case 'X':
				sl = nLabel[(int)type]+"x";
				break;
				
			case '[':
				sl = nLabel[(int)type]+"(";
				break;

			case ']':
				sl = nLabel[(int)type]+")";
				break;

			default :                    // デフォルトは文字
				sl = nLabel[(int)type]+c;
				break;
			}
			
			// 加算するシンボルの作成
			numbers[i] = AddNumber(sl, sx, sy);
			// The last character sits at x = 0 and earlier ones go to negative x, so before the
			// pivot shift the string is right-aligned at the origin.
			numbers[i].transform.localPosition = new Vector3(nextpos, 0.0f, 0.0f);
			numbers[i].GetComponent<UISprite>().color = (Color)numColor;
			
			// 次の文字の位置を決める
			switch(cm)
			{
			// カンマは別で計算
			case ',':
			case ':':
			case '.':
				// Before a comma, colon or period the step is sx - cSizeX; otherwise it is sx -
				// nNextX. For type s18 that is 8 px before a comma and 11 px otherwise.
				nextpos -= (float)(sx - cSizeX[(int)type]); 
				break;

			default :
				nextpos -= (float)(sx - nNextX[(int)type]); 
				break;
			}

			// 合計のサイズを加算する
			width_sum += sx - nNextX[(int)type];
		}
		
		// 全ての数字が加算され終わった値をセットする
		baseWidth = width_sum;

		// baseWidth counts every character at the normal step, so "1,000" in s18 is 5 × 11 = 55.
		// Right keeps the right-aligned layout, Left shifts everything right by the full width,
		// and Center by half of it, using integer division.
		switch(pivot)
		{
		case Pivot.Right:
			return;
			
		case Pivot.Left:
			break;
			
		case Pivot.Center:
			width_sum /= 2;
			break;
		}
		
		// 左寄せ右寄せのために位置をずらす
		for(int i = cntStart; i <= cntEnd; i++)
		{
			Vector3 basepos = numbers[i].transform.localPosition;
			numbers[i].transform.localPosition = new Vector3(basepos.x + width_sum, basepos.y , basepos.z);
		}
	}

	string SetNumberToComma(string num, bool firstChar)
	{
		// :か0バイトならそのまま返す
		if(num.IndexOf(":") >= 0 || num.Length == 0){
			// Strings that contain a colon, and empty strings, are returned unchanged.
			return num;
		}

		// 数値に変換できなければそのまま返す
		int changevalue = 0;
		char c = num[0];
		// When the first character is not a digit, or firstChar is set, that character is kept as
		// a prefix and only the rest is formatted. For example, "x12000" becomes "x12,000" and
		// "-5000" becomes "-5,000"; a rest that is not an int returns the input.
		if(c < '0' || '9' < c || firstChar){	// カンマ数値 || 一文字目を含める
			string body = num.Substring(1, num.Length - 1);
			if(body.Length == 0 || !int.TryParse(body, out changevalue)){
				return num;
			}
			string commastring = ChangeIntNumToCommaString(changevalue);
			return c + commastring;
		}

		// Plain numbers that fit in an int get separators, so "1234567" becomes "1,234,567".
		// Anything that fails int.TryParse is returned unchanged.
		if(num.Length == 0 || !int.TryParse(num, out changevalue)){
			return num;
		}

		string retcommastring = ChangeIntNumToCommaString(changevalue);

		return retcommastring;
	}

	string ChangeIntNumToCommaString(int num)
	{
		// #,0 uses the current culture's group separator and always shows at least one digit, so 0
		// stays "0".
		return string.Format("{0:#,0}", num);
	}

	///////////////////////////////////////////////////////////////////////////////
	// 数字単体を生成
	GameObject AddNumber(string label, int sizex, int sizey)
	{
		// 単体の生成
		GameObject obj = (GameObject)Instantiate(numBase) as GameObject;
		
		// 位置とかをきめる
		Transform childTransform = obj.transform;
		// Each clone is parented to this object with unit scale and the same layer.
		childTransform.parent = gameObject.transform;
		childTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		obj.layer = gameObject.layer;
		
		// 数字保存
		UISprite sp = obj.GetComponent<UISprite>();
		sp.spriteName = label;
		// The size comes from the type tables, not from the sprite asset.
		sp.SetDimensions(sizex, sizey);
		return obj;
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// 幅を取得
	public float getWidth()
	{
		// Holds the value from the last CreateNumber call, or 0 before any call.
		return baseWidth;
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// デプス更新
	public void UpdateDepth(int depth)
	{
		int sz = numbers.Length;
		for(int i = 0; i < sz; i++)
		{
			// 位置は左から並んでいることをしらすために、反対から入れる
			if(numbers[i] == null){
				continue;
			}
			// The leftmost character gets the highest depth, so three digits at depth 15 get 17,
			// 16 and 15 from left to right.
			numbers[i].GetComponent<UISprite>().depth = depth + ((sz - 1) - i);
		}
	}

	void ReleaseNumber()
	{
		if(numbers == null){
			return;
		}
		int sz = numbers.Length;
		for(int i = 0; i < sz; i++)
		{
			// Empty slots are skipped; the array is dropped after every sprite is destroyed.
			if(numbers[i] == null){
				continue;
			}
			Destroy(numbers[i]);
			numbers[i] = null;
		}
		numbers = null;
	}
}
