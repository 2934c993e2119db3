// Stand-in for the Unity 4 engine (namespace UnityEngine): the platform services the game's scripts
// call (input, screen, application, preferences, web requests, console, immediate GUI) and the plain
// audio and rendering components. No renderer or sound device is rebuilt: a screenshot is a blank PNG,
// a link is printed, and sounds only keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	/// <summary>What the host set for this one frame.</summary>
	public static class Input
	{
		internal static bool mouseButton;
		internal static KeyCode? keyUp;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButton(int button) => button == 0 && mouseButton;

		public static bool GetKeyUp(KeyCode key) => keyUp == key;
	}

	public static class Screen
	{
		public static int width { get; } = 480;
		public static int height { get; } = 800;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class QualitySettings
	{
		public static int antiAliasing, shadowCascades, vSyncCount;
		public static float shadowDistance;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg==";

		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>A browser is not here: the address is printed.</summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void Quit() { Engine.Quit(); }

		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, Convert.FromBase64String(BlankPng));
			Console.WriteLine("Screenshot saved: " + filename);
		}
	}

	/// <summary>Kept in a plain file in the working folder, so a restart resumes where it left off.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> All => prefs ??= File.Exists(FileName)
			? File.ReadAllLines(FileName).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		internal static void Reload() { prefs = null; }

		public static bool HasKey(string key) => All.ContainsKey(key);

		public static int GetInt(string key) => All.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void SetString(string key, string value)
		{
			All[key] = value;
			File.WriteAllLines(FileName, All.Select(p => p.Key + "\t" + p.Value));
		}
	}

	/// <summary>A real HTTP GET, done before the constructor returns, through the http_proxy setting when there is one.</summary>
	public class WWW
	{
		public string text { get; } = "";
		public string error { get; }

		public WWW(string url)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			try
			{
				using var client = new HttpClient(proxy == null ? new HttpClientHandler() : new HttpClientHandler { Proxy = new WebProxy(proxy) }) { Timeout = TimeSpan.FromSeconds(5) };
				HttpResponseMessage response = client.GetAsync(url).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (AggregateException e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }

		/// <summary>Nothing is drawn: a renderer is not rebuilt.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	/// <summary>Records what each OnGUI pass draws, and answers a click or typed text that the host queued.</summary>
	public static class GUI
	{
		internal static int fields;

		public static void Label(Rect position, string text) { Engine.drawn.Add(text); }

		public static bool Button(Rect position, string text)
		{
			Engine.drawn.Add("[" + text + "]");
			return Engine.clicks.Remove(text);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			int n = fields++;
			if (Engine.typed.TryGetValue(n, out string typed)) text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			Engine.drawn.Add("field " + n + ": " + text);
			return text;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool mute;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Pause() { isPlaying = false; }
	}

	public class Texture2D : Object { }

	public class Material
	{
		public Texture2D mainTexture;
		public Color color = new Color(1f, 1f, 1f);

		internal Material Copy() => (Material)MemberwiseClone();
	}

	/// <summary>Each copy of a renderer gets its own materials.</summary>
	public class Renderer : Component
	{
		public Material[] materials { get; private set; } = { new Material() };
		public Material material => materials[0];

		internal override void Cloned() { materials = Array.ConvertAll(materials, m => m.Copy()); }
	}
}
