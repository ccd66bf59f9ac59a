/*
 * Runs one play session as a state machine: main menu, start run, running, player death, continue
 * or game over, with pause and a resume countdown. Static fields hold the current state, speed and
 * score so other scripts can read them, and Awake registers this instance as
 * current_gamecontroller for those scripts. PlayGame spends fuel and enters gameStart. Update
 * polls CheckGameStart until the car reaches the origin, which switches to gameRunning and starts
 * a coroutine that ramps speed, accrues score and triggers path, obstacle and pickup generation. A
 * crash goes through AtPlayerDeath to either ContinueGamePromote or GameOver, and a paid continue
 * returns through ContinueGameSuccessful, AtResume and the countdown in Update to ResumeGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Update branches on this value every frame, and the speed coroutine only does work in
	/// gameRunning.
	/// </summary>
	public enum GameState {
		none,
		mainMenu,			//-> Game is on Main Menu Screen
		gameStart,			//-> Game start is initiated, but car is coming into playable position
		gamePaused,			//-> Game is paused
		gameRunning,		//-> Game is running. Player can control the car
		playerDeath,		//-> Player is dead. Continue screen coming into play
		gameOver			//-> Game is over
	}

	//Class header
	public static GameController current_gamecontroller=null;

	//Various variables about game
	public static GameController.GameState current_gamestate;
	/// <summary>
	/// Set by CalculateGameSpeed while running and zeroed at death and in AtResume. It also scales
	/// the score and distance rate in UpdateScore.
	/// </summary>
	public static float GameSpeed;
	/// <summary>
	/// Scales both the ramped speed and its cap. It is set to 1 in Start and nothing here changes
	/// it afterwards.
	/// </summary>
	public static float GameSpeedMultiplier;
	public static int CurrentScore;
	/// <summary>
	/// Base score per unit of distance, raised further by the current car's percentage bonus in
	/// UpdateScore.
	/// </summary>
	public static float ScoreMultiplier;

	//UIScreens
	public GameObject MainMenuUI;
	public GameObject ContinueUI;
	public GameObject GameOverUI;
	public GameObject GameRunningUI;
	public GameObject RefillGasTankUI;
	public GameObject PromotionUI;
	public GameObject ResumeUI;
	public GameObject RateUI;
	public GameObject PlayerContainer;
	public GameObject HeadStartButton;
	public GameObject GetAGasCanButton;
	public GameObject ContinueWithAdButton;
	public GameObject ContinueWithGasCanButton;
	public GameObject DoubleCoinButton;
	public GameObject RateButton;
	public GameObject ShareButton;
	public GameObject GameInstructionsControl;
	public GameObject GameInstructionsHeadstart;

	//Values for game play
	public int ContinueCount;
	/// <summary>
	/// Reference time for RunTime. ContinueGameSuccessful moves it forward to lower the ramped
	/// speed after a continue.
	/// </summary>
	private float StartTime;
	private float RunTime;
	private float ContinueTime;
	private float AdjustmentTime;
	private float SecDelayTime;
	private float ResumeDelay;
	/// <summary>
	/// Time of the last score accrual, so each UpdateScore adds only the time since the previous
	/// call.
	/// </summary>
	private float scoremarktime;
	/// <summary>
	/// Float accumulator behind CurrentScore, so fractions of a point carry over between updates
	/// instead of being lost to truncation.
	/// </summary>
	private float tempScore;
	/// <summary>
	/// Throttles the menu ad check: the first check comes 3 s after Start, then one every 5 s.
	/// </summary>
	private float mindelaytime;
	private float tempdistance;
	public float StartSpeed=5f;
	public float TopSpeed=15f;
	public float TopSpeedReachTime = 3f;				//Time in mins to reach top speed
	/// <summary>
	/// Calls per second of the speed coroutine. At 30 the cycle is 1/30 s, split into four waits of
	/// about 0.0083 s each.
	/// </summary>
	public int UpdateRate=30;
	public float StartingTuningDelay=0.05f;
	private float GameSpeedCalculationDelay;
	public float StartAnimeSpeed=1f;
	public float ContinueCountdown=3f;

	//UI Elements in game
	public Text ScoreText;
	public Text CoinText;
	public Text GameOverScoreText;
	public Text GameOverCoinText;
	public Text RefillTimeText;
	public Text ResumeCounter;
	public Text ContinueCostGasCan;
	public Text BestScoreText;
	public Slider ContinueTimer;
	public Text DailyGiftsDelayText;
	public Text DailyGiftsDelayButtonText;
	public GameObject RewardAvailableIndicator;
	public GameObject FuelMeter;
	public GameObject GasText;
	public Texture RedGas;
	public Texture GreenGas;

	//On screen coin and token counter
	public int CurrentCollectedCoins;									//Collected coins in a Round
	public int CurrentCollectedUpgradeTokens;							//Collected Upgrade tokens in a Round

	//Values to be submitted as achievements
	public int CurrentTraveledDistance;
	public int CurrentPickedupToken;
	public int CurrentCarSmashed;

	//fuel cost var
	public float FuelCostPerRun=16.666666f;
	/// <summary>
	/// Reused scale vector. Only y changes, so the fuel meter shrinks and grows vertically.
	/// </summary>
	Vector3 FuelScale = Vector3.one;

	/// <summary>
	/// Coroutines are stopped and the static reference is set before any Start runs, because other
	/// scripts and this one reach the controller through current_gamecontroller.
	/// </summary>
	void Awake() {
		StopAllCoroutines ();
		current_gamecontroller = this;
	}

	void Start(){
		GameSpeedCalculationDelay = 1f / UpdateRate;

		current_gamestate=GameState.mainMenu;
		GameSpeedMultiplier=1f;
		CurrentScore=0;
		ScoreMultiplier=1f;
		CurrentCollectedCoins=0;
		CurrentCollectedUpgradeTokens=0;
		ContinueCount=0;
		CoinText.text=""+CurrentCollectedCoins+"";

		GameOverUI.SetActive (false);
		GameRunningUI.SetActive (false);
		ContinueUI.SetActive (false);
		PromotionUI.SetActive (false);
		RefillGasTankUI.SetActive (false);
		ResumeUI.SetActive (false);
		GetAGasCanButton.SetActive(false);
		ShareButton.SetActive (false);
		RateUI.SetActive (false);

		// Keeps the cap at least StartSpeed and at most 20, so the linear ramp in
		// CalculateGameSpeed never slopes downward.
		TopSpeed=Mathf.Clamp(TopSpeed,StartSpeed,20f);
		GameSpeed=StartSpeed;

		// Freezes the intro animations until PlayGame sets them to StartAnimeSpeed.
		PlayerContainer.GetComponentInChildren<Animator> ().speed = 0;
		CameraController.current_cameracontroller.transform.GetComponentInChildren<Animator> ().speed = 0;


		// Time.timeScale is global and survives scene loads. GameOver and PauseGame set it to 0,
		// so it must be restored here.
		Time.timeScale = 1f;
		SecDelayTime = 0;
		mindelaytime = Time.time + 3f;

		GameData.current_gamedata.GasTankAutoRefill ();
		FuelScale.y = GameData.current_gamedata.AvailableGasInTank / 100f;
		FuelMeter.transform.localScale = FuelScale;

		GameInstructionsControl.SetActive (false);
		GameInstructionsHeadstart.SetActive (false);
		HeadStartButton.SetActive (false);
		if (!Social.Active.localUser.authenticated) {
			GPGSController.current_gpgscontroller.SignInCall ();
		}
		// RestartGame sets this flag before reloading the scene, so a restart skips the menu and
		// starts the run 0.25 s later through delayPlay.
		if (GameData.GameRestarted) {
			MainMenuUI.SetActive (false);
			Invoke ("delayPlay", 0.25f);
		} else {
			MainMenuUI.SetActive (true);
		}
	}

	/// <summary>
	/// CancelInvoke with no name cancels every pending Invoke on this behaviour, not only this one.
	/// </summary>
	void delayPlay(){
		PlayGame ();
		CancelInvoke ();
	}

	//frame update part
	void Update(){
		if (current_gamestate == GameState.mainMenu && Time.time > mindelaytime) {
			if (UIController.current_uicontroller.AdAvailableToShow ()) {
				GetAGasCanButton.SetActive (true);
			} else {
				GetAGasCanButton.SetActive (false);
			}
			mindelaytime = Time.time + 5;
		}

		// Polled every frame until the car reaches the origin. The menu is hidden here in case it
		// is still showing.
		if (current_gamestate == GameState.gameStart) {
			CheckGameStart ();
			if (MainMenuUI.activeInHierarchy) {
				MainMenuUI.SetActive (false);
			}
		}

		// Runs at most once per second while on the menu and refreshes the fuel meter, gas label
		// colour, refill time and daily gift timer.
		if (current_gamestate == GameState.mainMenu && Time.time > SecDelayTime) {
			int timetocompletefuel;
			int minuteleft;
			int secondleft;

			GameData.current_gamedata.GasTankAutoRefill ();
			FuelScale.y = GameData.current_gamedata.AvailableGasInTank / 100f;
			FuelMeter.transform.localScale = FuelScale;


			// The label turns red when the tank cannot pay for another run, and green otherwise.
			if (GameData.current_gamedata.AvailableGasInTank < FuelCostPerRun) {
				if (GasText.GetComponentInChildren<MeshRenderer> ().material.mainTexture != RedGas) {
					GasText.GetComponentInChildren<MeshRenderer> ().material.mainTexture = RedGas;
				}
			} else if (GameData.current_gamedata.AvailableGasInTank >= FuelCostPerRun) {
				if (GasText.GetComponentInChildren<MeshRenderer> ().material.mainTexture != GreenGas) {
					GasText.GetComponentInChildren<MeshRenderer> ().material.mainTexture = GreenGas;
				}
			}

			// Seconds to a full tank are the missing gas times the seconds per unit. For example,
			// gas 40 with TankRefillTimeInMin 10 gives 60 × 6 = 360 s, shown as "6 m : 0 s".
			timetocompletefuel = (int)((100 - GameData.current_gamedata.AvailableGasInTank) * (GameData.current_gamedata.TankRefillTimeInMin * 60 / 100));
			secondleft = timetocompletefuel % 60;
			minuteleft = (timetocompletefuel - secondleft) / 60;

			if (minuteleft == 0 && secondleft == 0) {
				RefillTimeText.text = "00:00";
			} else {
				RefillTimeText.text=string.Empty+minuteleft+" m : "+secondleft+" s";
			}

			if (!GameData.current_gamedata.DailyRewardsAvailable ()) {
				RewardAvailableIndicator.SetActive (false);
				// The same variable is reused for the daily gift delay in seconds. For example,
				// 3725 becomes h 1, m 2, s 5, shown as "1 h : 2 m : 5 s" and on the button as
				// "1:2:5" with no padding.
				timetocompletefuel=GameData.current_gamedata.TimeDelayForDailyGifts();
				int h = (timetocompletefuel - timetocompletefuel % 3600) / 3600;
				int m = ((timetocompletefuel % 3600) - (timetocompletefuel % 3600) % 60) / 60;
				int s = (timetocompletefuel % 3600) % 60;
				DailyGiftsDelayText.text = string.Empty + h + " h : " + m + " m : " + s + " s";
				DailyGiftsDelayButtonText.text = string.Empty + h+":"+m+":"+s+string.Empty;
			} else {
				RewardAvailableIndicator.SetActive (true);
				DailyGiftsDelayButtonText.text = "00:00";
			}
			SecDelayTime = Time.time + 1f;
		}

		// The slider drains from 1 to 0 over ContinueCountdown. With 3 s and 1.5 s elapsed, temp
		// is 0.5 and the slider reads 0.5. Past 3 s the run ends in GameOver.
		if (current_gamestate == GameState.playerDeath && ContinueUI.activeInHierarchy) {
			float temp;
			temp = (Time.time - ContinueTime) / ContinueCountdown;
			if (temp <= (1)) {
				ContinueTimer.value = (1 - temp);
			} else {
				GameOver ();
			}
		}

		// AtResume sets ResumeDelay 4 s ahead. While 1 s or more remains, the counter shows the
		// whole seconds left, truncated. It shows "GO" below 1 s and resumes at 0.5 s or less.
		if (current_gamestate == GameState.gamePaused && ResumeUI.activeInHierarchy) {
			float tempres=ResumeDelay-Time.time;
			if(tempres<=0.5f){
				ResumeGame();
			}else if(tempres>=1f){
				ResumeCounter.text=""+(int)tempres+"";
			}else{
				ResumeCounter.text="GO";
			}
		}
	}

	/// <summary>
	/// Loops forever once started and idles in other states. Each cycle spreads generation and
	/// speed-control calls over four quarter-waits, so they fall in different frames.
	/// WaitForSeconds uses scaled time, so the loop stalls while timeScale is 0.
	/// </summary>
	IEnumerator StartGameSpeedCalculation(){
		while(true) {
			if(current_gamestate==GameState.gameRunning){
				CalculateGameSpeed ();

				PathGenerator.current_pathgenerator.GenerationCall ();
				yield return new WaitForSeconds (GameSpeedCalculationDelay / 4); 

				PathGenerator.current_pathgenerator.ActiveBlockSpeedControl ();
				// Obstacle and pickup generation is held back until InstructionsShownGame is set,
				// while path generation and speed control still run.
				if (GameData.current_gamedata.InstructionsShownGame) {
					ObstacleGenerator.current_obstaclegenerator.GenerationCall ();
				}
				yield return new WaitForSeconds (GameSpeedCalculationDelay / 4); 

				ObstacleGenerator.current_obstaclegenerator.ActiveObstacleSpeedControl ();
				if (GameData.current_gamedata.InstructionsShownGame) {
					PickupGenerator.current_pickupgenerator.GenerationCall ();
				}
				yield return new WaitForSeconds (GameSpeedCalculationDelay / 4); 

				PickupGenerator.current_pickupgenerator.ActivePickupSpeedControl ();

			}
			yield return new WaitForSeconds(GameSpeedCalculationDelay/4);
		}
	}

	void CalculateGameSpeed(){	
		float temp;
		// Until the instructions have been shown, StartTime follows the clock, so RunTime stays 0
		// and the speed stays at StartSpeed times the multiplier.
		if (!GameData.current_gamedata.InstructionsShownGame) {
			StartTime = Time.time;
		}
		RunTime = Time.time - StartTime;

		//Game Speed
		if (GameSpeed < TopSpeed*GameSpeedMultiplier) {
			// Linear ramp. With the defaults of 5 to 15 over 3 minutes, the slope is 10/180 ≈
			// 0.056 per second, so speed is 10 at 90 s and reaches 15 at 180 s. Death and AtResume
			// zero GameSpeed, so this branch applies again after a continue.
			GameSpeed = GameSpeedMultiplier*(StartSpeed + ((TopSpeed - StartSpeed) / (TopSpeedReachTime * 60)) * RunTime);
		} else {
			GameSpeed = GameSpeedMultiplier*TopSpeed;
		}

		// The head start offer disappears after 5 s of running.
		if( RunTime > 5f && HeadStartButton.activeSelf ){
			HeadStartButton.SetActive(false);
		}

		//Check Gear Play
		temp=(RunTime-1f)%20f;
		if (temp >= 0 && temp <= 1) {
			AudioController.current_audiocontroller.GearChange ();
		}

		UpdateScore ();
	}

	void UpdateScore(){
		// Score grows by elapsed × speed × ScoreMultiplier × (1 + car bonus/100). For example,
		// 0.033 s at speed 10 with multiplier 1 and a 20% bonus adds 0.4. Distance uses the same
		// elapsed × speed without the multipliers.
		tempScore=tempScore + (Time.time-scoremarktime)*GameSpeed*(ScoreMultiplier+ScoreMultiplier*(GameData.current_gamedata.CarScoreMultiplier[GameData.current_gamedata.CurrentCar]/100f));
		tempdistance=tempdistance+(Time.time-scoremarktime)*GameSpeed;
		CurrentScore = (int)tempScore;
		CurrentTraveledDistance = (int)tempdistance;
		ScoreText.text=""+CurrentScore+"";
		scoremarktime=Time.time;
	}

	/// <summary>
	/// Goes into the float accumulator, so the bonus appears in ScoreText at the next UpdateScore.
	/// </summary>
	public void AddScoreNow(int value){
		tempScore=tempScore+value;
	}

	public void UpdateCoin(int value){
		CurrentCollectedCoins = CurrentCollectedCoins+value;
		CoinText.text=""+CurrentCollectedCoins+"";
	}

	/// <summary>
	/// Tokens are only counted here and are banked into GameData in GameOver.
	/// </summary>
	public void UpdateUpgradeToken(int value){
		CurrentCollectedUpgradeTokens = CurrentCollectedUpgradeTokens+value;
	}

	/// <summary>
	/// Finishes gameStart once the car is within 0.2 units of the world origin. It then zeroes the
	/// per-run counters, starts the speed coroutine and schedules startgame.
	/// </summary>
	void CheckGameStart(){
		Vector3 offsettoorigin;
		offsettoorigin = Vector3.zero - PlayerController.current_playercontroller.transform.position;
		if (Vector3.Magnitude (offsettoorigin) < 0.2f) {
			current_gamestate = GameState.gameRunning;
			GameRunningUI.SetActive (true);
			StartTime = Time.time;
			scoremarktime=StartTime;
			CurrentScore = 0;
			CurrentTraveledDistance = 0;
			CurrentPickedupToken = 0;
			CurrentCarSmashed = 0;
			tempScore=0f;
			tempdistance=0f;

			StartCoroutine (StartGameSpeedCalculation ());

			Invoke ("startgame", StartingTuningDelay);
		}
	}

	public void PlayGame(){
		GameData.GameRestarted = false;
		// PC is incremented on every call, even when fuel is short. startgame and GameOver compare
		// it against 2.
		GameData.current_gamedata.PC++;
		ObjectPoolManager.current_poolmanager.InitializeObjectPoolManager();

		// A run needs enough gas, except with car index 5, which also skips the fuel deduction
		// below.
		if (GameData.current_gamedata.AvailableGasInTank >= FuelCostPerRun || GameData.current_gamedata.CurrentCar==5) {
			MainMenuUI.SetActive (false);
			if (GameData.current_gamedata.CollectedHeadStart > 0) {
				HeadStartButton.SetActive (true);
			}
			current_gamestate = GameState.gameStart;
			Time.timeScale = 1f;

			if (GameData.current_gamedata.CurrentCar != 5) {
				GameData.current_gamedata.AddGasInTank(-FuelCostPerRun);
			}

			// The label colour is re-checked after paying for the run, because the remaining gas
			// may now be below the cost.
			if (GameData.current_gamedata.AvailableGasInTank < FuelCostPerRun) {
				if (GasText.GetComponentInChildren<MeshRenderer> ().material.mainTexture != RedGas) {
					GasText.GetComponentInChildren<MeshRenderer> ().material.mainTexture = RedGas;
				}
			} else if (GameData.current_gamedata.AvailableGasInTank >= FuelCostPerRun) {
				if (GasText.GetComponentInChildren<MeshRenderer> ().material.mainTexture != GreenGas) {
					GasText.GetComponentInChildren<MeshRenderer> ().material.mainTexture = GreenGas;
				}
			}

			GameData.current_gamedata.GasTankAutoRefill ();
			FuelScale.y = GameData.current_gamedata.AvailableGasInTank / 100f;
			FuelMeter.transform.localScale = FuelScale;


			PlayerController.current_playercontroller.TailSmoke.SetActive (true);
			PlayerController.current_playercontroller.SmokeAtCrash.SetActive (false);
			PlayerController.current_playercontroller.GetComponentInChildren<Animator> ().speed = StartAnimeSpeed;
			CameraController.current_cameracontroller.transform.GetComponentInChildren<Animator> ().speed = StartAnimeSpeed;
			PlayerContainer.GetComponentInChildren<Animator> ().speed = StartAnimeSpeed;
		} else {
			// Without enough fuel the refill and promotion panels open and the state stays on
			// mainMenu.
			UIController.current_uicontroller.UpdateRefillGasTankUI ();
			RefillGasTankUI.SetActive (true);
			PromotionUI.SetActive (true);
			MainMenuUI.SetActive (true);
			current_gamestate = GameState.mainMenu;
		}


		AudioController.current_audiocontroller.UpdateSoundMusic ();
	}

	void startgame(){
		// PlayerPrefs.GetInt returns 0 for a missing key, so instructions show while "RC" is below
		// 4 and PC is below 2.
		if (PlayerPrefs.GetInt ("RC") < 4 && GameData.current_gamedata.PC<2) {
			GameInstructionsControl.SetActive (true);
			GameInstructionsHeadstart.SetActive (true);
		} else {
			GameInstructionsControl.SetActive (false);
			GameInstructionsHeadstart.SetActive (false);
		}

		// The container's intro animator stops and the container snaps to the origin and identity
		// rotation. CancelInvoke then clears any pending invokes.
		PlayerContainer.GetComponentInChildren<Animator> ().Stop ();
		PlayerController.current_playercontroller.GetComponentInChildren<Animator> ().speed = StartAnimeSpeed;
		CameraController.current_cameracontroller.AtGameStart ();
		PlayerContainer.transform.position = Vector3.zero;
		PlayerContainer.transform.rotation = Quaternion.identity;
		CancelInvoke ();
	}

	/// <summary>
	/// With timeScale at 0, Time.time stops, so the coroutine waits and Update's timed checks
	/// freeze. In this class only AtResume and Start set it back to 1.
	/// </summary>
	public void PauseGame(){
		current_gamestate = GameState.gamePaused;
		AudioController.current_audiocontroller.UpdateSoundMusic ();
		Time.timeScale = 0f;
	}

	public void ResumeGame(){
		ResumeUI.SetActive (false);
		GameRunningUI.SetActive (true);
		current_gamestate = GameState.gameRunning;
		// The score and distance count on from here, not from before the pause or the crash.
		scoremarktime=Time.time;
		PathGenerator.current_pathgenerator.ActiveBlockSpeedControl ();
		PickupGenerator.current_pickupgenerator.ActivePickupSpeedControl ();
		ObstacleGenerator.current_obstaclegenerator.ActiveObstacleSpeedControl ();
		AudioController.current_audiocontroller.UpdateSoundMusic ();
	}

	/// <summary>
	/// Enters a paused state with timeScale 1, so Update's 4-second countdown can run. GameSpeed is
	/// 0 until the coroutine recalculates it after ResumeGame.
	/// </summary>
	public void AtResume(){	
		PlayerController.current_playercontroller.RefreshPowerUp ();
		ResumeUI.SetActive (true);
		GameRunningUI.SetActive (false);
		current_gamestate = GameState.gamePaused;
		Time.timeScale = 1f;
		ResumeDelay = Time.time + 4;
		GameSpeed = 0;
		PathGenerator.current_pathgenerator.ActiveBlockSpeedControl ();
		PickupGenerator.current_pickupgenerator.ActivePickupSpeedControl ();
		ObstacleGenerator.current_obstaclegenerator.ActiveObstacleSpeedControl ();
		AudioController.current_audiocontroller.UpdateSoundMusic ();
	}

	/// <summary>
	/// Reloads scene 1 with the restart flag set. Static fields survive the reload, which is why
	/// Start resets them.
	/// </summary>
	public void RestartGame(){
		GameData.GameRestarted = true;
		SceneManager.LoadSceneAsync (1, LoadSceneMode.Single);
	}

	public void GoToMainMenu(){
		GameData.GameRestarted = false;
		SceneManager.LoadSceneAsync (1, LoadSceneMode.Single);
	}

	/// <summary>
	/// Game data is refreshed first. The first death offers a continue if there is a gas can or an
	/// ad, and later deaths need at least 2^ContinueCount cans. For example, ContinueCount 2 needs
	/// 4 cans. The 0.25 s Invoke delays the continue screen.
	/// </summary>
	public void AtPlayerDeath(){
		GameData.current_gamedata.GetGameData ();
		GameSpeed = 0;
		current_gamestate = GameState.playerDeath;
		PathGenerator.current_pathgenerator.ActiveBlockSpeedControl ();
		PickupGenerator.current_pickupgenerator.ActivePickupSpeedControl ();
		ObstacleGenerator.current_obstaclegenerator.ActiveObstacleSpeedControl ();
		if (ContinueCount == 0) {
			if (GameData.current_gamedata.CollectedGasCan>0 || UIController.current_uicontroller.AdAvailableToShow()) {
				Invoke ("ContinueGamePromote",0.25f);
			} else {
				GameOver ();
			}
		} else {
			if (GameData.current_gamedata.CollectedGasCan >= (int)Mathf.Pow (2, ContinueCount)) {
				Invoke ("ContinueGamePromote",0.25f);
			} else {
				GameOver ();
			}
		}
	}

	public void GameOver(){
		GameData.current_gamedata.GetGameData ();
		//Check leaderboard and push if needed
		current_gamestate = GameState.gameOver;
		// A new top score goes to the leaderboard when signed in, and is stored under the social
		// user id or, otherwise, under the local player id.
		if (CurrentScore > GameData.current_gamedata.TopScore) {
			string idofplayer;

			if (Social.Active.localUser.authenticated) {
				GPGSController.current_gpgscontroller.GPGSPostScoreToLeaderboard (CurrentScore);
				idofplayer = Social.Active.localUser.id;
			} else {
				idofplayer = GameData.current_gamedata.CurrentPlayerID;
			}
			GameData.current_gamedata.AddTopScore (CurrentScore, idofplayer);
		}

		if (Social.Active.localUser.authenticated) {
			if (CurrentScore > 1000) {
				GPGSController.current_gpgscontroller.GPGSUnlockAchievementCall (12);
			}
			// Achievement increments use distance scaled by 1, 1/10, 1/100 and 1/200 with integer
			// truncation, so 1234 gives 1234, 123, 12 and 6.
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (13, CurrentTraveledDistance);
			int incrementTraveled10 = CurrentTraveledDistance / 10;
			int incrementTraveled100 = CurrentTraveledDistance / 100;
			int incrementTraveled200 = CurrentTraveledDistance / 200;
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (14,  incrementTraveled10);
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (15, incrementTraveled100);
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (16, incrementTraveled100);
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (17, incrementTraveled200);
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (18, CurrentPickedupToken);
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (19, CurrentPickedupToken);
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (22, CurrentCarSmashed );
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (23, CurrentCarSmashed );
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (24, CurrentCarSmashed );
		}
		RateButton.SetActive (true);
		DoubleCoinButton.SetActive (true);
		DoubleCoinButton.GetComponentInChildren<Button> ().interactable = false;

		BestScoreText.text = "" + GameData.current_gamedata.TopScore + "";
		GameOverScoreText.text = "" + CurrentScore + "";
		// The car's coin percentage is truncated. For example, 150 coins with 20% gives 30 extra
		// and 180 in total, shown as "+150 (+30)".
		float extracoins = CurrentCollectedCoins * (GameData.current_gamedata.CarCoinMultiplier [GameData.current_gamedata.CurrentCar] / 100f);
		int totalcoins = CurrentCollectedCoins + (int)extracoins;
		GameOverCoinText.text = "+" + CurrentCollectedCoins + " (+" + (int)extracoins + ")";
		GameData.current_gamedata.AddCoin (totalcoins);
		GameData.current_gamedata.AddUpgradeToken (CurrentCollectedUpgradeTokens);

		ContinueUI.SetActive (false);
		GameRunningUI.SetActive (false);

		// When "RC" is below 4 and PC is exactly 2, the rate prompt replaces the game over panel.
		if (PlayerPrefs.GetInt ("RC") < 4 && GameData.current_gamedata.PC == 2) {
			PromotionUI.SetActive (true);
			RateUI.SetActive (true);
			GameOverUI.SetActive (false);
		} else {
			RateUI.SetActive (false);
			PromotionUI.SetActive (false);
			GameOverUI.SetActive (true);
		}

		// Coin doubling is only offered for totals from 11 to 500 and when an ad is available.
		if (totalcoins > 10 && totalcoins<=500) {
			if (UIController.current_uicontroller.AdAvailableToShow ()) {
				DoubleCoinButton.GetComponentInChildren<Button> ().interactable = true;
			} else {
				DoubleCoinButton.GetComponentInChildren<Button> ().interactable = false;
			}
		} else {
			DoubleCoinButton.GetComponentInChildren<Button> ().interactable = false;
		}
		// Freezes the scene behind the result screens until a reload runs Start, which restores
		// the time scale.
		Time.timeScale = 0;
		AudioController.current_audiocontroller.UpdateSoundMusic ();
	}

	/// <summary>
	/// The first continue offers an ad when one is available. Otherwise gas cans are offered at
	/// 2^ContinueCount. ContinueTime starts the slider countdown in Update.
	/// </summary>
	void ContinueGamePromote(){
		PlayerController.current_playercontroller.RefreshPowerUp ();
		GameRunningUI.SetActive (false);
		ContinueUI.SetActive (true);
		if (UIController.current_uicontroller.AdAvailableToShow () && ContinueCount==0) {
			ContinueWithAdButton.SetActive (true);
			ContinueWithGasCanButton.SetActive (false);
		} else {
			ContinueWithAdButton.SetActive (false);
			ContinueWithGasCanButton.SetActive (true);
			ContinueCostGasCan.text=""+((int)Mathf.Pow(2, ContinueCount))+"";
		}
		ContinueTime = Time.time;
		CancelInvoke ();
		AudioController.current_audiocontroller.UpdateSoundMusic ();
	}

	public void ContinueGameGasCan(){
		int tempcost;
		// The cost is taken before ContinueGameSuccessful increments ContinueCount, so it matches
		// the displayed price. For example, the second continue (ContinueCount 1) costs 2 cans.
		tempcost = -(int)Mathf.Pow (2, ContinueCount);
		ContinueGameSuccessful ();
		GameData.current_gamedata.AddGasCan (tempcost);
	}

	public void ContinueGameSuccessful(){
		ContinueCount++;
		// After more than 45 s, StartTime moves forward 30 s, which sets the ramp back. With the
		// defaults, RunTime 120 becomes 90 and the speed drops from about 11.7 to 10.
		if( RunTime>45f ){
			StartTime=StartTime+30f;
		}

		// Obstacles within 7 units of the car are stopped, lose their particle child, have
		// animator playback started and are deactivated, so the car does not restart inside one.
		List<GameObject> templist = ObjectPoolManager.current_poolmanager.ObstacleCollection;
		foreach (GameObject obmove in templist) {
			if (Mathf.Abs (Vector3.Magnitude (PlayerController.current_playercontroller.transform.position - obmove.transform.position)) < 7f) {
				if (obmove.GetComponentInChildren<AutoMoveAndRotate> () != null){
					obmove.GetComponentInChildren<AutoMoveAndRotate> ().moveUnitsPerSecond.value=Vector3.zero;
					obmove.GetComponentInChildren<AutoMoveAndRotate> ().rotateDegreesPerSecond.value=Vector3.zero;
				}
				if (obmove.GetComponentInChildren<ParticleSystem> (true) != null) {
					obmove.GetComponentInChildren<ParticleSystem> (true).gameObject.SetActive (false);	
				}
				if (obmove.GetComponentInChildren<Animator> (true) != null) {
					obmove.GetComponentInChildren<Animator> (true).StartPlayback ();
				}
				obmove.SetActive (false);
			}
		}
		PlayerController.current_playercontroller.TailSmoke.SetActive (true);
		PlayerController.current_playercontroller.SmokeAtCrash.SetActive (false);
		PlayerController.current_playercontroller.GetComponentInChildren<Animator> ().SetBool ("crashedl", false);
		PlayerController.current_playercontroller.GetComponentInChildren<Animator> ().SetBool ("crashedr", false);
		PlayerController.current_playercontroller.GetComponentInChildren<Animator> ().speed = StartAnimeSpeed;
		// The car's crash flags, animators and position, the camera and the container are all
		// reset before AtResume starts the countdown.
		PlayerController.current_playercontroller.SetCurrentPosition ();
		CameraController.current_cameracontroller.transform.GetComponentInChildren<Animator> ().speed = StartAnimeSpeed;
		CameraController.current_cameracontroller.AtGameStart ();
		PlayerContainer.GetComponentInChildren<Animator> ().Stop ();
		PlayerContainer.transform.position = Vector3.zero;
		PlayerContainer.transform.rotation = Quaternion.identity;


		ContinueUI.SetActive (false);
		AtResume ();
	}

	/// <summary>
	/// Application.Quit has no effect in the Unity editor.
	/// </summary>
	public void ExitGame(){
		Application.Quit ();
	}

}
