// The host's part: starts the game the way the player starts it (scene 0, then frames of 1/60 s) and turns
// the example's commands into input, button presses and a printout of what is on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	// The random numbers start from the same seed each time, so a command script plays the same way.
	public Host()
	{
		Engine.Reset(1);
		Screen.width = 1280;
		Screen.height = 720;
		SystemInfo.deviceType = DeviceType.Desktop;
		Engine.RegisterScene(0, Scenes.BuildStartup);
		Engine.RegisterScene(1, Scenes.BuildGame);
		Engine.LoadFirstScene(0);
	}

	public bool Quit => Application.QuitRequested;

	// Runs one command line; false once the game has asked to quit.
	public bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? "" : words[0])
		{
		case "wait":
			Wait(Number(words[1]));
			break;
		case "click":
			Click(Number(words[1]), Number(words[2]));
			break;
		case "tap":
			Tap(Number(words[1]), Number(words[2]));
			break;
		case "press":
			Press(words[1], words.Length > 2 ? int.Parse(words[2], CultureInfo.InvariantCulture) : 0);
			break;
		case "closead":
			Heyzap.HZIncentivizedAd.NextResult = "incentivized_result_incomplete";
			break;
		case "show":
			Console.Write(Show());
			break;
		case "":
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
		return !Quit;
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	public void Wait(float seconds)
	{
		for (int frame = 0; frame < (int)Math.Round(seconds * 60f) && !Quit; frame++)
		{
			Engine.Frame();
		}
	}

	public void Click(float x, float y)
	{
		SystemInfo.deviceType = DeviceType.Desktop;
		Input.mousePosition = new Vector3(x, y);
		Input.mousePressed = true;
		Engine.Frame();
		Input.mousePressed = false;
		Engine.Frame();
	}

	public void Tap(float x, float y)
	{
		SystemInfo.deviceType = DeviceType.Handheld;
		Touch touch = new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(x, y) };
		Input.touches = new[] { touch };
		Engine.Frame();
		touch.phase = TouchPhase.Ended;
		Input.touches = new[] { touch };
		Engine.Frame();
		Input.touches = new Touch[0];
	}

	// As a button's onClick does: the public method of that name on the loaded script that has it, unless the
	// scene's button for it is hidden or disabled.
	public void Press(string name, int number)
	{
		foreach (MonoBehaviour script in Engine.Behaviours(false))
		{
			MethodInfo method = script.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
			if (method == null || method.DeclaringType.Assembly == typeof(MonoBehaviour).Assembly)
			{
				continue;
			}
			ParameterInfo[] parameters = method.GetParameters();
			// The int counts only for a method that takes one.
			number = parameters.Length == 0 ? 0 : number;
			if (Scenes.Buttons.TryGetValue((name, number), out GameObject button) && !(button.activeInHierarchy && button.GetComponent<Button>().interactable))
			{
				Console.WriteLine(button.name + " is " + (button.activeInHierarchy ? "disabled" : "hidden") + ": " + name + " is not called");
				return;
			}
			Engine.Call(script, method, parameters.Length == 0 ? null : new object[] { number });
			return;
		}
		Console.WriteLine("no button calls " + name);
	}

	public string Show()
	{
		List<string> panels = new List<string>();
		List<string> texts = new List<string>();
		foreach (GameObject go in Engine.Objects())
		{
			if (!go.activeInHierarchy)
			{
				continue;
			}
			if (Scenes.Panels.Contains(go))
			{
				panels.Add(go.name);
			}
			Text text = go.GetComponent<Text>();
			if (text != null && text.text != "")
			{
				texts.Add(go.name + ": " + text.text);
			}
		}
		return "scene " + Engine.LoadedScene + ", state " + GameController.current_gamestate + "\n"
			+ "panels: " + string.Join(", ", panels) + "\n"
			+ string.Concat(texts.ConvertAll(t => t + "\n"));
	}
}
