using System.Linq;
using Xunit;

public class PlayTests : GameTest
{
	/// <summary>
	/// Each line must match a whole line that Driver.Show returns at the moment of the call.
	/// </summary>
	private void Shows(params string[] lines)
	{
		foreach(string line in lines)
		{
			Assert.Contains(line, Driver.Show());
		}
	}

	[Fact]
	public void NewPlayerOpensOnLevelOneAndTheTutorialSolvesItForThirtyCoins()
	{
		Start();
		Assert.Equal("01", Screen._Level.text);
		Assert.Equal(Game._CurrentScreen, Screen);
		// A non-null result from Driver.Tap means the tap did not go through, so here the
		// tutorial, not the player, solves the level.
		Assert.NotNull(Driver.Tap("Key 00"));

		Driver.Settle(5);

		Assert.Equal(30, Player._Coins);
		Assert.Equal(2, Player._Progress);
		Assert.True(Player._SawTutorial);
		Assert.True(Screen._NextPanel.activeSelf);
	}

	[Fact]
	public void TapsFillTheLowestSlotAndOnlyTheRightAnswerAdvances()
	{
		Start(p => p._Coins = 5);
		TypeAnswer("TI");
		Tap("Row1/Letter 000");
		Shows("[Letter 000] (off) _", "[Letter 001] I");
		Assert.Equal(19, Screen._Keyboard.Count(k => k.gameObject.activeSelf));
		TypeAnswer("T");
		Shows("[Letter 000] T", "[Letter 002] (off) _");

		// After T I T, these letters fill all seven slots with TITANCI, so the Wrong clip plays
		// and progress stays at 2.
		TypeAnswer("TANCI");
		Assert.Contains("[Audio] Wrong", Printed());
		Assert.Equal(2, Player._Progress);
		Assert.False(Screen._NextPanel.activeSelf);

		Tap("Row1/Letter 006");
		Tap("Row1/Letter 005");
		TypeAnswer("IC");
		Assert.True(Screen._NextPanel.activeSelf);
		Assert.Equal(3, Player._Progress);
		Driver.Settle(2);
		// Coins go from 5 to 6 only after settling, so this solve pays one coin.
		Assert.Equal(6, Player._Coins);
		Assert.Equal("6", Screen._CoinsLabel.text.Trim());
	}

	[Fact]
	public void NextGoesThroughTheInterstitialAndTurnsTheBadgeOverAtLevelEleven()
	{
		// A saved progress of 11 still shows badge 01 until Next is tapped; after that the log
		// says level 11 loads while the label reads 02.
		Start(p => { p._Progress = 11; p._OnNext = true; p._NoAdShown = 5; });
		Assert.Equal("01", Screen._Level.text);
		Tap("Next");
		Assert.Contains("[Chartboost] showing interstitial Default", Printed());
		Assert.Equal(0, Player._NoAdShown);
		Driver.Settle(2);
		Assert.Contains("Loading level 11", Printed());
		Assert.Equal("02", Screen._Level.text);
		Assert.Equal("MUSIC", Screen._TypeLabel.text);

		// With _AdFree the log still holds one interstitial line, the one from the first start, so
		// no second ad is shown.
		Start(p => { p._Progress = 3; p._OnNext = true; p._NoAdShown = 5; p._AdFree = true; });
		Tap("Next");
		Assert.Equal(1, Count("showing interstitial"));
		Assert.Contains("Loading level 3", Printed());
	}

	[Fact]
	public void HintsCostFifteenFifteenAndThirtyOnceALevel()
	{
		// The worked costs are 60 minus 15 for Expose, giving 45, then minus 15 for RemoveLetters,
		// giving 30, then minus 30 for Solve, giving 0, and solving pays 1 coin.
		Start(p => p._Coins = 60);
		Tap("UseHint");
		Tap("Expose");
		Assert.Equal(45, Player._Coins);
		Shows("[Letter 000] (off) T", "[Letter 006] (off) C");

		Tap("UseHint");
		Assert.NotNull(Driver.Tap("Expose"));
		Tap("RemoveLetters");
		Assert.Equal(30, Player._Coins);
		Assert.Equal(5, Screen._Keyboard.Count(k => k.gameObject.activeSelf));

		Tap("UseHint");
		Assert.NotNull(Driver.Tap("RemoveLetters"));
		Tap("Solve");
		Assert.Equal(3, Player._Progress);
		Driver.Settle(2);
		Assert.Equal(1, Player._Coins);

		// The hints screen still opens on the next level, but with one coin left each hint tap is
		// refused.
		Tap("Next");
		Tap("UseHint");
		Assert.Equal(Game._HintsScreen, Game._CurrentScreen);
		Assert.NotNull(Driver.Tap("Expose"));
		Assert.NotNull(Driver.Tap("RemoveLetters"));
		Assert.NotNull(Driver.Tap("Solve"));
	}
}
