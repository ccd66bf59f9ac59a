/*
 * Checks a run from start to game over: fuel charged per play, speed and score growth, how the
 * pooled road, traffic and pickups are reused, lane changes, each power-up, continues after a
 * crash, pausing, the game-over payout and the sounds for each state. Time, clicks and taps are
 * simulated through Host, so durations are the test's own waits. Spawn places pooled objects in
 * front of the player: pool 1 holds traffic cars, and in pool 2 index 0 is a coin, 1 a shield, 2 a
 * magnet, 3 a score boost and 4 an upgrade token, as the assertions show. Car places a traffic car
 * at a chosen spot and speed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = GameController.GameState;

public class RunTests : GameTest
{
	[Fact]
	public void PlayChargesFuelThenRampsSpeedAndScoresWithTheCarsBonus()
	{
		LaunchToMenu();
		Data.UnlockCar(1);
		Data.SetCurrentCar(1);

		// The state is read right after the press, while it is still gameStart and the fuel has
		// already been taken.
		Host.Press("PlayGame", 0);
		Assert.Equal(State.gameStart, CurrentState);
		Assert.Equal(100f - Game.FuelCostPerRun, Data.AvailableGasInTank, 2);
		Host.Wait(0.1f);
		Assert.Equal(State.gameRunning, CurrentState);
		CloseInstructions();
		Quiet();
		// After 30 seconds the speed has ramped to 6.5 to 6.8, and the score is the distance plus
		// car 1's tenth, so about 180 distance gives about 198 points, to within 2.
		Host.Wait(30f);

		Assert.InRange(GameController.GameSpeed, 6.5f, 6.8f);
		Assert.InRange(Game.CurrentTraveledDistance, 170, 200);
		Assert.Equal(Game.CurrentTraveledDistance * 1.1f, GameController.CurrentScore, 2f);
		Assert.Equal(GameController.CurrentScore.ToString(), TextOf("ScoreText"));
	}

	[Fact]
	public void WithoutEnoughFuelPlayOpensTheRefillScreenButCarFiveRunsFree()
	{
		LaunchToMenu();
		// This leaves 10 in the tank, which is not enough for a run.
		Data.AddGasInTank(-90f);

		Press("PlayGame");
		Assert.Equal(State.mainMenu, CurrentState);
		Assert.True(Active("RefillGasTankUI"));

		Data.UnlockCar(5);
		Data.SetCurrentCar(5);
		Press("PlayGame");
		Assert.Equal(State.gameRunning, CurrentState);
		// Car 5 starts without the fuel charge, so the tank stays at 10, with only 0.1 of slack.
		Assert.InRange(Data.AvailableGasInTank, 10f, 10.1f);
	}

	[Fact]
	public void TheWorldScrollsPastAndIsTakenAgainFromThePools()
	{
		LaunchToMenu();
		Play();
		Press("EnableHeadStart");
		// A head start moves the run fast enough to pass 100 distance within 14 seconds.
		Host.Wait(14f);

		Assert.Equal(State.gameRunning, CurrentState);
		Assert.True(Game.CurrentTraveledDistance > 100);
		// The furthest road block stays 41 to 60 ahead, and there are never more than 10 level
		// pieces, so blocks that have been passed are reused.
		Assert.InRange(Pooled(0).Max(block => block.transform.position.z), 41f, 60f);
		Assert.True(ObjectPoolManager.current_poolmanager.LevelCollection.Count <= 10);
		Assert.NotEmpty(Pooled(1));
		Assert.NotEmpty(Pooled(2));
		// Nothing active sits behind z = -21, so cars and pickups that have been passed are taken
		// back into their pools.
		Assert.All(Pooled(0).Concat(Pooled(1)).Concat(Pooled(2)), item => Assert.True(item.transform.position.z > -21f));
		Assert.Equal(new Vector3(0f, 5f, -9f), CameraController.current_cameracontroller.transform.position);
		Assert.Equal(60f, Camera.main.fieldOfView, 1f);
	}

	[Fact]
	public void TrafficRowsKeepALaneFreeAndPickupSetsBringAPowerUpEachCycle()
	{
		LaunchToMenu();
		Play();
		Quiet();
		ObstacleGenerator traffic = ObstacleGenerator.current_obstaclegenerator;
		// With a possibility of 100, every generation roll succeeds, so the counts below are
		// exact.
		traffic.SpawnPossibility = 100;
		traffic.DisableScript = false;
		PickupGenerator pickups = PickupGenerator.current_pickupgenerator;
		pickups.CoinSpawnPossibility = 100;
		pickups.PowerupSpawnPossibility = 100;

		traffic.GenerationCall();
		pickups.DisableScript = false;
		pickups.GenerationCall();

		GameObject[] cars = Pooled(1);
		Assert.Equal(6, cars.Length);
		// Rows lie 9 units apart from z = 25, so for example a car at z = 34 falls in row 1. Each
		// row uses just two distinct x positions, which leaves one lane free.
		foreach (var row in cars.GroupBy(car => (int)((car.transform.position.z - 25f) / 9f)))
		{
			Assert.Equal(2, row.Select(car => car.transform.position.x).Distinct().Count());
		}
		int powerUps = 0;
		// Pickups are deactivated after each set so the next count covers only the set made by the
		// latest call. Each set holds 9 coins, and over a full PowerupSpawnAtCycle cycle exactly
		// one power-up appears.
		for (int set = 0; set < pickups.PowerupSpawnAtCycle; set++)
		{
			Assert.Equal(9, Pooled(2).Count(item => item.tag == "coin"));
			powerUps += Pooled(2).Count(item => item.tag != "coin");
			foreach (GameObject pickup in Pooled(2))
			{
				pickup.SetActive(false);
			}
			pickups.GenerationCall();
		}
		Assert.Equal(1, powerUps);
	}

	[Fact]
	public void TrafficSteersAroundAndBrakesBehindSlowerCars()
	{
		LaunchToMenu();
		Play();
		Quiet();
		// A slow car 7 units ahead of a faster one in the same lane.
		GameObject slow = Car(-Scenes.Lane, 27f, 2f);
		GameObject fast = Car(-Scenes.Lane, 20f, 4f);
		Host.Wait(0.5f);

		// The faster car has moved out of its lane, braked below its set speed and shown its red
		// mark, while the slower car ahead shows none.
		Assert.True(fast.transform.position.x > -Scenes.Lane + 0.2f);
		Assert.True(fast.GetComponent<ObstacleCarAI>().CurrentVelocity < 4f);
		Assert.True(fast.GetComponent<ObstacleCarAI>().RedMark.activeSelf);
		Assert.False(slow.GetComponent<ObstacleCarAI>().RedMark.activeSelf);
	}

	static GameObject Car(float x, float z, float velocity)
	{
		// Takes item 0 of the traffic pool and sets speed and place before activating it.
		GameObject car = ObjectPoolManager.current_poolmanager.GetPooledObjectFromInventory(1, 0);
		car.GetComponent<ObstacleCarAI>().CurrentVelocity = velocity;
		car.transform.position = new Vector3(x, 0f, z);
		car.SetActive(true);
		return car;
	}

	[Fact]
	public void ClicksAndTapsChangeOneLaneAtATimeWithinTheRoad()
	{
		LaunchToMenu();
		Play();
		Quiet();

		// Each input moves one lane, and a second left click at the left lane leaves the car
		// there.
		Host.Click(LeftX, LaneY);
		Host.Wait(1f);
		Assert.Equal(-Scenes.Lane, Player.transform.position.x, 1);
		Host.Click(LeftX, LaneY);
		Host.Wait(1f);
		Assert.Equal(-Scenes.Lane, Player.transform.position.x, 1);
		Host.Tap(RightX, LaneY);
		Host.Wait(1f);
		Assert.Equal(0f, Player.transform.position.x, 1);
	}

	[Fact]
	public void TrafficAndPickupsWaitUntilBothSidesAreTappedInTheInstructions()
	{
		LaunchToMenu();
		// The plain press, not Play, leaves the first-run instructions showing.
		Press("PlayGame");
		Host.Wait(5f);
		// With only the left side tapped, the instructions stay, nothing spawns and the speed
		// stays at the start value.
		Host.Tap(LeftX, LaneY);
		Host.Wait(5f);

		Assert.True(Active("GameInstructionsControl"));
		Assert.Empty(Pooled(1).Concat(Pooled(2)));
		Assert.Equal(Game.StartSpeed, GameController.GameSpeed);

		// The right tap completes the instructions, records the flag both in data and in
		// PlayerPrefs, and lets traffic and pickups appear within 10 seconds.
		Host.Tap(RightX, LaneY);
		Assert.False(Active("GameInstructionsControl"));
		Assert.True(Data.InstructionsShownGame);
		Assert.Equal(1, PlayerPrefs.GetInt("InstructionsShownGame"));
		WaitFor(() => Pooled(1).Length > 0 && Pooled(2).Length > 0, 10f);
	}

	[Fact]
	public void CoinsCountOneAndTwoUnderAFullyUpgradedScoreBoost()
	{
		LaunchToMenu();
		// Four score-multiplier upgrades, the full level, before the run.
		Data.AddUpgradeToken(20);
		ClickOn("3DGarrageButton");
		for (int level = 0; level < 4; level++)
		{
			Press("UpgradeSocerMultiplier");
		}
		Play();
		Quiet();

		Spawn(2, 0, 0f, 3f);
		Host.Wait(1f);
		Assert.Equal("1", TextOf("CoinText"));
		// A coin counts 1 on its own and 2 under the boost, so the counter goes from 1 to 3.
		Spawn(2, 3, 0f, 3f);
		Host.Wait(1f);
		Assert.True(Player.ScoreBoostEnabled);
		Spawn(2, 0, 0f, 3f);
		Host.Wait(1f);
		Assert.Equal("3", TextOf("CoinText"));
	}

	[Fact]
	public void AMagnetPullsCoinsFromTheNextLaneUntilItRunsOut()
	{
		LaunchToMenu();
		Play();
		Quiet();

		// A coin one lane over is missed without a magnet and collected with one.
		Spawn(2, 0, Scenes.Lane, 4f);
		Host.Wait(2f);
		Assert.Equal(0, Game.CurrentCollectedCoins);

		Spawn(2, 2, 0f, 3f);
		Host.Wait(1f);
		Assert.True(Player.MagnetEnabled && Active("MagnetClock"));
		Spawn(2, 0, Scenes.Lane, 4f);
		Host.Wait(2f);
		Assert.Equal(1, Game.CurrentCollectedCoins);

		// After MagnetPowerTime more seconds the magnet and its clock are gone.
		Host.Wait(Player.MagnetPowerTime);
		Assert.False(Player.MagnetEnabled || Active("MagnetClock"));
	}

	[Fact]
	public void AShieldSmashesCarsAtAQuarterMoreSpeedAndRestoresAllWhenItEnds()
	{
		LaunchToMenu();
		Data.AddUpgradeToken(20);
		ClickOn("3DGarrageButton");
		for (int level = 0; level < 4; level++)
		{
			Press("UpgradeShield");
		}
		Play();
		Quiet();
		BoxCollider box = Player.GetComponent<BoxCollider>();
		// Collider size saved before the shield, to check that it comes back afterwards.
		Vector3 normalSize = box.size;

		Spawn(2, 1, 0f, 3f);
		Host.Wait(1f);
		Assert.True(Player.ShieldEnabled && Active("ShieldClock"));
		Assert.Equal(1.25f, GameController.GameSpeedMultiplier);
		Assert.Equal(Player.ShieldedColliderSize, box.size);
		// Hitting this car with the shield smashes it: the run goes on, the car is thrown up, and
		// the coin count reads 2.
		GameObject car = Spawn(1, 0, 0f, 4f);
		Host.Wait(1f);

		Assert.Equal(State.gameRunning, CurrentState);
		Assert.Equal(1, Game.CurrentCarSmashed);
		Assert.Equal(2, Game.CurrentCollectedCoins);
		Assert.True(car.transform.position.y > 0.5f);
		float shielded = GameController.GameSpeed;
		// The shield was picked up about 2 seconds earlier, so at ShieldPowerTime - 1 it is still
		// on, and 2 seconds later it has ended.
		Host.Wait(Player.ShieldPowerTime - 3f);
		Assert.True(Player.ShieldEnabled);
		Host.Wait(2f);
		Assert.False(Player.ShieldEnabled || Active("ShieldClock"));
		Assert.Equal(1f, GameController.GameSpeedMultiplier);
		Assert.Equal(normalSize, box.size);
		// When the shield ends, the speed drops back by the 1.25 factor, allowing 0.5 for the ramp
		// in the meantime.
		Assert.InRange(GameController.GameSpeed, shielded / 1.25f, shielded / 1.25f + 0.5f);
	}

	[Fact]
	public void AScoreBoostDoublesTheScoreRateForItsTime()
	{
		LaunchToMenu();
		Play();
		Quiet();
		int before = GameController.CurrentScore;
		Host.Wait(2f);
		// Score gained over 2 plain seconds, the base for the boosted rate.
		int plain = GameController.CurrentScore - before;

		Spawn(2, 3, 0f, 2f);
		Host.Wait(0.5f);
		before = GameController.CurrentScore;
		Host.Wait(2f);
		// Under the boost the same 2 seconds earn twice as much, within 2 points.
		Assert.InRange(GameController.CurrentScore - before, 2 * plain - 2, 2 * plain + 2);

		Host.Wait(Player.ScoreBoostPowerTime);
		Assert.Equal(1f, GameController.ScoreMultiplier);
		Assert.False(Active("ScoreBoostClock"));
	}

	[Fact]
	public void AHeadStartIsAShieldForTwiceTheTimeAtOneAndAHalfTimesTheSpeed()
	{
		LaunchToMenu();
		Play();
		Quiet();

		// Using one of the two granted head starts leaves 1, and the speed multiplier becomes 1.5.
		Press("EnableHeadStart");
		Assert.Equal(1, Data.CollectedHeadStart);
		Assert.Equal(1.5f, GameController.GameSpeedMultiplier);
		// The shield lasts twice ShieldPowerTime: still on 1 second before that, off 1 second
		// after.
		Host.Wait(2f * Player.ShieldPowerTime - 1f);
		Assert.True(Player.ShieldEnabled);
		Host.Wait(1f);
		Assert.False(Player.ShieldEnabled);
		Assert.Equal(1f, GameController.GameSpeedMultiplier);
	}

	[Fact]
	public void OfflineACrashOffersContinuesForOneTwoAndFourCansThatClearNearbyCars()
	{
		// Keeps the ad continue unavailable, so only the gas-can button is offered.
		Heyzap.HZIncentivizedAd.Offline = true;
		LaunchToMenu();
		// With 5 more cans the total covers all three continues, 1 + 2 + 4 = 7.
		Data.AddGasCan(5);
		Play();
		Quiet();

		int[] costs = { 1, 2, 4 };
		foreach (int cost in costs)
		{
			Spawn(1, 0, Player.transform.position.x, 3f);
			WaitFor(() => CurrentState == State.playerDeath, 1f);
			Assert.True(Player.SmokeAtCrash.activeSelf);
			Assert.False(Player.TailSmoke.activeSelf);
			Host.Wait(0.5f);
			Assert.True(Active("ContinueWithGasCanButton") && !Active("ContinueWithAdButton"));
			Assert.Equal(cost.ToString(), TextOf("ContinueCostGasCan"));
			// The near car at z = 5 must be cleared by the continue, while the far one at z = 30
			// stays.
			GameObject near = Spawn(1, 0, Scenes.Lane, 5f);
			GameObject far = Spawn(1, 0, -Scenes.Lane, 30f);
			int cans = Data.CollectedGasCan;

			Press("ContinueGameGasCan");
			Assert.Equal(cans - cost, Data.CollectedGasCan);
			Assert.False(near.activeSelf);
			Assert.True(far.activeSelf);
			Assert.Equal("3", TextOf("ResumeCounter"));
			// The resume counter starts at 3 and reaches GO within 2.8 seconds, and the run
			// resumes 0.5 seconds later.
			Host.Wait(2.8f);
			Assert.Equal("GO", TextOf("ResumeCounter"));
			Host.Wait(0.5f);
			Assert.Equal(State.gameRunning, CurrentState);
			// The far car is removed so it cannot hit the player in the next round.
			far.SetActive(false);
		}
	}

	[Fact]
	public void TheContinueBarRunsOutIntoGameOverAndLaterContinuesNeedTheCans()
	{
		LaunchToMenu();
		Play();
		Quiet();

		Spawn(1, 0, 0f, 3f);
		Host.Wait(1f);
		// One second after the crash the continue bar has partly drained, and it reaches game over
		// within 3 more seconds.
		Assert.InRange(Game.ContinueTimer.value, 0.7f, 0.95f);
		Host.Wait(3f);
		Assert.Equal(State.gameOver, CurrentState);

		Press("RestartGame");
		Quiet();
		// With ContinueCount set to 3, the next crash goes straight to game over within 2 seconds.
		Game.ContinueCount = 3;
		Spawn(1, 0, 0f, 3f);
		WaitFor(() => CurrentState != State.gameRunning, 2f);
		Assert.Equal(State.gameOver, CurrentState);
	}

	[Fact]
	public void PauseFreezesTheRunAndResumeCountsDownBackToSpeed()
	{
		LaunchToMenu();
		Play();
		Quiet();
		Host.Wait(1f);

		Press("PauseGame");
		int score = GameController.CurrentScore;
		// Score and road position are recorded at the pause to show that both stay frozen.
		Vector3 road = Pooled(0)[0].transform.position;
		Host.Wait(2f);
		Assert.Equal(State.gamePaused, CurrentState);
		Assert.Equal(score, GameController.CurrentScore);
		Assert.Equal(road, Pooled(0)[0].transform.position);

		Host.Press("AtResume", 0);
		Host.Wait(0.25f);
		// Sampled every 0.5 seconds from 0.25 seconds in, each label shows twice, so every count
		// lasts about a second.
		string counts = "";
		for (int step = 0; step < 8; step++)
		{
			counts += TextOf("ResumeCounter") + " ";
			Host.Wait(0.5f);
		}
		Assert.Equal("3 3 2 2 1 1 GO GO ", counts);
		Host.Wait(0.5f);
		Assert.Equal(State.gameRunning, CurrentState);
		Assert.True(GameController.GameSpeed >= Game.StartSpeed);
		// Once resumed, the run earns at least one point and no more than 1.5 seconds' worth at
		// the current speed.
		Assert.InRange(GameController.CurrentScore - score, 1, 1.5f * GameController.GameSpeed);
	}

	[Fact]
	public void GameOverSavesTheBestScoreAndPaysCoinsWithTheCarsBonus()
	{
		LaunchToMenu();
		Data.UnlockCar(1);
		Data.SetCurrentCar(1);
		Play();
		Quiet();
		Host.Wait(3f);
		// Ten coins are credited directly, then an upgrade-token pickup adds one token.
		Game.UpdateCoin(10);
		Spawn(2, 4, 0f, 3f);
		Host.Wait(1f);
		Spawn(1, 0, 0f, 3f);
		WaitFor(() => CurrentState == State.gameOver);

		Assert.True(GameController.CurrentScore > 0);
		Assert.Equal(GameController.CurrentScore, PlayerPrefs.GetInt("TopScore"));
		// Car 1 adds 1 coin on 10 as a bonus, so 3011 coins are paid out and there are 11 tokens,
		// 10 granted plus 1 picked up.
		Assert.Equal("+10 (+1)", TextOf("GameOverCoinText"));
		Assert.Equal(3000 + 11, Data.CollectedCoins);
		Assert.Equal(11, Data.CollectedUpgradeToken);
		Assert.True(Active("GameOverUI"));

		// Restart goes straight back into a run without the main menu. After the second game over
		// the rate screen shows instead of the game-over screen.
		Press("RestartGame");
		Assert.False(Active("MainMenuUI"));
		Host.Wait(1f);
		Assert.Equal(State.gameRunning, CurrentState);
		Quiet();
		Spawn(1, 0, 0f, 3f);
		WaitFor(() => CurrentState == State.gameOver);
		Assert.True(Active("RateUI"));
		Assert.False(Active("GameOverUI"));

		Press("GoToMainMenu");
		Assert.Equal(State.mainMenu, CurrentState);
		Assert.True(Active("MainMenuUI"));
		Host.Press("ExitGame", 0);
		Assert.True(Host.Quit);
	}

	[Fact]
	public void SoundFollowsTheStateAndTheEventsButNotWithSoundOff()
	{
		LaunchToMenu();
		AudioController audio = AudioController.current_audiocontroller;
		Assert.True(audio.MainMenuAS.isPlaying && !audio.GameLoopAS.isPlaying);

		Play();
		Quiet();
		Assert.True(audio.GameLoopAS.isPlaying && !audio.MainMenuAS.isPlaying);
		Assert.True(audio.ASCar.isPlaying && audio.ASCar.clip == audio.Engine);
		foreach ((int index, AudioSource source, AudioClip clip) in new[] { (0, audio.AScoin, audio.Coin), (2, audio.ASPowerUp, audio.PowerUp), (4, audio.ASPowerUp, audio.Token) })
		{
			Spawn(2, index, 0f, 2f);
			Host.Wait(0.6f);
			Assert.True(source.isPlaying && source.clip == clip);
		}
		// Turns alternate direction, at most six, until a skid clip has been assigned.
		for (int turn = 0; turn < 6 && audio.ASskid.clip == null; turn++)
		{
			Host.Click(turn % 2 == 0 ? LeftX : RightX, LaneY);
		}
		Assert.True(audio.ASskid.isPlaying && audio.ASskid.clip == audio.Skid);
		Assert.True(audio.ASGearUp.isPlaying && audio.ASGearUp.clip == audio.Acceleration);

		Press("PauseGame");
		// Pausing halves the game loop volume.
		Assert.Equal(0.5f, audio.GameLoopAS.volume);
		Host.Press("AtResume", 0);
		Host.Wait(4f);
		Press("SoundToggle");
		// The coin source is stopped first so the check below only sees sound from this pickup.
		// With sound off the coin still counts, as the second one, but no sound plays.
		audio.AScoin.Stop();
		Spawn(2, 0, Player.transform.position.x, 2f);
		Host.Wait(0.6f);
		Assert.Equal(2, Game.CurrentCollectedCoins);
		Assert.False(audio.AScoin.isPlaying);
		Press("SoundToggle");

		// A shield then a car plays the smash clip, and once the shield time has run out, a car
		// causes a crash that plays the crash clip at half loop volume.
		Spawn(2, 1, Player.transform.position.x, 2f);
		Host.Wait(0.6f);
		Spawn(1, 0, Player.transform.position.x, 3f);
		Host.Wait(0.5f);
		Assert.Equal(audio.Smash, audio.ASextra.clip);
		Host.Wait(Player.ShieldPowerTime);
		Spawn(1, 0, Player.transform.position.x, 3f);
		WaitFor(() => CurrentState == State.playerDeath, 2f);
		Host.Wait(0.5f);
		Assert.Equal(audio.Crash, audio.ASextra.clip);
		Assert.Equal(0.5f, audio.GameLoopAS.volume);
		WaitFor(() => CurrentState == State.gameOver);
		Assert.True(audio.MainMenuAS.isPlaying && !audio.GameLoopAS.isPlaying && !audio.ASCar.isPlaying);
	}
}
