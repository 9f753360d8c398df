// A stand-in for the Unity engine, which does not run here: only the members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Reflection;

namespace UnityEngine
{
	public class TextAsset
	{
		public byte[] bytes;
	}

	public class Component
	{
		public GameObject gameObject;
	}

	public class Camera
	{
		public static Camera main;
	}

	public class MonoBehaviour : Component
	{
		static List<IEnumerator> routines = new List<IEnumerator> ();

		/// <summary>
		/// Unity steps coroutines each frame; here later steps run only inside Run, a member Unity
		/// lacks.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ())
				routines.Add (routine);
		}

		public static void Run ()
		{
			while (routines.Count > 0)
				foreach (IEnumerator routine in routines.ToArray ())
					if (!routine.MoveNext ())
						routines.Remove (routine);
		}
	}

	public class GameObject
	{
		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		public Component AddComponent (Type type)
		{
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			// Unity calls Start before the next frame, not inside AddComponent as here.
			type.GetMethod ("Start", BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke (component, null);
			return component;
		}
	}

	public class WWW : IDisposable
	{
		public byte[] bytes;
		public string error;

		public WWW (string url)
		{
			try {
				bytes = new WebClient ().DownloadData (url);
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public AssetBundle assetBundle {
			// Raw downloaded bytes, not a parsed bundle as in Unity.
			get { return new AssetBundle { mainAsset = new TextAsset { bytes = bytes } }; }
		}

		public void Dispose ()
		{
		}

		public static string EscapeURL (string s)
		{
			return Uri.EscapeDataString (s);
		}
	}

	public class AssetBundle
	{
		public TextAsset mainAsset;

		public void Unload (bool unloadAllLoadedObjects)
		{
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public class Screen
	{
		public static int sleepTimeout, width, height;
	}

	public class Application
	{
		public static int targetFrameRate;
		public static bool runInBackground;
		public static RuntimePlatform platform;
		public static string persistentDataPath, streamingAssetsPath;
	}

	public class SystemInfo
	{
		public static string deviceUniqueIdentifier = Environment.MachineName, operatingSystem = Environment.OSVersion.VersionString, deviceModel = Environment.MachineName;
	}

	public class AndroidJavaClass : IDisposable
	{
		public AndroidJavaClass (string className)
		{
		}

		public void CallStatic (string methodName)
		{
		}

		public void Dispose ()
		{
		}
	}

	public class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static bool HasKey (string key)
		{
			return ints.ContainsKey (key);
		}

		public static void SetInt (string key, int value)
		{
			ints [key] = value;
		}

		public static int GetInt (string key)
		{
			return ints.GetValueOrDefault (key);
		}
	}

	public class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogError (object message)
		{
			Console.WriteLine (message);
		}
	}
}
