using System.Linq;
using UnityEngine;
using Xunit;

public class WidgetTests
{
	static dd_Number MakeNumber(dd_Number.Pivot pivot)
	{
		GameObject glyph = new GameObject("glyph");
		glyph.AddComponent<UISprite>();
		GameObject go = new GameObject("Number");
		dd_Number number = go.AddComponent<dd_Number>();
		number.numBase = glyph;
		number.pivot = pivot;
		return number;
	}

	[Fact]
	public void NumberLaysOutGroupedDigitsFromTheRight()
	{
		EngineLoop.Reset();
		dd_Number number = MakeNumber(dd_Number.Pivot.Right);

		number.UpdateNumber("12345", dd_Number.NumberColor.RED);

		UISprite[] glyphs = number.numbers.Select(n => n.GetComponent<UISprite>()).ToArray();
		Assert.Equal(new[] { "fonts_18_1", "fonts_18_2", "fonts_18_,", "fonts_18_3", "fonts_18_4", "fonts_18_5" },
			glyphs.Select(s => s.spriteName));
		// A glyph steps 11 left of the one on its right, 8 when it is the comma.
		Assert.Equal(new[] { -52f, -41f, -30f, -22f, -11f, 0f }, glyphs.Select(s => s.transform.localPosition.x));
		Assert.All(glyphs, s => Assert.Equal(new Vector2(20, 20), s.localSize));
		Assert.All(glyphs, s => Assert.Equal((Color)new Color32(209, 51, 69, 255), s.color));
		Assert.Equal(66f, number.getWidth());

		// Depth rises toward the left so that the left glyph draws over its neighbour.
		number.UpdateDepth(10);
		Assert.Equal(new[] { 15, 14, 13, 12, 11, 10 }, glyphs.Select(s => s.depth));
	}

	[Fact]
	public void NumberCentersOnHalfItsWidthAndKeepsTheLastColor()
	{
		EngineLoop.Reset();
		dd_Number number = MakeNumber(dd_Number.Pivot.Center);
		number.UpdateNumber("7", dd_Number.NumberColor.GREEN);

		number.UpdateNumber("x10");

		UISprite[] glyphs = number.numbers.Select(n => n.GetComponent<UISprite>()).ToArray();
		Assert.Equal(new[] { "fonts_18_x", "fonts_18_1", "fonts_18_0" }, glyphs.Select(s => s.spriteName));
		Assert.Equal(new[] { -6f, 5f, 16f }, glyphs.Select(s => s.transform.localPosition.x));
		Assert.All(glyphs, s => Assert.Equal((Color)new Color32(124, 255, 121, 255), s.color));
		// The glyphs of the first call are gone with the next frame.
		EngineLoop.RunFrames(1);
		Assert.Equal(3, number.transform.childCount);
	}
}
