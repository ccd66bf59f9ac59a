/*
 * Turns clicks or taps on named 3D objects in the main menu scene into UI panel switches. Awake
 * publishes the instance through a static field, and Start hides every panel except the main menu.
 * Update reads input only while the game is in the main menu state, the main menu panel is shown,
 * and no overlay panel is open. A raycast hit is matched by the hit object's name, and each match
 * plays a click sound, shows a panel, usually hides the main menu, and in most cases asks the UI
 * controller to refresh what it shows.
 */
using UnityEngine;

public class SceneTouchDetector : MonoBehaviour 
{

	/// <summary>
	/// Set in Awake, so it holds whichever instance ran Awake last if more than one exists.
	/// </summary>
	public static SceneTouchDetector current_scenetouchdetector;
	public GameObject UpgradesUI;
	public GameObject ItemsUI;
	public GameObject StoreUI;
	public GameObject CarSelectionUI;
	public GameObject MainMenuUI;
	public GameObject PromotionUI;
	public GameObject RefillUI;
	public GameObject OptionsUI;
	public GameObject FirstLaunchGiftsUI;
	public GameObject PlayerStatUI;

	/// <summary>
	/// Reused on every click or tap; each raycast overwrites the hit.
	/// </summary>
	private Ray ray;
	private RaycastHit hit;
	

	// Use this for initialization
	void Awake() 
	{	
		current_scenetouchdetector = this;
	}

	// Use this for initialization
	void Start() 
	{

		// Start runs after every Awake in the scene, so these panels are hidden before the first
		// Update; MainMenuUI keeps its scene state.
		StoreUI.SetActive (false);
		CarSelectionUI.SetActive (false);
		OptionsUI.SetActive (false);
		PromotionUI.SetActive (false);
		RefillUI.SetActive (false);
		FirstLaunchGiftsUI.SetActive (false);
		UpgradesUI.SetActive (false);
		ItemsUI.SetActive (false);
		PlayerStatUI.SetActive (false);

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Requiring PromotionUI to be inactive means that once the gas tank or first-launch gifts
		// open it, no 3D buttons respond until that panel is closed.
		if (GameController.current_gamestate == GameController.GameState.mainMenu && MainMenuUI.activeInHierarchy && !PromotionUI.activeInHierarchy && UIAvailable())
		{
			// Clearing FirstRun keeps the gift panel from reopening on later frames; GetInputData
			// still runs this frame because the outer check has already passed.
			if (PlayerPrefs.GetInt("RC") == 1 && GameData.current_gamedata.FirstRun)
			{
				MainMenuUI.SetActive(false);
				PromotionUI.SetActive(true);
				FirstLaunchGiftsUI.SetActive(true);
				GameData.current_gamedata.FirstRun = false;
			}
			GetInputData();
		}
	}
	

	/// <summary>
	/// True only when none of these six panels is active; the promotion panel is checked separately
	/// in Update.
	/// </summary>
	public bool UIAvailable()
	{
		if (!CarSelectionUI.activeInHierarchy && !OptionsUI.activeInHierarchy && !StoreUI.activeInHierarchy && !UpgradesUI.activeInHierarchy && !ItemsUI.activeInHierarchy && !PlayerStatUI.activeInHierarchy)
		{
			return true;
		}
		return false;
	}

	void GetInputData()
	{

		// Get data on desktop 
		if(SystemInfo.deviceType == DeviceType.Desktop)
		{
			// GetMouseButtonDown is true only on the frame of the press, so holding the button
			// fires one action.
			if (Input.GetMouseButtonDown (0)) 
			{
				ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				// Infinite distance, so the nearest collider under the cursor is hit however far
				// away it is; objects without colliders can't be clicked.
				if (Physics.Raycast (ray, out hit, Mathf.Infinity)) 
				{
					// Exact, case-sensitive name match, so renaming a scene object silently
					// disconnects its button.
					if (hit.transform.gameObject.name == "3DShopButton") 
					{
						AudioController.current_audiocontroller.UIclick ();
						StoreUI.SetActive (true);
						MainMenuUI.SetActive (false);

					} 
					else if (hit.transform.gameObject.name == "3DGarrageButton") 
					{
						AudioController.current_audiocontroller.UIclick ();
						CarSelectionUI.SetActive (true);
						// The garage passes 9, while the car buttons pass 1 to 5 to match their
						// names.
						UIController.current_uicontroller.UpdateCarPreviewUI (9);
						MainMenuUI.SetActive (false);

					} 
					else if (hit.transform.gameObject.name == "3DGasTankButton") 
					{
						AudioController.current_audiocontroller.UIclick ();
						// Unlike the other buttons, the main menu stays active here and the
						// promotion and refill panels are layered on top of it.
						MainMenuUI.SetActive (true);
						PromotionUI.SetActive (true);
						RefillUI.SetActive (true);
						UIController.current_uicontroller.UpdateRefillGasTankUI ();

					} 
					else if (hit.transform.gameObject.name == "3DCar1Button") 
					{
						AudioController.current_audiocontroller.UIclick ();
						CarSelectionUI.SetActive (true);
						UIController.current_uicontroller.UpdateCarPreviewUI (1);
						MainMenuUI.SetActive (false);

					} 
					else if (hit.transform.gameObject.name == "3DCar2Button") 
					{
						AudioController.current_audiocontroller.UIclick ();
						CarSelectionUI.SetActive (true);
						UIController.current_uicontroller.UpdateCarPreviewUI (2);
						MainMenuUI.SetActive (false);

					} 
					else if (hit.transform.gameObject.name == "3DCar3Button") 
					{
						AudioController.current_audiocontroller.UIclick ();
						CarSelectionUI.SetActive (true);
						UIController.current_uicontroller.UpdateCarPreviewUI (3);
						MainMenuUI.SetActive (false);

					} 
					else if (hit.transform.gameObject.name == "3DCar4Button") 
					{
						AudioController.current_audiocontroller.UIclick ();
						CarSelectionUI.SetActive (true);
						UIController.current_uicontroller.UpdateCarPreviewUI (4);
						MainMenuUI.SetActive (false);

					} 
					else if (hit.transform.gameObject.name == "3DCar5Button") 
					{
						AudioController.current_audiocontroller.UIclick ();
						CarSelectionUI.SetActive (true);
						UIController.current_uicontroller.UpdateCarPreviewUI (5);
						MainMenuUI.SetActive (false);

					}
				}				
			}
		}
		// Get data on iOS or Android
		else if (SystemInfo.deviceType == DeviceType.Handheld) 
		{
			// Only the first touch is read, and only in its Began phase, so one tap fires one
			// action.
			if(Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began) 
				{
					// The touch position is turned into a screen point with z set to 0 before
					// casting.
					ray = Camera.main.ScreenPointToRay (new Vector3(Input.GetTouch(0).position.x ,Input.GetTouch(0).position.y , 0));
					if (Physics.Raycast (ray, out hit, Mathf.Infinity)) 
					{
						if (hit.transform.gameObject.name == "3DShopButton") 
						{
							AudioController.current_audiocontroller.UIclick ();
							StoreUI.SetActive (true);
							MainMenuUI.SetActive (false);
							// On handheld, the store is also refreshed after it is shown.
							UIController.current_uicontroller.UpdateStoreUI();

						} 
						else if (hit.transform.gameObject.name == "3DGarrageButton") 
						{
							AudioController.current_audiocontroller.UIclick ();
							CarSelectionUI.SetActive (true);
							MainMenuUI.SetActive (false);
							UIController.current_uicontroller.UpdateCarPreviewUI (9);

						} 
						else if (hit.transform.gameObject.name == "3DGasTankButton") 
						{
							AudioController.current_audiocontroller.UIclick ();
							MainMenuUI.SetActive (true);
							PromotionUI.SetActive (true);
							RefillUI.SetActive (true);
							UIController.current_uicontroller.UpdateRefillGasTankUI ();

						} 
						else if (hit.transform.gameObject.name == "3DCar1Button") 
						{
							AudioController.current_audiocontroller.UIclick ();
							CarSelectionUI.SetActive (true);
							MainMenuUI.SetActive (false);
							UIController.current_uicontroller.UpdateCarPreviewUI (1);

						} 
						else if (hit.transform.gameObject.name == "3DCar2Button") 
						{
							AudioController.current_audiocontroller.UIclick ();
							CarSelectionUI.SetActive (true);
							MainMenuUI.SetActive (false);
							UIController.current_uicontroller.UpdateCarPreviewUI (2);

						} 
						else if (hit.transform.gameObject.name == "3DCar3Button") 
						{
							AudioController.current_audiocontroller.UIclick ();
							CarSelectionUI.SetActive (true);
							MainMenuUI.SetActive (false);
							UIController.current_uicontroller.UpdateCarPreviewUI (3);

						} 
						else if (hit.transform.gameObject.name == "3DCar4Button") 
						{
							AudioController.current_audiocontroller.UIclick ();
							CarSelectionUI.SetActive (true);
							MainMenuUI.SetActive (false);
							UIController.current_uicontroller.UpdateCarPreviewUI (4);

						} 
						else if (hit.transform.gameObject.name == "3DCar5Button") 
						{
							AudioController.current_audiocontroller.UIclick ();
							CarSelectionUI.SetActive (true);
							MainMenuUI.SetActive (false);
							UIController.current_uicontroller.UpdateCarPreviewUI (5);
						}
					}
				}
			}
		}
	}
}
