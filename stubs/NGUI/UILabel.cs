// Stand-in for the NGUI widget kit: UILabel, a widget showing text in a font size.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText != v)
			{
				mText = v;
				mChanged = true;
			}
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			if (mFontSize != value)
			{
				mFontSize = value;
				mChanged = true;
			}
		}
	}

	// No font is loaded here, so the text is measured plainly: a full-width character is fontSize wide,
	// an ASCII one half of that, every line fontSize high. Colour codes like [ff0000] and [-] take no room.
	public Vector2 printedSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText)) return Vector2.zero;
			string[] lines = mText.Split('\n');
			float widest = 0f;
			for (int i = 0; i < lines.Length; ++i)
			{
				float w = 0f;
				string line = lines[i];
				for (int c = 0; c < line.Length; ++c)
				{
					if (line[c] == '[')
					{
						int close = line.IndexOf(']', c);
						if (close > c && IsCode(line.Substring(c + 1, close - c - 1)))
						{
							c = close;
							continue;
						}
					}
					w += line[c] < 0x80 ? mFontSize * 0.5f : mFontSize;
				}
				if (w > widest) widest = w;
			}
			return new Vector2(widest, lines.Length * mFontSize);
		}
	}

	static bool IsCode(string s)
	{
		if (s == "-" || s == "b" || s == "/b" || s == "i" || s == "/i" || s == "u" || s == "/u" || s == "s" || s == "/s") return true;
		if (s.Length != 6 && s.Length != 8) return false;
		for (int i = 0; i < s.Length; ++i)
		{
			if (System.Uri.IsHexDigit(s[i]) == false) return false;
		}
		return true;
	}
}
