// The start: plays the engine's part and no more. It starts the web services' stand-in and points
// http_proxy at it, builds the scene, steps the engine stand-in at 50 frames a second of game time
// and reads one command a line from standard input (see the README).
using System;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;

public static class Program
{
	static readonly string[] Screens = { "MainMenuGUI", "GameGUI", "LevelEndMenu", "Ok", "TryAgain", "LastLevelContinue", "OptionsMenu" };

	public static void Main()
	{
		Service service = null;
		try
		{
			service = StartService();
		}
		catch (SocketException e)
		{
			Console.WriteLine("The web services' stand-in did not start: " + e.Message);
		}
		Start();
		for (string line; !Engine.quitting && (line = Console.ReadLine()) != null;) Do(line);
		Engine.Quit();
		service?.Stop();
	}

	/// <summary>The web services' stand-in on a free port of 127.0.0.1, reached as the HTTP proxy.</summary>
	public static Service StartService()
	{
		var service = new Service(0);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + service.Port);
		return service;
	}

	/// <summary>The scene loads and its first frame runs.</summary>
	public static void Start()
	{
		Scene.Build();
		Engine.Step();
	}

	public static void Do(string line)
	{
		Console.WriteLine("> " + line);
		string[] words = line.Trim().Split(' ', 3);
		try
		{
			switch (words[0])
			{
				case "wait":
					for (int i = (int)Math.Round(float.Parse(words[1]) / Engine.FrameTime); i > 0 && !Engine.quitting; i--) Engine.Step();
					return;
				case "press":
					GameObject.Find("Game").SendMessage(words[1]);
					break;
				case "tap":
					Engine.Tap(float.Parse(words[1]), float.Parse(words[2]));
					break;
				case "key":
					Engine.KeyUp(Enum.Parse<KeyCode>(words[1], true));
					break;
				case "gui":
					Engine.Click(line.Trim().Substring(4));
					break;
				case "type":
					Engine.Type(int.Parse(words[1]), words.Length > 2 ? words[2] : "");
					break;
				case "pause":
					Engine.Broadcast("OnApplicationPause", true);
					return;
				case "show":
					Show();
					return;
				default:
					Console.WriteLine("unknown command: wait S, press NAME, tap X Y, key K, gui CAPTION, type N TEXT, pause, show");
					return;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			Console.WriteLine("bad command: " + e.Message);
			return;
		}
		Engine.Step();
	}

	static void Show()
	{
		Game game = GameObject.Find("Game").GetComponent<Game>();
		Console.WriteLine("state " + game.State + ", level " + Game.Level + (game.RushMode ? ", rush mode" : "") + ", music " + (GameObject.Find("MusicMan").audio.isPlaying ? "playing" : "paused"));
		Console.WriteLine("shown: " + string.Join(" ", Screens.Where(s => GameObject.Find(s) != null)));
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<UILabel>() != null))
			Console.WriteLine("label " + o.name + ": " + o.GetComponent<UILabel>().text);
		foreach (GameObject box in GameObject.FindGameObjectsWithTag("Boxes"))
		{
			Vector3 at = ToScreen(box.transform.position);
			Console.WriteLine("box " + box.name + " at " + (int)at.x + " " + (int)at.y + (box.GetComponent<BoxTest>().exploded ? " (burst)" : ""));
		}
		foreach (string drawn in Engine.drawn) Console.WriteLine("gui " + drawn);
	}

	/// <summary>Where a world point is on the screen through the HUD camera, in pixels from the bottom left.</summary>
	public static Vector3 ToScreen(Vector3 point)
	{
		Camera hud = GameObject.Find("CameraHUD").camera;
		float height = hud.orthographicSize, width = height * Screen.width / Screen.height;
		Vector3 d = point - hud.transform.position;
		return new Vector3((d.x / width + 1f) / 2f * Screen.width, (d.y / height + 1f) / 2f * Screen.height, 0f);
	}
}
