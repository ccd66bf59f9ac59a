/*
 * Moves a lane-based player car, runs timed power-ups and resolves trigger collisions during a
 * run. Awake publishes the instance through a static field. Start caches the original collider box
 * and the three clock sliders, hides the effects, and calls SetPlayerCar, which picks the active
 * car and derives its handling and power-up durations from GameData. While GameController reports
 * gameRunning, each Update turns a tap or click into a lane target, eases position and tilt toward
 * it, ticks the magnet, shield and score-boost timers, and lays out their clocks. OnTriggerEnter
 * is the other entry point: it enables power-ups, adds coins and tokens, and either smashes an
 * obstacle when shielded or triggers the player's death.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake so other scripts can reach this controller; if several instances exist, the
	/// last one to wake is kept.
	/// </summary>
	public static PlayerController current_playercontroller;
	public GameObject[] PlayerCars;

	/// <summary>
	/// Offset of the side lanes: GoLeft and GoRight only ever set the target x to -range, 0 or
	/// +range. Start takes the absolute value so those comparisons hold even for a negative
	/// inspector value.
	/// </summary>
	public float PlayerMovementRange;
	/// <summary>
	/// SetPlayerCar overwrites this with the car's speed multiplier. MovePlayerTap multiplies it by
	/// deltaTime to get SmoothDamp's smooth time, so a larger value gives slower lane changes.
	/// </summary>
	public float PlayerMovementSmoothness;
	/// <summary>
	/// SetPlayerCar overwrites this with 35 minus the smoothness, so smoothness 5 gives 30.
	/// </summary>
	public float PlayerRotationSpeed = 30f;
	/// <summary>
	/// Only y and z are used: they are the tilt applied while the car is more than half a lane from
	/// its target.
	/// </summary>
	public Vector3 PlayerRotationRange;

	public GameObject Shield;
	public bool ShieldEnabled;
	public GameObject Magnet;
	public bool MagnetEnabled;
	public GameObject ScoreBoost;
	public bool ScoreBoostEnabled;

	public GameObject CurrentCar;

	public GameObject SmokeAtCrash;
	public GameObject TailSmoke;

	public float MagnetRange = 2f;
	/// <summary>
	/// Collider box used while the shield is active; StartColliderSize and StartColliderPosition
	/// hold the box restored when it expires.
	/// </summary>
	public Vector3 ShieldedColliderSize;
	public Vector3 ShieldedColliderPosition;
	Vector3 StartColliderSize = Vector3.zero;
	Vector3 StartColliderPosition = Vector3.zero;

	Vector3 PlayerTargetPosition = Vector3.zero;
	Vector3 PlayerTargetRotation = Vector3.zero;
	/// <summary>
	/// SmoothDamp's velocity state; it must persist between frames for the damping to work.
	/// </summary>
	Vector3 refVelocityP = Vector3.zero;
	Vector3 PlayerMovementDirection = Vector3.zero;

	public GameObject ShieldClock;
	public GameObject MagnetClock;
	public GameObject ScoreBoostClock;
	Slider ShieldTimer;
	Slider MagnetTimer;
	Slider ScoreBoostTimer;

	public float ShieldPowerTime;
	public float MagnetPowerTime;
	public float ScoreBoostPowerTime;

	/// <summary>
	/// These hold absolute Time.time values at which each power-up ends, not remaining durations.
	/// </summary>
	float magnetTime;
	float shieldTime;
	float scoreboostTime;

	/// <summary>
	/// Each flag is set on the first step in that direction; both together complete the tutorial.
	/// </summary>
	bool lefttapped;
	bool righttapped;
	public GameObject TutorialInstructions;

	void Awake()
	{
		current_playercontroller = this;
	}

	void Start () 
	{
		lefttapped = false;
		righttapped = false;
		// Captures the collider's original box before any shield can resize it.
		StartColliderSize = gameObject.GetComponentInChildren<BoxCollider>().size;
		StartColliderPosition = gameObject.GetComponentInChildren<BoxCollider>().center;


		PlayerMovementRange = Mathf.Abs(PlayerMovementRange);

		Shield.SetActive(false);
		Magnet.SetActive(false);
		ScoreBoost.SetActive(false);

        SmokeAtCrash.SetActive(false);
        TailSmoke.SetActive(true);

        gameObject.GetComponentInChildren<Animator>().speed = 0f;

        // Sliders are fetched before the clocks are deactivated, because GetComponentInChildren
        // without includeInactive skips inactive objects.
        ShieldTimer = ShieldClock.GetComponentInChildren<Slider>();
		MagnetTimer = MagnetClock.GetComponentInChildren<Slider>();
		ScoreBoostTimer = ScoreBoostClock.GetComponentInChildren<Slider>();

		ShieldClock.SetActive(false);
		MagnetClock.SetActive(false);
		ScoreBoostClock.SetActive(false);

		// Runs last so power-up durations are set before any pickup can use them.
		SetPlayerCar();
	}

	void Update () 
	{
		// Steering, tilt and power-up timers only advance while GameController reports
		// gameRunning.
		if( GameController.current_gamestate == GameController.GameState.gameRunning )
		{
			MovePlayerTap();
			RotatePlayer();

			MagnetPower();
			ShieldPower();
			ScorePower();

			UpdatePowerupClockPosition();
		}
	}

	/// <summary>
	/// Lays the clocks out along x at height 10. With three active the positions are -100, 0 and
	/// 100. With two active they are -50 and 50 in the order shield, magnet, score boost. A single
	/// clock sits at 0, and inactive clocks are parked at 0.
	/// </summary>
	void UpdatePowerupClockPosition(){

		if (ShieldEnabled) {

			if (MagnetEnabled) {

				if (ScoreBoostEnabled) {
					ShieldClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (-100f, 10f, 0f);
					MagnetClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					ScoreBoostClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (100f, 10f, 0f);
				} else {
					ShieldClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (-50f, 10f, 0f);
					MagnetClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (50f, 10f, 0f);
					ScoreBoostClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
				}

			} else {

				if (ScoreBoostEnabled) {
					ShieldClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (-50f, 10f, 0f);
					MagnetClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					ScoreBoostClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (50f, 10f, 0f);
				} else {
					ShieldClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					MagnetClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					ScoreBoostClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
				}

			}

		} else {

			if (MagnetEnabled) {

				if (ScoreBoostEnabled) {
					ShieldClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					MagnetClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (-50f, 10f, 0f);
					ScoreBoostClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (50f, 10f, 0f);
				} else {
					ShieldClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					MagnetClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					ScoreBoostClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
				}

			} else {

				if (ScoreBoostEnabled) {
					ShieldClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					MagnetClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					ScoreBoostClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
				} else {
					ShieldClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					MagnetClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
					ScoreBoostClock.GetComponentInChildren<RectTransform> ().anchoredPosition3D = new Vector3 (0f, 10f, 0f);
				}

			}
		

		}


	}

	/// <summary>
	/// Extends each active power-up by 4 seconds by moving its end time; inactive ones are left
	/// alone.
	/// </summary>
	public void RefreshPowerUp(){
		if (MagnetEnabled ) {
			magnetTime = magnetTime + 4f;
		}
		
		if (ShieldEnabled ) {
			shieldTime = shieldTime + 4f;
		}

		if (ScoreBoostEnabled ) {
			scoreboostTime = scoreboostTime + 4f;
		}
	}

	/// <summary>
	/// Reloads saved data, activates only the chosen car, and derives handling and power-up
	/// durations from that car's levels.
	/// </summary>
	public void SetPlayerCar()
	{
		GameData.current_gamedata.GetGameData();

		for(int i=0; i<PlayerCars.Length; i++)
		{
			PlayerCars[i].SetActive(false);
		}

		// The saved car index must be a valid index into PlayerCars.
		CurrentCar = PlayerCars[GameData.current_gamedata.CurrentCar];

		CurrentCar.SetActive(true);

		PlayerMovementSmoothness = GameData.current_gamedata.CarSpeedMultipiler[GameData.current_gamedata.CurrentCar];

		// A higher smoothness both slows lane changes and lowers the tilt speed; smoothness 10
		// gives rotation speed 25.
		PlayerRotationSpeed = 35-PlayerMovementSmoothness;

		// Shield and score boost last 8 + 3 × level seconds for levels 0 to 3 (8, 11, 14, 17) and
		// stay at 17 from level 4. The magnet keeps the formula through level 4 (20) and stays at
		// 20 beyond.
		if (GameData.current_gamedata.ShieldLevel [GameData.current_gamedata.CurrentCar] < 4) {
			
			ShieldPowerTime = 8f+(GameData.current_gamedata.ShieldLevel [GameData.current_gamedata.CurrentCar]*3);

		} else {
			ShieldPowerTime = 17f;
		}

		if (GameData.current_gamedata.MagnetLevel [GameData.current_gamedata.CurrentCar] < 5) {

			MagnetPowerTime = 8f+(GameData.current_gamedata.MagnetLevel [GameData.current_gamedata.CurrentCar]*3);

		} else {
			MagnetPowerTime = 20f;
		}

		if (GameData.current_gamedata.ScoreMultiplierLevel [GameData.current_gamedata.CurrentCar] < 4) {

			ScoreBoostPowerTime = 8f+(GameData.current_gamedata.ScoreMultiplierLevel [GameData.current_gamedata.CurrentCar]*3);

		} else {
			ScoreBoostPowerTime = 17f;
		}
	}

	/// <summary>
	/// Records the tutorial as shown in both GameData and PlayerPrefs, then hides the instructions.
	/// </summary>
	void TutorialComplete()
	{
		GameData.current_gamedata.InstructionsShownGame = true;

		PlayerPrefs.SetInt ("InstructionsShownGame", 1);

		TutorialInstructions.SetActive (false);
	}

	/// <summary>
	/// Turns input into lane steps, then eases the car toward PlayerTargetPosition. A new press
	/// always requests one step. A held press requests another only once the car is within 0.5
	/// units of its target, so holding one side walks lane by lane. On handhelds only the first
	/// touch is read; a cancelled touch is ignored, and an ended touch is handled like a held one.
	/// </summary>
	void MovePlayerTap()
	{
		if(SystemInfo.deviceType == DeviceType.Handheld )
		{
			if(Input.touchCount > 0)
			{
				// Touches over a UI Button are skipped so that pressing on-screen buttons does not
				// steer the car.
				if ( !WasAButtonTouch (Input.GetTouch(0).fingerId)) {
			
					if (Input.GetTouch (0).phase == TouchPhase.Began) {
						
						// The left half of the screen steers left. Screen.width / 2 is integer
						// division, so a width of 1081 splits at 540, and a touch exactly on that
						// line steers right.
						if (Input.GetTouch (0).position.x < Screen.width / 2) {
							GoLeft ();
							lefttapped = true;
						}
						else 
						{
							GoRight ();
							righttapped = true;
						}	

					}
					else if(Input.GetTouch(0).phase != TouchPhase.Canceled )
					{
						if ( Mathf.Abs(PlayerTargetPosition.x-gameObject.transform.position.x) < 0.5f) {
							
							if (Input.GetTouch (0).position.x < Screen.width / 2) {
								GoLeft ();
								lefttapped = true;
							}
							else 
							{
								GoRight ();
								righttapped = true;
							}	

						}
					}

				}


			}
		} 
		else if( SystemInfo.deviceType == DeviceType.Desktop)
		{
			// Desktop mirrors the touch logic with mouse button 0; clicks on UI buttons are
			// filtered out by WasAButton.
			if (Input.GetMouseButton(0)){
				if( !WasAButton ()){
					
					if(Input.GetMouseButtonDown(0))
					{
						if( Input.mousePosition.x <  Screen.width/2 )
						{
							GoLeft();
							lefttapped = true;
						}
						else
						{
							GoRight();
							righttapped = true;
						}
					}
					else if ( !Input.GetMouseButtonUp(0))
					{
						if ( Mathf.Abs(PlayerTargetPosition.x-gameObject.transform.position.x) < 0.5f) {
							if( Input.mousePosition.x <  Screen.width/2 )
							{
								GoLeft();
								lefttapped = true;
							}
							else
							{
								GoRight();
								righttapped = true;
							}
						}
					}


				}	
			}

		}

		// Completion is checked only while the instructions are showing, and needs at least one
		// step in each direction.
		if (TutorialInstructions.activeInHierarchy ) {
			if (lefttapped && righttapped) {
				TutorialComplete ();
			}
		}

		// Pins the target's height to zero so the car stays on the road plane.
		PlayerTargetPosition.y = 0;

		// The smooth time is deltaTime × smoothness, so it follows the frame rate; at 60 fps with
		// smoothness 6 it is 0.1 seconds.
		gameObject.transform.position = Vector3.SmoothDamp(gameObject.transform.position, PlayerTargetPosition, ref refVelocityP,Time.deltaTime*PlayerMovementSmoothness);

	}


	/// <summary>
	/// Returns true only when the mouse is over a UI object and the EventSystem's selected object
	/// has a Button. Pressing over a non-button panel still steers.
	/// </summary>
	private bool WasAButton()
	{
		EventSystem eventSystem = EventSystem.current;
		if (!eventSystem.IsPointerOverGameObject())
			return false;

		if (eventSystem.currentSelectedGameObject == null)
			return false;

		if (eventSystem.currentSelectedGameObject.GetComponent<Button>() == null)
			return false;

		return true;
	}

	/// <summary>
	/// Same test for one touch; the finger id is passed because IsPointerOverGameObject without an
	/// argument checks the mouse pointer.
	/// </summary>
	private bool WasAButtonTouch(int value)
	{
		EventSystem eventSystem = EventSystem.current;
		if (!eventSystem.IsPointerOverGameObject(value))
			return false;

		if (eventSystem.currentSelectedGameObject == null)
			return false;

		if (eventSystem.currentSelectedGameObject.GetComponent<Button>() == null)
			return false;

		return true;
	}

	/// <summary>
	/// Snaps the car to the nearest lane centre and clears its tilt. The thresholds sit at half the
	/// range: with range 2, x -1.2 snaps to -2 and x 0.8 snaps to 0. The position's y and z also
	/// become 0.
	/// </summary>
	public void SetCurrentPosition(){
	
		if (gameObject.transform.position.x < -0.5f*PlayerMovementRange) {
			gameObject.transform.position = new Vector3 (-PlayerMovementRange, 0f, 0f);
			PlayerTargetPosition = new Vector3 (-PlayerMovementRange,0f,0f);
		} 
		else if (gameObject.transform.position.x > 0.5f*PlayerMovementRange) {
			gameObject.transform.position = new Vector3 (PlayerMovementRange, 0f, 0f);
			PlayerTargetPosition = new Vector3 (PlayerMovementRange,0f,0f);
		}else{
			gameObject.transform.position = new Vector3 (0f, 0f, 0f);
			PlayerTargetPosition = new Vector3 (0f,0f,0f);
		}

		CurrentCar.transform.localRotation = Quaternion.identity;

		if (MagnetEnabled) {
			Magnet.transform.localRotation = Quaternion.identity;
		}

		if (ShieldEnabled) {
			Shield.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Steps right lane to centre or centre to left lane; from the left lane nothing happens and no
	/// skid sound plays. Exact float equality works because the target x is only ever set to these
	/// exact values.
	/// </summary>
	void GoLeft()
	{

		if (PlayerTargetPosition.x == PlayerMovementRange) {
			PlayerTargetPosition.x = 0;
			AudioController.current_audiocontroller.SkidPlayer();
		}else if (PlayerTargetPosition.x == 0) {
			PlayerTargetPosition.x = -PlayerMovementRange;
			AudioController.current_audiocontroller.SkidPlayer();
		}
	}

	void GoRight()
	{

		if (PlayerTargetPosition.x == -PlayerMovementRange) {
			PlayerTargetPosition.x = 0;
			AudioController.current_audiocontroller.SkidPlayer();
		} else if (PlayerTargetPosition.x == 0) {
			PlayerTargetPosition.x = PlayerMovementRange;
			AudioController.current_audiocontroller.SkidPlayer();
		}
	}

	/// <summary>
	/// Tilts toward the target while the car is more than half a lane away. With range 2, target 2
	/// and car at 0.5, the gap is 1.5, which is over 1, so the positive tilt applies. The Lerp
	/// factor is deltaTime × speed, so speed 30 at 60 fps closes half the remaining angle each
	/// frame. Magnet and shield visuals follow the same rotation.
	/// </summary>
	void RotatePlayer()
	{
		PlayerMovementDirection = PlayerTargetPosition - gameObject.transform.position;

		if (PlayerMovementDirection.x > 0.5f*PlayerMovementRange) {
			PlayerTargetRotation.y = PlayerRotationRange.y;
			PlayerTargetRotation.z = PlayerRotationRange.z;
		}
		else if(PlayerMovementDirection.x < -0.5f*PlayerMovementRange)
		{
			PlayerTargetRotation.y = -PlayerRotationRange.y;
			PlayerTargetRotation.z = -PlayerRotationRange.z;
		}
		else
		{
			PlayerTargetRotation.y = 0;
			PlayerTargetRotation.z = 0;
		}
			
		CurrentCar.transform.localRotation = Quaternion.Lerp(CurrentCar.transform.localRotation,Quaternion.Euler(PlayerTargetRotation),Time.deltaTime*PlayerRotationSpeed);

		if (MagnetEnabled) {
			Magnet.transform.localRotation = Quaternion.Lerp(Magnet.transform.localRotation,Quaternion.Euler(PlayerTargetRotation),Time.deltaTime*PlayerRotationSpeed);
		}

		if (ShieldEnabled) {
			Shield.transform.localRotation = Quaternion.Lerp(Shield.transform.localRotation,Quaternion.Euler(PlayerTargetRotation),Time.deltaTime*PlayerRotationSpeed);
		}
	}


	void MagnetPower()
	{
		if(MagnetEnabled)
		{
			// The fill reduces to (magnetTime - Time.time) / MagnetPowerTime and falls from 1 to
			// 0; an 11 second magnet with 5.5 seconds left shows 0.5.
			MagnetTimer.value = 1f - (MagnetPowerTime - (magnetTime - Time.time))/MagnetPowerTime;

			if(magnetTime < Time.time){
				MagnetEnabled = false;
				MagnetClock.SetActive(false);
				Magnet.SetActive(false);
			}
		}
	}

	void ShieldPower()
	{
		if(ShieldEnabled)
		{
			ShieldTimer.value = 1f - (ShieldPowerTime - (shieldTime - Time.time))/ShieldPowerTime;
			
			if (shieldTime < Time.time) {
				ShieldEnabled = false;
                ShieldClock.SetActive(false);
				Shield.SetActive(false);
				gameObject.GetComponentInChildren<BoxCollider>().size = StartColliderSize;
				gameObject.GetComponentInChildren<BoxCollider>().center = StartColliderPosition;
				// GameSpeed is divided by the multiplier before the multiplier resets, which
				// undoes the boost: speed 12.5 with multiplier 1.25 returns to 10. Reversing these
				// two lines would divide by 1.
				GameController.GameSpeed = GameController.GameSpeed / GameController.GameSpeedMultiplier;
				GameController.GameSpeedMultiplier = 1f;
			}
		}
	}

	void ScorePower()
	{
		if(ScoreBoostEnabled)
		{
			ScoreBoostTimer.value = 1f - (ScoreBoostPowerTime - (scoreboostTime - Time.time))/ScoreBoostPowerTime;
			
			if (scoreboostTime < Time.time) {
				// Ending the boost drops the score multiplier back to 1.
				GameController.ScoreMultiplier = 1f;
				ScoreBoostEnabled = false;
				ScoreBoost.SetActive(false);
				ScoreBoostClock.SetActive(false);
			}
		}
	}


	public void EnableMagnet()
	{
		MagnetEnabled = true;
		Magnet.SetActive(true);
		AudioController.current_audiocontroller.PowerUpPickup ();
		// A repeat pickup restarts the full duration rather than adding to what is left.
		magnetTime = Time.time + MagnetPowerTime;
		MagnetTimer.value = 1f;
		MagnetClock.SetActive(true);

	}

	public void EnableShield()
	{
		Shield.SetActive(true);
		AudioController.current_audiocontroller.PowerUpPickup ();

		// Only moves the end time later, so a new pickup never shortens a longer shield such as a
		// head start.
		if (Time.time + ShieldPowerTime > shieldTime) {
			shieldTime = Time.time + ShieldPowerTime;
		}
		gameObject.GetComponentInChildren<BoxCollider>().size = ShieldedColliderSize;
		gameObject.GetComponentInChildren<BoxCollider>().center = ShieldedColliderPosition;

		// Checked before ShieldEnabled is set below: only a fresh shield sets 1.25, and a pickup
		// during a head start keeps 1.5.
		if(ShieldEnabled == false)
		{
			GameController.GameSpeedMultiplier = 1.25f;
		}
		ShieldTimer.value = 1f;
		ShieldClock.SetActive(true);
		ShieldEnabled = true;

	}

	/// <summary>
	/// Gives a shield of twice the normal length with speed multiplier 1.5 and uses up one head
	/// start; ShieldPowerTime 11 gives 22 seconds. The overwrite after EnableShield replaces any
	/// remaining shield time, even a longer one.
	/// </summary>
	public void EnableHeadStart()
	{
		EnableShield ();
		shieldTime = Time.time + 2*ShieldPowerTime;
		GameController.GameSpeedMultiplier = 1.5f;
		GameData.current_gamedata.AddHeadStart (-1);
	}

	public void EnableScoreBoost()
	{
		ScoreBoostEnabled = true;
		ScoreBoost.SetActive(true);
		AudioController.current_audiocontroller.PowerUpPickup ();
		scoreboostTime = Time.time + ScoreBoostPowerTime;
		// Doubles the score until the boost expires.
		GameController.ScoreMultiplier = 2f;
		ScoreBoostTimer.value = 1f;
		ScoreBoostClock.SetActive(true);
	}

	void OnTriggerEnter(Collider other)
	{
		// Triggers tagged GameController or block are ignored. Any other collider with
		// AutoMoveAndRotate is stopped before the tag decides what happens next.
		if(other.gameObject.tag != "GameController" && other.gameObject.tag != "block")
		{
			if(other.GetComponentInChildren<AutoMoveAndRotate>() != null )
			{
				other.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value = Vector3.zero; 
				other.GetComponentInChildren<AutoMoveAndRotate>().rotateDegreesPerSecond.value = Vector3.zero;
			}

			switch(other.gameObject.tag)
			{
			case "obstacle":
				
				if(other.GetComponentInChildren<ObstacleCarAI>() != null )
				{
					// The red mark is shown on every obstacle hit, shielded or not.
					other.GetComponentInChildren<ObstacleCarAI>().RedMark.SetActive(true);
				}
				
				if(ShieldEnabled)
				{
					AudioController.current_audiocontroller.ObstacleSmash();
					GameController.current_gamecontroller.AddScoreNow(5);
					GameController.current_gamecontroller.CurrentCarSmashed = GameController.current_gamecontroller.CurrentCarSmashed +1;
					// At shield level 4 or above, each smash also pays 2 coins.
					if(GameData.current_gamedata.ShieldLevel[GameData.current_gamedata.CurrentCar] >= 4)
					{
						AudioController.current_audiocontroller.CoinPickUp();
						GameController.current_gamecontroller.UpdateCoin(2);
					}
                    other.GetComponentInChildren<ParticleSystem>(true).gameObject.SetActive(true);
					// A smashed obstacle is launched away from the player. The y of the direction
					// is replaced by a random value between a fifth of the distance and the full
					// distance, the vector is normalised and scaled to 10 units per second, and a
					// random spin of up to 360 degrees per second is added on each axis.
					Vector3 direction = other.transform.position - gameObject.transform.position;
					direction.y =  Random.Range(direction.magnitude/5, direction.magnitude) ;
					direction.Normalize();

					other.GetComponentInChildren<Animator>().Stop();
					other.GetComponentInChildren<AutoMoveAndRotate>().rotateDegreesPerSecond.value = new Vector3(Random.Range(-360f,360f),Random.Range(-360f,360f),Random.Range(-360f,360f));
					other.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value = 10f*direction;
				}
				else
				{
					// Without a shield the hit is fatal: death is reported, the smoke effects
					// swap, the obstacle halts, and mirrored crash animations play.
					AudioController.current_audiocontroller.CrashPlayer();
					GameController.current_gamecontroller.AtPlayerDeath();
					SmokeAtCrash.SetActive(true);
                    TailSmoke.SetActive(false);
					other.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value = Vector3.zero; 
					// An obstacle to the right plays crashedl while the player plays crashedr, and
					// the reverse on the left. At equal x the side is picked at random, since
					// Random.Range(0, 2) returns 0 or 1.
					if(other.transform.position.x > gameObject.transform.position.x ){
						other.GetComponentInChildren<Animator>().SetBool("crashedl",true);
						gameObject.GetComponentInChildren<Animator>().SetBool("crashedr",true);
					}
					else if( other.transform.position.x < gameObject.transform.position.x ){
						other.GetComponentInChildren<Animator>().SetBool("crashedr",true);
						gameObject.GetComponentInChildren<Animator>().SetBool("crashedl",true);
					}
					else if(Random.Range(0,2) == 0)
					{
						other.GetComponentInChildren<Animator>().SetBool("crashedl",true);
						gameObject.GetComponentInChildren<Animator>().SetBool("crashedr",true);
					}
					else
					{
						other.GetComponentInChildren<Animator>().SetBool("crashedr",true);
						gameObject.GetComponentInChildren<Animator>().SetBool("crashedl",true);
					}

				}

				break;

			case "coin":

				// Coins count double only when the score boost is active and its level is 4 or
				// higher; every coin also adds 2 score.
				if(GameData.current_gamedata.ScoreMultiplierLevel[GameData.current_gamedata.CurrentCar] >= 4 && ScoreBoostEnabled)
				{
					GameController.current_gamecontroller.UpdateCoin(2);
				}
				else
				{
					GameController.current_gamecontroller.UpdateCoin(1);
				}

				GameController.current_gamecontroller.AddScoreNow(2);
				AudioController.current_audiocontroller.CoinPickUp();
				other.gameObject.SetActive(false);

				break;
			
			// Each power-up pickup scores 2, counts toward CurrentPickedupToken and hides the
			// pickup.
			case "magnet":
				EnableMagnet();
				GameController.current_gamecontroller.AddScoreNow(2);
				GameController.current_gamecontroller.CurrentPickedupToken = GameController.current_gamecontroller.CurrentPickedupToken + 1;
				other.gameObject.SetActive(false);
				break;
			
			case "shield":
				EnableShield();
				GameController.current_gamecontroller.AddScoreNow(2);
				GameController.current_gamecontroller.CurrentPickedupToken = GameController.current_gamecontroller.CurrentPickedupToken + 1;
				other.gameObject.SetActive(false);
				break;
			
			case "scoreboost":
				EnableScoreBoost();
				GameController.current_gamecontroller.AddScoreNow(2);
				GameController.current_gamecontroller.CurrentPickedupToken = GameController.current_gamecontroller.CurrentPickedupToken + 1;
				other.gameObject.SetActive(false);
				break;

			case "upgradetoken":
				// Upgrade tokens also add one to the stored upgrade token count.
				AudioController.current_audiocontroller.TokenPickUp();
				GameController.current_gamecontroller.UpdateUpgradeToken(1);
				GameController.current_gamecontroller.AddScoreNow(2);
				GameController.current_gamecontroller.CurrentPickedupToken = GameController.current_gamecontroller.CurrentPickedupToken + 1;
				other.gameObject.SetActive(false);
				break;
			
			default:
				break;

			}
		}
	}

}
