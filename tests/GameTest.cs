using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine with its own persistentDataPath, the promo stand-in on loopback.</summary>
public abstract class GameTest
{
	static int port;

	protected GameTest()
	{
		if (port == 0) port = Serve(Path.Combine(AppContext.BaseDirectory, "data"));
		Environment.SetEnvironmentVariable("STUB_WEB_BASE", "http://127.0.0.1:" + port);
		Host.Reset(Directory.CreateTempSubdirectory("game-test").FullName);
	}

	protected static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	/// <summary>Starts a promo stand-in on a free port and returns the port.</summary>
	protected static int Serve(string data, int reload = 300)
	{
		int p = FreePort();
		new PromoServer(p, data, reload);
		return p;
	}

	protected static void Start() { Scenes.Start(); Host.Frame(); }
	protected static void Run(float seconds) { Host.Run(seconds); }
	/// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
	protected static void RunUntil(System.Func<bool> condition, float seconds = 8f)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (!condition() && Time.realtimeSinceStartup < end) Host.Run(0.05f);
	}

	/// <summary>The value after each frame, one frame a sample, over the given seconds.</summary>
	protected static float[] Sample(float seconds, System.Func<float> value)
	{
		var samples = new System.Collections.Generic.List<float>();
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end) { System.Threading.Thread.Sleep(16); Host.Frame(); samples.Add(value()); }
		return samples.ToArray();
	}

	protected static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	protected static void Click(string name) { Get<Button>(name).onClick.Invoke(); Host.Frame(); }
	protected static GlobalVariables Global { get { return Get<GlobalVariables>("_KC Global Variable - do not destroy"); } }
	protected static bool Printed(string text) { lock (Host.Lines) return Host.Lines.Any(l => l.Contains(text)); }
	protected static int Count(string text) { lock (Host.Lines) return Host.Lines.Count(l => l.Contains(text)); }

	/// <summary>The screen rect of what OnGUI drew last frame, found by the start of its line.</summary>
	protected static Rect Drawn(string start)
	{
		string line = Host.Drawn.FirstOrDefault(d => d.StartsWith(start));
		Assert.True(line != null, start + " not drawn: " + string.Join(" | ", Host.Drawn));
		var n = Regex.Matches(line, @"-?[\d.]+(?=[,)])").Select(m => float.Parse(m.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		return new Rect(n[0], n[1], n[2], n[3]);
	}

	protected static void Tap(Rect r) { Host.Tap(r.x + r.width / 2, r.y + r.height / 2); Host.Frame(); }
}
