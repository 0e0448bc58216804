/*
 * Drives the menus as a player would, with taps by name or screen point and waits in seconds,
 * through Play and Host. Each test starts from an empty save file, and any progress is written
 * before the host starts. It checks the scene reached, the text shown and the values SaveSystem
 * holds afterwards.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void ATapOnTheLandingScreenOpensTheLevelSelect()
	{
		Play.From("Landing");
		// This taps a screen point, not a named object, so any tap on the landing screen is
		// enough.
		Host.Tap(270, 480);
		Assert.Equal(Globals.LEVEL_SELECT_SCENE, Engine.sceneName);
	}

	[Fact]
	public void TheLevelSelectsBannerRisesIntoPlaceAfterTheLandingScreen()
	{
		Play.From("Landing");
		Host.Wait(2);
		Host.Tap("TapToPlay");
		Transform banner = GameObject.Find("Banner").transform;
		float restingY = -4.3f;
		// Just after opening, the banner must sit more than 0.2 below its resting y of -4.3, so
		// below -4.5.
		Assert.True(banner.localPosition.y < restingY - 0.2f);

		Host.Wait(1.5f);
		// After 1.5 seconds it must match the resting y to two decimal places.
		Assert.Equal(restingY, banner.localPosition.y, 2);
	}

	[Fact]
	public void TheLevelSelectChoosesUnlockedLevelsAndStartsTheChosenOne()
	{
		Play.From("Landing", () => SaveSystem.SetTutorialWasFinished(true));
		Host.Tap("TapToPlay");
		Host.Tap("Shop");
		Host.Wait(2);
		Assert.Equal(Strings.Get("levelSelect/selectShop0"), Play.Text("Talk"));

		// Only the tutorial is marked finished, so tapping Level2 must leave the shop line
		// showing.
		Host.Tap("Level2");
		Host.Wait(2);
		Assert.Equal(Strings.Get("levelSelect/selectShop0"), Play.Text("Talk"));

		// The first tap on Level1 only selects it and shows its text, and the scene stays the
		// level select.
		Host.Tap("Level1");
		Host.Wait(2);
		Assert.Equal(Strings.Get("levelSelect/textLevel0"), Play.Text("Talk"));
		Assert.Equal(Globals.LEVEL_SELECT_SCENE, Engine.sceneName);

		// A second tap on the chosen level starts "Game" at level index 0.
		Host.Tap("Level1");
		Assert.Equal("Game", Engine.sceneName);
		Assert.Equal(0, World.GetInstance().GetCurrentLevelIndex());
	}

	[Fact]
	public void TheShopSellsUpgradesAndClassesForGold()
	{
		Play.From("Landing", () => SaveSystem.SetCoinCount(130));
		Host.Tap("TapToPlay");
		Host.Tap("Trinkets");
		Host.Tap("Trinkets");
		Host.Tap(SaveSystem.TIMER_TECH_KEY);
		Host.Tap(SaveSystem.TIMER_TECH_KEY);
		// Starting from 130 coins, the timer upgrade leaves 105 and a timer bonus of 1.
		Assert.Equal(105, SaveSystem.GetCoinCount());
		Assert.Equal(1, SaveSystem.GetTimerBonusAmount());

		Host.Tap(SaveSystem.BOOST_TECH_KEY);
		Host.Tap(SaveSystem.BOOST_TECH_KEY);
		Host.Tap(SaveSystem.BOOST_TECH_KEY);
		Host.Wait(2);
		Assert.Equal(Strings.Get("shop/upgrades/tooPoor"), Play.Text("ShopTalk"));
		// The three boost taps take the coins from 105 to 30, and the shopkeeper then says the
		// player is too poor.
		Assert.Equal(30, SaveSystem.GetCoinCount());

		Host.Tap("NextShop");
		Host.Tap("rogue");
		Host.Tap("rogue");
		// With 30 coins, two taps on "rogue" leave "warrior" selected.
		Assert.Equal("warrior", SaveSystem.GetSelectedClass());
		SaveSystem.SetCoinCount(100);
		Host.Tap("rogue");
		Assert.Equal("rogue", SaveSystem.GetSelectedClass());
		// Given 100 coins, one tap buys the rogue and spends all of them.
		Assert.Equal(0, SaveSystem.GetCoinCount());
	}

	[Fact]
	public void TheShopsAdGivesItsGold()
	{
		Play.From("Landing");
		Host.Tap("TapToPlay");
		Host.Tap("Shop");
		Host.Tap("Shop");
		Host.Tap("WatchAd");
		// The save starts empty, so all 200 coins come from the ad.
		Assert.Equal(200, SaveSystem.GetCoinCount());
	}

	[Fact]
	public void TheCreditsEraseTheSavedDataOnceTheResetIsConfirmed()
	{
		Play.From("Landing", () => SaveSystem.SetCoinCount(50));
		Host.Tap("TapToPlay");
		Host.Tap("Credits");
		Host.Tap("ResetData");
		// Asking for the reset alone changes nothing; only "ResetYes" removes the saved coin key.
		Assert.Equal(50, SaveSystem.GetCoinCount());
		Host.Tap("ResetYes");
		Assert.False(PlayerPrefs.HasKey("user.coinCount"));
	}

	[Fact]
	public void TheOptionsToggleFlipsAimingBehind()
	{
		Play.From("Landing");
		Host.Tap("TapToPlay");
		Host.Tap("Options");
		Host.Tap("AimBehind");
		Assert.True(SaveSystem.AimsBehind());
		Host.Tap("AimBehind");
		Assert.False(SaveSystem.AimsBehind());
		Host.Tap("Back");
		Assert.Equal(Globals.LEVEL_SELECT_SCENE, Engine.sceneName);
	}

	[Fact]
	public void TheLeaderboardShowsTheScoresReportedOnceSignedIn()
	{
		Play.From("Landing", () => SaveSystem.SetUserKillCount(7));
		Host.Tap("TapToPlay");
		string shown = Play.Output(() => Host.Tap("Leaderboard"));
		// The kill count saved beforehand must appear in the text printed while the leaderboard
		// opens.
		Assert.Contains("YOUR_PLAY_GAMES_ID_KILLCOUNT: 7", shown);
	}

	[Fact]
	public void WithEveryLevelBeatenTheHeroWalksToTheBridgeWhichIsOut()
	{
		Play.From("Landing", () => Play.BeatLevels(5));
		string shown = Play.Output(() => Host.Tap("TapToPlay"));
		// Opening with every level beaten must not print a missing path node message.
		Assert.DoesNotContain("Couldn't find path node", shown);
		Host.Wait(1);
		GameObject bridge = GameObject.Find("Bridge");
		// After a second, the hero must stand on the bridge, to two decimal places in x and y.
		Assert.Equal(bridge.transform.position.x, GameObject.Find("Hero").transform.position.x, 2);
		Assert.Equal(bridge.transform.position.y, GameObject.Find("Hero").transform.position.y, 2);
		Host.Tap("Bridge");
		Host.Wait(2);
		// The first tap on the bridge shows its line.
		Assert.Equal(Strings.Get("levelSelect/selectBridgeLevel"), Play.Text("Talk"));
		Host.Tap("Bridge");
		// A second tap leaves the game on the level select rather than starting a level.
		Assert.Equal(Globals.LEVEL_SELECT_SCENE, Engine.sceneName);
	}

	[Fact]
	public void WithTwoLevelsBeatenTheLevelSelectAsksOnceForARating()
	{
		Play.From("Landing", () => Play.BeatLevels(2));
		// The rating dialog's answer is set before the visit that shows it.
		MobileNativeRateUs.answer = MNDialogResult.RATED;
		string firstVisit = Play.Output(() => Host.Tap("TapToPlay"));
		Assert.Contains("Like BlitzKeep?", firstVisit);
		Assert.True(SaveSystem.HasLeftRating());

		// The last shown time is set back to 0 before the second visit, which still must not ask,
		// since a rating was already left.
		SaveSystem.SetLastTimeShownRated(0);
		Host.Tap("Credits");
		string secondVisit = Play.Output(() => Host.Tap("Back"));
		Assert.DoesNotContain("Like BlitzKeep?", secondVisit);
	}
}
