// Stand-in for Unity: the player loop. The host (example, tests) calls these; the scripts never do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static Stopwatch clock = Stopwatch.StartNew();
		internal static int frameCount;
		internal static string pendingScene;
		internal static Vector2? tap;
		internal static KeyCode keyDown = KeyCode.None, keyUp = KeyCode.None, keyPressed = KeyCode.None;
		static double lastFrame;

		/// <summary>Every line the stand-in printed, as a device or service would show it.</summary>
		public static readonly List<string> Lines = new List<string>();
		/// <summary>What OnGUI drew in the last frame: kind, label or texture name, screen rect.</summary>
		public static readonly List<string> Drawn = new List<string>();
		/// <summary>Scene names in build order, each with the builder that makes its objects.</summary>
		public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
		public static bool Quit { get; internal set; }
		/// <summary>Every object, active or not.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects; } }

		public static void Print(string line)
		{
			lock (Lines) Lines.Add(line);
			Console.WriteLine(line);
		}

		/// <summary>Throws every object away and starts a fresh engine with its own persistentDataPath.</summary>
		public static void Reset(string persistentDataPath)
		{
			objects.Clear(); routines.Clear(); destroyQueue.Clear(); Scenes.Clear(); Drawn.Clear();
			lock (Lines) Lines.Clear();
			clock.Restart(); lastFrame = 0; frameCount = 0;
			Time.time = 0; Time.fixedTime = 0; Time.timeScale = 1; Time.deltaTime = 0;
			Application.Defaults();
			Application.persistentDataPath = persistentDataPath;
			Directory.CreateDirectory(persistentDataPath);
			PlayerPrefs.values = null;
			SceneManager.Clear();
			Social.Clear();
			pendingScene = null; tap = null; Quit = false;
			keyDown = keyUp = keyPressed = KeyCode.None;
		}

		public static void LoadScene(string name)
		{
			int index = Scenes.FindIndex(s => s.Key == name);
			if (index < 0) { Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
			foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
			Scenes[index].Value();
			SceneManager.Switch(new Scene(name, index));
		}

		public static void Tap(float x, float y) { tap = new Vector2(x, y); }
		public static void Key(KeyCode key) { keyPressed = key; }

		public static void Pause(bool paused)
		{
			foreach (var b in Behaviours()) Call(b, "OnApplicationPause", paused);
		}

		/// <summary>Runs frames, 60 a second of real time, for the given seconds.</summary>
		public static void Run(float seconds)
		{
			double end = clock.Elapsed.TotalSeconds + seconds;
			do
			{
				double wait = lastFrame + 1.0 / 60 - clock.Elapsed.TotalSeconds;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
				Frame();
			} while (clock.Elapsed.TotalSeconds < end && !Quit);
		}

		public static void Frame()
		{
			double now = clock.Elapsed.TotalSeconds;
			Time.deltaTime = (float)Math.Min(now - lastFrame, 1.0 / 3) * Time.timeScale;
			lastFrame = now;
			Time.time += Time.deltaTime;
			frameCount++;
			keyUp = keyDown; keyDown = keyPressed; keyPressed = KeyCode.None;
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }

			foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start", null); }
			while (Time.fixedTime + 0.02f <= Time.time)
			{
				Time.fixedTime += 0.02f;
				foreach (var b in Behaviours()) Call(b, "FixedUpdate", null);
			}
			foreach (var b in Behaviours().Where(b => b.started)) Call(b, "Update", null);
			foreach (var c in routines.ToList())
				if (c.ready()) Step(c);
			routines.RemoveAll(c => c.ready == null);

			foreach (var g in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<UI.Graphic>().Where(g => g.enabled).ToList())
				g.Rebuild();

			Drawn.Clear();
			foreach (var b in Behaviours())
			{
				GUI.matrix = Matrix4x4.identity; GUI.color = Color.white;
				// OnGUI runs once per frame here, with the matrix and colour reset before each
				// behaviour; Unity calls it several times a frame, once per GUI event such as
				// layout and repaint.
				Call(b, "OnGUI", null);
			}
			tap = null;

			foreach (var o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
				.Where(b => b.enabled && !b.destroyed).ToList();
		}

		internal static void Added(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null) return;
			// Reset is sent on every AddComponent here; in Unity it is an editor-only message and
			// is not called in a running player.
			Call(b, "Reset", null);
			for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(b) != null) continue;
					if (f.FieldType == typeof(string)) f.SetValue(b, string.Empty);
					else if (f.FieldType.IsArray) f.SetValue(b, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) || f.FieldType == typeof(GUIStyle))
						f.SetValue(b, Activator.CreateInstance(f.FieldType));
				}
			if (c.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake", null); }
		}

		internal static void Awaken(GameObject g)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) { b.awoken = true; Call(b, "Awake", null); }
			for (int i = 0; i < g.transform.childCount; i++)
				if (g.transform.GetChild(i).gameObject.activeSelf) Awaken(g.transform.GetChild(i).gameObject);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var g = o as GameObject;
			if (g != null)
			{
				for (int i = g.transform.childCount - 1; i >= 0; i--) DestroyNow(g.transform.GetChild(i).gameObject);
				foreach (var c in g.components.ToList()) DestroyNow(c);
				g.transform.SetParent(null);
				objects.Remove(g);
			}
			else if (o is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null);
			if (o is Component comp && !(o is Transform)) comp.gameObject.components.Remove(comp);
			o.destroyed = true;
		}

		/// <summary>Calls a message by name, whatever its access; false when the script has none.</summary>
		internal static bool Call(MonoBehaviour b, string method, object arg)
		{
			MethodInfo m = null;
			for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null) return false;
			try
			{
				var result = m.Invoke(b, arg == null ? null : new[] { arg });
				if (result is IEnumerator e) b.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + b.GetType().Name + "." + method + ")"); }
			return true;
		}

		/// <summary>Runs a coroutine to its next yield and sets what it waits for; ready is null once it has ended.</summary>
		internal static void Step(Coroutine c)
		{
			c.ready = null;
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) return;
			try
			{
				if (!c.routine.MoveNext()) return;
			}
			catch (Exception e) { Debug.Log(e.GetType().Name + ": " + e.Message + " (" + c.owner.GetType().Name + " coroutine)"); return; }
			object y = c.routine.Current;
			int frame = frameCount;
			// Only these three yield types are waited on. Any other value, a nested Coroutine or
			// WaitForEndOfFrame included, resumes on the next frame, whereas Unity waits for a
			// yielded coroutine to finish.
			if (y is WaitForSeconds w) { float until = Time.time + w.seconds; c.ready = () => Time.time >= until; }
			else if (y is WaitForSecondsRealtime r) { float until = Time.realtimeSinceStartup + r.seconds; c.ready = () => Time.realtimeSinceStartup >= until; }
			else if (y is WWW www) c.ready = () => www.isDone;
			else c.ready = () => frameCount > frame;
			var inner = c.ready;
			c.ready = () => c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || inner();
		}
	}
}
