// The start: runs the game's scenes on the engine stand-in, driven by commands on standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Host.Reset(Environment.GetEnvironmentVariable("STUB_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "example-persistent"));
		Scenes.Start();
		Host.Frame();
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			try { Command(a); }
			catch (Exception e) { Console.WriteLine("? " + e.Message); }
		}
	}

	static void Command(string[] a)
	{
		string rest = string.Join(" ", a.Skip(1));
		switch (a[0])
		{
			case "wait": Host.Run(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "tap": Host.Tap(float.Parse(a[1]), float.Parse(a[2])); Host.Frame(); break;
			case "key": Host.Key(Enum.Parse<KeyCode>(a[1])); Host.Run(0.05f); break;
			case "click": GameObject.Find(rest).GetComponent<Button>().onClick.Invoke(); Host.Frame(); break;
			case "screen": Screen.width = int.Parse(a[1]); Screen.height = int.Parse(a[2]); Host.Frame(); break;
			case "pref": PlayerPrefs.SetInt(a[1], int.Parse(a[2])); break;
			case "scene": Application.LoadLevelAsync(rest); Host.Frame(); break;
			case "pause": Host.Pause(true); break;
			case "resume": Host.Pause(false); Host.Frame(); break;
			case "show": Console.WriteLine(a.Length == 1 ? string.Join("\n", Host.Drawn) : Show(rest)); break;
			default: Console.WriteLine("? commands: wait S, tap X Y, key NAME, click NAME, screen W H, pref KEY VALUE, scene NAME, pause, resume, show [NAME]"); break;
		}
	}

	/// <summary>The object's active state and what its engine components show.</summary>
	public static string Show(string name)
	{
		var g = Host.Objects.FirstOrDefault(o => o.name == name);
		if (g == null) return name + ": not found";
		string s = name + ": active=" + g.activeInHierarchy;
		var text = g.GetComponent<Text>();
		if (text != null) s += " text=\"" + text.text.Replace("\n", "\\n") + "\"";
		var raw = g.GetComponent<RawImage>();
		if (raw != null) s += " texture=" + (raw.texture ? raw.texture.name + " " + raw.texture.width + "x" + raw.texture.height : "none") + " alpha=" + raw.color.a;
		var image = g.GetComponent<Image>();
		if (image != null) s += " sprite=" + (image.sprite ? image.sprite.name : "none");
		var graphic = g.GetComponent<Graphic>();
		if (graphic != null && graphic.vertices.Count >= 4)
			s += " vertices=" + graphic.vertices.Count + " first glyph " + string.Join(" ", graphic.vertices.Take(4).Select(v => v.color));
		var skin = g.GetComponent<SkinnedMeshRenderer>();
		if (skin != null) s += " weights=" + string.Join(",", skin.weights.Select(w => w.Key + ":" + w.Value.ToString("0.#")));
		var renderer = g.GetComponent<Renderer>();
		if (renderer != null && renderer.sharedMaterials != null)
			s += " colours=" + string.Join(",", renderer.sharedMaterials.SelectMany(m => m.colors).Select(c => c.Key + ":" + c.Value));
		var animator = g.GetComponent<Animator>();
		if (animator != null) s += " enabled=" + animator.enabled + " bools=" + string.Join(",", animator.bools.Select(b => b.Key + ":" + b.Value));
		return s;
	}
}
