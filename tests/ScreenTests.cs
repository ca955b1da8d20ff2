using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	/// <summary>
	/// Unlike the PlayTests helper, this needs only a line that starts with the given text.
	/// </summary>
	private void Shows(string line)
	{
		Assert.Contains(Driver.Show(), l => l.StartsWith(line));
	}

	private void Escape()
	{
		Driver.Key(KeyCode.Escape);
		Driver.Settle();
	}

	/// <summary>
	/// Checks that the tap opens the given screen and that one Escape press leads to the given
	/// screen.
	/// </summary>
	private void BackFrom(string button, CBaseScreen opened, CBaseScreen back)
	{
		Tap(button);
		Assert.Same(opened, Game._CurrentScreen);
		Escape();
		Assert.Same(back, Game._CurrentScreen);
	}

	[Fact]
	public void LevelPickerOpensReachedLevelsSolvedAndTheEyeHidesTheAnswer()
	{
		Start(p => p._Progress = 4);
		Tap("Thumbs");
		Assert.Same(Game._ThumbsScreen, Game._CurrentScreen);
		// Thumb 005 lies past progress 4, so the tap is refused. Thumb 002 opens level 01 with
		// TITANIC already filled in.
		Assert.NotNull(Driver.Tap("Thumb 005"));

		Tap("Thumb 002");
		Assert.Same(Screen, Game._CurrentScreen);
		Shows("[Letter 000] (off) T");
		Shows("[Letter 006] (off) C");
		Tap("Eye");
		Shows("[Letter 000] (off) _");
		Tap("Eye");
		Shows("[Letter 000] (off) T");
		// Opening a solved level and toggling the eye leaves progress unchanged.
		Assert.Equal(4, Player._Progress);
	}

	[Fact]
	public void InfoShowsTheLevelAndOpensItsAddresses()
	{
		Start(p => p._Progress = 6);
		// At progress 6 the level's answer is COLDPLAY, and the Info button is tapped only after
		// solving and settling.
		TypeAnswer("COLDPLAY");
		Driver.Settle(2);
		Tap("Info");
		Assert.Same(Game._InfoScreen, Game._CurrentScreen);
		Shows("Title: Coldplay");
		Shows("Text: A London band formed");

		Tap("Wikipedia");
		Assert.Contains("[OpenURL] http://en.wikipedia.org/wiki/Coldplay", Printed());
		Tap("Store");
		Assert.Contains("[OpenURL] https://music.apple.com/us/search?term=Coldplay", Printed());
	}

	[Fact]
	public void MenuOpensClosesShowsMoreAppsAndShares()
	{
		Start(p => { });
		BackFrom("Menu", Game._MenuScreen, Screen);
		Tap("Menu");
		Tap("MenuBack");
		Assert.Same(Screen, Game._CurrentScreen);

		Tap("Menu");
		Tap("MoreApps");
		Assert.Contains("[Chartboost] closed more apps", Printed());
		string image = Path.Combine(SaveFolder, "ShareImage.png");
		Tap("Share");
		Assert.True(File.Exists(image));
		// The mail goes to no address, and its attachment is the image that was just written to
		// the save folder.
		Assert.Contains("[Etcetera] email composer to= subject=Guess this celebrity", Printed());
		Assert.Contains("attachment=" + image, Printed());
	}

	[Fact]
	public void BackKeyLeavesEachScreenAndQuitsTheGameUnlessAnAdShows()
	{
		Start(p => { });
		BackFrom("UseHint", Game._HintsScreen, Screen);
		BackFrom("Thumbs", Game._ThumbsScreen, Screen);
		Tap("Menu");
		BackFrom("Shop", Game._ShopScreen, Game._MenuScreen);
		BackFrom("Friends", Game._FriendsScreen, Game._MenuScreen);
		BackFrom("Settings", Game._SettingsScreen, Game._MenuScreen);
		Escape();
		Assert.Same(Screen, Game._CurrentScreen);
		TypeAnswer("TITANIC");
		Driver.Settle(2);
		BackFrom("Info", Game._InfoScreen, Screen);
		Assert.False(EngineHost.QuitRequested);
		// Once back on the game screen, a further Escape asks to quit.
		Escape();
		Assert.True(EngineHost.QuitRequested);

		// With an interstitial due, the first Escape closes the ad and loading continues instead
		// of quitting.
		Start(p => { p._Progress = 3; p._OnNext = true; p._NoAdShown = 5; });
		Assert.Null(Driver.Tap("Next"));
		Escape();
		Assert.False(EngineHost.QuitRequested);
		Assert.Contains("[Chartboost] closed interstitial Default", Printed());
		Assert.Contains("Loading level 3", Printed());
	}

	[Fact]
	public void ResizeRecomputesTheTransitionAndLaysTheScreensOut()
	{
		Start(p => { });
		Assert.Equal(880, Game._GameScreenTransition);
		EngineHost.SetScreenSize(768, 1024);
		Driver.Settle();
		// At 768x1024 the ratio is 0.75, so 640/0.75 − 80 ≈ 773.33. The hints collider sits at
		// −773.33, and the info divider sits 190 higher, at about −583.33.
		float transition = 640 / 0.75f - 80;
		Assert.Equal(transition, Game._GameScreenTransition, 2);
		Assert.Equal(-transition, Game._HintsScreen._MenuLargeCollider.transform.localPosition.y, 2);
		Assert.Equal(-transition + 190, Game._InfoScreen._Divider.transform.localPosition.y, 2);

		Tap("Menu");
		Assert.Equal(-transition, Screen.transform.localPosition.y, 2);
	}

	[Fact]
	public void FunctionKeysStartAndStopFrameRecording()
	{
		Start(p => { });
		Driver.Key(KeyCode.F9);
		// F9 sets the time scale from the generator, and while settling it prints that screenshots
		// need a standalone platform.
		Assert.Equal(Game.GetComponent<CHiresAnimationGenerator>()._TimeScale, Time.timeScale);
		Driver.Settle(3);
		Assert.Contains("Screenshots available only for standalone platform", Printed());

		Driver.Key(KeyCode.F10);
		// F10 sets the scale back to 1, and the unchanged count shows that recording has stopped.
		Assert.Equal(1, Time.timeScale);
		int shots = Count("Screenshots");
		Driver.Settle(3);
		Assert.Equal(shots, Count("Screenshots"));
	}
}
