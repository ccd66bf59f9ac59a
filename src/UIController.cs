/*
 * Drives the main-menu interface from the shared GameData state. Each Update…UI method reloads
 * GameData through GetGameData, then sets GameObjects, button interactability, texts and sliders
 * to match it. Toggles and ad rewards write back through GameData methods and then redraw the
 * affected panel. Rewarded ads go through the Heyzap HZIncentivizedAd API: ShowRewardedAd records
 * which reward is pending in adtype, and AdComplete or AdFailed later acts on that value. Sign-in,
 * cloud save, leaderboards and achievements are forwarded to GPGSController. Other scripts reach
 * the single instance through current_uicontroller.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

/// <summary>
/// Assumes six cars, indexed 0 to 5, and three upgrade tracks per car, each capped at level 4. The
/// loops, the 12 and 78 totals and the car bounds all rest on these counts.
/// </summary>
public class UIController : MonoBehaviour
{

	//UI Controller for the UI housed in the Main Menu
	//Reference init in Awake
	public static UIController current_uicontroller;

	//Reference init in editor
	public GameObject[] CarLocks;
	/// <summary>
	/// Tick objects show whether each setting is on; UpdateSettingsUI activates each one only when
	/// its GameData stat equals 1.
	/// </summary>
	public GameObject SoundTick;
	public GameObject MusicTick;
	public GameObject VSyncTick;
	public GameObject SoundButton;
	public GameObject MusicButton;
	public GameObject VSyncButton;
	public GameObject UnlockCarButton;
	public GameObject DriveCarButton;
	public GameObject BuyCarWithCoinButton;
	public GameObject BuyCarWithGasCanButton;
	public GameObject UpgradeShieldButton;
	public GameObject UpgradeMagnetButton;
	public GameObject UpgradeScoreMultiplierButton;
	public GameObject UpgradeUIButton;
	public GameObject LoadPreviousCarButton;
	public GameObject LoadNextCarButton;
	public GameObject BuyHeadStartButtonStore;
	public GameObject BuyBarrelButtonStore;
	public GameObject BuyMysteriousToolboxButtonStore;
	public GameObject ShopBarrelButton;
	public GameObject WatchAdForFreeRunButton;
	public GameObject RefillTankButton;
	public GameObject RefillPlayButton;
	public GameObject CarSelectionPreviewImage;
	/// <summary>
	/// Indexed by car number 0 to 5; UpdateCarPreviewUI leaves exactly one entry active.
	/// </summary>
	public GameObject[] CarNames;
	public GameObject LockImage;
	/// <summary>
	/// Three steering stars; UpdateCarPreviewUI lights one, two or three of them from
	/// CarSpeedMultipiler.
	/// </summary>
	public GameObject[] SteeringSpeedStar;
	public Slider CarScoreBoostSlider;
	public Slider CarCoinBoostSlider;
	public Slider UpgradeProgressSlider;
	public Text CarUnlockCoinCostText;
	public Text CarUnlockGasCanCostText;
	public Text BuyUICoinsText;
	public Text BuyUIGasCanText;
	/// <summary>
	/// Each star array needs four entries, one per upgrade level, because UpdateCarUpgradeUI always
	/// walks indices 0 to 3.
	/// </summary>
	public GameObject[] ShieldStar;
	public GameObject[] MagnetStar;
	public GameObject[] ScoreboostStar;
	public Text ShieldLevelText;
	public Text MagnetLevelText;
	public Text ScoreMultiplierLeveltext;
	public Text ShieldNextLevelText;
	public Text MagnetNextLevelText;
	public Text ScoreMultiplierNextLevelText;
	public Text ShieldUpgradeCost;
	public Text MagnetUpgradeCost;
	public Text ScoreMultiplierUpgradeCost;
	public Text CollectedBarrelTextRefillUI;
	public Text CollectedCoinsTextCarSelection;
	public Text CollectedCoinsTextStore;
	public Text CollectedGasCanText;
	public Text CollectedUpgradeTokenText;
	public Text CollectedHeadstartText;
	public Text CollectedBarrelText;
	public GameObject PromotionUI;
	public GameObject RewardsUI;
	public GameObject DailyGiftsUI;
	public GameObject MainmenuUI;
	public GameObject GamePausedUI;
	/// <summary>
	/// Indexed by the rewardno passed to UpdateRewardUI; AdComplete uses 0 for coins and 1 for a
	/// gas can.
	/// </summary>
	public GameObject[] Rewards;
	public GameObject SavingIndicator;
	public GameObject LoadingIndicator;
	public GameObject ShopIndicator;
	public GameObject ShopIndicatorUI;
	public GameObject ItemsUI;
	public GameObject PlayerStatUI;
	public Slider PlayerProgressSlider;
	public Text PlayerStatTopScore;
	public Text PlayerStatCoin;
	public Text PlayerStatGasCan;
	public Text PlayerStatUpgradeToken;
	public Text PlayerStatHeadStart;
	public Text PlayerStatBarrel;
	public Button SaveButton;
	public Button LoadButton;
	public Button AchievementsButton;
	public Button LeaderboardButton;
	/// <summary>
	/// Index of the car being previewed. UpdateCarPreviewUI stores the adjusted car number here, so
	/// ShowNextCar and ShowPreviousCar step from the car actually shown.
	/// </summary>
	public int CarOnPreview;

	/// <summary>
	/// Reward pending for the current rewarded ad, set by ShowRewardedAd and read by AdComplete and
	/// AdFailed. The initial 5 matches no case, so callbacks before any ShowRewardedAd do nothing.
	/// </summary>
	private int adtype = 5;

	void Awake()
	{    
		// Set in Awake rather than Start, so other scripts can use the reference from their own
		// Start.
		current_uicontroller = this;
	}

	// Use this for initialization
	void Start ()
	{       
	
		// Fetches a rewarded ad up front so AdAvailableToShow can report one later. The popups are
		// hidden before the panels are refreshed from saved data.
		HZIncentivizedAd.Fetch ();
		DailyGiftsUI.SetActive (false);
		PromotionUI.SetActive (false);

		UpdateCarLocksUI ();
		// The saved VSync setting is applied as the graphics quality before the ticks are drawn.
		// SavingLoadingDone at the end means the save and load buttons start enabled.
		ApplyGraphicsSettings ();
		UpdateSettingsUI ();
		UpdateShopIndicatorStatus ();
		SavingLoadingDone ();
	}

	public void OpenAdTools()
	{
		HeyzapAds.ShowMediationTestSuite ();
	}

    public void UpdateShopIndicatorStatus()
    {
		// Reloads GameData so the checks below use current token, coin and level values.
		GameData.current_gamedata.GetGameData();


	    if(UpgradeAvailable() || CarAvailable()){
			ShopIndicator.SetActive(true);
		
		    // The indicator's spin is set each time it is shown, to 180 degrees per second around
		    // the Y axis.
		    ShopIndicator.GetComponentInChildren<AutoMoveAndRotate>().rotateDegreesPerSecond.value = new Vector3(0,180,0);
		 
	    }else{
			
		  ShopIndicator.SetActive(false);
		
	    }

		//Hide shop indicator when all is done 

		int totalpurchased = 0;

		// Levels are capped at 4 and UnlockedCar is 0 or 1, so a finished car adds 4+4+4+1 = 13,
		// and six cars give 78. Reaching 78 hides the indicator even if the checks above turned it
		// on.
		for(int i = 0; i < 6; i++){

			totalpurchased = totalpurchased + GameData.current_gamedata.ShieldLevel[i] + GameData.current_gamedata.MagnetLevel[i] + GameData.current_gamedata.ScoreMultiplierLevel[i] + GameData.current_gamedata.UnlockedCar[i];
		}

		if(totalpurchased >= 78){
			ShopIndicator.SetActive(false);
		}

    }

    /// <summary>
    /// Returns true as soon as any unlocked car has a track below level 4 whose next cost,
    /// UpgradeCosts[level + 1], the token count covers. For example, shield level 2 needs
    /// CollectedUpgradeToken &gt;= UpgradeCosts[3]. Locked cars are skipped, and the highest index
    /// read is 4.
    /// </summary>
    private bool UpgradeAvailable()
    {

		for (int i = 0; i < 6; i++)
		{
			if (GameData.current_gamedata.UnlockedCar[i] == 1)
			{
				if (GameData.current_gamedata.ShieldLevel[i] < 4)
				{
					if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.ShieldLevel[i] + 1])
					{
						return true;
					}
				}
				if (GameData.current_gamedata.MagnetLevel[i] < 4)
				{
					if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.MagnetLevel[i] + 1])
					{
						return true;
					}
				}
				if (GameData.current_gamedata.ScoreMultiplierLevel[i] < 4)
				{
					if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.ScoreMultiplierLevel[i] + 1])
					{
						return true;
					}
				}
			}
		}
		return false;
    
    }

    /// <summary>
    /// Returns true when any car not yet unlocked can be paid for with either currency. Coins and
    /// gas cans are checked separately and never combined.
    /// </summary>
    private bool CarAvailable()
    {
		for (int i = 0; i < 6; i++)
		{
			if (GameData.current_gamedata.UnlockedCar[i] != 1)
			{
				if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.CarUnlockCostCoin[i] || GameData.current_gamedata.CollectedGasCan >= GameData.current_gamedata.CarUnlockCostGasCan[i])
				{
					return true;
				}
			}
		}
		return false;
    }

    public void OpenPlayerStatUI()
    {
		// Status is drawn before and after the sign-in path so the panel shows current values.
		// Save, load, achievement and leaderboard buttons stay disabled while Authenticated is
		// false. The panel opens in both branches, so the player sees their stats even when not
		// signed in.
		UpdatePlayerStatusUI();
		if(GPG_CloudSaveSystem.Instance.Authenticated){
			UpdatePlayerStatusUI();
			MainmenuUI.SetActive(false);
			PlayerStatUI.SetActive(true);
		}else{
			
			// Sign-in is requested only when the player is not already authenticated.
			GPGSController.current_gpgscontroller.SignInCall();
			UpdatePlayerStatusUI();
			MainmenuUI.SetActive(false);
			PlayerStatUI.SetActive(true);

		}
    }

    public void OpenLeaderboards()
    {
		GPGSController.current_gpgscontroller.GPGSShowLeaderboard ();
    }

    public void OpenAchievements()
    {
		GPGSController.current_gpgscontroller.GPGSShowAchivement ();
    }

    public void LoadGame()
    {
	   // Only forwards the request. The indicator state is changed separately through LoadingUI,
	   // SavingUI and SavingLoadingDone.
	   GPGSController.current_gpgscontroller.GPGSLoadGame ();
    }

    public void LoadingUI()
    {
		// Shows only the loading indicator and disables both buttons so a second save or load
		// cannot start. They stay disabled until SavingLoadingDone runs.
		SavingIndicator.SetActive (false);
		LoadingIndicator.SetActive (true);
		SaveButton.interactable = false;
		LoadButton.interactable = false;
    }

    public void SaveGame()
    {
      GPGSController.current_gpgscontroller.GPGSSaveGame ();
    }

    public void SavingUI()
    {
       
		// Mirror of LoadingUI, with the saving indicator shown instead.
		SavingIndicator.SetActive(true);
		LoadingIndicator.SetActive(false);
		SaveButton.interactable = false;
		LoadButton.interactable = false;

    }

    public void SavingLoadingDone()
    {
		// Clears both indicators and re-enables the buttons. UpdatePlayerStatusUI can disable them
		// again while the player is not authenticated.
		SavingIndicator.SetActive(false);
		LoadingIndicator.SetActive(false);

		SaveButton.interactable = true;
		LoadButton.interactable = true;
    }

    public void RateGame()
    {

		// Builds a store address from GameBundleIdentifier and hands it to the operating system.
		Application.OpenURL("market://details?id="+GPGSController.current_gpgscontroller.GameBundleIdentifier);
       
    }

	public void SoundToggle()
	{

		// Any value other than 1 becomes 1, so the stat ends up as 0 or 1. The new value is saved
		// through UpdateSettings before the audio controller and the tick are refreshed from
		// GameData.
		if (GameData.current_gamedata.SoundStat == 1)
		{
			GameData.current_gamedata.SoundStat = 0;
		}
		else
		{
			GameData.current_gamedata.SoundStat = 1;
		}
		GameData.current_gamedata.UpdateSettings();

		AudioController.current_audiocontroller.UpdateSoundMusic ();
		UpdateSettingsUI();
	}

	public void MusicToggle()
	{

		// Same flip, save and refresh order as SoundToggle, applied to MusicStat.
		if (GameData.current_gamedata.MusicStat == 1)
		{
			GameData.current_gamedata.MusicStat = 0;
		}
		else
		{
			GameData.current_gamedata.MusicStat = 1;
		}
		GameData.current_gamedata.UpdateSettings();

		AudioController.current_audiocontroller.UpdateSoundMusic ();

		UpdateSettingsUI();
	}

	public void VSyncToggle()
	{
		// Flips VSyncStat and saves it, then applies it as the quality level before redrawing the
		// tick.
		if (GameData.current_gamedata.VSyncStat == 1)
		{
			GameData.current_gamedata.VSyncStat = 0;
		}
		else
		{
			GameData.current_gamedata.VSyncStat = 1;
		}
		GameData.current_gamedata.UpdateSettings();
		ApplyGraphicsSettings();
		UpdateSettingsUI();
	}

	private void ApplyGraphicsSettings()
	{
		// VSyncStat is used directly as the quality level index, so 0 selects the first level and
		// 1 the second. The true argument lets Unity apply expensive changes at once.
		QualitySettings.SetQualityLevel(GameData.current_gamedata.VSyncStat, true);
	}

	public void OptionsBack()
	{
		// Options can be opened from the main menu or from the pause screen; the current
		// GameController state decides which one to return to.
		if (GameController.current_gamestate == GameController.GameState.mainMenu)
		{
			MainmenuUI.SetActive(true);
			GamePausedUI.SetActive(false);
		}
		else
		{
			MainmenuUI.SetActive(false);
			GamePausedUI.SetActive(true);
		}
	}

	public void PromotionUIBack()
	{
		// The main menu reappears only in the main-menu state and when SceneTouchDetector reports
		// the UI available; otherwise it stays hidden.
		if (GameController.current_gamestate == GameController.GameState.mainMenu && SceneTouchDetector.current_scenetouchdetector.UIAvailable())
		{
			MainmenuUI.SetActive(true);
		}
		else
		{
			MainmenuUI.SetActive(false);
		}
	}

	public void ShowNextCar()
	{
		// There is no bound check here. UpdateCarPreviewUI maps any value above 5 back to the
		// current car.
		CarOnPreview++;
         
		UpdateCarPreviewUI(CarOnPreview);

	}

	public void ShowPreviousCar()
	{
		// UpdateCarPreviewUI expects a car number of at least 0. This relies on
		// LoadPreviousCarButton being hidden while car 0 is shown.
		CarOnPreview--;
       
		UpdateCarPreviewUI(CarOnPreview);

	}

	public bool AdAvailableToShow()
	{
		if (HZIncentivizedAd.IsAvailable ()) {
			return true;
		}
		return false;
	}

	public void ShowRewardedAd(int AdTypeIndex)
	{
		// adtype is stored even when no ad is ready; in that case nothing is shown, and the stored
		// index waits for the next callback.
		adtype = AdTypeIndex;
		if(AdAvailableToShow()){
			HZIncentivizedAd.Show();
		}

	}

	public void AdComplete()
	{

		// Acts on the reward recorded by ShowRewardedAd. Case 0 continues the run, 1 credits the
		// run's coins again plus the car's bonus, 2 adds one run's fuel and restarts, and 3 gives
		// one gas can.
		switch(adtype){

		case 0://restart	
			GameController.current_gamecontroller.ContinueGameSuccessful();  
			break;
		case 1:
		// The bonus is the car's CarCoinMultiplier taken as a percentage of the run's coins,
		// truncated by the int cast. Example: 50 coins with multiplier 20 gives 10 extra, so
		// AddCoin(60) and the reward panel shows 60, while the game-over text shows +120.
		float extracoins = GameController.current_gamecontroller.CurrentCollectedCoins * (GameData.current_gamedata.CarCoinMultiplier[GameData.current_gamedata.CurrentCar] / 100.0f);
		GameData.current_gamedata.AddCoin(GameController.current_gamecontroller.CurrentCollectedCoins + (int)extracoins);
		GameController.current_gamecontroller.GameOverCoinText.text = "+" + (2 * (GameController.current_gamecontroller.CurrentCollectedCoins + (int)extracoins)) + "";
		PromotionUI.SetActive(true);
		UpdateRewardUI(0, GameController.current_gamecontroller.CurrentCollectedCoins+(int)extracoins);
		break;
		case 2://restart and fuel
		// Adds exactly FuelCostPerRun, so the restart has fuel for one run.
		GameData.current_gamedata.AddGasInTank(GameController.current_gamecontroller.FuelCostPerRun);
		GameController.current_gamecontroller.RestartGame();
		break;
		case 3://gift
		GameData.current_gamedata.AddGasCan(1);
		PromotionUI.SetActive(true);
		UpdateRewardUI(1, 1);
		break;
		default:
		break;
	

		}

	}

	public void AdFailed()
	{
		// On failure, cases 0 and 1 go to the game-over screen and cases 2 and 3 return to the
		// main menu; other values do nothing.
		switch(adtype){
		
		case 0: GameController.current_gamecontroller.GameOver();
		break;
		case 1: GameController.current_gamecontroller.GameOver();
		break;
		case 2: GameController.current_gamecontroller.GoToMainMenu();
		break;
		case 3:	GameController.current_gamecontroller.GoToMainMenu();
		break;
		default:
		break;

		}
	}

	public void UpdateRefillGasTankUI(){

		// Reloads GameData, then leaves exactly one of four buttons active. With enough gas for a
		// run, play is offered. Otherwise a barrel refill is offered if any barrels are held, else
		// a free run by ad if one is ready, else the barrel shop. Example: tank below
		// FuelCostPerRun, 0 barrels and an ad ready leaves only WatchAdForFreeRunButton.
		GameData.current_gamedata.GetGameData ();

		CollectedBarrelTextRefillUI.text = string.Empty + GameData.current_gamedata.CollectedBarrel + string.Empty;

		if (GameData.current_gamedata.AvailableGasInTank < GameController.current_gamecontroller.FuelCostPerRun) {
			if (AdAvailableToShow ()){
				if (GameData.current_gamedata.CollectedBarrel > 0){
					RefillTankButton.SetActive (true);
					ShopBarrelButton.SetActive (false);
					WatchAdForFreeRunButton.SetActive (false);
					RefillPlayButton.SetActive (false);
				}
				else
				{
					RefillTankButton.SetActive (false);
					ShopBarrelButton.SetActive (false);
					WatchAdForFreeRunButton.SetActive (true);
					RefillPlayButton.SetActive (false);
				}
			} else if (GameData.current_gamedata.CollectedBarrel > 0){
				RefillTankButton.SetActive (true);
				ShopBarrelButton.SetActive (false);
				WatchAdForFreeRunButton.SetActive (false);
				RefillPlayButton.SetActive (false);
			}
			else
			{
				RefillTankButton.SetActive (false);
				ShopBarrelButton.SetActive (true);
				WatchAdForFreeRunButton.SetActive (false);
				RefillPlayButton.SetActive (false);
			}

		} else {
			RefillPlayButton.SetActive (true);
			RefillTankButton.SetActive (false);
			ShopBarrelButton.SetActive (false);
			WatchAdForFreeRunButton.SetActive (false);
		}
	}

	public void ShowUpdatedDailyGiftsUIButton()
	{
		// Availability is read before GetGameData reloads the data. When a reward is available,
		// the gift date is recorded through SetDailyGiftsDate before the gift is handed out.
		// Otherwise the promotion and daily gifts panels are shown without a gift.
		bool dailyrewardavailable = GameData.current_gamedata.DailyRewardsAvailable ();

		GameData.current_gamedata.GetGameData ();


		if (dailyrewardavailable) {

			GameData.current_gamedata.SetDailyGiftsDate();  
			ShowDailyGiftRecieved ();
		} else {
			PromotionUI.SetActive (true);
			DailyGiftsUI.SetActive (true);
		}

	}

	public void ShowDailyGiftRecieved()
	{

		DailyGiftsUI.SetActive (false);
		PromotionUI.SetActive (true);
		// The gift itself is StoreController's OpenMysteriousToolbox; the DailyRewardDayCount
		// preference is then set to 1.
		StoreController.current_storecontroller.OpenMysteriousToolbox ();
		PlayerPrefs.SetInt ("DailyRewardDayCount", 1);
	}

	public void UpdateCarLocksUI()
	{
		GameData.current_gamedata.GetGameData ();
       
		// CarLocks[i] belongs to car i + 1, since car 0 has no lock object. CarLocks must
		// therefore have at most UnlockedCar.Length - 1 entries.
		for (int i = 0; i < CarLocks.Length; i++)
		{
			if (GameData.current_gamedata.UnlockedCar[i + 1] == 1)
			{
				CarLocks[i].SetActive(false);
			}
			else
			{
				CarLocks[i].SetActive(true);
			}
		}
	}

	public void UpdateCarPreviewUI(int CarNo)
	{

		GameData.current_gamedata.GetGameData ();


		// Any number above 5 falls back to the saved current car; this absorbs ShowNextCar past
		// the last car. The number must not be negative.
		if (CarNo > 5)
		{
			CarNo = GameData.current_gamedata.CurrentCar;

			PlayerController.current_playercontroller.SetPlayerCar();

		}

		if (GameData.current_gamedata.UnlockedCar[CarNo] == 1)
		{
			// Previewing an unlocked car also makes it the current car, swaps the player's car and
			// unlocks its car achievement. A locked car only shows the lock image.
			GameData.current_gamedata.SetCurrentCar(CarNo);
			PlayerController.current_playercontroller.SetPlayerCar();

			UpdateAchievementsCars(CarNo);

			LockImage.SetActive(false);
		}
		else
		{
			LockImage.SetActive(true);
		}

		// Car 0 hides the previous button and car 5 the next button, which keeps ShowPreviousCar
		// and ShowNextCar within 0 to 5.
		if (CarNo == 0)
		{
			LoadPreviousCarButton.SetActive(false);
			LoadNextCarButton.SetActive(true);
		}
		else if (CarNo == 5)
		{

			LoadPreviousCarButton.SetActive(true);
			LoadNextCarButton.SetActive(false);

		}
		else
		{
			LoadPreviousCarButton.SetActive(true);
			LoadNextCarButton.SetActive(true);
		}

		// Stores the possibly reset number, so the next step starts from the car on screen.
		CarOnPreview = CarNo;

		for (int i = 0; i < CarNames.Length; i++)
		{
			CarNames[i].SetActive(false);
		}

		CarNames[CarNo].SetActive(true);

		Animator carpreview = CarSelectionPreviewImage.GetComponentInChildren<Animator>();

		// The animator parameter is written only when it differs from the car to show.
		if (carpreview.GetInteger("carno") != CarNo)
		{

			carpreview.SetInteger("carno", CarNo);

		}
		CarUnlockCoinCostText.text = string.Empty + GameData.current_gamedata.CarUnlockCostCoin[CarNo] + string.Empty;
		CarUnlockGasCanCostText.text = string.Empty + GameData.current_gamedata.CarUnlockCostGasCan[CarNo] + string.Empty;

		CollectedCoinsTextCarSelection.text = string.Empty + GameData.current_gamedata.CollectedCoins + string.Empty;
		CollectedGasCanText.text = string.Empty + GameData.current_gamedata.CollectedGasCan + string.Empty;

		// Lower CarSpeedMultipiler values get more stars: above 22 gives one star, below 18 gives
		// three, and 18 to 22 gives two. Example: 20 lights stars 0 and 1.
		if (GameData.current_gamedata.CarSpeedMultipiler[CarNo] > 22)
		{
			SteeringSpeedStar[0].SetActive(true);
			SteeringSpeedStar[1].SetActive(false);
			SteeringSpeedStar[2].SetActive(false);
		}
		else if (GameData.current_gamedata.CarSpeedMultipiler[CarNo] < 18)
		{
			SteeringSpeedStar[0].SetActive(true);
			SteeringSpeedStar[1].SetActive(true);
			SteeringSpeedStar[2].SetActive(true);
		}
		else
		{
			SteeringSpeedStar[0].SetActive(true);
			SteeringSpeedStar[1].SetActive(true);
			SteeringSpeedStar[2].SetActive(false);
		}

		// Multipliers are stored as percentages, so 25 sets the slider to 0.25.
		CarScoreBoostSlider.value = GameData.current_gamedata.CarScoreMultiplier[CarNo] / 100.0f;
		CarCoinBoostSlider.value = GameData.current_gamedata.CarCoinMultiplier[CarNo] / 100.0f;

		// Three tracks of at most 4 levels give a car total of up to 12. Example: levels 2, 1 and
		// 3 sum to 6 and set the slider to 0.5. Only 4, 4 and 4 reach 12 and call
		// UpdateAchievementsUpgrades.
		int carupgradelevel = GameData.current_gamedata.ShieldLevel[CarNo] + GameData.current_gamedata.MagnetLevel[CarNo] + GameData.current_gamedata.ScoreMultiplierLevel[CarNo];
		if (carupgradelevel >= 12)
		{
			UpdateAchievementsUpgrades(CarNo);
		}
		UpgradeProgressSlider.value = carupgradelevel / 12.0f;


		// Hidden first so that any one of the affordability checks below can turn it on. For an
		// unlocked car these match UpgradeAvailable; for a locked car they match CarAvailable.
		ShopIndicatorUI.SetActive(false);
		if (GameData.current_gamedata.UnlockedCar[CarNo] == 1)
		{
			DriveCarButton.SetActive(true);
			UpgradeUIButton.GetComponentInChildren<Button>().interactable = true;
			UnlockCarButton.SetActive(false);

			if (GameData.current_gamedata.ShieldLevel[CarNo] < 4)
			{
				if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.ShieldLevel[CarNo] + 1])
				{
					ShopIndicatorUI.SetActive(true);
				}
			}
			if (GameData.current_gamedata.MagnetLevel[CarNo] < 4)
			{
				if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.MagnetLevel[CarNo] + 1])
				{
					ShopIndicatorUI.SetActive(true);
				}
			}
			if (GameData.current_gamedata.ScoreMultiplierLevel[CarNo] < 4)
			{
				if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.ScoreMultiplierLevel[CarNo] + 1])
				{
					ShopIndicatorUI.SetActive(true);
				}
			}
		}
		else
		{
			UnlockCarButton.SetActive(true);
			UpgradeUIButton.GetComponentInChildren<Button>().interactable = false;
			DriveCarButton.SetActive(false);
			// The buy dialog's prices, balances and per-currency buttons are refreshed only when
			// at least one currency covers the price. Otherwise only the unlock button is
			// disabled.
			if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.CarUnlockCostCoin[CarNo] || GameData.current_gamedata.CollectedGasCan >= GameData.current_gamedata.CarUnlockCostGasCan[CarNo])
			{
				UnlockCarButton.GetComponentInChildren<Button>().interactable = true;
				ShopIndicatorUI.SetActive(true);

				BuyCarWithCoinButton.GetComponentInChildren<Text>().text = string.Empty + GameData.current_gamedata.CarUnlockCostCoin[CarNo] + string.Empty;
				BuyCarWithGasCanButton.GetComponentInChildren<Text>().text = string.Empty + GameData.current_gamedata.CarUnlockCostGasCan[CarNo] + string.Empty;

				BuyUICoinsText.text = string.Empty + GameData.current_gamedata.CollectedCoins + string.Empty;
				BuyUIGasCanText.text = string.Empty + GameData.current_gamedata.CollectedGasCan + string.Empty;

				if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.CarUnlockCostCoin[CarNo])
				{
					BuyCarWithCoinButton.GetComponentInChildren<Button>().interactable = true;
				}
				else
				{
					BuyCarWithCoinButton.GetComponentInChildren<Button>().interactable = false;
				}

				if (GameData.current_gamedata.CollectedGasCan >= GameData.current_gamedata.CarUnlockCostGasCan[CarNo])
				{
					BuyCarWithGasCanButton.GetComponentInChildren<Button>().interactable = true;
				}
				else
				{
					BuyCarWithGasCanButton.GetComponentInChildren<Button>().interactable = false;
				}

			}
			else
			{
				UnlockCarButton.GetComponentInChildren<Button>().interactable = false;
			}

		}
	}

	private void UpdateAchievementsCars(int value)
	{
		if (value > 0) {
			// Car n unlocks achievement index 2n - 1, so car 3 gives 5; car 0 unlocks none.
			GPGSController.current_gpgscontroller.GPGSUnlockAchievementCall (2 * value - 1);
		}
	}

	private void UpdateAchievementsUpgrades (int value){

		// Finishing car n's upgrades unlocks index 2n, so car 2 gives 4. Index 11 is unlocked once
		// the running total over all cars reaches 72, which is 12 levels on each of six cars.
		GPGSController.current_gpgscontroller.GPGSUnlockAchievementCall (2 * value);

		int totalupgradelevel = 0;

		for (int i = 0; i < GameData.current_gamedata.UnlockedCar.Length; i++) {

			totalupgradelevel += GameData.current_gamedata.ShieldLevel [i] + GameData.current_gamedata.MagnetLevel [i] + GameData.current_gamedata.ScoreMultiplierLevel [i];

			if (totalupgradelevel >= (12 * 6)) 
			{
				GPGSController.current_gpgscontroller.GPGSUnlockAchievementCall (11);
			}
		}
	}

	public void UpdatePlayerStatusUI(){

		GameData.current_gamedata.GetGameData ();

		// Progress score out of 100. Each upgrade level counts 1 (at most 72) and each unlocked
		// car counts 3 (at most 18). The top score adds 5 above 1000, or 10 above 3000. Example:
		// 20 levels, 2 cars and a top score of 2000 give 20 + 6 + 5 = 31, so the slider shows
		// 0.31.
		float statusnumber = 0.0f;

		for (int i = 0; i < 6; i++)
		{
			statusnumber +=  (GameData.current_gamedata.ShieldLevel[i] + GameData.current_gamedata.MagnetLevel[i] + GameData.current_gamedata.ScoreMultiplierLevel[i]);
		}

		for (int i = 0; i < 6; i++)
		{
			statusnumber += 3 * GameData.current_gamedata.UnlockedCar[i];
		}

		if (GameData.current_gamedata.TopScore > 1000 && GameData.current_gamedata.TopScore <= 3000) {
			statusnumber += 5.0f;
		} else if (GameData.current_gamedata.TopScore > 3000) {
			statusnumber += 10.0f;
		}

		PlayerProgressSlider.value = statusnumber/100.0f;
		PlayerStatTopScore.text = GameData.current_gamedata.TopScore.ToString();
		PlayerStatCoin.text = GameData.current_gamedata.CollectedCoins.ToString();
		PlayerStatGasCan.text = GameData.current_gamedata.CollectedGasCan.ToString();
		PlayerStatUpgradeToken.text = GameData.current_gamedata.CollectedUpgradeToken.ToString();
		PlayerStatHeadStart.text = GameData.current_gamedata.CollectedHeadStart.ToString();
		PlayerStatBarrel.text = GameData.current_gamedata.CollectedBarrel.ToString();

		// The cloud-dependent buttons follow the authentication state every time the stats are
		// redrawn, overriding SavingLoadingDone.
		if(GPG_CloudSaveSystem.Instance.Authenticated){
			SaveButton.interactable = true;
			LoadButton.interactable = true;
			AchievementsButton.interactable = true;
			LeaderboardButton.interactable = true;
		}else{
			SaveButton.interactable = false;
			LoadButton.interactable = false;
			AchievementsButton.interactable = false;
			LeaderboardButton.interactable = false;
		}


	}

	public void UpdateCarUpgradeUI()
	{
		// Shows the upgrades of GameData's CurrentCar, not CarOnPreview. UpdateCarPreviewUI makes
		// the two equal whenever the previewed car is unlocked.
		GameData.current_gamedata.GetGameData();

		CollectedUpgradeTokenText.text = string.Empty + GameData.current_gamedata.CollectedUpgradeToken + string.Empty;

		// Below level 4 the panel shows the next cost and the current and next level texts.
		// UpgradeCosts and ShieldNextText are read at level + 1, so both need entries up to index
		// 4.
		if (GameData.current_gamedata.ShieldLevel[GameData.current_gamedata.CurrentCar] < 4)
		{
			ShieldUpgradeCost.text = string.Empty + GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.ShieldLevel[GameData.current_gamedata.CurrentCar] + 1] + string.Empty;
			ShieldLevelText.text = string.Empty + GameData.current_gamedata.ShieldNextText [GameData.current_gamedata.ShieldLevel [GameData.current_gamedata.CurrentCar]] + string.Empty;
			ShieldNextLevelText.text = string.Empty + GameData.current_gamedata.ShieldNextText [GameData.current_gamedata.ShieldLevel [GameData.current_gamedata.CurrentCar] + 1] + string.Empty;
			if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.ShieldLevel[GameData.current_gamedata.CurrentCar] + 1])
			{
				UpgradeShieldButton.GetComponentInChildren<Button>().interactable = true;
			}
			else
			{
				UpgradeShieldButton.GetComponentInChildren<Button>().interactable = false;
			}

			// All four stars are cleared, then as many stars as the level are lit; for example,
			// level 2 lights stars 0 and 1.
			for (int i = 0; i < 4; i++)
			{
				ShieldStar[i].SetActive(false);
			}

			for (int i = 0; i < GameData.current_gamedata.ShieldLevel[GameData.current_gamedata.CurrentCar]; i++)
			{
				ShieldStar[i].SetActive(true);
			}


		}
		else
		{
			// At level 4 the cost and next-level texts show dashes, the button is disabled and all
			// stars are lit.
			ShieldUpgradeCost.text = "--";
			ShieldLevelText.text = string.Empty + GameData.current_gamedata.ShieldNextText [GameData.current_gamedata.ShieldLevel [GameData.current_gamedata.CurrentCar]] + string.Empty;
			ShieldNextLevelText.text = "--";
			UpgradeShieldButton.GetComponentInChildren<Button>().interactable = false;

			for (int i = 0; i < 4; i++)
			{
				ShieldStar[i].SetActive(true);
			}
		}

		// Same layout as the shield block, using MagnetLevel, MagnetNextText and MagnetStar.
		if (GameData.current_gamedata.MagnetLevel[GameData.current_gamedata.CurrentCar] < 4)
		{
			MagnetUpgradeCost.text = string.Empty + GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.MagnetLevel[GameData.current_gamedata.CurrentCar] + 1] + string.Empty;
			MagnetLevelText.text = string.Empty + GameData.current_gamedata.MagnetNextText [GameData.current_gamedata.MagnetLevel [GameData.current_gamedata.CurrentCar]] + string.Empty;
			MagnetNextLevelText.text = string.Empty + GameData.current_gamedata.MagnetNextText [GameData.current_gamedata.MagnetLevel [GameData.current_gamedata.CurrentCar] + 1] + string.Empty;
			if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.MagnetLevel[GameData.current_gamedata.CurrentCar] + 1])
			{
				UpgradeMagnetButton.GetComponentInChildren<Button>().interactable = true;
			}
			else
			{
				UpgradeMagnetButton.GetComponentInChildren<Button>().interactable = false;
			}

			for (int i = 0; i < 4; i++)
			{
				MagnetStar[i].SetActive(false);
			}

			for (int i = 0; i < GameData.current_gamedata.MagnetLevel[GameData.current_gamedata.CurrentCar]; i++)
			{
				MagnetStar[i].SetActive(true);
			}

		}
		else
		{
			MagnetUpgradeCost.text = "--";
			MagnetLevelText.text = string.Empty + GameData.current_gamedata.MagnetNextText [GameData.current_gamedata.MagnetLevel [GameData.current_gamedata.CurrentCar]] + string.Empty;
			MagnetNextLevelText.text = "--";
			UpgradeMagnetButton.GetComponentInChildren<Button>().interactable = false;

			for (int i = 0; i < 4; i++)
			{
				MagnetStar[i].SetActive(true);
			}


		}

		// Same again for the score multiplier track.
		if (GameData.current_gamedata.ScoreMultiplierLevel[GameData.current_gamedata.CurrentCar] < 4)
		{
			ScoreMultiplierUpgradeCost.text = string.Empty + GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.ScoreMultiplierLevel[GameData.current_gamedata.CurrentCar] + 1] + string.Empty;
			ScoreMultiplierLeveltext.text = string.Empty + GameData.current_gamedata.ScoreMultiplierNextText [GameData.current_gamedata.ScoreMultiplierLevel [GameData.current_gamedata.CurrentCar]] + string.Empty;
			ScoreMultiplierNextLevelText.text = string.Empty + GameData.current_gamedata.ScoreMultiplierNextText [GameData.current_gamedata.ScoreMultiplierLevel [GameData.current_gamedata.CurrentCar] + 1] + string.Empty;
			if (GameData.current_gamedata.CollectedUpgradeToken >= GameData.current_gamedata.UpgradeCosts[GameData.current_gamedata.ScoreMultiplierLevel[GameData.current_gamedata.CurrentCar] + 1])
			{
				UpgradeScoreMultiplierButton.GetComponentInChildren<Button>().interactable = true;
			}
			else
			{
				UpgradeScoreMultiplierButton.GetComponentInChildren<Button>().interactable = false;
			}

			for (int i = 0; i < 4; i++)
			{
				ScoreboostStar[i].SetActive(false);
			}

			for (int i = 0; i < GameData.current_gamedata.ScoreMultiplierLevel[GameData.current_gamedata.CurrentCar]; i++)
			{
				ScoreboostStar[i].SetActive(true);
			}

		}
		else
		{
			ScoreMultiplierUpgradeCost.text = "--";
			ScoreMultiplierLeveltext.text = string.Empty + GameData.current_gamedata.ScoreMultiplierNextText [GameData.current_gamedata.ScoreMultiplierLevel [GameData.current_gamedata.CurrentCar]] + string.Empty;
			ScoreMultiplierNextLevelText.text = "--";
			UpgradeScoreMultiplierButton.GetComponentInChildren<Button>().interactable = false;

			for (int i = 0; i < 4; i++)
			{
				ScoreboostStar[i].SetActive(true);
			}
		}

	}

	public void UpdateStoreUI()
	{
		// All three store items are priced in coins. Each buy button is enabled only when
		// CollectedCoins covers its cost, equal amounts included.
		GameData.current_gamedata.GetGameData ();

		CollectedCoinsTextStore.text = string.Empty + GameData.current_gamedata.CollectedCoins + string.Empty;

		CollectedBarrelText.text = string.Empty + GameData.current_gamedata.CollectedBarrel + string.Empty;
		CollectedHeadstartText.text = string.Empty + GameData.current_gamedata.CollectedHeadStart + string.Empty;

		BuyHeadStartButtonStore.GetComponentInChildren<Text>().text = string.Empty + GameData.current_gamedata.HeadStartCost + string.Empty;
		BuyBarrelButtonStore.GetComponentInChildren<Text>().text = string.Empty + GameData.current_gamedata.BarrelCost + string.Empty;
		BuyMysteriousToolboxButtonStore.GetComponentInChildren<Text>().text = string.Empty + GameData.current_gamedata.MysteriousToolboxCost + string.Empty;

		if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.HeadStartCost)
		{
			BuyHeadStartButtonStore.GetComponentInChildren<Button>().interactable = true;
		}
		else
		{
			BuyHeadStartButtonStore.GetComponentInChildren<Button>().interactable = false;
		}

		if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.BarrelCost)
		{
			BuyBarrelButtonStore.GetComponentInChildren<Button>().interactable = true;
		}
		else
		{
			BuyBarrelButtonStore.GetComponentInChildren<Button>().interactable = false;
		}

		if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.MysteriousToolboxCost)
		{
			BuyMysteriousToolboxButtonStore.GetComponentInChildren<Button>().interactable = true;
		}
		else
		{
			BuyMysteriousToolboxButtonStore.GetComponentInChildren<Button>().interactable = false;
		}
	}

	public void UpdateRewardUI(int rewardno, int value)
	{
		// Opens the reward panel showing only the rewardno entry, labelled with value; rewardno
		// must be a valid index into Rewards.
		RewardsUI.SetActive(true);

		for (int i = 0; i < Rewards.Length; i++)
		{
			Rewards[i].SetActive(false);
		}
		Rewards[rewardno].SetActive(true);
		Rewards[rewardno].GetComponentInChildren<Text>().text = "+ " + value + string.Empty;

	}

	public void UpdateSettingsUI()
	{
		// Reloads GameData, then shows each tick only for a stat equal to 1; any other value
		// counts as off.
		GameData.current_gamedata.GetGameData();
		if (GameData.current_gamedata.SoundStat == 1)
		{
			SoundTick.SetActive(true);
		}
		else
		{
			SoundTick.SetActive(false);
		}

		if (GameData.current_gamedata.MusicStat == 1)
		{
			MusicTick.SetActive(true);
		}
		else
		{
			MusicTick.SetActive(false);
		}

		if (GameData.current_gamedata.VSyncStat == 1)
		{
			VSyncTick.SetActive(true);
		}
		else
		{
			VSyncTick.SetActive(false);
		}
	}
}
