// Stand-in for the Unity engine's services (UnityEngine): Time, PlayerPrefs, Application, Resources,
// Debug, SystemInfo, Screen, Gizmos, the Android bridge and WWW. Setters marked "stand-in" are for the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	/// <summary>Simulated time, advanced by Host.RunFrame. Not static: the game declares a field of this type.</summary>
	public class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
	}

	/// <summary>In memory; Save writes the file that Load read (stand-in), if any.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string s_file;

		public static int GetInt(string key, int defaultValue = 0) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return s_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value ?? string.Empty; }
		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }

		public static void Save()
		{
			if (s_file == null)
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_values)
			{
				string kind = kv.Value is int ? "i" : (kv.Value is float ? "f" : "s");
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(s_file, sb.ToString());
		}

		/// <summary>Stand-in: reads the prefs file (a missing file is an empty store) and saves to it from now on.</summary>
		public static void Load(string path)
		{
			s_file = path;
			s_values.Clear();
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i")
				{
					s_values[key] = int.Parse(value);
				}
				else if (parts[0] == "f")
				{
					s_values[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
				}
				else
				{
					s_values[key] = value;
				}
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : (c == 'n' ? '\n' : c));
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isLoadingLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>Settable by the host (stand-in).</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Stand-in: the last address OpenURL was given.</summary>
		public static string lastOpenedURL;

		/// <summary>Loads the level at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.s_pendingLevel = name; }

		/// <summary>There is no browser: the address is printed.</summary>
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Console.WriteLine("[OpenURL] " + url);
		}
	}

	public static class Resources
	{
		/// <summary>The prefab the host registered under this path, else null.</summary>
		public static Object Load(string path)
		{
			Object found;
			return Host.s_resources.TryGetValue(path, out found) ? found : null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class SystemInfo
	{
		public static string deviceName = Environment.MachineName;
		public static string deviceModel = "Stand-in Player";
		public static string deviceUniqueIdentifier = "device-" + Environment.MachineName;
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}

	/// <summary>Records nothing and draws nothing: there is no editor view.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	/// <summary>There is no Java here: a disposable no-op.</summary>
	public class AndroidJavaObject : IDisposable
	{
		protected AndroidJavaObject() { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>
	/// Posts the form for real with HttpClient, through the process's default proxy, and waits for
	/// the answer, so isDone is true once constructed.
	/// </summary>
	public sealed class WWW
	{
		public string text { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url, WWWForm form)
		{
			text = string.Empty;
			try
			{
				using (HttpClient client = new HttpClient())
				{
					client.Timeout = TimeSpan.FromSeconds(10);
					HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.m_fields)).GetAwaiter().GetResult();
					text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				}
			}
			catch (Exception)
			{
				// No answer (no server, a timeout): text stays empty.
			}
		}
	}
}
