using System.Text.RegularExpressions;
using Xunit;

public class LevelTests
{
	/// <summary>From the level select to a level of two waves, on the pause menu.</summary>
	private static GameSession StartLevel(string prefs = null, int level = 1)
	{
		GameSession game = new GameSession("SurvivalLevelSelect", prefs);
		game.Send("frames 5");
		game.Click("level" + level + "BG", "texture");
		game.Send("frames 2");
		game.Click("Waves: 2");
		game.Send("frames 45");
		return game;
	}

	[Fact]
	public void WavesEndThenTheLevelEndsAndTheNextLevelFadesIn()
	{
		using (GameSession game = StartLevel())
		{
			game.Click("playTexture", "texture");
			game.Send("frames 2");
			game.Click("Next Wave");
			Screen over = Fighter.Fight(game, s => s.Has("label", "Wave Over"));
			Assert.True(over.Has("label", "Time Till Spawn: 5") || over.Has("button", "Next Wave"), over.Text);
			game.Click("Next Wave");
			game.Send("frames 2");
			Assert.True(game.Show().Has("label", "Wave: 2/2"));
			Screen complete = Fighter.Fight(game, s => s.Has("label", "Complete!"));
			Assert.Contains("CompleteLevel1Wave1=1", System.IO.File.ReadAllText(game.Prefs));
			game.Send("frames 40");
			Screen fading = game.Show();
			Assert.True(fading.Has("texture", "loadingImage"));
			Assert.Contains("audio Managers stops Level1Music", complete.Text + fading.Text);
			game.Send("frames 40");
			Screen next = game.Show();
			Assert.Equal("Level2", next.Scene);
			Assert.Contains("CompleteLevel1Wave2=1", System.IO.File.ReadAllText(game.Prefs));
		}
	}

	[Fact]
	public void AfterTheLastLevelTheGameIsCompleteAndGoesBackToTheStart()
	{
		using (GameSession game = StartLevel(level: 4))
		{
			game.Click("playTexture", "texture");
			game.Send("frames 2");
			game.Click("Next Wave");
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
}
