/*
 * Drives the features that reach outside the game: the notify form and backend, Facebook,
 * settings, the coin shop, free coins, friend invites, saving across a restart, reminders and
 * interstitial ads. Each test starts the game, taps named objects through the Driver and checks
 * player fields, labels and lines from Printed(). Saved re-reads the player file from SaveFolder,
 * so it checks what was written to disk and not only the live Player. Data points the environment
 * variable STUBS_DATA at a file the test writes itself, and that setting lasts for the whole
 * process until it is cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs that reach the phone's services and the game's server, and the rules they rest on.
/// </summary>
public class ServiceTests : GameTest
{
	[Fact]
	public void NotifyOnTheLastLevelStoresTheAddress()
	{
		BackendServer server = new BackendServer();
		server.Start(0);
		Start(p => { p._Progress = 12; p._FinishedLastLevel = true; });
		Game._BackendHelper._ServerUrl = "http://127.0.0.1:" + server.Port;
		CNotifyForm form = Screen._NotifyForm;
		Tap("Notify");

		// An address without "@" shows the wrong-address label, and nothing is sent to the
		// backend.
		Send("player.mail.example");
		Assert.True(form._WrongEmailLabel.gameObject.activeSelf);
		Assert.DoesNotContain("[Backend]", Printed());

		// With the server stopped, a valid address gets the error label instead of the
		// confirmation.
		server.Stop();
		Send("player@mail.example");
		Assert.True(form._ErrorLabel.gameObject.activeSelf);

		// The server is restarted on its old port, so the URL set above still reaches it. The "@"
		// is sent escaped as %40.
		server.Start(server.Port);
		Send("player@mail.example");
		Assert.Contains("[Backend] GET /storeEmail?email=player%40mail.example -> 200", Printed());
		Assert.True(form._ConfirmationLabel.gameObject.activeSelf);
		Assert.False(form._ErrorLabel.gameObject.activeSelf);
		Assert.True(Saved()._NotifyRegistered);

		// A new install sending a known address is registered too.
		Start(p => { p._Progress = 12; p._FinishedLastLevel = true; });
		Game._BackendHelper._ServerUrl = "http://127.0.0.1:" + server.Port;
		Tap("Notify");
		Send("player@mail.example");
		server.Stop();
		Assert.Contains("[Backend] GET /storeEmail?email=player%40mail.example -> 601", Printed());
		Assert.True(Screen._NotifyForm._ConfirmationLabel.gameObject.activeSelf);
		Assert.True(Saved()._NotifyRegistered);
	}

	[Fact]
	public void AskFacebookLogsInOnceAndPostsTheKeys()
	{
		Start(p => { });
		string keys = string.Concat(Screen._Keyboard.Select(k => k._Label.text));
		// The second tap reuses the login: there is one login grant, but two feed posts and a GA
		// event counted as 2. Each post lists the keyboard letters collected above.
		Tap("AskFacebook");
		Tap("AskFacebook");

		Assert.True(Player._FacebookActive);
		Assert.Equal(1, Count("[Facebook] login granted"));
		Assert.Equal(2, Count("[Facebook] feed post"));
		Assert.Contains("Use some of these letters: " + keys + ".", Printed());
		Assert.Contains("[GA] event AskedFacebook:2", Printed());
	}

	[Fact]
	public void SettingsSwitchMusicAndFacebookAndOpenMailsAndLinks()
	{
		// The data file makes the Facebook login refuse, until STUBS_DATA is cleared further down
		// and logins are granted again.
		Data("facebook.json", "{ \"grant_login\": false }");
		Start(p => { });
		AudioSource music = EngineHost.Objects.First(o => o.name == "AudioManager").GetComponent<CAudioManager>()._Music;
		CSlideButton facebook = Game._SettingsScreen._FacebookSlide;
		Open("Settings");

		Tap("MusicSlide");
		Assert.True(music.mute);
		Assert.False(Player._MusicEnabled);
		Tap("MusicSlide");
		Assert.False(music.mute);
		Assert.Equal(2, Count("[Audio] MenuTrack"));

		Tap("FacebookSlide");
		Assert.Contains("[Facebook] login cancelled", Printed());
		Assert.False(Player._FacebookActive);
		// When the login is cancelled, the knob goes back to its off position as well as the flag.
		Assert.Equal(facebook._OffPosition, facebook._Knob.localPosition);
		Environment.SetEnvironmentVariable("STUBS_DATA", null);
		Tap("FacebookSlide");
		Assert.True(Player._FacebookActive);
		Assert.Equal(facebook._OnPosition, facebook._Knob.localPosition);
		Tap("FacebookSlide");
		Assert.False(Player._FacebookActive);

		Tap("SupportMail");
		Tap("SuggestMail");
		Tap("LikeUs");
		Tap("Link");
		Assert.Contains("email composer to=support@midarel.example subject=Help me with Iconic", Printed());
		Assert.Contains("subject=Iconic idea for a puzzle", Printed());
		Assert.Contains("[OpenURL] fb://page/FACEBOOK_PAGE_ID", Printed());
		Assert.Contains("[OpenURL] https://www.facebook.com/ExampleGameStudio", Printed());
		Assert.Contains("[OpenURL] http://www.quizapp.example", Printed());
	}

	[Fact]
	public void ShopCoinsListsThePacksAndOnlyPaidPacksAddCoins()
	{
		Start(p => { });
		Open("Shop");
		string shown = string.Join(" ", Driver.Show());
		foreach(string pack in new[] { "100 Price: $0.99", "250 Price: $1.99", "600 Price: $3.99", "1500 Price: $7.99", "4000 Price: $16.99" })
		{
			Assert.Contains("Coins: " + pack, shown);
		}

		// Without test payments enabled, a purchase adds no coins.
		Tap("Item 001/Get");
		Assert.Equal(0, Player._Coins);

		IAP.SetTestPayment(true);
		// The 100-coin pack leaves ads on, while the 250-coin pack adds 250 for a total of 350 and
		// also turns ads off. The saved file and the coins label both show the new total.
		Tap("Item 000/Get");
		Assert.Equal(100, Player._Coins);
		Assert.False(Player._AdFree);
		Tap("Item 001/Get");
		Assert.Equal(350, Saved()._Coins);
		Assert.True(Player._AdFree);
		Assert.Equal("350", Screen._CoinsLabel.text);
	}

	[Fact]
	public void FreeCoinsPayOnceForEachItem()
	{
		Start(p => { });
		Open("Shop");
		Tap("FreeTab");
		Tap("Video/Get");
		Assert.Equal(15, Player._Coins);

		// The amounts are running totals: Tweet adds 20 (35), Follow 30 (65), Like 30 (95) and
		// Rate 40 (135). Each item hides itself once paid, so a second tap is refused.
		foreach(Tuple<string, int> item in new[] { Tuple.Create("Tweet", 35), Tuple.Create("Follow", 65), Tuple.Create("Like", 95), Tuple.Create("Rate", 135) })
		{
			Tap(item.Item1 + "/Get");
			Assert.Equal(item.Item2, Player._Coins);
			Assert.Equal("refused: " + item.Item1 + "/Get is hidden", Driver.Tap(item.Item1 + "/Get"));
		}
	}

	[Fact]
	public void InviteFriendsListsThemByNameAndPaysWhatTheBankHolds()
	{
		Start(p => { p._InviteBank = 20; });
		Open("Friends");
		// Each friend line has a check state in parentheses before the name, so the name starts
		// two characters after ")". The names come out in alphabetical order.
		Assert.Equal(new[] { "Beatrix Lund", "Carla Mendes", "Dan Okafor", "Mira Holloway", "Tomas Varga" }, Friends().Select(f => f.Substring(f.IndexOf(')') + 2)));

		Tap("SelectAll");
		Assert.All(Friends(), f => Assert.Contains("(checked)", f));
		Tap("SelectAll");
		Assert.All(Friends(), f => Assert.Contains("(unchecked)", f));
		Tap("Friend 000");
		Tap("Friend 001");
		Tap("Invite");
		// Two invites move 10 coins out of a bank of 20, which is 5 each, and the invited friends
		// leave the list.
		Assert.Equal(10, Player._Coins);
		Assert.Equal(3, Friends().Count);

		// Select All ticks only the friends still shown; three invites cost 15, but the bank holds only 10.
		Tap("SelectAll");
		Tap("Invite");
		Assert.Contains("app request to AVkq7b2Rtoken-dan,AVkq3x9Ttoken-mira,AVkq5z4Wtoken-tomas:", Printed());
		Assert.Equal(20, Player._Coins);
		Assert.Equal(0, Saved()._InviteBank);
		Assert.Empty(Friends());
	}

	[Fact]
	public void ProgressAndCoinsSurviveAQuitAndAPauseSchedulesReminders()
	{
		Start(p => { });
		TypeAnswer("TITANIC");
		Driver.Settle(3);

		EngineHost.Pause(true);
		// Pausing schedules three reminders, and resuming cancels all three.
		Assert.Equal(3, Count("s: Picture quiz"));
		EngineHost.Pause(false);
		Assert.Equal(3, Count(" cancelled"));

		// After the restart the progress and coins come back from the save. The coins label pads a
		// single digit with a leading space.
		Restart();
		Assert.Equal(3, Player._Progress);
		Assert.Equal(1, Player._Coins);
		Assert.Equal(" 1", Screen._CoinsLabel.text);
	}

	[Fact]
	public void InterstitialComesAfterFourLevelsWithoutOneOrAfter300SecondsAndNeverWhenAdFree()
	{
		Start(p => { p._NoAdShown = 4; });
		// With _NoAdShown starting at 4, the first level passes without an ad and the second shows
		// one.
		SolveAndGoNext("TITANIC");
		Assert.Equal(0, Count("showing interstitial"));
		SolveAndGoNext("PULPFICTION");
		Assert.Equal(1, Count("showing interstitial"));

		// After 300 seconds of game time the next level brings an ad without waiting for another
		// run of levels. An ad-free player gets none, however long the wait.
		Driver.Settle(300);
		SolveAndGoNext("TIGERWOODS");
		Assert.Equal(2, Count("showing interstitial"));

		Player._AdFree = true;
		Driver.Settle(300);
		SolveAndGoNext("LVIPRESLEY");
		Assert.Equal(2, Count("showing interstitial"));
		Assert.Equal(6, Player._Progress);
	}

	/// <summary>
	/// Two seconds of game time pass between solving and Next, and three more afterwards, before
	/// the next answer is typed.
	/// </summary>
	private void SolveAndGoNext(string answer)
	{
		TypeAnswer(answer);
		Driver.Settle(2);
		Tap("Next");
		Driver.Settle(3);
	}

	private void Send(string address)
	{
		Tap("TextBox");
		Driver.Type(address);
		Tap("NotifyForm/Send");
	}

	private void Open(string menuItem)
	{
		Tap("Menu");
		Tap(menuItem);
	}

	private List<string> Friends()
	{
		return Driver.Show().Where(l => l.StartsWith("[Friend ")).ToList();
	}

	private CPlayer Saved()
	{
		return JsonConvert.DeserializeObject<CPlayer>(File.ReadAllText(Path.Combine(SaveFolder, "player.json")));
	}

	/// <summary>
	/// Has the stand-ins serve this test's own data file.
	/// </summary>
	private void Data(string file, string json)
	{
		string folder = Path.Combine(SaveFolder, "data");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, file), json);
		Environment.SetEnvironmentVariable("STUBS_DATA", folder);
	}
}
