/*
 * Plays the survival levels end to end through GameSession host processes. The tests steer with
 * typed commands (frames, click, hold, key, drag) and check the drawn GUI lines, the seen objects
 * and the prefs file the game writes. StartLevel goes through the level select to a two-wave level
 * that opens on the pause menu. Play opens a scene directly, and CallTheFirstWave resumes play and
 * skips the countdown. Fighter.Fight turns one key step toward the nearest target and shoots each
 * round until a screen condition holds, failing after 400 rounds by default.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class LevelTests
{
	/// <summary>From the level select to a level of two waves, on the pause menu.</summary>
	private static GameSession StartLevel(string prefs = null, int level = 1)
	{
		GameSession game = new GameSession("SurvivalLevelSelect", prefs);
		game.Send("frames 5");
		// The level is chosen by clicking its texture, named "level" plus the number, for example
		// level1BG.
		game.Click("level" + level + "BG", "texture");
		game.Send("frames 2");
		// The "Waves: 2" button sets the level length that the HUD then shows as "Wave: 1/2".
		game.Click("Waves: 2");
		game.Send("frames 45");
		return game;
	}

	[Fact]
	public void WavesEndThenTheLevelEndsAndTheNextLevelFadesIn()
	{
		using (GameSession game = StartLevel())
		{
			CallTheFirstWave(game);
			Screen over = Fighter.Fight(game, s => s.Has("label", "Wave Over"));
			// Once a wave is over, the screen shows either the five-second countdown or the Next
			// Wave button; either one passes.
			Assert.True(over.Has("label", "Time Till Spawn: 5") || over.Has("button", "Next Wave"), over.Text);
			game.Click("Next Wave");
			game.Send("frames 2");
			Assert.True(game.Show().Has("label", "Wave: 2/2"));
			Screen complete = Fighter.Fight(game, s => s.Has("label", "Complete!"));
			// The prefs file is read directly. Level 1's first wave is recorded by the time
			// "Complete!" shows, and its second wave by the time Level2 has loaded.
			Assert.Contains("CompleteLevel1Wave1=1", System.IO.File.ReadAllText(game.Prefs));
			game.Send("frames 40");
			Screen fading = game.Show();
			Assert.True(fading.Has("texture", "loadingImage"));
			// The stop line may land in either screen's record, so both texts are searched
			// together.
			Assert.Contains("audio Managers stops Level1Music", complete.Text + fading.Text);
			game.Send("frames 40");
			Screen next = game.Show();
			Assert.Equal("Level2", next.Scene);
			// Level2 opens with an "x4" label. Per the barrel test, that number falls by one for
			// each kill.
			Assert.True(next.Has("label", "x4"));
			Assert.Contains("CompleteLevel1Wave2=1", System.IO.File.ReadAllText(game.Prefs));
			CallTheFirstWave(game);
			Fighter.Fight(game, s => s.Has("label", "Wave Over"));
			Assert.Contains("CompleteLevel2Wave1=1", System.IO.File.ReadAllText(game.Prefs));
		}
	}

	[Fact]
	public void AfterTheLastLevelTheGameIsCompleteAndGoesBackToTheStart()
	{
		// Level 4 is the last level, so completing its two waves leads to "Game Complete!" and
		// then back to MainMenu.
		using (GameSession game = StartLevel(level: 4))
		{
			CallTheFirstWave(game);
			Fighter.Fight(game, s => s.Has("label", "Wave Over"));
			game.Click("Next Wave");
			Fighter.Fight(game, s => s.Has("label", "Complete!"));
			game.Send("frames 40");
			Assert.True(game.Show().Has("label", "Game Complete!"));
			game.Send("frames 60");
			Screen start = game.Show();
			Assert.Equal("MainMenu", start.Scene);
			Assert.True(start.Has("button", "Play"));
		}
	}

	/// <summary>A level started directly, resumed and its first wave called.</summary>
	private static GameSession Play(string scene, string prefs = null)
	{
		GameSession game = new GameSession(scene, prefs);
		game.Send("frames 5");
		CallTheFirstWave(game);
		return game;
	}

	/// <summary>Resumes a level that opened paused and skips the countdown to its first wave.</summary>
	private static void CallTheFirstWave(GameSession game)
	{
		// The level opens paused, and the playTexture image is what resumes it.
		game.Click("playTexture", "texture");
		game.Send("frames 2");
		game.Click("Next Wave");
	}

	[Fact]
	public void ALevelStartsPausedWithItsHudAndPlayStartsTheCountdownAndTheWave()
	{
		using (GameSession game = StartLevel())
		{
			Screen s = game.Show();
			// The HUD as it first shows at level 1, wave 1 of 2, before any fighting.
			foreach (string label in new[] { "Pause Menu", "Score: 0", "Highscore: 0", "Gold: 0", "Wave: 1/2", "Health: 100/100", "Wave damage: 5", "Wave health: 50", "x3" })
				Assert.True(s.Has("label", label), label);
			Assert.True(s.Has("button", "Main Menu") && s.Has("button", "Store"));
			Assert.True(s.Has("texture", "playTexture") && s.Has("texture", "hudMinimapBackground"));
			Assert.False(s.Has("button", "Shoot"));
			Assert.Contains("music Level1Music playing", s.Lines);

			game.Click("playTexture", "texture");
			game.Send("frames 2");
			s = game.Show();
			Assert.False(s.Has("label", "Pause Menu"));
			Assert.True(s.Has("button", "Shoot") && s.Has("texture", "pauseTexture"));
			// Resuming starts a two-second countdown and shows no enemies yet. After 90 more
			// frames, enemies are seen and Next Wave is gone.
			Assert.True(s.Has("label", "Time Till Spawn: 2"));
			Assert.Empty(Fighter.Targets(s));
			game.Send("frames 90");
			s = game.Show();
			Assert.False(s.Has("button", "Next Wave"));
			Assert.NotEmpty(Fighter.Targets(s));
		}
	}

	[Fact]
	public void WavesBringExplodersThenTheLockedRouteWithItsEnemyAndMoreGold()
	{
		using (GameSession game = StartLevel())
		{
			CallTheFirstWave(game);
			game.Send("frames 3");
			// An Exploder is already among the seen targets three frames after the first wave is
			// called.
			Assert.Contains(Fighter.Targets(game.Show()), t => t.Name == "Exploder");
			Fighter.Fight(game, s => s.Has("label", "Wave Over"));
			game.Click("Next Wave");
			game.Send("frames 2");
			Screen wave2 = game.Show();
			// Wave 2 raises wave health from 50 to 55 and the "x" count from 3 to 6.
			Assert.True(wave2.Has("label", "Wave health: 55") && wave2.Has("label", "x6"));
			// The first fight stops as soon as a Brute is seen. The second goes on until a "+20"
			// label shows.
			Fighter.Fight(game, s => Fighter.Targets(s).Exists(t => t.Name == "Brute"));
			Fighter.Fight(game, s => s.Has("label", "+20"));
		}
	}

	[Fact]
	public void ABodyShotHurtsAndAHeadShotKillsWithDoubleScore()
	{
		using (GameSession game = Play("Level4"))
		{
			Fighter.Target target = null;
			// Up to 60 times 10 frames are spent looking for a Zombie that is the nearest target
			// on its side of the 470 to 490 band and 36 to 45 away.
			for (int i = 0; i < 60 && target == null; i++)
			{
				game.Send("frames 10");
				List<Fighter.Target> seen = Fighter.Targets(game.Show());
				foreach (bool left in new[] { true, false })
				{
					List<Fighter.Target> line = seen.FindAll(t => left ? t.X < 470 : t.X > 490);
					if (line.Count > 0 && line[0].Name == "Zombie" && line[0].D < 45 && line[0].D > 36)
						target = line[0];
				}
			}
			Assert.NotNull(target);
			// One key step toward the chosen zombie must bring it to exactly x 480. Otherwise the
			// Find calls below return null and throw.
			game.Send(target.X < 480 ? "hold A 1" : "hold D 1");
			game.Click("Shoot");
			game.Send("frames 5");
			Screen hit = game.Show();
			// A body shot leaves the health bar at 0.25 and gives no score.
			Assert.Equal(0.25f, Fighter.Targets(hit).Find(t => t.X == 480).Health, 2);
			Assert.True(hit.Has("label", "Score: 0"));

			// Then W is held one step, and the loop waits up to 60 times 5 frames for the zombie
			// at x 480 to come within 32, where the next shot must be a headshot worth 200.
			game.Send("hold W 1");
			for (int i = 0; i < 60; i++)
			{
				game.Send("frames 5");
				if (Fighter.Targets(game.Show()).Find(t => t.X == 480).D < 32)
					break;
			}
			game.Click("Shoot");
			game.Send("frames 2");
			Screen head = game.Show();
			Assert.True(head.Has("label", "HEADSHOT"));
			Assert.True(head.Has("label", "+200"));
			Assert.Contains("audio Managers plays once headshotSound", head.Lines);
		}
	}

	[Fact]
	public void AnEmptyClipAsksForAReloadAndTheWeaponButtonAndZoomSwapGuns()
	{
		using (GameSession game = Play("Level1", GameSession.WritePrefs("Unlock_AK=1")))
		{
			game.Send("frames 20");
			// Eight shots empty the pistol. A full clip draws eight ammoTexture images, as checked
			// after the reload.
			for (int i = 0; i < 8; i++)
			{
				game.Click("Shoot");
				game.Send("frames 3");
			}
			Screen empty = game.Show();
			Assert.DoesNotContain(empty.Lines, l => l.Contains("tex=ammoTexture"));
			Assert.True(empty.Has("label", "Reload") && !empty.Has("button", "Shoot"));
			// An empty clip shows a "Reload" label, no Shoot button and exactly two buttons whose
			// text is "Reload".
			Assert.Equal(2, empty.Lines.FindAll(l => l.StartsWith("button ") && l.EndsWith("\"Reload\"")).Count);
			game.Click("Reload");
			game.Send("frames 10");
			Assert.True(game.Show().Has("texture", "reloadTexture"));
			game.Send("frames 60");
			Screen full = game.Show();
			Assert.Equal(8, full.Lines.FindAll(l => l.Contains("tex=ammoTexture")).Count);
			Assert.True(full.Has("button", "Shoot"));

			game.Click("Zoom In");
			game.Send("frames 2");
			Screen zoomed = game.Show();
			Assert.True(zoomed.Has("button", "Zoom Out") && zoomed.Has("texture", "zoomedInScope"));
			// Clicking the pistol texture switches to the AK, which the Unlock_AK prefs line
			// allows. The zoom resets to "Zoom In", and the AK shows 30 ammo images.
			game.Click("gunTexturePistol", "texture");
			game.Send("frames 2");
			Screen ak = game.Show();
			Assert.True(ak.Has("texture", "gunTextureAK") && !ak.Has("texture", "gunTexturePistol"));
			Assert.True(ak.Has("button", "Zoom In") && ak.Has("texture", "scopeTexture"));
			Assert.Equal(30, ak.Lines.FindAll(l => l.Contains("tex=ammoTexture")).Count);
		}
	}

	[Fact]
	public void TheBarrelBlowsUpZombiesForScoreGoldStreaksAndATrophy()
	{
		// 497 stored kills plus the three this barrel takes make 500, and after the shot the
		// screen must show "Achievement Unlocked".
		using (GameSession game = Play("Level1", GameSession.WritePrefs("nTotalKills=497", "100Kills=1")))
		{
			game.Send("frames 430");
			// After 430 frames and four steps right, the barrel must be seen at x 470 to 489, so
			// the shot at the centre hits it.
			game.Send("hold D 4");
			Screen before = game.Show();
			Assert.Matches("^sees Barrel tag=Explosive x=4[78][0-9] ", before.Lines.Find(l => l.StartsWith("sees Barrel")));
			game.Click("Shoot");
			game.Send("frames 4");
			Screen after = game.Show();
			Assert.DoesNotContain(after.Lines, l => l.StartsWith("sees Barrel"));
			Assert.True(after.Has("label", "DOUBLE KILL") && after.Has("label", "MULTI KILL"));
			Assert.True(after.Has("label", "Achievement Unlocked"));
			// Three "+10" labels go with score rising by 300, gold by 30 and the "x" count falling
			// by 3.
			Assert.Equal(3, after.Lines.FindAll(l => l.EndsWith("\"+10\"")).Count);
			Assert.Equal(Number(before, "Score") + 300, Number(after, "Score"));
			Assert.Equal(Number(before, "Gold") + 30, Number(after, "Gold"));
			Assert.Equal(Number(before, "x") - 3, Number(after, "x"));
		}
	}

	private static int Number(Screen s, string label)
	{
		// Finds the first quoted label in the whole screen that starts with the name, then an
		// optional colon and space, then a signed integer. For example, "Score: 400" gives 400 and
		// "x6" gives 6.
		return int.Parse(Regex.Match(s.Text, "\"" + label + ":? ?(-?\\d+)").Groups[1].Value);
	}

	[Fact]
	public void ZombiesThatReachThePlayerKillItAndTheBoardLeadsBackToTheMenu()
	{
		using (GameSession game = Play("Level1"))
		{
			// The player fights only until the first score change, then stops shooting so that the
			// zombies reach it.
			Fighter.Fight(game, f => !f.Has("label", "Score: 0"));
			Screen s = null;
			bool hurt = false;
			for (int i = 0; i < 100; i++)
			{
				game.Send("frames 15");
				s = game.Show();
				// hurt is set only when the damage image and a health of 1 to 99 show on the same
				// screen.
				hurt |= s.Has("texture", "damageIMG") && s.Lines.Exists(l => Regex.IsMatch(l, "\"Health: [1-9][0-9]?/100\""));
				if (s.Has("label", "Game Over!"))
					break;
			}
			Assert.True(hurt);
			Assert.True(s.Has("label", "Game Over!"));
			Assert.Empty(Fighter.Targets(s));
			Assert.Contains("audio Managers stops Level1Music", s.Lines);
			game.Send("frames 40");
			Screen board = game.Show();
			Assert.True(board.Has("label", "Level Statistics") && board.Has("label", "Final Score: "));
			// At first the line after "Final Score: " is drawn with alpha 0. The click anywhere
			// below reveals every value and the Menu button.
			Assert.EndsWith(" alpha=0", board.Lines[board.Lines.FindIndex(l => l.EndsWith("\"Final Score: \"")) + 1]);
			Assert.False(board.Has("button", "Menu"));
			game.Send("click 100 100");
			Screen all = game.Show();
			Assert.True(all.Has("button", "Menu"));
			// Once revealed, the value labels at x 576 carry no alpha, and the first two must not
			// read "0".
			Assert.DoesNotContain(all.Lines, l => l.StartsWith("label [576") && l.Contains("alpha="));
			List<string> values = all.Lines.FindAll(l => l.StartsWith("label [576"));
			Assert.NotEqual("0", Regex.Match(values[0], "\"(.*)\"").Groups[1].Value);
			Assert.NotEqual("0", Regex.Match(values[1], "\"(.*)\"").Groups[1].Value);
			game.Click("Menu");
			game.Send("frames 40");
			Assert.Equal("MainMenu", game.Show().Scene);
		}
	}

	[Fact]
	public void AnExploderBlowsUpNearThePlayer()
	{
		using (GameSession game = Play("Level1"))
		{
			// After 300 frames an Exploder is coming and health is full. Within 100 more frames it
			// is gone and health has dropped.
			game.Send("frames 300");
			Screen coming = game.Show();
			Assert.Contains(Fighter.Targets(coming), t => t.Name == "Exploder");
			Assert.True(coming.Has("label", "Health: 100/100"));
			game.Send("frames 100");
			Screen after = game.Show();
			Assert.DoesNotContain(Fighter.Targets(after), t => t.Name == "Exploder");
			Assert.True(Number(after, "Health") < 100);
		}
	}

	[Fact]
	public void PauseFreezesZombiesSpawningAndAimingAndPlayResumesThem()
	{
		using (GameSession game = Play("Level1"))
		{
			game.Send("frames 60");
			game.Click("pauseTexture", "texture");
			game.Send("frames 2");
			Screen paused = game.Show();
			Assert.True(paused.Has("label", "Pause Menu"));
			// While paused, holding D and running 60 frames changes neither the zombie distances
			// nor the barrel's seen line, so aim and movement are frozen.
			game.Send("hold D 5");
			game.Send("frames 60");
			Screen still = game.Show();
			Assert.Equal(Fighter.Targets(paused).ConvertAll(t => t.D), Fighter.Targets(still).ConvertAll(t => t.D));
			Assert.Equal(paused.Lines.Find(l => l.StartsWith("sees Barrel")), still.Lines.Find(l => l.StartsWith("sees Barrel")));
			// Escape resumes the game, after which the distances change and a drag turns the view
			// so the barrel's line changes.
			game.Send("key Escape");
			game.Send("frames 30");
			Screen resumed = game.Show();
			Assert.False(resumed.Has("label", "Pause Menu"));
			Assert.NotEqual(Fighter.Targets(still)[0].D, Fighter.Targets(resumed)[0].D);
			game.Send("drag 200 300 300 300 10");
			Assert.NotEqual(resumed.Lines.Find(l => l.StartsWith("sees Barrel")), game.Show().Lines.Find(l => l.StartsWith("sees Barrel")));
		}
	}

	[Fact]
	public void TheMinimapDrawsTheRadarConeAndAMarkerThatFollowsEachZombie()
	{
		using (GameSession game = Play("Level1"))
		{
			game.Send("frames 100");
			Screen first = game.Show();
			List<string> markers = first.Lines.FindAll(l => l.Contains("tex=enemyTex"));
			// The minimap draws one enemyTex marker for each seen target, and the markers move
			// within 60 frames.
			Assert.Equal(Fighter.Targets(first).Count, markers.Count);
			Assert.True(first.Has("texture", "playerRadar"));
			game.Send("frames 60");
			Assert.NotEqual(markers, game.Show().Lines.FindAll(l => l.Contains("tex=enemyTex")));
		}
	}

	[Fact]
	public void TheLevelsMusicStopsOnTheWayToTheMenu()
	{
		using (GameSession game = new GameSession("Level3"))
		{
			game.Send("frames 5");
			// A level opened directly plays its own music, and the Main Menu button stops it on
			// the way to MainMenu.
			Assert.Contains("music Level3Music playing", game.Show().Lines);
			game.Click("Main Menu");
			game.Send("frames 40");
			Screen menu = game.Show();
			Assert.Equal("MainMenu", menu.Scene);
			Assert.Contains("audio Managers stops Level3Music", menu.Lines);
		}
	}
}
