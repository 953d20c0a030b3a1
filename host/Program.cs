// The start: builds the game's scenes (Scenes.cs) on the engine stand-in and runs it frame by
// frame on typed commands, from stdin or a script file.
//   frames N | click X Y | key NAME | hold NAME N | drag X1 Y1 X2 Y2 N | show | quit
// Options: --scene NAME (start scene, default Boot), --size WxH, --prefs FILE, --seed N, --script FILE
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// These are the defaults used when an option is absent; script stays null so that commands
		// come from standard input.
		string scene = "Boot", prefs = "player.prefs", script = null;
		int seed = 1;
		// Options are read as name and value pairs. A trailing name with no value is skipped,
		// because the loop needs i + 1 inside the array. An unparsable number throws out of Main
		// here, since only command errors are caught.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--scene": scene = args[i + 1]; break;
				case "--prefs": prefs = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				case "--script": script = args[i + 1]; break;
				case "--size":
					// For example, "--size 800x600" splits into "800" and "600". The screen size
					// is set before any scene is built.
					string[] wh = args[i + 1].Split('x');
					Screen.width = int.Parse(wh[0]);
					Screen.height = int.Parse(wh[1]);
					break;
				default:
					Console.Error.WriteLine("unknown option " + args[i]);
					return 2;
			}
		}
		// The prefs file and the random seed are both set before any scene is registered or
		// loaded.
		PlayerPrefs.FilePath = prefs;
		UnityEngine.Random.seed = seed;
		Scenes.Register();
		// SceneNames is only filled once Register has run, so the name check has to come after it.
		if (!Engine.SceneNames.Contains(scene))
		{
			Console.Error.WriteLine("no scene " + scene + "; scenes: " + string.Join(", ", Engine.SceneNames));
			return 2;
		}
		// Only Boot creates the managers itself, so any other start scene first gets them from
		// Engine.Build(Scenes.Managers).
		if (scene == "Boot")
			Engine.LoadLevelNow("Boot");
		else
		{
			Engine.Build(Scenes.Managers);
			Engine.LoadLevelNow(scene);
		}
		// A script file takes the same commands as standard input. Reading stops at end of input,
		// on a quit command, or once the game sets Engine.quit.
		TextReader input = script == null ? Console.In : new StreamReader(script);
		string line;
		while (!Engine.quit && (line = input.ReadLine()) != null)
		{
			// Runs of spaces and tabs count as one separator, so "click  10 20" gives three words.
			// Blank lines and lines starting with # are skipped.
			string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				continue;
			try
			{
				if (!Run(w))
					break;
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				// Only format, index and argument errors from a malformed command are reported.
				// The loop then goes on with the next line, and any other exception propagates.
				Console.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
			}
			// Output is flushed after every command, so a reader on a pipe sees each result as
			// soon as it is written.
			Console.Out.Flush();
		}
		if (Engine.quit)
			Console.WriteLine("the game quit");
		return 0;
	}

	/// <summary>
	/// Returns false only for quit, which ends the read loop; unknown commands return true. A
	/// missing argument raises IndexOutOfRangeException, which Main reports.
	/// </summary>
	private static bool Run(string[] w)
	{
		switch (w[0])
		{
			case "frames":
				Frames(int.Parse(w[1]));
				break;
			case "click":
				// A click moves the pointer, holds Mouse0 for one frame and releases it for one
				// more, so two frames pass.
				Mouse(float.Parse(w[1]), float.Parse(w[2]));
				Press(KeyCode.Mouse0, 1);
				break;
			case "key":
				Press(Key(w[1]), 1);
				break;
			case "hold":
				Press(Key(w[1]), int.Parse(w[2]));
				break;
			case "drag":
				// Mouse0 goes down at the start point for one frame. The pointer then moves in n
				// equal steps of one frame each and is released for a final frame, n + 2 frames in
				// all. For n = 2 from (0,0) to (10,20), the steps land on (5,10) and then (10,20).
				float x1 = float.Parse(w[1]), y1 = float.Parse(w[2]), x2 = float.Parse(w[3]), y2 = float.Parse(w[4]);
				int n = Math.Max(1, int.Parse(w[5]));
				Mouse(x1, y1);
				Input.SetKey(KeyCode.Mouse0, true);
				Frames(1);
				for (int i = 1; i <= n; i++)
				{
					Mouse(x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n);
					Frames(1);
				}
				Input.SetKey(KeyCode.Mouse0, false);
				Frames(1);
				break;
			case "show":
				Show();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + w[0] + " (frames, click, key, hold, drag, show, quit)");
				break;
		}
		return true;
	}

	private static KeyCode Key(string name)
	{
		// Key names ignore case, so "space" and "Space" both give KeyCode.Space. An unknown name
		// throws ArgumentException, which is reported as a bad command.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	/// <summary>GUI coordinates (y down) to the mouse position (y up).</summary>
	private static void Mouse(float x, float y)
	{
		// With Screen.height 600, a click at y = 100 gives a mouse position with y = 500.
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
	}

	/// <summary>
	/// The key stays down for the given number of frames, then stays up for one more frame so that
	/// scripts see the release.
	/// </summary>
	private static void Press(KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		Frames(frames);
		Input.SetKey(key, false);
		Frames(1);
	}

	private static void Frames(int n)
	{
		// Stops early once the game sets Engine.quit.
		for (int i = 0; i < n && !Engine.quit; i++)
			Engine.Frame();
	}

	/// <summary>The last frame's screen, what the main camera sees and what sounded since the last show.</summary>
	private static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName + " frame " + Time.frameCount);
		foreach (GUIRecord r in GUI.Drawn)
			Console.WriteLine(r);
		Camera cam = Camera.main;
		foreach (GameObject go in Engine.Objects)
		{
			// Only root objects get their own line; children appear only as extras on their root's
			// line.
			if (go.transform.parent != null)
				continue;
			if (go.guiText != null)
				Console.WriteLine("guitext " + go.name + " \"" + go.guiText.text + "\" color=" + go.guiText.material.color);
			// Objects with neither a collider nor a renderer are skipped, and so is every object
			// when there is no main camera.
			if (cam == null || go.GetComponent<Collider>() == null && go.renderer == null)
				continue;
			Vector3 p = cam.WorldToScreenPoint(go.transform.position);
			// Points behind the near plane or off the screen are dropped. The printed y is flipped
			// back to GUI coordinates so it matches click.
			if (p.z <= cam.nearClipPlane || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height)
				continue;
			string s = "sees " + go.name + " tag=" + go.tag + " x=" + p.x.ToString("0") + " y=" + (Screen.height - p.y).ToString("0") + " d=" + p.z.ToString("0.0");
			if (go.renderer != null)
			{
				Material m = go.renderer.material;
				if (m.mainTexture != null)
					s += " tex=" + m.mainTexture.name;
				if (m.mainTextureOffset.x != 0 || m.mainTextureOffset.y != 0)
					s += " offset=" + m.mainTextureOffset;
				s += " color=" + m.color + " scale=" + go.transform.localScale;
			}
			// Child renderers, such as a zombie's red and green bars, are listed with their x
			// scale and marked hidden when inactive.
			foreach (Transform child in go.transform)
				if (child.renderer != null)
					s += " " + child.name + "=" + child.localScale.x.ToString("0.##") + (child.gameObject.active ? "" : "(hidden)");
			Console.WriteLine(s);
		}
		// The music is the AudioSource on the shared Managers object.
		AudioSource music = Scenes.managers.audio;
		if (music.clip != null)
			Console.WriteLine("music " + music.clip.name + (music.isPlaying ? " playing" : ""));
		foreach (string a in AudioSource.Log)
			Console.WriteLine("audio " + a);
		// The audio log and the error list are cleared after printing, so each show lists only
		// what happened since the previous one.
		AudioSource.Log.Clear();
		foreach (Exception e in Engine.Errors)
			Console.WriteLine("error " + e.GetType().Name + ": " + e.Message);
		Engine.Errors.Clear();
		Console.WriteLine("end");
	}
}
