using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void NewPlayerOpensOnLevelOneAndTheTutorialSolvesItForThirtyCoins()
	{
		Start();
		Assert.Equal("01", Screen._Level.text);
		Assert.Equal(Game._CurrentScreen, Screen);
		Assert.NotNull(Driver.Tap("Key 00"));

		Driver.Settle(5);

		Assert.Equal(30, Player._Coins);
		Assert.Equal(2, Player._Progress);
		Assert.True(Player._SawTutorial);
		Assert.True(Screen._NextPanel.activeSelf);
	}
}
