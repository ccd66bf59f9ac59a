using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using State = GameController.GameState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, each test with its own PlayerPrefs file and Play Games service file.
public abstract class GameTest : IDisposable
{
	public const float LeftX = 320f, RightX = 960f, LaneY = 360f;
	protected readonly string Prefs = Path.GetTempFileName();
	readonly string playGames = Path.GetTempFileName();
	protected Host Host;

	static GameTest()
	{
		Responder.UseThisMachine();
		Responder.Start();
	}

	protected GameTest()
	{
		File.Delete(Prefs);
		File.Delete(playGames);
		Heyzap.HZIncentivizedAd.Offline = false;
	}

	public void Dispose()
	{
		File.Delete(Prefs);
		File.Delete(playGames);
		Assert.Equal(0, Engine.Errors);
	}

	protected static GameData Data => GameData.current_gamedata;
	protected static GameController Game => GameController.current_gamecontroller;
	protected static PlayerController Player => PlayerController.current_playercontroller;
	protected static State CurrentState => GameController.current_gamestate;

	protected void Launch()
	{
		PlayerPrefs.Path = Prefs;
		GooglePlayGames.PlayGamesPlatform.Path = playGames;
		Host = new Host();
		Host.Wait(2f);
	}

	// The first launch opens the gift screen; a reload of scene 1 gives the plain menu.
	protected void LaunchToMenu()
	{
		Launch();
		Press("GoToMainMenu");
	}

	protected void Press(string button, int number = 0)
	{
		Host.Press(button, number);
		Host.Wait(0.5f);
	}

	// Starts a run and taps left and right, which closes the first runs' instructions.
	protected void Play()
	{
		Press("PlayGame");
		CloseInstructions();
	}

	protected void CloseInstructions()
	{
		Host.Tap(LeftX, LaneY);
		Host.Wait(0.5f);
		Host.Tap(RightX, LaneY);
		Host.Wait(0.5f);
	}

	// Stops the random traffic and pickups, for placing them by hand.
	protected static void Quiet()
	{
		ObstacleGenerator.current_obstaclegenerator.DisableScript = true;
		PickupGenerator.current_pickupgenerator.DisableScript = true;
		foreach (GameObject item in Pooled(1).Concat(Pooled(2)))
		{
			item.SetActive(false);
		}
	}

	// The active cars (type 1) or pickups (type 2) taken from the pools.
	protected static GameObject[] Pooled(int type)
	{
		ObjectPoolManager pool = ObjectPoolManager.current_poolmanager;
		return (type == 0 ? pool.LevelCollection : type == 1 ? pool.ObstacleCollection : pool.PickupCollection).Where(item => item.activeInHierarchy).ToArray();
	}

	// Takes a car (type 1) or a pickup (type 2) from the pool and puts it ahead of the player.
	protected static GameObject Spawn(int type, int index, float x, float z)
	{
		GameObject item = ObjectPoolManager.current_poolmanager.GetPooledObjectFromInventory(type, index);
		item.transform.position = new Vector3(x, type == 2 ? 0.4f : 0f, z);
		item.SetActive(true);
		return item;
	}

	protected void ClickOn(string menuObject)
	{
		var point = Scenes.MenuObjects.First(entry => entry.name == menuObject);
		Host.Click(point.x, point.y);
	}

	protected void TapOn(string menuObject)
	{
		var point = Scenes.MenuObjects.First(entry => entry.name == menuObject);
		Host.Tap(point.x, point.y);
	}

	// What the game printed while doing something.
	protected static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// Plays the ready ad with nobody listening, so no new one is fetched.
	protected static void UseUpTheAd()
	{
		Heyzap.HZIncentivizedAd.SetDisplayListener(null);
		Heyzap.HZIncentivizedAd.Show();
	}

	protected static GameObject Find(string name)
	{
		return Engine.Objects().First(go => go.name == name);
	}

	protected static bool Active(string name)
	{
		return Find(name).activeInHierarchy;
	}

	protected static string TextOf(string name)
	{
		return Find(name).GetComponent<UnityEngine.UI.Text>().text;
	}

	protected void WaitFor(Func<bool> condition, float seconds = 60f)
	{
		for (float waited = 0f; !condition() && waited < seconds; waited += Engine.FrameTime)
		{
			Host.Wait(Engine.FrameTime);
		}
		Assert.True(condition());
	}
}
