// The host's part: the two scenes of the game, set up in code with the plainest values that let every job
// run, as the scene files held them. Scene 0 plays the intro and signs in; scene 1 is the game.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Panels and Buttons are static and shared with Host, which reads them in show and press. Panel
/// and ButtonNode fill them while BuildGame runs, so they describe whatever scene 1 was built last.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Road colliders and meshes are 3 × Lane = 6 units wide. The player's movement range is set to
	/// Lane.
	/// </summary>
	public const float Lane = 2f;
	/// <summary>
	/// Unity's built-in Ignore Raycast layer. Raycasts that use the default layer mask pass through
	/// the player, roads, pickups and the despawn zone, while the menu objects on layer 0 can still
	/// be hit.
	/// </summary>
	const int IgnoreRaycast = 2;
	/// <summary>
	/// Both the menu rig and IsometricCameraPoint get this 20° pitch, so the two views differ only
	/// in position and field of view.
	/// </summary>
	static readonly Quaternion CameraRotation = Quaternion.Euler(20f, 0f, 0f);
	/// <summary>
	/// The rig starts here, and the menu objects are placed along rays measured from this same
	/// point. If the two disagree, clicks at the pixels in MenuObjects would miss the boxes.
	/// </summary>
	static readonly Vector3 MenuCameraPosition = new Vector3(0f, 7f, -14f);
	/// <summary>
	/// Set on the camera and also given to the controller as MainMenuCameraAngle, so the camera
	/// starts at the menu angle. The run view uses 60.
	/// </summary>
	const float MenuFieldOfView = 50f;

	// Where the 3D menu objects stand on a 1280 x 720 screen, in pixels from the bottom left.
	public static readonly (string name, float x, float y)[] MenuObjects =
	{
		("3DShopButton", 320f, 560f), ("3DGarrageButton", 640f, 560f), ("3DGasTankButton", 960f, 560f),
		("3DCar1Button", 160f, 300f), ("3DCar2Button", 400f, 300f), ("3DCar3Button", 640f, 300f),
		("3DCar4Button", 880f, 300f), ("3DCar5Button", 1120f, 300f)
	};

	// The UI panels and overlays that `show` names when they are active.
	public static readonly List<GameObject> Panels = new List<GameObject>();

	// The script-controlled buttons by the method (and int) that their onClick calls.
	public static readonly Dictionary<(string method, int number), GameObject> Buttons = new Dictionary<(string, int), GameObject>();

	/// <summary>
	/// Scene 0. Builds the startup controller with its loading text, and a GameManager object that
	/// carries the game data, the Play Games controller and the store controller.
	/// </summary>
	public static void BuildStartup()
	{
		GameObject startup = Node("StartupController", null);
		GameObject loading = Node("Loading", startup);
		loading.AddComponent<Text>().text = "Loading...";
		startup.AddComponent<StartupController>().Loading = loading;

		GameObject manager = Node("GameManager", null);
		GameData data = manager.AddComponent<GameData>();
		// Six entries each, one per car, all starting at zero. The cost and multiplier arrays
		// below also have six entries, and the six PlayerCar nodes and six CarName labels of scene
		// 1 match that count.
		data.UnlockedCar = new int[6];
		data.ShieldLevel = new int[6];
		data.MagnetLevel = new int[6];
		data.ScoreMultiplierLevel = new int[6];
		// Index 0 costs nothing, which fits scene 1 making locks only for cars 1 to 5.
		data.CarUnlockCostCoin = new[] { 0, 2000, 4000, 6000, 8000, 12000 };
		data.CarUnlockCostGasCan = new[] { 0, 5, 10, 15, 20, 30 };
		// Five entries, as many as each NextText array below, so one level index can be used with
		// all of them.
		data.UpgradeCosts = new[] { 0, 2, 4, 6, 8 };
		data.ShieldNextText = new[] { "Level 0", "Level 1", "Level 2", "Level 3", "Level 4" };
		data.MagnetNextText = new[] { "Level 0", "Level 1", "Level 2", "Level 3", "Level 4" };
		data.ScoreMultiplierNextText = new[] { "Level 0", "Level 1", "Level 2", "Level 3", "Level 4" };
		data.CarSpeedMultipiler = new[] { 20, 24, 19, 17, 15, 12 };
		data.CarScoreMultiplier = new[] { 0, 10, 20, 30, 40, 50 };
		data.CarCoinMultiplier = new[] { 0, 10, 20, 25, 30, 50 };
		data.HeadStartCost = 500;
		data.BarrelCost = 300;
		data.MysteriousToolboxCost = 1000;
		data.TankRefillTimeInMin = 60f;

		GPGSController gpgs = manager.AddComponent<GPGSController>();
		gpgs.LeaderboardID = "leaderboard_top_score";
		// Twenty-five ids, achievement_0 to achievement_24 as i runs from 0 to 24. The Play Games
		// stub creates an entry for any id it is given, so the ids only need to differ from one
		// another.
		gpgs.Achievement = new string[25];
		for (int i = 0; i < gpgs.Achievement.Length; i++)
		{
			gpgs.Achievement[i] = "achievement_" + i;
		}
		gpgs.GameBundleIdentifier = "com.example.endlessrunner";
		manager.AddComponent<StoreController>();
	}

	/// <summary>
	/// Scene 1: camera, 3D menu, UI panels, player, controllers, audio, pools and road, built anew
	/// on each load. Each controller field is filled with an object made earlier in this method.
	/// </summary>
	public static void BuildGame()
	{
		// Cleared first so that objects from an earlier load of this scene are not still listed
		// when Host looks up panels and buttons.
		Panels.Clear();
		Buttons.Clear();
		Node("EventSystem", null).AddComponent<EventSystem>();

		// Camera: the menu view, then the run view at IsometricCameraPoint.
		GameObject rig = Node("CameraController", null);
		rig.transform.position = MenuCameraPosition;
		rig.transform.rotation = CameraRotation;
		// Only a marker transform, handed to the controller as IsomatricCameraTransform. At (0, 5,
		// -9) it is lower and closer than the menu position (0, 7, -14).
		GameObject runView = Node("IsometricCameraPoint", null);
		runView.transform.position = new Vector3(0f, 5f, -9f);
		runView.transform.rotation = CameraRotation;
		// As a child at local position zero, the camera takes the rig's position and rotation, so
		// moving the rig moves the view.
		GameObject cameraObject = Node("Main Camera", rig);
		// The MainCamera tag is what Unity's Camera.main looks for.
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.fieldOfView = MenuFieldOfView;
		cameraObject.AddComponent<Animator>();
		CameraController cameraController = rig.AddComponent<CameraController>();
		cameraController.IsomatricCameraTransform = runView.transform;
		cameraController.MainMenuCameraAngle = MenuFieldOfView;
		cameraController.IsometricCameraAngle = 60f;
		cameraController.CameraMovementSpeed = 5;
		cameraController.CameraZoomSpeed = 5;

		// 3D menu objects on the rays through their screen points.
		foreach ((string name, float x, float y) in MenuObjects)
		{
			GameObject button = Node(name, null);
			// Each object is set 10 units from the camera along the ray through its pixel. For
			// example, the screen centre (640, 360) lies straight ahead, along the 20°-pitched
			// direction (0, -0.342, 0.940), which gives about (0, 3.58, -4.60). This relies on the
			// camera already having its rotation and field of view, so these lines must stay after
			// the camera setup. The 1.5-unit box gives the click some margin.
			button.transform.position = camera.ScreenPointToRay(new Vector3(x, y)).direction * 10f + MenuCameraPosition;
			button.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
		}
		// Car1Lock to Car5Lock: indexes 1 to 5 from Nodes' first-and-count form. Car 0 has no
		// lock.
		GameObject[] carLocks = Nodes("Car{0}Lock", 1, 5, null);
		GameObject shopIndicator = Node("ShopIndicator", null);
		// The mover's speeds start at zero, so the indicator stays still unless a script sets
		// them.
		shopIndicator.AddComponent<AutoMoveAndRotate>();
		GameObject fuelMeter = Node("FuelMeter", null);
		GameObject gasText = Node("GasText", null);
		gasText.AddComponent<MeshRenderer>();

		// UI: panels on one canvas; the promotion layer holds the overlays.
		GameObject canvas = Node("Canvas", null);
		GameObject mainMenu = Panel("MainMenuUI", canvas);
		GameObject running = Panel("GameRunningUI", canvas);
		GameObject continueUI = Panel("ContinueUI", canvas);
		GameObject gameOverUI = Panel("GameOverUI", canvas);
		GameObject resumeUI = Panel("ResumeUI", canvas);
		// GamePausedUI and RewardsUI start inactive. Every other panel in this list starts active.
		GameObject pausedUI = Panel("GamePausedUI", canvas, false);
		GameObject promotion = Panel("PromotionUI", canvas);
		// These four overlays are children of PromotionUI. Hiding PromotionUI makes all of them
		// inactive in the hierarchy, so show stops listing them and press treats their buttons as
		// hidden.
		GameObject refillUI = Panel("RefillGasTankUI", promotion);
		GameObject rateUI = Panel("RateUI", promotion);
		GameObject dailyGiftsUI = Panel("DailyGiftsUI", promotion);
		GameObject firstLaunchGiftsUI = Panel("FirstLaunchGiftsUI", promotion);
		GameObject rewardsUI = Panel("RewardsUI", canvas, false);
		GameObject storeUI = Panel("StoreUI", canvas);
		GameObject garage = Panel("CarSelectionUI", canvas);
		GameObject upgradesUI = Panel("UpgradesUI", canvas);
		GameObject itemsUI = Panel("ItemsUI", canvas);
		GameObject optionsUI = Panel("OptionsUI", canvas);
		GameObject playerStatUI = Panel("PlayerStatUI", canvas);

		// The player and its power clocks.
		GameObject container = Node("PlayerContainer", null);
		GameObject player = Node("Player", container);
		player.layer = IgnoreRaycast;
		// A trigger box 1 × 1 × 2 centred at y 0.5, spanning y 0 to 1, so its bottom rests at
		// ground level.
		BoxCollider playerBox = player.AddComponent<BoxCollider>();
		playerBox.isTrigger = true;
		playerBox.size = new Vector3(1f, 1f, 2f);
		playerBox.center = new Vector3(0f, 0.5f, 0f);
		player.AddComponent<Animator>();
		PlayerController playerController = player.AddComponent<PlayerController>();
		// PlayerCar0 to PlayerCar5: one per car, as many as GameData's six-entry arrays.
		playerController.PlayerCars = Nodes("PlayerCar{0}", 0, 6, player);
		playerController.PlayerMovementRange = Lane;
		playerController.PlayerRotationRange = new Vector3(0f, 15f, 5f);
		playerController.Shield = Node("Shield", player);
		playerController.Magnet = Node("Magnet", player);
		playerController.ScoreBoost = Node("ScoreBoost", player);
		playerController.SmokeAtCrash = Node("SmokeAtCrash", player);
		playerController.TailSmoke = Node("TailSmoke", player);
		playerController.MagnetRange = 6f;
		// With the shield, the box spans x -1 to 1 and z -1 to 2 (centre 0.5, length 3), instead
		// of x -0.5 to 0.5 and z -1 to 1. It is twice as wide and reaches one unit further
		// forward.
		playerController.ShieldedColliderSize = new Vector3(2f, 1f, 3f);
		playerController.ShieldedColliderPosition = new Vector3(0f, 0.5f, 0.5f);
		playerController.ShieldClock = Clock("ShieldClock", canvas);
		playerController.MagnetClock = Clock("MagnetClock", canvas);
		playerController.ScoreBoostClock = Clock("ScoreBoostClock", canvas);

		GameController game = Node("GameController", null).AddComponent<GameController>();
		game.MainMenuUI = mainMenu;
		game.ContinueUI = continueUI;
		game.GameOverUI = gameOverUI;
		game.GameRunningUI = running;
		game.RefillGasTankUI = refillUI;
		game.PromotionUI = promotion;
		game.ResumeUI = resumeUI;
		game.RateUI = rateUI;
		game.PlayerContainer = container;
		game.HeadStartButton = ButtonNode("HeadStartButton", running, "Head start", "EnableHeadStart");
		// The three ad buttons and the free-run button below all call ShowRewardedAd, each with
		// its own number (3, 0, 1, 2). This lets press ShowRewardedAd 3 find GetAGasCanButton and
		// no other.
		game.GetAGasCanButton = ButtonNode("GetAGasCanButton", mainMenu, "Watch an ad for a gas can", "ShowRewardedAd", 3);
		game.ContinueWithAdButton = ButtonNode("ContinueWithAdButton", continueUI, "Continue after an ad", "ShowRewardedAd", 0);
		game.ContinueWithGasCanButton = ButtonNode("ContinueWithGasCanButton", continueUI, "Continue for gas cans", "ContinueGameGasCan");
		game.DoubleCoinButton = ButtonNode("DoubleCoinButton", canvas, "Double the coins after an ad", "ShowRewardedAd", 1);
		// Starts hidden, so press ShowRewardedAd 1 reports DoubleCoinButton as hidden and calls
		// nothing until a script shows the button.
		game.DoubleCoinButton.SetActive(false);
		// With no onClick, these buttons never enter Buttons, so their state can never block a
		// press.
		game.RateButton = ButtonNode("RateButton", gameOverUI, "Rate");
		game.ShareButton = ButtonNode("ShareButton", gameOverUI, "Share");
		game.GameInstructionsControl = Panel("GameInstructionsControl", running);
		// A panel can sit under a button: this hint hides whenever HeadStartButton does.
		game.GameInstructionsHeadstart = Panel("GameInstructionsHeadstart", game.HeadStartButton);
		// The same object is held by both controllers, so either one can show or hide the control
		// hint.
		playerController.TutorialInstructions = game.GameInstructionsControl;
		game.ScoreText = Label("ScoreText", running);
		game.CoinText = Label("CoinText", running);
		game.GameOverScoreText = Label("GameOverScoreText", gameOverUI);
		game.GameOverCoinText = Label("GameOverCoinText", gameOverUI);
		game.BestScoreText = Label("BestScoreText", gameOverUI);
		game.RefillTimeText = Label("RefillTimeText", mainMenu);
		game.ResumeCounter = Label("ResumeCounter", resumeUI);
		game.ContinueCostGasCan = Label("ContinueCostGasCan", game.ContinueWithGasCanButton);
		game.ContinueTimer = Node("ContinueTimer", continueUI).AddComponent<Slider>();
		game.DailyGiftsDelayText = Label("DailyGiftsDelayText", dailyGiftsUI);
		game.DailyGiftsDelayButtonText = Label("DailyGiftsDelayButtonText", mainMenu);
		game.RewardAvailableIndicator = Node("RewardAvailableIndicator", mainMenu);
		game.FuelMeter = fuelMeter;
		game.GasText = gasText;
		game.RedGas = new Texture { name = "RedGas" };
		game.GreenGas = new Texture { name = "GreenGas" };

		UIController ui = Node("UIController", null).AddComponent<UIController>();
		ui.CarLocks = carLocks;
		ui.SoundTick = Node("SoundTick", optionsUI);
		ui.MusicTick = Node("MusicTick", optionsUI);
		ui.VSyncTick = Node("VSyncTick", optionsUI);
		// No label and no onClick: no Text is added, and the buttons are not in Buttons.
		ui.SoundButton = ButtonNode("SoundButton", optionsUI, null);
		ui.MusicButton = ButtonNode("MusicButton", optionsUI, null);
		ui.VSyncButton = ButtonNode("VSyncButton", optionsUI, null);
		ui.CarSelectionPreviewImage = Node("CarSelectionPreviewImage", garage);
		ui.CarSelectionPreviewImage.AddComponent<Animator>();
		ui.CarNames = Nodes("CarName{0}", 0, 6, garage);
		for (int i = 0; i < ui.CarNames.Length; i++)
		{
			ui.CarNames[i].AddComponent<Text>().text = "Car " + i;
		}
		ui.LockImage = Node("LockImage", garage);
		ui.SteeringSpeedStar = Nodes("SteeringSpeedStar{0}", 1, 3, garage);
		ui.CarScoreBoostSlider = Node("CarScoreBoostSlider", garage).AddComponent<Slider>();
		ui.CarCoinBoostSlider = Node("CarCoinBoostSlider", garage).AddComponent<Slider>();
		ui.UpgradeProgressSlider = Node("UpgradeProgressSlider", garage).AddComponent<Slider>();
		ui.CarUnlockCoinCostText = Label("CarUnlockCoinCostText", garage);
		ui.CarUnlockGasCanCostText = Label("CarUnlockGasCanCostText", garage);
		ui.CollectedCoinsTextCarSelection = Label("CollectedCoinsTextCarSelection", garage);
		ui.CollectedGasCanText = Label("CollectedGasCanText", garage);
		ui.LoadPreviousCarButton = ButtonNode("LoadPreviousCarButton", garage, "<", "ShowPreviousCar");
		ui.LoadNextCarButton = ButtonNode("LoadNextCarButton", garage, ">", "ShowNextCar");
		ui.DriveCarButton = ButtonNode("DriveCarButton", garage, "Drive");
		ui.UnlockCarButton = ButtonNode("UnlockCarButton", garage, "Unlock");
		// An empty label still gets a Text component, but show skips empty texts, so these buttons
		// appear only once a script writes a price into them.
		ui.BuyCarWithCoinButton = ButtonNode("BuyCarWithCoinButton", garage, "", "UnlockCarWithCoin");
		ui.BuyCarWithGasCanButton = ButtonNode("BuyCarWithGasCanButton", garage, "", "UnlockCarWithGasCan");
		ui.BuyUICoinsText = Label("BuyUICoinsText", garage);
		ui.BuyUIGasCanText = Label("BuyUIGasCanText", garage);
		ui.ShopIndicatorUI = Node("ShopIndicatorUI", garage);
		ui.UpgradeUIButton = ButtonNode("UpgradeUIButton", garage, null);
		ui.UpgradeShieldButton = ButtonNode("UpgradeShieldButton", garage, null, "UpgradeShield");
		ui.UpgradeMagnetButton = ButtonNode("UpgradeMagnetButton", garage, null, "UpgradeMagnet");
		// The key is matched against the name given to press and found by reflection, so it must
		// be spelled exactly as the method is, however it reads.
		ui.UpgradeScoreMultiplierButton = ButtonNode("UpgradeScoreMultiplierButton", garage, null, "UpgradeSocerMultiplier");
		// Four stars per upgrade, numbered 1 to 4.
		ui.ShieldStar = Nodes("ShieldStar{0}", 1, 4, garage);
		ui.MagnetStar = Nodes("MagnetStar{0}", 1, 4, garage);
		ui.ScoreboostStar = Nodes("ScoreboostStar{0}", 1, 4, garage);
		ui.ShieldLevelText = Label("ShieldLevelText", garage);
		ui.MagnetLevelText = Label("MagnetLevelText", garage);
		ui.ScoreMultiplierLeveltext = Label("ScoreMultiplierLeveltext", garage);
		ui.ShieldNextLevelText = Label("ShieldNextLevelText", garage);
		ui.MagnetNextLevelText = Label("MagnetNextLevelText", garage);
		ui.ScoreMultiplierNextLevelText = Label("ScoreMultiplierNextLevelText", garage);
		ui.ShieldUpgradeCost = Label("ShieldUpgradeCost", garage);
		ui.MagnetUpgradeCost = Label("MagnetUpgradeCost", garage);
		ui.ScoreMultiplierUpgradeCost = Label("ScoreMultiplierUpgradeCost", garage);
		ui.CollectedUpgradeTokenText = Label("CollectedUpgradeTokenText", garage);
		ui.CollectedCoinsTextStore = Label("CollectedCoinsTextStore", storeUI);
		ui.CollectedHeadstartText = Label("CollectedHeadstartText", storeUI);
		ui.CollectedBarrelText = Label("CollectedBarrelText", storeUI);
		ui.BuyHeadStartButtonStore = ButtonNode("BuyHeadStartButtonStore", storeUI, "", "BuyHeadStart");
		ui.BuyBarrelButtonStore = ButtonNode("BuyBarrelButtonStore", storeUI, "", "BuyBarrel");
		ui.BuyMysteriousToolboxButtonStore = ButtonNode("BuyMysteriousToolboxButtonStore", storeUI, "", "BuyMysteriousToolbox");
		ui.CollectedBarrelTextRefillUI = Label("CollectedBarrelTextRefillUI", refillUI);
		ui.RefillTankButton = ButtonNode("RefillTankButton", refillUI, "Refill with a barrel", "RefillGasTank");
		ui.ShopBarrelButton = ButtonNode("ShopBarrelButton", refillUI, "Buy a barrel");
		ui.WatchAdForFreeRunButton = ButtonNode("WatchAdForFreeRunButton", refillUI, "Watch an ad for a free run", "ShowRewardedAd", 2);
		ui.RefillPlayButton = ButtonNode("RefillPlayButton", refillUI, "Play");
		ui.PromotionUI = promotion;
		ui.RewardsUI = rewardsUI;
		ui.DailyGiftsUI = dailyGiftsUI;
		ui.MainmenuUI = mainMenu;
		ui.GamePausedUI = pausedUI;
		// Five reward labels under RewardsUI, which starts inactive. The field takes their
		// GameObjects rather than the Text components.
		ui.Rewards = new[] { "CoinsReward", "GasCanReward", "UpgradeTokenReward", "HeadStartReward", "BarrelReward" }.Select(name => Label(name, rewardsUI).gameObject).ToArray();
		ui.SavingIndicator = Node("SavingIndicator", playerStatUI);
		ui.LoadingIndicator = Node("LoadingIndicator", playerStatUI);
		ui.ShopIndicator = shopIndicator;
		ui.ItemsUI = itemsUI;
		ui.PlayerStatUI = playerStatUI;
		ui.PlayerProgressSlider = Node("PlayerProgressSlider", playerStatUI).AddComponent<Slider>();
		ui.PlayerStatTopScore = Label("PlayerStatTopScore", playerStatUI);
		ui.PlayerStatCoin = Label("PlayerStatCoin", playerStatUI);
		ui.PlayerStatGasCan = Label("PlayerStatGasCan", playerStatUI);
		ui.PlayerStatUpgradeToken = Label("PlayerStatUpgradeToken", playerStatUI);
		ui.PlayerStatHeadStart = Label("PlayerStatHeadStart", playerStatUI);
		ui.PlayerStatBarrel = Label("PlayerStatBarrel", playerStatUI);
		// These fields take the Button component, not the GameObject. The onClick names still go
		// into Buttons, so a disabled button blocks press.
		ui.SaveButton = ButtonNode("SaveButton", playerStatUI, null, "SaveGame").GetComponent<Button>();
		ui.LoadButton = ButtonNode("LoadButton", playerStatUI, null, "LoadGame").GetComponent<Button>();
		ui.AchievementsButton = ButtonNode("AchievementsButton", playerStatUI, null, "OpenAchievements").GetComponent<Button>();
		ui.LeaderboardButton = ButtonNode("LeaderboardButton", playerStatUI, null, "OpenLeaderboards").GetComponent<Button>();

		SceneTouchDetector touch = Node("SceneTouchDetector", null).AddComponent<SceneTouchDetector>();
		touch.UpgradesUI = upgradesUI;
		touch.ItemsUI = itemsUI;
		touch.StoreUI = storeUI;
		touch.CarSelectionUI = garage;
		touch.MainMenuUI = mainMenu;
		touch.PromotionUI = promotion;
		touch.RefillUI = refillUI;
		touch.OptionsUI = optionsUI;
		touch.FirstLaunchGiftsUI = firstLaunchGiftsUI;
		touch.PlayerStatUI = playerStatUI;

		GameObject audio = Node("AudioController", null);
		AudioController sound = audio.AddComponent<AudioController>();
		sound.MainMenuAS = Source("MainMenuMusic", audio);
		sound.GameLoopAS = Source("GameLoopMusic", audio);
		sound.ASCar = Source("EngineSound", audio);
		sound.ASskid = Source("SkidSound", audio);
		sound.AScoin = Source("CoinSound", audio);
		sound.ASPowerUp = Source("PowerUpSound", audio);
		sound.ASextra = Source("ExtraSound", audio);
		sound.ASUI = Source("UISound", audio);
		sound.ASGearUp = Source("GearUpSound", audio);
		sound.PowerUp = new AudioClip { name = "PowerUp" };
		sound.Coin = new AudioClip { name = "Coin" };
		sound.Token = new AudioClip { name = "Token" };
		sound.Crash = new AudioClip { name = "Crash" };
		sound.Smash = new AudioClip { name = "Smash" };
		sound.Skid = new AudioClip { name = "Skid" };
		sound.Engine = new AudioClip { name = "Engine" };
		sound.Acceleration = new AudioClip { name = "Acceleration" };

		// Road, traffic and pickups: inactive templates for the pools and the road already in the scene.
		ObjectPoolManager pool = Node("ObjectPoolManager", null).AddComponent<ObjectPoolManager>();
		// An inactive template at z 0, separate from the active road pieces that PathGenerator
		// starts with. The three collections start empty.
		pool.LevelBlocks = new[] { Road("RoadBlock", 0f, false) };
		pool.ObstacleBlocks = new[] { TrafficCar() };
		pool.PickupObjects = new[] { Pickup("Coin", "coin"), Pickup("ShieldPickup", "shield"), Pickup("MagnetPickup", "magnet"), Pickup("ScoreBoostPickup", "scoreboost"), Pickup("UpgradeTokenPickup", "upgradetoken") };
		pool.LevelCollection = new List<GameObject>();
		pool.ObstacleCollection = new List<GameObject>();
		pool.PickupCollection = new List<GameObject>();

		PathGenerator path = Node("PathGenerator", null).AddComponent<PathGenerator>();
		// Pieces 9.05 units apart, from -18.1 to 9.05, with the last at 18.1 = 2 × 9.05. Each
		// collider is 10 long, so neighbouring pieces overlap by 0.95.
		path.ExistingBlocks = new[] { Road("Road0", -18.1f, true), Road("Road1", -9.05f, true), Road("Road2", 0f, true), Road("Road3", 9.05f, true) };
		path.LastBlockOnStart = Road("Road4", 18.1f, true);

		ObstacleGenerator obstacles = Node("ObstacleGenerator", null).AddComponent<ObstacleGenerator>();
		obstacles.SpawnPossibility = 40;
		obstacles.SetSpawnDistanceVariation = new[] { 0, 3 };
		obstacles.ObstacleVelocity = new[] { 2f, 3f, 4f };
		Node("PickupGenerator", null).AddComponent<PickupGenerator>();

		// What leaves this zone behind the player goes back to its pool.
		GameObject zone = Node("DespawnZone", null);
		zone.tag = "GameController";
		zone.layer = IgnoreRaycast;
		BoxCollider zoneBox = zone.AddComponent<BoxCollider>();
		zoneBox.isTrigger = true;
		// With centre (0, 5, 40) and size (30, 30, 120), the zone spans x -15 to 15, y -10 to 20
		// and z -20 to 100. Objects leave it behind the player at z -20.
		zoneBox.center = new Vector3(0f, 5f, 40f);
		zoneBox.size = new Vector3(30f, 30f, 120f);
		zone.AddComponent<ObjectDisableController>();
	}

	/// <summary>
	/// New objects start at the world origin. After SetParent keeps that world position,
	/// localPosition is reset so the child sits exactly at its parent's origin. Under an inactive
	/// parent, a child made active still counts as inactive in the hierarchy.
	/// </summary>
	static GameObject Node(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform);
			go.transform.localPosition = Vector3.zero;
		}
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Names run from first to first + count - 1. For example, ("ShieldStar{0}", 1, 4) gives
	/// ShieldStar1 to ShieldStar4.
	/// </summary>
	static GameObject[] Nodes(string pattern, int first, int count, GameObject parent)
	{
		GameObject[] nodes = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			nodes[i] = Node(string.Format(pattern, first + i), parent);
		}
		return nodes;
	}

	/// <summary>
	/// Registered whether active or not; show lists a panel only while it is active in the
	/// hierarchy.
	/// </summary>
	static GameObject Panel(string name, GameObject parent, bool active = true)
	{
		GameObject panel = Node(name, parent, active);
		Panels.Add(panel);
		return panel;
	}

	/// <summary>
	/// The text starts empty, so show leaves the label out until a script writes into it.
	/// </summary>
	static Text Label(string name, GameObject parent)
	{
		return Node(name, parent).AddComponent<Text>();
	}

	// A button, with a label where one is given; the scripts write the empty ones. onClick names the method
	// that the button calls where a script hides or disables it.
	static GameObject ButtonNode(string name, GameObject parent, string label, string onClick = null, int number = 0)
	{
		GameObject button = Node(name, parent);
		if (onClick != null)
		{
			// Indexing replaces any earlier button with the same method and number. In this scene
			// every pair is used once.
			Buttons[(onClick, number)] = button;
		}
		button.AddComponent<Button>();
		if (label != null)
		{
			button.AddComponent<Text>().text = label;
		}
		return button;
	}

	static GameObject Clock(string name, GameObject parent)
	{
		GameObject clock = Node(name, parent);
		clock.AddComponent<Slider>();
		clock.AddComponent<RectTransform>();
		return clock;
	}

	static AudioSource Source(string name, GameObject parent)
	{
		return Node(name, parent).AddComponent<AudioSource>();
	}

	static GameObject Road(string name, float z, bool active)
	{
		GameObject road = Node(name, null, active);
		road.tag = "block";
		road.layer = IgnoreRaycast;
		road.transform.position = new Vector3(0f, 0f, z);
		BoxCollider box = road.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0f, -0.5f, 0f);
		// The box is 6 wide and 10 long, centred at y -0.5 with height 1, so it spans y -1 to 0
		// and its top is the road surface.
		box.size = new Vector3(3f * Lane, 1f, 10f);
		road.AddComponent<MeshFilter>().mesh.bounds.size = new Vector3(3f * Lane, 0.1f, 10f);
		road.AddComponent<AutoMoveAndRotate>();
		return road;
	}

	static GameObject TrafficCar()
	{
		GameObject car = Node("TrafficCar", null, false);
		car.tag = "obstacle";
		// Unlike roads and pickups, this box is not a trigger. It has the same 1 × 1 × 2 size and
		// 0.5 centre height as the player's box.
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.5f, 0f);
		box.size = new Vector3(1f, 1f, 2f);
		car.AddComponent<AutoMoveAndRotate>();
		car.AddComponent<Animator>();
		ObstacleCarAI ai = car.AddComponent<ObstacleCarAI>();
		ai.RedMark = Node("RedMark", car);
		ai.RedMark.AddComponent<MeshRenderer>();
		ai.YellowMarkTexture = new Texture { name = "YellowMark" };
		ai.RedMarkTexture = new Texture { name = "RedMark" };
		// The particle effect starts inactive under the car.
		Node("SmashParticles", car, false).AddComponent<ParticleSystem>();
		return car;
	}

	static GameObject Pickup(string name, string tag)
	{
		GameObject pickup = Node(name, null, false);
		// The tag tells which pickup this is; the five templates each have their own.
		pickup.tag = tag;
		pickup.layer = IgnoreRaycast;
		BoxCollider box = pickup.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(0.8f, 0.8f, 0.8f);
		pickup.AddComponent<AutoMoveAndRotate>();
		return pickup;
	}
}
