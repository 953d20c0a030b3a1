/*
 * Drives the game through GameSession text commands and clicks, then reads the rendered Screen for
 * labels, buttons and textures to test the main menu, store, trophy room and level select. Each
 * test starts a fresh session, some seeded with a prefs file from GameSession.WritePrefs. After
 * every click the test waits some frames so slide and fade animations settle before Show is read.
 * Prefs the store writes are read back from that file to check they persist.
 */
using System.IO;
using Xunit;

public class MenuTests
{
	/// <summary>From the start, the main menu's store slid in.</summary>
	private static void OpenStore(GameSession game)
	{
		// Ten frames let the main menu come up so the Store button exists, and the 40 frames after
		// the click cover the store's slide-in.
		game.Send("frames 10");
		game.Click("Store");
		game.Send("frames 40");
	}

	[Fact]
	public void PlayFadesIntoLevelSelectAndEscapeClosesTheStoreThenQuits()
	{
		using (GameSession game = new GameSession())
		{
			OpenStore(game);
			Screen store = game.Show();
			Assert.True(store.Has("label", "Game Store"));
			Assert.True(store.Has("button", "Back"));
			// Trophies is a main-menu button, so its absence shows the store has replaced the
			// menu; it is checked again after Escape.
			Assert.False(store.Has("button", "Trophies"));
			game.Send("key Escape");
			game.Send("frames 40");
			Screen menu = game.Show();
			Assert.False(menu.Has("label", "Game Store"));
			Assert.True(menu.Has("button", "Trophies"));

			game.Click("Play");
			game.Send("frames 10");
			Screen fading = game.Show();
			// Ten frames into the Play transition, both the fade texture and the Play button carry
			// an alpha value.
			Assert.Contains("alpha=", fading.Find("texture", "fade"));
			Assert.Contains("alpha=", fading.Find("button", "Play"));
			game.Send("frames 40");
			Assert.Equal("SurvivalLevelSelect", game.Show().Scene);
		}
		// A second fresh session checks that Escape on the main menu quits the game.
		using (GameSession game = new GameSession())
		{
			game.Send("frames 10");
			game.Send("key Escape");
			Assert.Contains("the game quit", game.Quit());
		}
	}

	[Fact]
	public void BuyingAGunSpendsTheGoldUnlocksItAndIsStillThereAfterARestart()
	{
		// 5000 gold less the AK price leaves 3000, so the AK costs 2000, the same price that 1999
		// gold fails to meet in the not-enough-gold test.
		string prefs = GameSession.WritePrefs("nGold=5000");
		using (GameSession game = new GameSession(prefs: prefs))
		{
			OpenStore(game);
			game.Click("Buy AK", "label");
			game.Send("frames 5");
			Screen buying = game.Show();
			Assert.True(buying.Has("texture", "spinIcon"));
			Assert.True(buying.Has("texture", "purchaseComplete"));
			game.Send("frames 40");
			Screen after = game.Show();
			Assert.True(after.Has("label", " Gold: 3000"));
			Assert.False(after.Has("label", "Buy AK"));
			Assert.True(after.Has("button", "Upgrade AK: \\n1500 gold"));
			Assert.True(after.Has("label", "Achievement Unlocked"));
			Assert.Contains("BoughtAK=1", File.ReadAllText(prefs));
			game.Quit();
			// The restarted session shares the prefs file, so the gold and upgrade it shows come
			// only from what was saved.
			using (GameSession restarted = new GameSession(prefs: prefs))
			{
				OpenStore(restarted);
				Screen store = restarted.Show();
				Assert.True(store.Has("label", " Gold: 3000"));
				Assert.True(store.Has("button", "Upgrade AK: \\n1500 gold"));
			}
		}
	}

	[Fact]
	public void MoreWavesLeavesTheStoreAndTheHealthUpgradeMovesItsPriceOn()
	{
		// 15000 gold pays for More Waves and the 5000 health upgrade and ends at 0, so More Waves
		// costs 10000; the upgrade sets max health to 200 and the next price to 10000.
		string prefs = GameSession.WritePrefs("nGold=15000");
		using (GameSession game = new GameSession(prefs: prefs))
		{
			OpenStore(game);
			game.Click("More Wave", "label");
			game.Send("frames 45");
			Screen s = game.Show();
			Assert.False(s.Has("label", "More Wave"));
			// The doubled backslash keeps a literal \n in the expected label text.
			game.Click("+100\\nMax health\\n5000", "label");
			game.Send("frames 45");
			s = game.Show();
			Assert.True(s.Has("label", "+100\\nMax health\\n10000"));
			Assert.True(s.Has("label", " Gold: 0"));
			string saved = File.ReadAllText(prefs);
			Assert.Contains("MoreWaves=1", saved);
			Assert.Contains("nPlayerMaxHealth=200", saved);
		}
	}

	[Fact]
	public void TooLittleGoldShowsNotEnoughGoldAndSpendsNothing()
	{
		using (GameSession game = new GameSession(prefs: GameSession.WritePrefs("nGold=1999")))
		{
			OpenStore(game);
			game.Click("Buy AK", "label");
			game.Send("frames 5");
			Assert.True(game.Show().Has("label", "Not Enough Gold"));
			game.Send("frames 60");
			Screen after = game.Show();
			Assert.False(after.Has("label", "Not Enough Gold"));
			Assert.True(after.Has("label", " Gold: 1999"));
			Assert.True(after.Has("label", "Buy AK"));
		}
	}

	[Fact]
	public void TrophyRoomPagesWrapAndATrophyWonLaterShowsComplete()
	{
		// Only 100Kills starts won, so the first trophy page shows it alongside eight not-complete
		// markers.
		using (GameSession game = new GameSession(prefs: GameSession.WritePrefs("100Kills=1", "nGold=2000")))
		{
			game.Send("frames 10");
			game.Click("Trophies");
			game.Send("frames 40");
			Screen first = game.Show();
			Assert.True(first.Has("label", "100Kills"));
			Assert.True(first.Has("texture", "trophy100Kills"));
			Assert.Equal(8, first.Lines.FindAll(l => l.Contains("tex=notCompleteTexture")).Count);
			// Paging back from the first page wraps to the last, which has one not-complete
			// marker.
			game.Click("prevTexture", "texture");
			game.Send("frames 40");
			Assert.Single(game.Show().Lines.FindAll(l => l.Contains("tex=notCompleteTexture")));
			game.Click("Back");
			game.Send("frames 40");

			game.Click("Store");
			game.Send("frames 40");
			// With 2000 gold the AK is just affordable, and its trophy then shows as won on the
			// wrapped page.
			game.Click("Buy AK", "label");
			game.Send("frames 45");
			game.Click("Back");
			game.Send("frames 40");
			game.Click("Trophies");
			game.Send("frames 40");
			game.Click("prevTexture", "texture");
			game.Send("frames 40");
			Screen second = game.Show();
			Assert.True(second.Has("label", "Bought AK"));
			Assert.True(second.Has("texture", "trophyBoughtAK"));
		}
	}

	[Fact]
	public void LevelSelectListsTheUnlockedWaveCountsAndStartsTheLevel()
	{
		// The session starts directly in SurvivalLevelSelect, with only the Level1 wave-2
		// completion flag set.
		using (GameSession game = new GameSession("SurvivalLevelSelect", GameSession.WritePrefs("CompleteLevel1Wave2=1")))
		{
			game.Send("frames 5");
			Screen tiles = game.Show();
			foreach (string title in new[] { "Farm", "Forest", "Town", "Night" })
				Assert.True(tiles.Has("label", title));
			game.Click("level2BG", "texture");
			game.Send("frames 2");
			Screen level2 = game.Show();
			Assert.True(level2.Has("button", "Waves: 2"));
			Assert.False(level2.Has("button", "Waves: 5"));
			game.Click("level1BG", "texture");
			game.Send("frames 2");
			Screen level1 = game.Show();
			Assert.False(level1.Has("button", "Waves: 10"));
			game.Click("Waves: 5");
			game.Send("frames 5");
			// The loading image shows while Level1 loads; afterwards the HUD reads wave 1 of the 5
			// chosen.
			Assert.True(game.Show().Has("texture", "loadingImage"));
			game.Send("frames 40");
			Screen level = game.Show();
			Assert.Equal("Level1", level.Scene);
			Assert.True(level.Has("label", "Wave: 1/5"));
		}
	}
}
