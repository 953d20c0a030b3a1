using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The game started as a player starts it (the host program), driven by its typed commands.
/// </summary>
public sealed class GameSession : IDisposable
{
	private readonly Process process;
	public readonly string Prefs;

	public GameSession(string scene = "Boot", string prefs = null, params string[] extra)
	{
		Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "zd-" + Guid.NewGuid().ToString("N") + ".prefs");
		ProcessStartInfo info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "host.dll"), "--scene", scene, "--prefs", Prefs })
			info.ArgumentList.Add(a);
		foreach (string a in extra)
			info.ArgumentList.Add(a);
		process = Process.Start(info);
		process.ErrorDataReceived += (s, e) => { };
		process.BeginErrorReadLine();
	}

	public void Send(string command)
	{
		process.StandardInput.WriteLine(command);
	}

	/// <summary>The last frame's screen record; fails on any script exception.</summary>
	public Screen Show()
	{
		Send("show");
		List<string> lines = new List<string>();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null && line != "end")
			lines.Add(line);
		Assert.True(line == "end", "the game ended early:\n" + string.Join("\n", lines));
		Screen screen = new Screen(lines);
		Assert.DoesNotContain(lines, l => l.StartsWith("error "));
		return screen;
	}

	/// <summary>Clicks the centre of the first shown record of that kind with that text or texture.</summary>
	public void Click(string text, string kind = "button")
	{
		float[] c = Show().Centre(kind, text);
		Send("click " + c[0].ToString(CultureInfo.InvariantCulture) + " " + c[1].ToString(CultureInfo.InvariantCulture));
	}

	public static string WritePrefs(params string[] lines)
	{
		string path = Path.Combine(Path.GetTempPath(), "zd-" + Guid.NewGuid().ToString("N") + ".prefs");
		File.WriteAllLines(path, lines);
		return path;
	}

	/// <summary>Ends the session and returns what the game printed after the last show.</summary>
	public string Quit()
	{
		Send("quit");
		string rest = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return rest;
	}

	/// <summary>Ends the game and deletes its saves.</summary>
	public void Dispose()
	{
		if (!process.HasExited)
		{
			try { process.StandardInput.WriteLine("quit"); } catch (IOException) { }
			if (!process.WaitForExit(5000))
				process.Kill();
		}
		File.Delete(Prefs);
	}
}

public sealed class Screen
{
	public readonly List<string> Lines;

	public Screen(List<string> lines)
	{
		Lines = lines;
	}

	public string Scene { get { return Lines[0].Split(' ')[1]; } }

	public string Text { get { return string.Join("\n", Lines); } }

	public bool Has(string kind, string text)
	{
		return Find(kind, text) != null;
	}

	/// <summary>The first record of that kind whose text or texture holds the given text.</summary>
	public string Find(string kind, string text)
	{
		foreach (string l in Lines)
			if (l.StartsWith(kind + " ") && (l.Contains("\"" + text + "\"") || l.Contains("tex=" + text)))
				return l;
		return null;
	}

	public float[] Centre(string kind, string text)
	{
		string line = Find(kind, text);
		Assert.True(line != null, "no " + kind + " \"" + text + "\" on screen:\n" + Text);
		Match m = Regex.Match(line, @"\[(-?\d+),(-?\d+),(\d+),(\d+)\]");
		float x = float.Parse(m.Groups[1].Value), y = float.Parse(m.Groups[2].Value);
		return new[] { x + float.Parse(m.Groups[3].Value) / 2, y + float.Parse(m.Groups[4].Value) / 2 };
	}
}

/// <summary>Plays a level as a player would: turns one key step towards the nearest zombie and shoots.</summary>
public static class Fighter
{
	/// <summary>The zombies the camera sees, nearest first: name, screen x, distance, health bar.</summary>
	public static List<Target> Targets(Screen s)
	{
		List<Target> list = new List<Target>();
		foreach (string l in s.Lines)
		{
			Match m = Regex.Match(l, @"^sees (Zombie|Brute|Exploder)\(Clone\) tag=Deer x=(-?\d+) y=-?\d+ d=([\d.]+).* green=([\d.]+)");
			if (m.Success)
				list.Add(new Target { Name = m.Groups[1].Value, X = float.Parse(m.Groups[2].Value), D = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture), Health = float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture) });
		}
		list.Sort((a, b) => a.D.CompareTo(b.D));
		return list;
	}

	public class Target
	{
		public string Name;
		public float X, D, Health;
	}

	public static Screen Fight(GameSession game, System.Func<Screen, bool> until, int rounds = 400)
	{
		for (int i = 0; i < rounds; i++)
		{
			Screen s = game.Show();
			if (until(s))
				return s;
			List<Target> targets = Targets(s);
			if (targets.Count == 0)
			{
				game.Send("frames 10");
				continue;
			}
			if (targets[0].X < 470)
				game.Send("hold A 1");
			else if (targets[0].X > 490)
				game.Send("hold D 1");
			float[] shoot = s.Centre("button", s.Has("button", "Shoot") ? "Shoot" : "Reload");
			game.Send("click " + shoot[0] + " " + shoot[1]);
			game.Send("frames 4");
		}
		Assert.Fail("the fight did not reach its end in " + rounds + " rounds");
		return null;
	}
}
