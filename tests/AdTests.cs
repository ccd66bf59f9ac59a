/*
 * Exercises the rewarded-ad flows through the Host. Each test reaches the menu, presses buttons by
 * name, advances game time with Host.Wait and reads GameData and GameController. As these tests
 * use it, the number passed with ShowRewardedAd picks the reward: 0 continues a crash, 1 doubles
 * game-over coins, 2 gives a free run from the refill overlay, and 3 is the menu gift.
 */
using Heyzap;
using UnityEngine.UI;
using Xunit;
using State = GameController.GameState;

public class AdTests : GameTest
{
	/// <summary>
	/// Restarts the run, clears the traffic and optionally spends the ready ad. It then sets the
	/// run's coins, puts a car ahead of the player and waits up to 60 s of frames for game over.
	/// </summary>
	void CrashIntoGameOver(int coins, bool adReady = true)
	{
		Press("RestartGame");
		Quiet();
		if (!adReady)
		{
			UseUpTheAd();
		}
		Game.UpdateCoin(coins);
		Spawn(1, 0, 0f, 3f);
		WaitFor(() => CurrentState == State.gameOver);
	}

	static bool DoubleCoinsPressable => Find("DoubleCoinButton").GetComponent<Button>().interactable;

	[Fact]
	public void TheGasCanAdButtonShowsThreeSecondsInAndFollowsTheAdEveryFiveSeconds()
	{
		LaunchToMenu();
		// Counting the 0.5 s that Press waits, the button is still hidden 2.8 s after GoToMainMenu
		// and shown by 3.2 s.
		Host.Wait(2.3f);
		Assert.False(Active("GetAGasCanButton"));
		Host.Wait(0.4f);
		Assert.True(Active("GetAGasCanButton"));

		UseUpTheAd();
		Host.Wait(4f);
		Assert.True(Active("GetAGasCanButton"));
		Host.Wait(1.2f);
		Assert.False(Active("GetAGasCanButton"));
	}

	[Fact]
	public void AnAdContinuesTheFirstCrashForFreeButNotALaterOne()
	{
		LaunchToMenu();
		Play();
		Quiet();
		Spawn(1, 0, 0f, 3f);
		Host.Wait(1f);
		Assert.True(Active("ContinueWithAdButton") && !Active("ContinueWithGasCanButton"));

		Press("ShowRewardedAd", 0);
		Assert.Equal(State.gamePaused, CurrentState);
		Host.Wait(4f);
		Assert.Equal(State.gameRunning, CurrentState);
		// Still the starting 5, so the ad continue spent no gas can; the second crash's continue
		// costs 2.
		Assert.Equal(5, Data.CollectedGasCan);

		Spawn(1, 0, 0f, 3f);
		Host.Wait(1f);
		Assert.True(Active("ContinueWithGasCanButton") && !Active("ContinueWithAdButton"));
		Assert.Equal("2", TextOf("ContinueCostGasCan"));
	}

	[Fact]
	public void AnAdDoublesAGameOverPayoutAboveTenAndUpToFiveHundred()
	{
		LaunchToMenu();
		Play();
		CrashIntoGameOver(20);
		Assert.True(DoubleCoinsPressable);
		// The 3000 start plus the 20 run coins; the ad then adds the same 20 again.
		Assert.Equal(3020, Data.CollectedCoins);

		Press("ShowRewardedAd", 1);
		Assert.Equal(3040, Data.CollectedCoins);
		Assert.Equal("+40", TextOf("GameOverCoinText"));
		Assert.Equal("+ 20", TextOf("CoinsReward"));
		Assert.True(Active("PromotionUI"));

		// Doubling is offered only above 10 and up to 500 coins, and only while an ad is ready.
		CrashIntoGameOver(10);
		Assert.False(DoubleCoinsPressable);
		CrashIntoGameOver(500);
		Assert.True(DoubleCoinsPressable);
		CrashIntoGameOver(501);
		Assert.False(DoubleCoinsPressable);
		CrashIntoGameOver(20, false);
		Assert.False(DoubleCoinsPressable);
	}

	[Fact]
	public void AnAdFromTheRefillOverlayAddsOneRunsFuelAndStartsARun()
	{
		LaunchToMenu();
		Data.AddGasInTank(-90f);
		Data.AddBarrel(-1);
		ClickOn("3DGasTankButton");
		Assert.True(Active("WatchAdForFreeRunButton") && !Active("ShopBarrelButton"));

		Press("ShowRewardedAd", 2);
		Host.Wait(0.5f);
		Assert.Equal(State.gameRunning, CurrentState);
		Assert.InRange(Data.AvailableGasInTank, 10f, 10.1f);
	}

	[Fact]
	public void AGiftAdGivesAGasCan()
	{
		LaunchToMenu();
		Host.Wait(3f);
		Press("ShowRewardedAd", 3);
		Assert.Equal(6, Data.CollectedGasCan);
		Assert.True(Active("PromotionUI") && Active("GasCanReward"));
		Assert.Equal("+ 1", TextOf("GasCanReward"));
	}

	[Fact]
	public void AClosedAdEndsTheRunAndAFailedOneReturnsToTheMenuAndAnotherIsFetched()
	{
		LaunchToMenu();
		Play();
		Quiet();
		Spawn(1, 0, 0f, 3f);
		Host.Wait(1f);
		Host.Run("closead");
		Press("ShowRewardedAd", 0);
		Assert.Equal(State.gameOver, CurrentState);
		Assert.True(HZIncentivizedAd.IsAvailable());

		Press("GoToMainMenu");
		Host.Wait(3f);
		// A failed gift ad gives nothing and returns to the menu, yet a new ad is fetched.
		HZIncentivizedAd.NextResult = "failed";
		Press("ShowRewardedAd", 3);
		Assert.Equal(State.mainMenu, CurrentState);
		Assert.True(Active("MainMenuUI"));
		Assert.Equal(5, Data.CollectedGasCan);
		Assert.True(HZIncentivizedAd.IsAvailable());
	}

	[Fact]
	public void TheAdToolsOpenTheTestSuite()
	{
		LaunchToMenu();
		Assert.Contains("test suite opened", Printed(() => Press("OpenAdTools")));
	}
}
