using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// The server's answers that the client handles as errors, from the start: maintenance, an app too old, a result code
// with its dialog, a new master-data version, a reply lost on the way and a server that does not answer.
public class ErrorPathTests
{
	// The seeded player in the town, with the app still running so that the server can change under it.
	static Session.Live InTown(Session s)
	{
		Session.Live app = s.Start();
		foreach (string c in StartTests.ToTown)
			app.Send(c);
		// A marker line goes after the town steps so that its echo proves every earlier command
		// has been handled before the caller changes the server.
		app.Send("# town");
		app.WaitFor("> # town");
		return app;
	}

	[Fact]
	public void MaintenanceShowsItsScreenAndCloseReturnsToTheTitle()
	{
		using (Session s = new Session())
		{
			// Set before the first tap, so the very first request already meets maintenance.
			s.Server.State["maintenance"] = 1;
			string output = s.Run("tap Button_Start", "show", "tap Button_Close", "show");
			// Cutting at the close tap's echo makes LastShow return the first show's dump, not the
			// one printed after closing.
			string shown = Session.LastShow(output.Substring(0, output.IndexOf("> tap Button_Close")));
			Assert.Contains("screen MAINTENANCE_SCREEN", shown);
			Assert.Contains("Label_Message: " + (string)s.Server.State["maintenance_message"], shown);
			Assert.Contains("screen TOP_SCREEN", Session.LastShow(output));
		}
	}

	[Fact]
	public void AnAppOlderThanTheServerTakesIsSentToTheStore()
	{
		using (Session s = new Session())
		{
			s.Server.State["min_app_version"] = "1.0.0";
			string output = s.Run("tap Button_Start", "show", "tap Button_Close");
			Assert.Contains("Label_Message: A new version is available.", Session.LastShow(output));
			// Only the output after the close tap is searched, so the store link has to come from
			// closing the dialog.
			Assert.Contains("Application.OpenURL: market://", output.Substring(output.IndexOf("> tap Button_Close")));
			// The server still holds exactly one account after the refused start.
			Assert.Single(s.Server.Accounts);
		}
	}

	[Fact]
	public void AResultCodeShowsItsDialogAndMovesToItsScreen()
	{
		using (Session s = new Session())
		using (Session.Live app = InTown(s))
		{
			// The session is no longer the server's.
			s.Server.State["sid"] = "renewed";
			foreach (string c in new[] { "tap MainMenuButton_02", "show", "tap Button_Close", "show" })
				app.Send(c);
			string output = app.Quit();
			// The last echo of the close tap is used because the town steps come earlier in the
			// same output.
			string dialog = Session.LastShow(output.Substring(0, output.LastIndexOf("> tap Button_Close")));
			Assert.Contains("Label: Session expired", dialog);
			Assert.Contains("Label_Message: Please log in again.", dialog);
			Assert.Contains("screen TOP_SCREEN", Session.LastShow(output));
		}
	}

	[Fact]
	public void NewMasterDataDropsTheCacheAndIsLoadedAgainFromTheTitle()
	{
		using (Session s = new Session())
		using (Session.Live app = InTown(s))
		{
			string cache = Path.Combine(s.DataDir, "persistent");
			// The cached master data is named by its data version, which is 20 at this point.
			Assert.True(File.Exists(Path.Combine(cache, "20.sdcache")));
			s.Server.State["dataver"] = 21;
			foreach (string c in new[] { "tap MainMenuButton_02", "show" })
				app.Send(c);
			app.WaitFor("Label_Message: New game data is available.");
			// The cache is checked while the dialog is still open, so it must already be gone
			// before Close is tapped.
			Assert.Empty(Directory.GetFiles(cache, "*.sdcache"));
			foreach (string c in new[] { "tap Button_Close", "show", "tap Button_Start", "show" })
				app.Send(c);
			// This polls for up to 600 × 100 ms = 60 s, because the reload runs while the app
			// keeps going.
			for (int i = 0; i < 600 && !File.Exists(Path.Combine(cache, "21.sdcache")); i++)
				Thread.Sleep(100);
			Assert.True(File.Exists(Path.Combine(cache, "21.sdcache")));
			string output = app.Quit();
			// The dump before the Start tap must be the title, so closing the dialog led back
			// there.
			Assert.Contains("screen TOP_SCREEN", Session.LastShow(output.Substring(0, output.LastIndexOf("> tap Button_Start"))));
		}
	}

	[Fact]
	public void ADrawWhoseReplyIsLostIsRetriedAndDrawsOnce()
	{
		using (Session s = new Session())
		{
			int charas = s.Server.State["chara"].AsArray().Count;
			// The path's reply is dropped after the server has acted on it, so the client sees a
			// failure for a draw that was made.
			s.Server.State["drop_reply"] = "Gacha/exec";
			string output = s.Run(StartTests.ToTown.Concat(new[] { "tap MainMenuButton_04", "tap item_00", "tap Button_Gacha1", "wait 4000", "show" }).ToArray());
			Assert.Contains("OnServerErrorRetrying", output);
			Assert.Contains("screen GACHA_BREAKER_EFFECT_SCREEN", Session.LastShow(output));
			// One more character and one draw's five crystals (30 to 25) show the retry did not
			// draw again.
			Assert.Equal(charas + 1, s.Server.State["chara"].AsArray().Count);
			Assert.Equal(30 - 5, (int)s.Server.State["pc"]["real_money_point"]);
		}
	}

	[Fact]
	public void WithoutServerTheErrorScreenRetriesOnceTheServerIsUp()
	{
		using (Session s = new Session())
		{
			// The port is kept so that a new server can later listen where the app still sends its
			// requests.
			int port = new System.Uri(s.Server.BaseUrl).Port;
			s.Server.Stop();
			using (Session.Live app = s.Start())
			{
				app.Send("tap Button_Start");
				// Three tries, five seconds apart, then the error screen.
				app.WaitFor("OnServerResponseError");
				app.Send("show");
				// The server comes up only after the error screen is shown, so the first attempts
				// must have failed.
				GameServerStandIn.GameServer server = GameServerStandIn.GameServer.Start(port, ServerTests.Seed);
				try
				{
					app.Send("tap Button_Yes");
					app.Send("wait 30");
					app.Send("show");
					string output = app.Quit();
					// The dump before the Yes tap is the error screen itself.
					string error = Session.LastShow(output.Substring(0, output.IndexOf("> tap Button_Yes")));
					Assert.Contains("root NetworkController\n  buttons: Button_Yes Button_No", error);
					Assert.Contains("Label_Title: Network error", error);
					// The maintenance check went through on the retry, and the terms of a new install follow.
					Assert.Contains("dialog DIALOG_TERMS", Session.LastShow(output));
				}
				finally
				{
					// This stops the second server even when an assertion fails; the session's own
					// server was stopped earlier.
					server.Stop();
				}
			}
		}
	}
}
