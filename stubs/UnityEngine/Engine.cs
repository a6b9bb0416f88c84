// Stand-in for the Unity engine's player loop and its globals (Time, Screen, Input, Application,
// Resources, Gizmos, HideInInspector). Unity runs the frames of a scene; here Engine.Frame does:
// Start once, FixedUpdate while time runs, Update, then the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		/// <summary>
		/// Empties the scene, kept objects too, and sets time and input back to their start.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject gameObject in GameObject.all.ToArray())
			{
				Object.Destroy(gameObject);
			}
			Time.frameCount = 0;
			Time.realtimeSinceStartup = Time.timeSinceLevelLoad = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.touches = new Touch[0];
			Screen.width = 1920;
			Screen.height = 1080;
			AudioSource.played.Clear();
		}

		/// <summary>
		/// One frame of step real seconds: Time.deltaTime is step times timeScale.
		/// </summary>
		public static void Frame(float step)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += step;
			Time.deltaTime = step * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;
			List<MonoBehaviour> behaviours = Running();
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.started && IsRunning(behaviour))
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			if (Time.timeScale > 0)
			{
				Each(behaviours, "FixedUpdate");
			}
			Each(behaviours, "Update");
			foreach (MonoBehaviour behaviour in behaviours)
			{
				foreach (KeyValuePair<IEnumerator, int> coroutine in behaviour.coroutines.ToArray())
				{
					if (coroutine.Value < Time.frameCount && IsRunning(behaviour) && !coroutine.Key.MoveNext())
					{
						behaviour.coroutines.Remove(coroutine);
					}
				}
			}
		}

		/// <summary>
		/// Frames of step seconds (60 a second by default) for the given real time.
		/// </summary>
		public static void Run(float seconds, float step = 1 / 60f)
		{
			for (float t = 0; t < seconds - step / 2; t += step)
			{
				Frame(step);
			}
		}

		internal static void Awake(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
		}

		private static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject gameObject in GameObject.all)
			{
				behaviours.AddRange(gameObject.GetComponents<MonoBehaviour>());
			}
			return behaviours.FindAll(IsRunning);
		}

		private static bool IsRunning(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		private static void Each(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (IsRunning(behaviour))
				{
					Send(behaviour, message);
				}
			}
		}

		/// <summary>
		/// Calls the message method of that name, public or private, as Unity does.
		/// </summary>
		private static void Send(MonoBehaviour behaviour, string message)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(behaviour.GetType(), message);
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (Type type = key.Key; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				messages[key] = method;
			}
			if (method != null)
			{
				try
				{
					method.Invoke(behaviour, null);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		// Settable here: the scene or a test gives the device's screen size.
		public static int width = 1920;
		public static int height = 1080;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		// The touches of the coming frames; the example or a test sets them as a device would.
		public static Touch[] touches = new Touch[0];
	}

	public static class Application
	{
		public static string loadedLevelName = string.Empty;

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "GamePersistentData")).FullName; }
		}

		/// <summary>
		/// Records the level and, as the scene is left, destroys every object not kept on load.
		/// </summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			foreach (GameObject gameObject in GameObject.all.ToArray())
			{
				if (!gameObject.transform.root.gameObject.keptOnLoad)
				{
					Object.Destroy(gameObject);
				}
			}
			Time.timeSinceLevelLoad = 0;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// No assets are built here, so nothing loads.
		/// </summary>
		public static Object Load(string path)
		{
			return null;
		}
	}

	public static class Gizmos
	{
		// The editor draws these; here they are counted.
		public static Color color;
		public static int shapes;

		public static void DrawLine(Vector3 from, Vector3 to) { shapes++; }
		public static void DrawSphere(Vector3 center, float radius) { shapes++; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
