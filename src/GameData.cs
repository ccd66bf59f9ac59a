/*
 * Keeps the player's progress and settings in one object that persists across scenes and is
 * reached through a static reference, and writes its changes through to PlayerPrefs. Start chooses
 * between two paths. On a first run it stores defaults and a starting bundle; on later runs it
 * reloads the stored values. Either way it then clamps the car, hooks the rewarded-ad listener and
 * refills gas for the time away. The Add methods clamp each counter and persist it at once.
 * GetSavedGameDataString builds a fixed-width string that SetGameData parses back. Daily gifts and
 * the gas refill both compare stored UTC tick counts with the current time.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameData : MonoBehaviour {

	//Members for Game Data and Settings
	public static GameData current_gamedata;
	public static bool GameRestarted;

	/// <summary>
	/// When set, Start grants large amounts of every resource after loading, through the same
	/// clamped Add methods.
	/// </summary>
	public bool God;

	/// <summary>
	/// One entry per car, 1 meaning unlocked. The save-string offsets step by six and SetCurrentCar
	/// clamps to 0..5, so this and the per-car level arrays are read as six entries each.
	/// </summary>
	public int [] UnlockedCar;
	public int [] ShieldLevel;
	public int [] MagnetLevel;
	public int [] ScoreMultiplierLevel;
	public int [] CarUnlockCostCoin;
	public int [] CarUnlockCostGasCan;
	/// <summary>
	/// Indexed by the new upgrade level, 1 through 4, so at least five entries are needed.
	/// </summary>
	public int [] UpgradeCosts;
	public string[] ShieldNextText;
	public string[] MagnetNextText;
	public string[] ScoreMultiplierNextText;
	public int [] CarSpeedMultipiler;
	public int [] CarScoreMultiplier;
	public int [] CarCoinMultiplier;

	public int CurrentCar;

	public int CollectedCoins;
	public int CollectedGasCan;
	public int CollectedHeadStart;
	public int CollectedUpgradeToken;
	public int CollectedBarrel;

	public int HeadStartCost;
	public int BarrelCost;
	public int MysteriousToolboxCost;

	public float AvailableGasInTank;
	/// <summary>
	/// Minutes for an empty tank to refill completely; GasTankAutoRefill turns this into a rate per
	/// second.
	/// </summary>
	public float TankRefillTimeInMin;

	public int TopScore;
	public string CurrentPlayerID;

	public int VSyncStat;
	public int SoundStat;
	public int MusicStat;
	public bool InstructionsShownGame;
	public bool FirstRun;

	public int PC;

	void Awake()
	{	
		//Reset time scale at level load and add current gamedata to adapt current game progress
		Time.timeScale = 1f; 

		GameRestarted = false;
		// Awake runs before any Start, so other scripts' Start methods can already use
		// current_gamedata; DontDestroyOnLoad keeps this object and its values when scene 1 is
		// loaded.
		current_gamedata = this;
		DontDestroyOnLoad (this.transform.gameObject);
	}

	void Start()
	{	
		//Create new local progress
		PC = 0;
		// These defaults live only in memory; the branch below either persists defaults or
		// overwrites them from prefs.
		VSyncStat = 1;
		SoundStat = 1;
		MusicStat = 1;
		AvailableGasInTank = 100;
		CurrentCar = 0;
		CollectedCoins = 0;
		CollectedGasCan = 0;
		CollectedUpgradeToken = 0;
		CollectedHeadStart = 0;
		CollectedBarrel = 0;

		for (int x = 0; x < UnlockedCar.Length; x++) 
		{
			UnlockedCar [x] = 0;
		}

		// Car 0 is always unlocked.
		UnlockedCar [0] = 1;

		for (int x = 0; x < ShieldLevel.Length; x++) 
		{
			ShieldLevel [x] = 0;
		}

		for (int x = 0; x < MagnetLevel.Length; x++) 
		{
			MagnetLevel [x] = 0;
		}

		for (int x = 0; x < ScoreMultiplierLevel.Length; x++) 
		{
			ScoreMultiplierLevel [x] = 0;
		}

		// RC counts launches; a missing key reads as 0, which marks the first run.
		if (PlayerPrefs.GetInt ("RC") < 1) 
		{
			PlayerPrefs.SetInt ("RC", 1);
			PlayerPrefs.SetInt ("InstructionsShownGame", 0);

			FirstRun = true;

			VSyncStat = 1;
			PlayerPrefs.SetInt ("VSyncStat", VSyncStat);

			SoundStat = 1;
			PlayerPrefs.SetInt ("SoundStat", SoundStat);

			MusicStat = 1;
			PlayerPrefs.SetInt ("MusicStat", MusicStat);

			CurrentPlayerID = "000000000000000";
			PlayerPrefs.SetString ("CurrentPlayerID", CurrentPlayerID);

			PlayerPrefs.SetInt ("DailyRewardDayCount", 0);

			AvailableGasInTank = 100f;
			PlayerPrefs.SetFloat ("AvailableGasInTank", AvailableGasInTank);

			TopScore = 0;
			PlayerPrefs.SetInt ("TopScore", TopScore);

			//Player time sync for daily rewards and gas refill
			PlayerPrefs.SetString ("PlayDate", System.DateTime.UtcNow.Ticks.ToString());
			// Both are stored as UTC tick counts in decimal text and read back with ulong.Parse.
			// PlayDate starts the daily-gift wait and PlayTime the gas refill clock, so both must
			// exist before GasTankAutoRefill runs below.
			PlayerPrefs.SetString ("PlayTime", System.DateTime.UtcNow.Ticks.ToString());

			ClearAndInitializePlayerStat ();
		} 
		else //Load old game progress
		{
			int RewardCounter = PlayerPrefs.GetInt ("RC");
			RewardCounter++;
			PlayerPrefs.SetInt ("RC", RewardCounter);
			// Trace: the first launch sets RC to 1, the second makes it 2, the third 3 and the
			// fourth 4, so instructions count as shown from the fourth launch on.
			if (RewardCounter > 3) 
			{
				InstructionsShownGame = true;
				PlayerPrefs.SetInt ("InstructionsShownGame", 1);
			} 
			else 
			{
				InstructionsShownGame = false;
				PlayerPrefs.SetInt ("InstructionsShownGame", 0);
			}

			FirstRun = false;
			// Overwrites the in-memory defaults above with the stored values.
			GetGameData ();
		}

		// Clamps a stored car index to 0..5 and writes it back.
		SetCurrentCar(CurrentCar);

		//Rewarded ad system intialization
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
	 
		// Failed and incomplete results both go to AdFailed, and a complete result goes to
		// AdComplete. After each of these, Fetch requests the next ad so one is ready. Any other
		// state is ignored.
		Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
		    if ( adState == "failed")
		    {	
		    	UIController.current_uicontroller.AdFailed();
		    	Heyzap.HZIncentivizedAd.Fetch();
		    }

		    if ( adState == "incentivized_result_complete")
		    {
		    	UIController.current_uicontroller.AdComplete();
		    	Heyzap.HZIncentivizedAd.Fetch();
		    }

		    if ( adState == "incentivized_result_incomplete")
		    {
		    	UIController.current_uicontroller.AdFailed();
		    	Heyzap.HZIncentivizedAd.Fetch();
		    }

		};
		Heyzap.HZIncentivizedAd.SetDisplayListener(listener);

		//Auto add gas on the beginning of the game
		GasTankAutoRefill ();

		// Runs after loading and refill, so the bonus is added on top of the loaded counts.
		if (God) 
		{
			GodModeOn();
		}
	}

	void Update()
	{
	}

	private void GodModeOn()
	{
		// Positive amounts skip the achievement branch in AddCoin.
		AddCoin (999999);
		AddHeadStart (99);
		AddGasCan (9999);
		AddUpgradeToken (9999); 
		AddBarrel (99);
	}

	/// <summary>
	/// Zeroes every counter and per-car array in memory and prefs and unlocks car 0. It then grants
	/// the starting bundle through the Add methods so their clamps and writes apply.
	/// </summary>
	public void ClearAndInitializePlayerStat()
	{
		//Clear and update persistent player prefs
		CurrentCar = 0;
		PlayerPrefs.SetInt ("CurrentCar", CurrentCar);

		CollectedCoins = 0;
		PlayerPrefs.SetInt ("CollectedCoins", CollectedCoins);

		CollectedGasCan = 0;
		PlayerPrefs.SetInt ("CollectedGasCan", CollectedGasCan);

		CollectedUpgradeToken = 0;
		PlayerPrefs.SetInt ("CollectedUpgradeToken", CollectedUpgradeToken);

		CollectedHeadStart = 0;
		PlayerPrefs.SetInt ("CollectedHeadStart", CollectedHeadStart);

		CollectedBarrel = 0;
		PlayerPrefs.SetInt ("CollectedBarrel", CollectedBarrel);

		for (int x = 0; x < UnlockedCar.Length; x++) 
		{
			UnlockedCar [x] = 0;
			PlayerPrefs.SetInt ("UnlockedCar" + x + "", UnlockedCar [x]);
		}

		UnlockedCar [0] = 1;
		PlayerPrefs.SetInt ("UnlockedCar0", UnlockedCar [0]);

		for (int x = 0; x < ShieldLevel.Length; x++) 
		{
			ShieldLevel [x] = 0;
			PlayerPrefs.SetInt ("ShieldLevel" + x + "", ShieldLevel [x]);
		}

		for (int x = 0; x < MagnetLevel.Length; x++) 
		{
			MagnetLevel [x] = 0;
			PlayerPrefs.SetInt ("MagnetLevel" + x + "", MagnetLevel [x]);
		}

		for (int x = 0; x < ScoreMultiplierLevel.Length; x++) 
		{
			ScoreMultiplierLevel [x] = 0;
			PlayerPrefs.SetInt ("ScoreMultiplierLevel" + x + "", ScoreMultiplierLevel [x]);
		}

		AddCoin (3000);
		AddHeadStart (2);
		AddGasCan (5);
		AddUpgradeToken (10);
		AddBarrel (1);
	}
		
	/// <summary>
	/// Parses the string built by GetSavedGameDataString. Each counter was stored with an offset
	/// that fixes its width: 7, 7, 5, 5, 3 and 3 digits, then one digit for the car. That makes 31
	/// characters before the per-car digits, which start at 31, 37, 43 and 49. Example: a coin
	/// field "1003000" gives 3000. A short or non-numeric string makes Substring or int.Parse throw
	/// partway, and fields parsed before that point are already written.
	/// </summary>
	public void SetGameData(string savedgamedata)
	{	
		//Set loaded game progress to player prefs
		TopScore = int.Parse(savedgamedata.Substring (0, 7)) - 1000000;
		PlayerPrefs.SetInt ("TopScore", TopScore);

		CollectedCoins = int.Parse(savedgamedata.Substring (7, 7)) - 1000000;
		PlayerPrefs.SetInt ("CollectedCoins", CollectedCoins);
		
		CollectedGasCan = int.Parse(savedgamedata.Substring (14, 5)) - 10000;
		PlayerPrefs.SetInt ("CollectedGasCan", CollectedGasCan);
		
		CollectedUpgradeToken = int.Parse(savedgamedata.Substring (19, 5)) - 10000;
		PlayerPrefs.SetInt ("CollectedUpgradeToken", CollectedUpgradeToken);
		
		CollectedHeadStart = int.Parse(savedgamedata.Substring (24, 3)) - 100;
		PlayerPrefs.SetInt ("CollectedHeadStart", CollectedHeadStart);
		
		CollectedBarrel = int.Parse(savedgamedata.Substring (27, 3)) - 100;
		PlayerPrefs.SetInt ("CollectedBarrel", CollectedBarrel);
		
		// One digit suffices because SetCurrentCar keeps the car within 0..5.
		CurrentCar = int.Parse (savedgamedata.Substring (30, 1));
		PlayerPrefs.SetInt ("CurrentCar", CurrentCar);

		for (int x = 0; x < UnlockedCar.Length; x++) 
		{
			UnlockedCar[x] = int.Parse (savedgamedata.Substring(31 + x , 1));
			PlayerPrefs.SetInt ("UnlockedCar" + x + "", UnlockedCar [x]);
		}

		for (int x = 0; x < ShieldLevel.Length; x++) 
		{
			ShieldLevel[x] = int.Parse(savedgamedata.Substring (37 + x, 1));
			PlayerPrefs.SetInt ("ShieldLevel" + x + "", ShieldLevel[x]);

		}
		
		for (int x = 0; x < MagnetLevel.Length; x++) 
		{
			MagnetLevel[x] = int.Parse(savedgamedata.Substring (43 + x, 1));
			PlayerPrefs.SetInt ("MagnetLevel" + x + "", MagnetLevel[x]);
		}

		for (int x = 0; x < ScoreMultiplierLevel.Length; x++) 
		{
			ScoreMultiplierLevel[x] = int.Parse(savedgamedata.Substring (49 + x, 1));
			PlayerPrefs.SetInt ("ScoreMultiplierLevel" + x + "", ScoreMultiplierLevel[x]);
		}
	}	

	/// <summary>
	/// Reloads from prefs first, so the string reflects stored values. Adding 1000000, 10000 or 100
	/// pads each counter to a fixed width without format strings, given the Add clamps: TopScore
	/// 1234 becomes "1001234" and two head starts become "102".
	/// </summary>
	public string GetSavedGameDataString()
	{
		GetGameData ();


		string SavedGameData;
		
		int top_score_prefix_num = TopScore + 1000000;
		int collected_coins_prefix_num = CollectedCoins + 1000000;
		int collected_gascan_prefix_num = CollectedGasCan + 10000;
		int collected_upgradetoken_prefix_num = CollectedUpgradeToken + 10000;
		int collected_headstart_prefix_num = CollectedHeadStart + 100;
		int collected_barrel_prefix_num = CollectedBarrel + 100;
		
		SavedGameData = ""
			+ top_score_prefix_num.ToString()
				+ collected_coins_prefix_num.ToString()
				+ collected_gascan_prefix_num.ToString()
				+ collected_upgradetoken_prefix_num.ToString()
				+ collected_headstart_prefix_num.ToString()
				+ collected_barrel_prefix_num.ToString()
				+ CurrentCar.ToString() + "";

		// Unlock flags are 0 or 1 and levels stop at 4, so each appends exactly one digit.
		for (int x = 0; x < UnlockedCar.Length; x++) 
		{
			SavedGameData = SavedGameData + UnlockedCar[x];
		}

		for (int x = 0; x < ShieldLevel.Length; x++) 
		{
			SavedGameData = SavedGameData + ShieldLevel[x];
		}

		for (int x = 0; x < MagnetLevel.Length; x++) 
		{
			SavedGameData = SavedGameData + MagnetLevel[x];
		}

		for (int x = 0; x < ScoreMultiplierLevel.Length; x++) 
		{
			SavedGameData = SavedGameData + ScoreMultiplierLevel[x];
		}

		return SavedGameData;
	}	

	/// <summary>
	/// Keys for array entries join the name and index, such as "ShieldLevel2"; missing int keys
	/// read as 0.
	/// </summary>
	public  void GetGameData()
	{	
		//Get local game progress from player prefs
		if (PlayerPrefs.GetInt ("InstructionsShownGame") == 1) 
		{
			InstructionsShownGame = true;
		} 
		else 
		{
			InstructionsShownGame = false;
		}

		VSyncStat = PlayerPrefs.GetInt ("VSyncStat");
		SoundStat = PlayerPrefs.GetInt ("SoundStat");
		MusicStat = PlayerPrefs.GetInt ("MusicStat");
		TopScore = PlayerPrefs.GetInt ("TopScore");

		if (PlayerPrefs.GetString ("CurrentPlayerID") != null) 
		{
			CurrentPlayerID = PlayerPrefs.GetString ("CurrentPlayerID");
		}

		AvailableGasInTank = PlayerPrefs.GetFloat ("AvailableGasInTank");
		CurrentCar = PlayerPrefs.GetInt ("CurrentCar");
		CollectedCoins = PlayerPrefs.GetInt ("CollectedCoins");
		CollectedGasCan = PlayerPrefs.GetInt ("CollectedGasCan");
		CollectedUpgradeToken = PlayerPrefs.GetInt ("CollectedUpgradeToken");
		CollectedHeadStart = PlayerPrefs.GetInt ("CollectedHeadStart");
		CollectedBarrel = PlayerPrefs.GetInt ("CollectedBarrel");

		for (int x = 0; x < UnlockedCar.Length; x++) 
		{
			UnlockedCar [x] = PlayerPrefs.GetInt ("UnlockedCar" + x + "");
		}

		for (int x = 0; x < ShieldLevel.Length; x++) 
		{
			ShieldLevel [x] = PlayerPrefs.GetInt ("ShieldLevel" + x + "");
		}

		for (int x = 0; x < MagnetLevel.Length; x++) 
		{
			MagnetLevel [x] = PlayerPrefs.GetInt ("MagnetLevel" + x + "");
		}

		for (int x = 0; x < ScoreMultiplierLevel.Length; x++) 
		{
			ScoreMultiplierLevel [x] = PlayerPrefs.GetInt ("ScoreMultiplierLevel" + x + "");
		}
	}

	/// <summary>
	/// Marks the car unlocked and persists it; a car already unlocked is left as is. This method
	/// deducts no coins or gas cans.
	/// </summary>
	public void UnlockCar(int carno)
	{	
		//Buy cars each and every different car shop
		if (UnlockedCar[carno] != 1) 
		{
			UnlockedCar[carno] = 1;
			PlayerPrefs.SetInt ("UnlockedCar" + carno + "", UnlockedCar[carno]);
		}

	}

	/// <summary>
	/// Raises the current car's shield one step up to level 4 and charges UpgradeCosts at the new
	/// level, so going from 0 to 1 costs UpgradeCosts[1]. AddUpgradeToken floors the balance at 0.
	/// At level 4 nothing rises, but the level is still written and the UI refreshed.
	/// </summary>
	public void UpgradeShieldLevel()
	{	

		//Buy one step upgrades of shield, magnet and score multiplier for each different car shop
		if (ShieldLevel [CurrentCar] < 4) 
		{
			ShieldLevel [CurrentCar] += 1;
			AddUpgradeToken (-UpgradeCosts[ShieldLevel[CurrentCar]]);
		} 
		PlayerPrefs.SetInt ("ShieldLevel" + CurrentCar + "", ShieldLevel[CurrentCar]);
		UIController.current_uicontroller.UpdateCarUpgradeUI();
	}

	/// <summary>
	/// Same steps as UpgradeShieldLevel, applied to the magnet level.
	/// </summary>
	public void UpgradeMagnetLevel()
	{	
		//Buy one step upgrades of shield, magnet and score multiplier for each different car shop
		if (MagnetLevel [CurrentCar] < 4) 
		{
			MagnetLevel [CurrentCar] += 1;
			AddUpgradeToken (-UpgradeCosts[MagnetLevel[CurrentCar]]);
		} 
		PlayerPrefs.SetInt ("MagnetLevel" + CurrentCar + "", MagnetLevel[CurrentCar]);
		UIController.current_uicontroller.UpdateCarUpgradeUI();
	}

	/// <summary>
	/// Same steps as UpgradeShieldLevel, applied to the score multiplier level.
	/// </summary>
	public void UpgradeScoreMultiplierLevel()
	{	
		//Buy one step upgrades of shield, magnet and score multiplier for each different car shop
		if (ScoreMultiplierLevel [CurrentCar] < 4) 
		{
			ScoreMultiplierLevel [CurrentCar] += 1;
			AddUpgradeToken (-UpgradeCosts[ScoreMultiplierLevel[CurrentCar]]);
		} 
		PlayerPrefs.SetInt ("ScoreMultiplierLevel" + CurrentCar + "", ScoreMultiplierLevel[CurrentCar]);
		UIController.current_uicontroller.UpdateCarUpgradeUI();
	}

	/// <summary>
	/// From build index 0 this loads scene 1; in any other scene it only cancels this component's
	/// pending Invoke calls.
	/// </summary>
	public void GoToGameScene()
	{
		//Start to trip
		if (SceneManager.GetActiveScene ().buildIndex == 0) 
		{
			SceneManager.LoadScene (1);
		}
		else
		{
			CancelInvoke();
		}
	}

	/// <summary>
	/// Example: a PlayDate six hours ago gives 216000000000 elapsed ticks, leaving 648000000000, so
	/// 64800 seconds are returned. A stored time later than now wraps the subtraction to a huge
	/// value, which the cap turns into 0.
	/// </summary>
	public int TimeDelayForDailyGifts()
	{	
		//Get remaining time in seconds for daily rewards
		ulong current_time = (ulong)DateTime.UtcNow.Ticks;
		string stored_time_string = PlayerPrefs.GetString ("PlayDate");
		ulong stored_time = ulong.Parse (stored_time_string);
		// 864000000000 ticks is one day (10,000,000 ticks per second). The elapsed time is capped
		// at one day, so once a day has passed the delay is 0 instead of a wrapped unsigned value.
		ulong interval = 864000000000 - Math.Min (current_time - stored_time, 864000000000);
		interval = interval / 10000000;
		return (int)interval;
	}

	/// <summary>
	/// Restarts the one-day wait from the current moment.
	/// </summary>
	public void SetDailyGiftsDate()
	{	
		//Setup daily rewards
		ulong time = (ulong)DateTime.UtcNow.Ticks;
		PlayerPrefs.SetString ("PlayDate", time.ToString());
	}

	public bool DailyRewardsAvailable()
	{
		ulong current_time = (ulong)DateTime.UtcNow.Ticks;

		// DailyRewardDayCount is set to 0 on the first run, so the first reward is available at
		// once; this method only reads the count.
		if (PlayerPrefs.GetInt ("DailyRewardDayCount") == 0) 
		{
			return true;
		}
			
		string stored_time_string = PlayerPrefs.GetString ("PlayDate");
		ulong stored_time = ulong.Parse (stored_time_string);
		ulong interval = current_time - stored_time;

		// Integer division, so the check passes only after one full day of ticks.
		if(interval / 864000000000 >= 1)
		{
			return true;
		}	
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Converts whole seconds since PlayTime into gas at a rate of one full tank per
	/// TankRefillTimeInMin. Example: with 60 minutes and 1800 seconds away, 100 / 3600 * 1800 gives
	/// 50. The ulong division drops partial seconds before the float math.
	/// </summary>
	public void GasTankAutoRefill()
	{	
		//Auto refill gas according to last play date for time synch
		string stored_time_string = PlayerPrefs.GetString ("PlayTime");
		ulong stored_time = ulong.Parse (stored_time_string);
		ulong current_time = (ulong)DateTime.UtcNow.Ticks;
		ulong interval = current_time - stored_time;
		float refill_amount = 100f / (TankRefillTimeInMin * 60f) * (interval / 10000000);
	
		AddGasInTank (refill_amount);
		// Resetting PlayTime makes the next call count only time after now.
		PlayerPrefs.SetString ("PlayTime", current_time.ToString());
	}

	/// <summary>
	/// Adds to the stored amount rather than the field, then clamps to 0..100 and persists;
	/// negative values drain the tank.
	/// </summary>
	public void AddGasInTank(float value)
	{	
		AvailableGasInTank = PlayerPrefs.GetFloat ("AvailableGasInTank") + value;	
		AvailableGasInTank = Mathf.Clamp (AvailableGasInTank, 0f, 100f);
		PlayerPrefs.SetFloat ("AvailableGasInTank", AvailableGasInTank);
	}

	public void AddCoin(int value)
	{	
		//Add coin to player and check gameservice achievement
		if (value < 0) 
		{
			int tempValue = Mathf.Abs ((value / 500));
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (20, tempValue);
			GPGSController.current_gpgscontroller.GPGSIncrementAchievementCall (21, tempValue);		
		}

		CollectedCoins = CollectedCoins + value;	
		// The upper bound keeps the seven-digit save field fixed; overspending stops at 0.
		CollectedCoins = Mathf.Clamp (CollectedCoins, 0, 999999);	
		PlayerPrefs.SetInt ("CollectedCoins", CollectedCoins);
	}

	public void AddGasCan(int value)
	{	
		//Add gas can to player
		CollectedGasCan = CollectedGasCan + value;
		// The 0..9999 range matches the five-digit save field.
		CollectedGasCan = Mathf.Clamp (CollectedGasCan, 0, 9999);
		PlayerPrefs.SetInt ("CollectedGasCan", CollectedGasCan);
	}

	public void AddBarrel(int value)
	{	
		//Add barrel to player
		CollectedBarrel = CollectedBarrel + value;
		// The 0..99 range matches the three-digit save field.
		CollectedBarrel = Mathf.Clamp (CollectedBarrel, 0, 99);
		PlayerPrefs.SetInt ("CollectedBarrel", CollectedBarrel);
	}

	public void AddHeadStart(int value)
	{	
		//Add head start to player
		CollectedHeadStart = CollectedHeadStart + value;
		CollectedHeadStart = Mathf.Clamp (CollectedHeadStart, 0, 99);
		PlayerPrefs.SetInt ("CollectedHeadStart", CollectedHeadStart);
	}

	public void AddUpgradeToken(int value)
	{	
		//Add upgrade token to player
		CollectedUpgradeToken = CollectedUpgradeToken + value;
		CollectedUpgradeToken = Mathf.Clamp (CollectedUpgradeToken, 0, 9999);
		PlayerPrefs.SetInt ("CollectedUpgradeToken", CollectedUpgradeToken);
	}

	/// <summary>
	/// Replaces TopScore with the clamped value without comparing it to the old one.
	/// </summary>
	public void AddTopScore(int value, string id)
	{
		//Store new top score and player id
		TopScore = Mathf.Clamp (value, 0, 999999);
		CurrentPlayerID = id;
		PlayerPrefs.SetInt ("TopScore", TopScore);
		PlayerPrefs.SetString ("CurrentPlayerID", CurrentPlayerID);
	}

	public void SetCurrentCar(int value)
	{	
		//Set selected car from store
		CurrentCar = Mathf.Clamp (value, 0, 5);
		PlayerPrefs.SetInt ("CurrentCar", CurrentCar);
	}

	/// <summary>
	/// Persists the settings fields after other code changes them.
	/// </summary>
	public void UpdateSettings()
	{
		PlayerPrefs.SetInt ("SoundStat", SoundStat);
		PlayerPrefs.SetInt ("MusicStat", MusicStat);
		PlayerPrefs.SetInt ("VSyncStat", VSyncStat);
	}
}
