using System.Linq;
using System.Reflection;
using EVVELIA;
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

	[Fact]
	public void TapOnAScreenButtonReachesTheScreenUnlessItsCameraIsMasked()
	{
		EngineLoop.Reset();
		typeof(RootController).GetField("root_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		LocalStore.useSE = false;
		new GameObject("DialogController").AddComponent<DialogController>()._dialogBg = new GameObject("bg");
		new GameObject("SoundController").AddComponent<SoundController>();
		new GameObject("ScreenController").AddComponent<ScreenController>();
		ButtonController buttons = new GameObject("ButtonController").AddComponent<ButtonController>();
		new GameObject("Analytics").AddComponent<CGoogleAnalytics>();

		dd_DataCommon.root._partyKind = 0;

		GameObject screen = new GameObject("arena_select_rival_screen(Clone)");
		screen.AddComponent<ScreenArenaSelectRival>();
		GameObject button = new GameObject("Button_ArenaForm");
		button.transform.parent = screen.transform;
		button.layer = 8;
		button.AddComponent<MessageTransfar>();
		buttons.SetScreenObject(screen);
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>().cullingMask = 1 << 8;
		UICamera input = camera.AddComponent<UICamera>();

		// A screen covered by another has its input mask cleared by the screen controller.
		input.eventReceiverMask = 0;
		Assert.False(UICamera.Click("Button_ArenaForm"));
		Assert.Equal(0, dd_DataCommon.root._partyKind);

		// The tap goes MessageTransfar -> ButtonController -> the screen, whose formation button
		// picks the arena party before it changes screens (the change itself stops here, with no
		// status bar in the scene).
		input.eventReceiverMask = 1 << 8;
		Assert.True(UICamera.Click("Button_ArenaForm"));
		Assert.Equal(1, dd_DataCommon.root._partyKind);
	}
}
