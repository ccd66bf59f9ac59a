/*
 * Drives the game through its menus and runs to check the Play Games link: sign-in at launch and
 * from the menu, merging the best score with the leaderboard, achievement reports, the leaderboard
 * and achievement screens, and cloud save and load. Each test first signs in by launching with the
 * connection responder running. Offline stops the responder so a step can run as signed out, and
 * RemoteBest reads back what the service holds. Achievement traffic is checked through the text
 * captured by Printed, so an empty capture means nothing reached the service.
 */
using System;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = GameController.GameState;

public class PlayGamesTests : GameTest
{
	/// <summary>
	/// Leaderboard id used both to query and report scores and to match the text printed when the
	/// leaderboard screen opens.
	/// </summary>
	const string Board = "leaderboard_top_score";

	/// <summary>
	/// Returns the signed-in player's all-time score on Board. The value is read as soon as
	/// LoadScores returns, so it reflects the callback only if the callback runs during that call;
	/// otherwise the -1 start value comes back.
	/// </summary>
	static long RemoteBest()
	{
		long best = -1;
		PlayGamesPlatform.Instance.LoadScores(Board, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => best = data.PlayerScore.value);
		return best;
	}

	/// <summary>
	/// Runs action with the responder stopped, so sign-in attempts inside it fail. The finally
	/// restarts the responder even when an assertion inside action throws, so later steps and tests
	/// are not left offline.
	/// </summary>
	static void Offline(Action action)
	{
		Responder.Stop();
		try
		{
			action();
		}
		finally
		{
			Responder.Start();
		}
	}

	[Fact]
	public void TheStartSignsInWhenTheConnectionCheckPassesAndStaysOfflineWithoutIt()
	{
		// A launch with the responder running ends signed in and stores the service's local player
		// id as the current player.
		Launch();
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(PlayGamesPlatform.LocalPlayerId, Data.CurrentPlayerID);

		Offline(() =>
		{
			// Relaunching with no responder still reaches the main menu, only without
			// authentication.
			Launch();
			Assert.False(Social.localUser.authenticated);
			Assert.Equal(State.mainMenu, CurrentState);
		});
	}

	[Fact]
	public void SignInKeepsTheHigherBestForTheSamePlayerAndTakesTheRemoteOneForAnother()
	{
		LaunchToMenu();
		// The local best of 500 is above anything on the service, so signing in posts it and the
		// remote best becomes 500.
		Data.AddTopScore(500, Data.CurrentPlayerID);
		Press("SignInCall");
		Assert.Equal(500, RemoteBest());

		// Now the service holds 700, which is above the local 500, so the next sign-in takes 700
		// into local data.
		Social.ReportScore(700, Board, success => { });
		Press("SignInCall");
		Assert.Equal(700, Data.TopScore);

		// Local 900 beats remote 700, so sign-in keeps 900 and posts it.
		Data.AddTopScore(900, Data.CurrentPlayerID);
		Press("SignInCall");
		Assert.Equal(900, Data.TopScore);
		Assert.Equal(900, RemoteBest());

		// The stored player id is changed to another one, so sign-in treats the local data as
		// someone else's. The coins spent here come back to 3000 (the first-launch grant), the
		// best becomes the remote 900, the id is replaced by the local player id, and the open
		// stats screen shows the new coin count.
		Press("OpenPlayerStatUI");
		Data.AddCoin(-1000);
		PlayerPrefs.SetString("CurrentPlayerID", "someone-else");
		Press("SignInCall");
		Assert.Equal(3000, Data.CollectedCoins);
		Assert.Equal(900, Data.TopScore);
		Assert.Equal(PlayGamesPlatform.LocalPlayerId, PlayerPrefs.GetString("CurrentPlayerID"));
		Assert.Equal("3000", TextOf("PlayerStatCoin"));
	}

	[Fact]
	public void GameOverPostsTheBestAndReportsAchievementsOnlyWhenSignedIn()
	{
		LaunchToMenu();
		Play();
		Quiet();
		Host.Wait(5f);
		Spawn(1, 0, 0f, 3f);
		// Printed captures the output of the run until the spawned car's crash leads to game over.
		string printed = Printed(() => WaitFor(() => CurrentState == State.gameOver));

		Assert.Equal(GameController.CurrentScore, RemoteBest());
		Assert.Equal(PlayGamesPlatform.LocalPlayerId, Data.CurrentPlayerID);
		// achievement_13 advances by the distance travelled in the run, and achievement_24 is
		// reported with zero steps.
		Assert.Contains("achievement achievement_13 +" + Game.CurrentTraveledDistance + " steps", printed);
		Assert.Contains("achievement achievement_24 +0 steps", printed);

		Offline(() =>
		{
			// Sets a recognisable local player id so the signed-out run can be shown not to
			// overwrite it.
			Data.AddTopScore(0, "kept-local-id");
			Press("SignOutCall");
			Press("RestartGame");
			Quiet();
			Host.Wait(5f);
			Spawn(1, 0, 0f, 3f);
			printed = Printed(() => WaitFor(() => CurrentState == State.gameOver));
		});
		// Signed out, the game over reports nothing to the service but still stores the run's
		// score as the local best and keeps the local id.
		Assert.Equal("", printed);
		Assert.Equal(GameController.CurrentScore, Data.TopScore);
		Assert.Equal("kept-local-id", Data.CurrentPlayerID);
	}

	[Fact]
	public void GarageAndSpendingAchievementsReachTheServiceOnce()
	{
		LaunchToMenu();
		// Car 1 and 100 tokens let the garage upgrade all three power-ups four times each.
		Data.UnlockCar(1);
		Data.AddUpgradeToken(100);
		ClickOn("3DGarrageButton");
		for (int level = 0; level < 4; level++)
		{
			Press("UpgradeShield");
			Press("UpgradeMagnet");
			Press("UpgradeSocerMultiplier");
		}
		Press("GoToMainMenu");
		// Browsing back and forth in the car view must not repeat the unlock reports.
		string printed = Printed(() =>
		{
			ClickOn("3DCar1Button");
			Press("ShowPreviousCar");
			Press("ShowNextCar");
			Press("ShowPreviousCar");
		});
		// Splitting on the message gives one more piece than there are matches, so subtracting one
		// counts the occurrences.
		Assert.Equal(1, printed.Split("achievement achievement_1 unlocked").Length - 1);
		Assert.Equal(1, printed.Split("achievement achievement_0 unlocked").Length - 1);

		// Spending 1200 coins takes both spending achievements to 2 steps.
		Data.AddCoin(-1200);
		Assert.Equal(2, PlayGamesPlatform.Instance.GetAchievement("achievement_20").CurrentSteps);
		Assert.Equal(2, PlayGamesPlatform.Instance.GetAchievement("achievement_21").CurrentSteps);

		Press("SignOutCall");
		// Signed out, more spending leaves achievement_20 at 2 steps.
		Data.AddCoin(-1200);
		Assert.Equal(2, PlayGamesPlatform.Instance.GetAchievement("achievement_20").CurrentSteps);
	}

	[Fact]
	public void TheBoardsOpenOnlyWhenSignedIn()
	{
		LaunchToMenu();
		// Spending 500 coins gives achievement_20 its one step, which the achievements screen then
		// prints.
		Data.AddCoin(-500);
		Press("OpenPlayerStatUI");
		Assert.Contains("Leaderboard " + Board, Printed(() => Press("OpenLeaderboards")));
		Assert.Contains("achievement_20: locked, 1 steps", Printed(() => Press("OpenAchievements")));

		Press("SignOutCall");
		Assert.False(Social.localUser.authenticated);
		// Both button presses are captured and joined, so the single empty check covers both
		// screens.
		Assert.Equal("", Printed(() => Press("OpenLeaderboards")) + Printed(() => Press("OpenAchievements")));
	}

	[Fact]
	public void SaveThenLoadBringsTheSavedProgressBack()
	{
		LaunchToMenu();
		Press("OpenPlayerStatUI");
		// Loading before any save still leaves the 3000 starting coins.
		Press("LoadGame");
		Assert.Equal(3000, Data.CollectedCoins);

		Data.UnlockCar(2);
		Data.SetCurrentCar(2);
		Data.UpgradeMagnetLevel();
		Data.AddTopScore(1234, Data.CurrentPlayerID);
		Press("SaveGame");
		// Snapshot of the serialized save taken right after saving, to compare with the state
		// after loading.
		string saved = Data.GetSavedGameDataString();

		// These take the saved counts down to 500 coins and zero gas cans, head starts, barrels
		// and tokens, so only a working load can bring back the expected values.
		Data.AddCoin(-2500);
		Data.AddGasCan(-5);
		Data.AddHeadStart(-2);
		Data.AddBarrel(-1);
		Data.AddUpgradeToken(-8);
		Data.SetCurrentCar(0);
		Data.AddTopScore(0, Data.CurrentPlayerID);
		Press("OpenPlayerStatUI");
		Press("LoadGame");

		Assert.Equal(saved, Data.GetSavedGameDataString());
		// The expected token count is 8 where the first-launch grant is 10, since the magnet
		// upgrade before saving used tokens.
		Assert.Equal(new[] { 3000, 5, 2, 1, 8, 2, 1234 }, new[] { Data.CollectedCoins, Data.CollectedGasCan, Data.CollectedHeadStart, Data.CollectedBarrel, Data.CollectedUpgradeToken, Data.CurrentCar, Data.TopScore });
		Assert.Equal(1, Data.UnlockedCar[2]);
		Assert.Equal(1, Data.MagnetLevel[2]);
		Assert.Equal("1234", TextOf("PlayerStatTopScore"));
		// Both indicators must be hidden again once the save and the load have finished.
		Assert.False(Active("SavingIndicator") || Active("LoadingIndicator"));
	}

	[Fact]
	public void AStartWithNewLocalDataTakesTheServicesBestAndLoadsTheSavedGame()
	{
		LaunchToMenu();
		Play();
		Quiet();
		Host.Wait(2f);
		Spawn(1, 0, 0f, 3f);
		WaitFor(() => CurrentState == State.gameOver);
		int best = GameController.CurrentScore;
		Data.AddCoin(-500);
		Press("OpenPlayerStatUI");
		Press("SaveGame");

		// Deleting the prefs file makes the next launch start from fresh local data.
		File.Delete(Prefs);
		LaunchToMenu();
		Assert.True(Social.localUser.authenticated);
		// The fresh start has the 3000 starting coins but takes its best score from the service.
		Assert.Equal(new[] { best, 3000 }, new[] { Data.TopScore, Data.CollectedCoins });
		Press("OpenPlayerStatUI");
		Press("LoadGame");
		// Loading brings back the saved 2500, the 3000 starting coins less the 500 spent before
		// saving.
		Assert.Equal(2500, Data.CollectedCoins);
		Assert.Equal(best.ToString(), TextOf("PlayerStatTopScore"));
	}

	[Fact]
	public void ThePlayerStatsScreenShowsProgressAndAllowsTheServiceButtonsOnlyWhenSignedIn()
	{
		LaunchToMenu();
		Press("OpenPlayerStatUI");
		Assert.True(Active("PlayerStatUI") && !Active("MainMenuUI"));
		// Progress slider value checked to three decimal places.
		Assert.Equal(0.03f, UIController.current_uicontroller.PlayerProgressSlider.value, 3);
		// Coins, gas cans, upgrade tokens, head starts and barrels, as granted at first launch.
		Assert.Equal(new[] { "3000", "5", "10", "2", "1" }, new[] { TextOf("PlayerStatCoin"), TextOf("PlayerStatGasCan"), TextOf("PlayerStatUpgradeToken"), TextOf("PlayerStatHeadStart"), TextOf("PlayerStatBarrel") });
		Assert.True(Find("LeaderboardButton").GetComponent<Button>().interactable);

		Offline(() =>
		{
			Press("SignOutCall");
			Press("OpenPlayerStatUI");
			Assert.False(Find("SaveButton").GetComponent<Button>().interactable || Find("AchievementsButton").GetComponent<Button>().interactable);
		});
		// Reopening the stats screen once the responder is running again ends signed in, and the
		// save button is usable again.
		Press("OpenPlayerStatUI");
		Assert.True(Social.localUser.authenticated);
		Assert.True(Find("SaveButton").GetComponent<Button>().interactable);
	}
}
