/*
 * Plays an intro movie on the first frame, then shows the loading object, starts sign-in and moves
 * to the game scene on the next frame. Start resets the time scale and arms both flags.
 */
using UnityEngine;

public class StartupController : MonoBehaviour {

	public GameObject Loading;
	private bool loadingPending;
	private bool introPending;

	// Use this for initialization
	void Start () 
	{
		Loading.SetActive (false);
		Time.timeScale = 1.0f;
		loadingPending = true;
		introPending = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each flag is cleared right after its action runs, so every step happens only once.
		if (introPending)
		{
			Handheld.PlayFullScreenMovie("video.mp4", Color.blue, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
			introPending = false;
		}
		else if (loadingPending)
		{
			Loading.SetActive (true);
			loadingPending = false;
			GPGSController.current_gpgscontroller.SignInCall();
			GameData.current_gamedata.GoToGameScene();
		}
	}
}
