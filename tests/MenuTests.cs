/*
 * Drives the main menu through host commands: switching panels and quitting, the music and sound
 * toggles carried into a level, the lock on level 2, the shop and the level items it decides, and
 * when ads show.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
	[Fact]
	public void EachMenuButtonShowsOnlyItsPanel_AndTheGameQuits()
	{
		Assert.True(Shown("PanelMain") && !Shown("PanelLevels"));
		foreach (var (button, panel) in new[] { ("OnButtonAdventure", "PanelLevels"), ("OnButtonCredits", "PanelCredits"), ("OnButtonHowToPlay", "PanelHowToPlay"), ("OnButtonShop", "PanelShop"), ("OnButtonHome", "PanelMain") })
		{
			Assert.Equal("sound button\n", Run("click " + button));
			// After each click exactly one object tagged PanelMenu is found: the button's own
			// panel.
			Assert.Equal(new[] { panel }, GameObject.FindGameObjectsWithTag("PanelMenu").Select(p => p.name));
		}
		Assert.Equal("sound button\nquit\n", Run("click OnButtonExitGame"));
		// A second start shows that the Cancel key also quits, without a button sound.
		Host.Start();
		Assert.Equal("quit\n", Run("key Cancel"));
	}

	[Fact]
	public void MusicAndSoundChoicesCarryIntoALevel()
	{
		Assert.Equal("sound button\nmusic off\n", Run("click OnButtonMusicOnOff"));
		Assert.Equal("sound button\nmusic on\n", Run("click OnButtonMusicOnOff"));
		Run("click OnButtonSoundsOff");
		Assert.True(Shown("ButtonSoundOn") && !Shown("ButtonSoundOff"));
		// With sound off, button clicks print nothing; turning it back on plays the button sound
		// itself.
		Assert.Equal("", Run("click OnButtonCredits"));
		Assert.Equal("sound button\n", Run("click OnButtonSoundsOn"));
		Assert.True(!Shown("ButtonSoundOn") && Shown("ButtonSoundOff"));

		Run("click OnButtonMusicOnOff", "click OnButtonSoundsOff");
		// Music that is off when the level loads stays off; the toggles still work inside the
		// level, and with sound off the music toggle prints only its music line.
		Assert.DoesNotContain("music on", Run("click OnButtonLevel_1"));
		Assert.Equal("sound button\n", Run("click OnButtonSoundsOn"));
		Assert.Equal("sound button\nmusic on\n", Run("click OnButtonMusicOnOff"));
		Run("click OnButtonSoundsOff");
		Assert.Equal("music off\n", Run("click OnButtonMusicOnOff"));
	}

	[Fact]
	public void LevelTwoStaysLockedUntilLevelOneIsCompleted()
	{
		Run("click OnButtonAdventure");
		Assert.True(Shown("Button_1") && Shown("Button_Locked_2") && !Shown("Button_2"));
		// A locked level's button does nothing.
		Assert.Equal("", Run("click OnButtonLevel_2"));

		Run("click OnButtonLevel_1");
		Win();
		Run("click OnButtonHome_LevelWon", "click OnButtonAdventure");
		// Winning level 1 unlocks level 2 only, and level 1's star images show its saved result.
		Assert.True(Shown("Button_2") && !Shown("Button_Locked_2") && Shown("Button_Locked_3"));
		Assert.True(Find<Image>("Level1_Star2").enabled && !Find<Image>("Level1_Star3").enabled && !Find<Image>("Level2_Star1").enabled);
		Assert.Equal("sound button\nlevel 2 loaded\nmusic on\nad banner hidden\n", Run("click OnButtonLevel_2"));
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void TheShopSellsOnlyWhatTheCoinsPayFor_AndTheLevelHoldsWhatWasBought()
	{
		PlayerPrefs.SetInt("allcoins", 25);
		Run("click OnButtonShop");
		Assert.Equal("25", Find<Text>("TextAllCoins").text);
		// Juice costs 20 of the 25 coins; the apple costs more than the 5 left, so buying it plays
		// cancel and changes nothing.
		Assert.Equal("sound money_shaking\n", Run("click OnBuyJuice"));
		Assert.Equal("5", Find<Text>("TextAllCoins").text);
		Assert.False(Shown("ButtonJuice"));
		Assert.Equal(1, PlayerPrefs.GetInt("juice"));

		Assert.Equal("sound cancel\n", Run("click OnBuyApple"));
		Assert.Equal(5, PlayerPrefs.GetInt("allcoins"));
		Assert.True(Shown("ButtonApple"));
		Assert.Equal(0, PlayerPrefs.GetInt("apple"));

		Run("click OnButtonLevel_1");
		// Only the bought item is placed in the level.
		Assert.True(Shown("item_Juice") && !Shown("item_Apple") && !Shown("item_Duck"));
	}

	[Fact]
	public void TheBannerShowsOnTheMenu_AndInterstitialsAtMostOnceIn7Seconds()
	{
		Assert.Contains("ad banner shown", Started);
		Assert.Contains("ad banner hidden", Run("click OnButtonLevel_1"));
		Assert.Contains("ad interstitial shown", Run("click OnPauseButton"));
		// Within 6.8 s of the first interstitial a second pause shows none; by 7 s one is shown
		// again.
		Assert.DoesNotContain("ad interstitial", Run("click OnResumeGameButton", "click OnPauseButton", "wait 6.8"));
		Assert.Contains("ad interstitial shown", Run("wait 0.2"));
		Assert.Contains("ad banner shown", Run("click OnButtonExit"));
		// Returning to the menu leaves a single AdMob object.
		Assert.Single(Engine.scene, go => go.name == "AdMob");
	}
}
