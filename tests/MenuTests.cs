/*
 * Drives the menu, garage, store, refill, daily-gift and settings screens through the Host and
 * checks GameData against UI objects found by name. Every test starts from an empty PlayerPrefs
 * file, so the figures are offsets from the starting balance these tests show: 3000 coins, 5 gas
 * cans, 10 upgrade tokens, 2 head starts and 1 barrel.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void LaterLaunchesKeepTheProgressAndCountThemselves()
	{
		LaunchToMenu();
		Assert.False(Active("FirstLaunchGiftsUI"));
		Data.AddCoin(-500);

		// A second Launch makes a new Host on the same prefs file, so it counts as a relaunch: RC
		// goes to 2 and the spent 500 coins stay spent.
		Launch();
		Assert.Equal(2, PlayerPrefs.GetInt("RC"));
		Assert.Equal(2500, Data.CollectedCoins);
		Assert.True(Active("MainMenuUI"));
		Assert.False(Active("FirstLaunchGiftsUI"));
		Assert.False(Data.InstructionsShownGame);

		// InstructionsShownGame is false after two launches and true after four; the third is not
		// checked.
		Launch();
		Launch();
		Assert.Equal(4, PlayerPrefs.GetInt("RC"));
		Assert.True(Data.InstructionsShownGame);
	}

	[Fact]
	public void ClicksOnTheMenuObjectsOpenTheirPanels()
	{
		LaunchToMenu();
		ClickOn("3DShopButton");
		Assert.True(Active("StoreUI"));
		Assert.False(Active("MainMenuUI"));
		// Opened by a click, the store's coin text stays empty; the tap in the next test fills it
		// with 3000.
		Assert.Equal("", TextOf("CollectedCoinsTextStore"));
		ClickOn("3DGasTankButton");
		Assert.False(Active("RefillGasTankUI"));

		Press("GoToMainMenu");
		ClickOn("3DGarrageButton");
		Assert.True(Active("CarSelectionUI") && Active("CarName0"));

		Press("GoToMainMenu");
		ClickOn("3DCar3Button");
		Assert.True(Active("CarSelectionUI") && Active("CarName3") && Active("LockImage"));

		Press("GoToMainMenu");
		ClickOn("3DGasTankButton");
		// The refill overlay opens over the menu rather than replacing it, and while it is up the
		// shop click is ignored.
		Assert.True(Active("MainMenuUI") && Active("PromotionUI") && Active("RefillGasTankUI"));
		ClickOn("3DShopButton");
		Assert.False(Active("StoreUI"));
	}

	[Fact]
	public void TapsWorkOnAHandheldAndRefreshTheStoreButEmptySpaceDoesNothing()
	{
		LaunchToMenu();
		Host.Tap(640f, 700f);
		Host.Click(640f, 700f);
		Assert.True(Active("MainMenuUI"));
		Assert.DoesNotContain(Scenes.Panels, panel => panel.activeInHierarchy && panel.name != "MainMenuUI");

		TapOn("3DShopButton");
		Assert.True(Active("StoreUI"));
		Assert.Equal("3000", TextOf("CollectedCoinsTextStore"));
	}

	[Fact]
	public void TheGarageShowsEachCarAndUnlocksItWhenTheBalanceCoversIt()
	{
		LaunchToMenu();
		ClickOn("3DGarrageButton");
		Press("ShowNextCar");

		Assert.True(Active("CarName1") && Active("LockImage") && Active("UnlockCarButton"));
		// Car 1 costs 2000 of the 3000 coins, so the coin button is pressable.
		Assert.Equal("2000", TextOf("CarUnlockCoinCostText"));
		Assert.True(Find("BuyCarWithCoinButton").GetComponent<Button>().interactable);
		Assert.Equal(new[] { true, false, false }, Enumerable.Range(1, 3).Select(star => Active("SteeringSpeedStar" + star)));
		Assert.Equal(0.1f, ((UIController.current_uicontroller.CarScoreBoostSlider.value)), 3);
		Assert.Equal(0, Data.CurrentCar);

		// 3000 - 2000 leaves 1000; the unlocked car becomes current and sets the player's steering
		// smoothness to 24.
		Press("UnlockCarWithCoin");
		Assert.Equal(1000, Data.CollectedCoins);
		Assert.Equal(1, Data.CurrentCar);
		Assert.Equal(24f, Player.PlayerMovementSmoothness);
		Assert.False(Active("LockImage") || Find("Car1Lock").activeSelf);
		Assert.True(Active("DriveCarButton"));

		Press("ShowNextCar");
		Assert.False(Find("UnlockCarButton").GetComponent<Button>().interactable);
		Press("UnlockCarWithCoin");
		Press("UnlockCarWithGasCan");
		// Neither balance covers car 2: both unlock presses leave 1000 coins, 5 gas cans and
		// UnlockedCar[2] at 0.
		Assert.Equal(new[] { 1000, 5, 0 }, new[] { Data.CollectedCoins, Data.CollectedGasCan, Data.UnlockedCar[2] });
		Assert.Equal(1, Data.CurrentCar);

		Press("ShowNextCar");
		Press("ShowNextCar");
		// Cars run from 0 to 5; on the last the next button is hidden, and stepping back shows it
		// again.
		Press("ShowNextCar");
		Assert.True(Active("CarName5"));
		Assert.False(Active("LoadNextCarButton"));
		Press("ShowPreviousCar");
		Assert.True(Active("CarName4") && Active("LoadNextCarButton"));
	}

	[Fact]
	public void AHiddenOrDisabledButtonRefusesItsPressAndChangesNothing()
	{
		LaunchToMenu();
		ClickOn("3DGarrageButton");
		// The garage opens on car 0, so the previous button is hidden and Host prints this refusal
		// instead of calling the handler.
		Assert.Equal("LoadPreviousCarButton is hidden: ShowPreviousCar is not called\n", Printed(() => Press("ShowPreviousCar")));
		Assert.True(Active("CarName0"));

		Data.AddUpgradeToken(-9);
		// 10 - 9 leaves 1 token, below the shield's cost of 2, and UpdateCarUpgradeUI makes the
		// button reflect it.
		Press("UpdateCarUpgradeUI");
		Assert.Equal("UpgradeShieldButton is disabled: UpgradeShield is not called\n", Printed(() => Press("UpgradeShield")));
		Assert.Equal(new[] { 0, 1 }, new[] { Data.ShieldLevel[0], Data.CollectedUpgradeToken });
	}

	[Fact]
	public void UpgradesRaiseTheCurrentCarsLevelsToFourForTheirTokenCosts()
	{
		LaunchToMenu();
		ClickOn("3DGarrageButton");
		Press("UpdateCarUpgradeUI");
		Assert.Equal(new[] { "Level 0", "Level 1", "2" }, new[] { TextOf("ShieldLevelText"), TextOf("ShieldNextLevelText"), TextOf("ShieldUpgradeCost") });
		Assert.True(Find("UpgradeShieldButton").GetComponent<Button>().interactable);

		Press("UpgradeShield");
		Press("UpgradeMagnet");
		// Shield and magnet cost 2 each: 10 - 4 = 6.
		Assert.Equal(new[] { 1, 1, 6 }, new[] { Data.ShieldLevel[0], Data.MagnetLevel[0], Data.CollectedUpgradeToken });
		Assert.True(Active("ShieldStar1") && !Active("ShieldStar2"));
		Press("UpgradeSocerMultiplier");
		Press("UpgradeSocerMultiplier");
		// The multiplier costs 2 then 4, using the last 6 tokens.
		Assert.Equal(0, Data.CollectedUpgradeToken);
		Assert.False(Find("UpgradeShieldButton").GetComponent<Button>().interactable);

		Data.AddUpgradeToken(100);
		Press("UpdateCarUpgradeUI");
		for (int press = 0; press < 3; press++)
		{
			Press("UpgradeShield");
		}
		Assert.Equal(4, Data.ShieldLevel[0]);
		// Each level costs 2 more than the last (2, 4, 6, 8), so raising the shield from 1 to 4
		// takes 4 + 6 + 8 from the 100 just added to 0.
		Assert.Equal(100 - 4 - 6 - 8, Data.CollectedUpgradeToken);
		Assert.Equal(new[] { "Level 4", "--", "--" }, new[] { TextOf("ShieldLevelText"), TextOf("ShieldNextLevelText"), TextOf("ShieldUpgradeCost") });
		Assert.False(Find("UpgradeShieldButton").GetComponent<Button>().interactable);
		Assert.True(Enumerable.Range(1, 4).All(star => Active("ShieldStar" + star)));

		Press("GoToMainMenu");
		// The test expects the car's levels (shield 4, magnet 1, multiplier 2) to set the player's
		// power-up durations once back at the menu.
		Assert.Equal(new[] { 17f, 11f, 14f }, new[] { Player.ShieldPowerTime, Player.MagnetPowerTime, Player.ScoreBoostPowerTime });

		// At level 4 an upgrade changes nothing and costs nothing.
		PlayerPrefs.SetInt("MagnetLevel0", 4);
		PlayerPrefs.SetInt("ScoreMultiplierLevel0", 4);
		// GetGameData reloads the levels written straight to PlayerPrefs, so all three are at 4
		// before the upgrade calls.
		Data.GetGameData();
		Data.UpgradeShieldLevel();
		Data.UpgradeMagnetLevel();
		Data.UpgradeScoreMultiplierLevel();
		Assert.Equal(new[] { 4, 4, 4, 100 - 4 - 6 - 8 }, new[] { Data.ShieldLevel[0], Data.MagnetLevel[0], Data.ScoreMultiplierLevel[0], Data.CollectedUpgradeToken });
	}

	[Fact]
	public void TheStoreSellsWhatTheCoinsCover()
	{
		LaunchToMenu();
		ClickOn("3DShopButton");
		Press("BuyHeadStart");
		Press("BuyBarrel");
		// Head start costs 500 and barrel 300, so 3000 - 800 = 2200; head starts go from 2 to 3
		// and barrels from 1 to 2.
		Assert.Equal(new[] { 3, 2, 2200 }, new[] { Data.CollectedHeadStart, Data.CollectedBarrel, Data.CollectedCoins });
		Assert.Equal("+ 1", TextOf("BarrelReward"));
		Assert.Equal(new[] { "2200", "3", "2" }, new[] { TextOf("CollectedCoinsTextStore"), TextOf("CollectedHeadstartText"), TextOf("CollectedBarrelText") });

		// Coins are taken net of the toolbox's 1000, so the five entries line up with Rewards by
		// index. Exactly one should change: the one whose reward text shows the gain.
		int[] before = { Data.CollectedCoins - 1000, Data.CollectedGasCan, Data.CollectedUpgradeToken, Data.CollectedHeadStart, Data.CollectedBarrel };
		Press("BuyMysteriousToolbox");
		int[] after = { Data.CollectedCoins, Data.CollectedGasCan, Data.CollectedUpgradeToken, Data.CollectedHeadStart, Data.CollectedBarrel };
		GameObject reward = UIController.current_uicontroller.Rewards.Single(item => item.activeInHierarchy);
		int index = Array.IndexOf(UIController.current_uicontroller.Rewards, reward);
		Assert.Equal("+ " + (after[index] - before[index]), reward.GetComponent<Text>().text);
		Assert.Equal(4, after.Zip(before, (a, b) => a == b).Count(same => same));

		Data.AddCoin(100 - Data.CollectedCoins);
		Press("BuyHeadStart");
		Press("BuyBarrel");
		Press("BuyMysteriousToolbox");
		Assert.Equal(100, Data.CollectedCoins);
		Press("UpdateStoreUI");
		Assert.False(Find("BuyHeadStartButtonStore").GetComponent<Button>().interactable);
		Assert.Equal("500", TextOf("BuyHeadStartButtonStore"));
	}

	[Fact]
	public void TheTankRefillsWithTimeAndTheGaugeAndOverlayFollowIt()
	{
		LaunchToMenu();
		Data.AddGasInTank(-90f);
		Host.Wait(1.1f);
		// A tank at 10 of 100 scales the meter to 0.1 and turns the gauge red.
		Assert.Equal(0.1f, Find("FuelMeter").transform.localScale.y, 2);
		Assert.Equal("RedGas", Find("GasText").GetComponent<MeshRenderer>().material.mainTexture.name);
		// Refilling 90 units in 54 minutes is 36 s per unit.
		Assert.Equal("54 m : 0 s", TextOf("RefillTimeText"));

		ClickOn("3DGasTankButton");
		Assert.True(Active("RefillTankButton") && !Active("RefillPlayButton"));
		// Refilling spends the one barrel and fills the tank; the overlay then offers a run
		// instead.
		Press("RefillGasTank");
		Assert.Equal(100f, Data.AvailableGasInTank);
		Assert.Equal(0, Data.CollectedBarrel);
		Assert.True(Active("RefillPlayButton") && !Active("RefillTankButton"));

		Data.AddGasInTank(-90f);
		UseUpTheAd();
		Press("UpdateRefillGasTankUI");
		// With no barrel and the ad used up, the overlay points to the shop.
		Assert.True(Active("ShopBarrelButton") && !Active("WatchAdForFreeRunButton"));

		// Backdating PlayTime by 30 minutes at 36 s per unit adds 50 units, taking the tank from
		// 10 to 60 and leaving 40 units, or 24 minutes.
		PlayerPrefs.SetString("PlayTime", DateTime.UtcNow.AddMinutes(-30).Ticks.ToString());
		Host.Wait(1.1f);
		Assert.InRange(Data.AvailableGasInTank, 60f, 60.1f);
		Assert.Equal("GreenGas", Find("GasText").GetComponent<MeshRenderer>().material.mainTexture.name);
		Assert.Equal("24 m : 0 s", TextOf("RefillTimeText"));
		Data.AddGasInTank(100f);
		Host.Wait(1.1f);
		Assert.Equal("00:00", TextOf("RefillTimeText"));
	}

	[Fact]
	public void TheDailyGiftGivesAToolboxRewardOnceADay()
	{
		LaunchToMenu();
		Host.Wait(1.1f);
		Assert.True(Active("RewardAvailableIndicator"));

		// The first claim shows the reward, counts day 1 and starts a countdown from 24 hours.
		Press("ShowUpdatedDailyGiftsUIButton");
		Assert.True(Active("RewardsUI") && Active("PromotionUI") && !Active("DailyGiftsUI"));
		Assert.Equal(1, PlayerPrefs.GetInt("DailyRewardDayCount"));
		Host.Wait(1.1f);
		Assert.False(Active("RewardAvailableIndicator"));
		Assert.StartsWith("23 h : 59 m : 5", TextOf("DailyGiftsDelayText"));
		Assert.StartsWith("23:59:5", TextOf("DailyGiftsDelayButtonText"));

		Find("RewardsUI").SetActive(false);
		Press("ShowUpdatedDailyGiftsUIButton");
		Assert.True(Active("DailyGiftsUI") && !Active("RewardsUI"));

		// Backdating PlayDate by 25 hours makes the gift due again, with no delay left.
		PlayerPrefs.SetString("PlayDate", DateTime.UtcNow.AddHours(-25).Ticks.ToString());
		Host.Wait(1.1f);
		Assert.True(Active("RewardAvailableIndicator"));
		Assert.Equal("00:00", TextOf("DailyGiftsDelayButtonText"));
		Assert.Equal(0, Data.TimeDelayForDailyGifts());
		Press("ShowUpdatedDailyGiftsUIButton");
		Assert.True(Active("RewardsUI"));
	}

	[Fact]
	public void SettingsFlipSaveAndApplyAndTheBackButtonsFollowTheState()
	{
		LaunchToMenu();
		AudioController audio = AudioController.current_audiocontroller;
		Press("SoundToggle");
		Assert.Equal(0, PlayerPrefs.GetInt("SoundStat"));
		Assert.False(Find("SoundTick").activeSelf);
		// Sound off leaves AudioListener.volume at 1; the test expects the music toggle to drop it
		// to 0 and stop the menu music.
		Assert.Equal(1f, AudioListener.volume);
		Press("MusicToggle");
		Assert.Equal(0, PlayerPrefs.GetInt("MusicStat"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(audio.MainMenuAS.isPlaying);
		Press("MusicToggle");
		Assert.True(audio.MainMenuAS.isPlaying && Find("MusicTick").activeSelf);
		Press("VSyncToggle");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.False(Find("VSyncTick").activeSelf);

		Press("OptionsBack");
		// OptionsBack returns to whichever panel was current: the menu here, and the pause panel
		// during a run below.
		Assert.True(Active("MainMenuUI") && !Active("GamePausedUI"));
		Press("PromotionUIBack");
		Assert.True(Active("MainMenuUI"));
		ClickOn("3DShopButton");
		Press("PromotionUIBack");
		Assert.False(Active("MainMenuUI"));

		Play();
		Press("PauseGame");
		Press("OptionsBack");
		Assert.True(Active("GamePausedUI") && !Active("MainMenuUI"));
	}

	[Fact]
	public void TheShopIndicatorShowsWhileSomethingIsAffordableAndRateOpensTheStorePage()
	{
		LaunchToMenu();
		GameObject indicator = Find("ShopIndicator");
		Assert.True(indicator.activeSelf);
		Assert.Equal(new Vector3(0f, 180f, 0f), indicator.GetComponent<AutoMoveAndRotate>().rotateDegreesPerSecond.value);

		Data.AddUpgradeToken(-10);
		Data.AddGasCan(-5);
		Data.AddCoin(-1500);
		Press("UpdateShopIndicatorStatus");
		// With no tokens or gas cans and 1500 coins, the indicator hides.
		Assert.False(indicator.activeSelf);

		Data.AddUpgradeToken(100);
		Press("UpdateShopIndicatorStatus");
		Assert.True(indicator.activeSelf);
		// With all six cars unlocked and at level 4, the 100 tokens have nothing to buy, so the
		// indicator hides again.
		for (int car = 0; car < 6; car++)
		{
			Data.UnlockCar(car);
			PlayerPrefs.SetInt("ShieldLevel" + car, 4);
			PlayerPrefs.SetInt("MagnetLevel" + car, 4);
			PlayerPrefs.SetInt("ScoreMultiplierLevel" + car, 4);
		}
		Press("UpdateShopIndicatorStatus");
		Assert.False(indicator.activeSelf);

		Assert.Contains("OpenURL: market://details?id=com.example.endlessrunner", Printed(() => Press("RateGame")));
	}
}
