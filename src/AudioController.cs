/*
 * Plays the game's music and sound effects through several Unity AudioSources, with one shared
 * instance reached through a static field that Awake sets. UpdateSoundMusic reads the sound and
 * music settings from GameData and mutes the global AudioListener when both are off. It then calls
 * ChangeSoundMusic, which sets music volumes and engine and gear sounds from GameController's
 * current state. The effect methods are called from gameplay code, and each plays its clip only
 * while sound is on, stopping the source and setting its clip before Play.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	/// <summary>
	/// Awake assigns this, so the instance that wakes last is the one other scripts reach.
	/// </summary>
	public static AudioController current_audiocontroller;

	public AudioSource MainMenuAS, GameLoopAS;

	public AudioClip PowerUp, Coin, Token, Crash, Smash, Skid, Engine, Acceleration;

	public AudioSource ASCar, ASskid, AScoin, ASPowerUp, ASextra, ASUI, ASGearUp;

	/// <summary>
	/// Both stay false until UpdateSoundMusic runs, and Start calls it after silencing every
	/// source.
	/// </summary>
	bool sound, music;

	void Awake()
	{
		current_audiocontroller = this;
	}
	
	// Use this for initialization
	void Start () 
	{

		// Start stops and silences the music first, so ChangeSoundMusic decides alone which track
		// plays.
		MainMenuAS.volume = 0;
		GameLoopAS.volume = 0;

		MainMenuAS.Stop ();
		GameLoopAS.Stop ();

		ASCar.volume = 1;
		ASCar.Stop ();

		ASskid.volume = 1;
		ASskid.Stop ();

		AScoin.volume = 1;
		AScoin.Stop ();

		ASPowerUp.volume = 1;
		ASPowerUp.Stop ();

		UpdateSoundMusic ();


	

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void UIclick()
	{
		if (sound) 
		{
			ASUI.Stop ();
			ASUI.Play ();
		}
	}

	public void UpdateSoundMusic()
	{
		GameData.current_gamedata.GetGameData ();
		// Any stored value other than 1 counts as off, for both settings.
		if (GameData.current_gamedata.SoundStat == 1) {
			sound = true;
		} else {
			sound = false;
		}
		
		if (GameData.current_gamedata.MusicStat == 1) {
			music = true;
		} else {
			music = false;
		}

		// AudioListener.volume scales every source at once, so with both settings off nothing is
		// heard even if a source is playing.
		if (!sound && !music) {
			AudioListener.volume = 0;
		} else {
			AudioListener.volume = 1;
		}
		ChangeSoundMusic ();
	}

	void ChangeSoundMusic()
	{
		if (GameController.current_gamestate == GameController.GameState.gameStart) {
			if (music) {
				MainMenuAS.volume = 0.0f;
				GameLoopAS.volume = 1;
				GameLoopAS.Play ();
				MainMenuAS.Stop ();
			} else {
				MainMenuAS.volume = 0.0f;
				GameLoopAS.volume = 0.0f;
				GameLoopAS.Stop ();
				MainMenuAS.Stop ();
			}
			ASGearUp.volume = 0.25f;
			StartEngine ();
		} else if (GameController.current_gamestate == GameController.GameState.gamePaused || GameController.current_gamestate == GameController.GameState.playerDeath) {
			if (music) {
				MainMenuAS.volume = 0.0f;
				GameLoopAS.volume = 0.5f;
				// Play is skipped when the track is already playing, so a resume continues the
				// music instead of restarting it.
				if (!GameLoopAS.isPlaying) 
				{
					GameLoopAS.Play ();
					MainMenuAS.Stop ();
				}
			} else {
				MainMenuAS.volume = 0.0f;
				GameLoopAS.volume = 0.0f;
			}

			ASGearUp.Pause ();
			ASCar.Stop ();

		} else if (GameController.current_gamestate == GameController.GameState.gameRunning) {
			if (music) {
				MainMenuAS.volume = 0.0f;
				GameLoopAS.volume = 1;
				if (!GameLoopAS.isPlaying) {
					GameLoopAS.Play ();
					MainMenuAS.Stop ();
				}
			} else {
				MainMenuAS.volume = 0.0f;
				GameLoopAS.volume = 0.0f;
			}

			ASGearUp.UnPause ();
			StartEngine ();

		} else if (GameController.current_gamestate == GameController.GameState.gameOver) {
			if (music) {
				MainMenuAS.volume = 0.5f;
				GameLoopAS.volume = 0.0f;
				GameLoopAS.Stop ();
				MainMenuAS.Play ();
			} else {
				MainMenuAS.volume = 0.0f;
				GameLoopAS.volume = 0.0f;
				GameLoopAS.Stop ();
				MainMenuAS.Stop ();
			}

			ASGearUp.Stop ();
			ASCar.Stop ();

		} else {
			if (music) {
				MainMenuAS.volume = 1;
				GameLoopAS.volume = 0;
				if (!MainMenuAS.isPlaying) {
					GameLoopAS.Stop ();
					MainMenuAS.Play ();
				}
			} else if (!music) {
				MainMenuAS.volume = 0;
				GameLoopAS.volume = 0;
				GameLoopAS.Stop ();
				MainMenuAS.Stop ();
			}

			ASGearUp.Stop ();
			ASCar.Stop ();
		}
	}

	public void SkidPlayer()
	{
		// Random.Range with int bounds returns 0, 1 or 2, so about one call in three plays the
		// skid. Car 4 never skids.
		if (sound && GameData.current_gamedata.CurrentCar != 4 && Random.Range (0, 3) == 0) {
			ASskid.volume = 0.2f;
			ASskid.Stop ();
			ASskid.clip = Skid;
			ASskid.pitch = 1.25f;
			ASskid.Play ();

		}
	}

	public void CoinPickUp()
	{
		if (sound) {

			AScoin.volume = 0.2f;
			AScoin.Stop ();
			AScoin.clip = Coin;
			AScoin.Play ();
		}
	}

	public void PowerUpPickup()
	{
		if (sound) {
			ASPowerUp.volume = 0.5f;
			ASPowerUp.Stop ();
			ASPowerUp.clip = PowerUp;
			ASPowerUp.Play ();
		}
	}

	public void CrashPlayer()
	{
		if (sound) {

			ASGearUp.volume = 0f;
			ASGearUp.Stop ();

			// ASextra is shared with ObstacleSmash, so a crash cuts off a smash that is still
			// playing.
			ASextra.volume = 1;
			// The smash leaves the pitch at half; the crash plays at normal pitch.
			ASextra.pitch = 1f;
			ASextra.Stop ();
			ASextra.loop = false;
			ASextra.clip = Crash;
			ASextra.Play ();
		}
	}

	public void GearChange()
	{
		if (sound) {
			ASGearUp.volume = 0.25f;
			ASGearUp.pitch = 1.25f;
			ASGearUp.Stop ();
			ASGearUp.clip = Acceleration;
			ASGearUp.Play ();
		}
	}

	public void ObstacleSmash()
	{
		if (sound) {
			ASextra.volume = 0.5f;
			ASextra.pitch = 0.5f;
			ASextra.Stop ();
			ASextra.clip = Smash;
			ASextra.Play ();
		}
	}

	/// <summary>
	/// The engine loops until a state change or the sound setting stops it, and with sound off any
	/// running engine is stopped.
	/// </summary>
	void StartEngine()
	{
		if (sound) {
			ASCar.volume = 0.33f;
			ASCar.pitch = 1.25f;
			ASCar.Stop ();
			ASCar.loop = true;
			ASCar.clip = Engine;
			ASCar.Play ();
		} else {
			ASCar.Stop ();
		}
	}

	public void TokenPickUp()
	{
		if (sound) {
			// ASPowerUp is shared with PowerUpPickup, so a token and a power-up cut each other
			// off.
			ASPowerUp.volume = 0.75f;
			ASPowerUp.Stop ();
			ASPowerUp.clip = Token;
			ASPowerUp.Play ();
		}
	}

	

}
