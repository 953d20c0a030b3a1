/*
 * Runs the Endless scene in a separate host process through GameSession, moves it on with "frames
 * N" commands and reads each Screen as text lines. Field keeps the seen tree and rock clones, and
 * Fighter.Targets keeps the seen animals, nearest first. EndlessRuleTests instead drives
 * EndlessLevel in this process on an inactive object. It sits in the "in-process" collection, so
 * xUnit never runs it alongside the other tests that share engine statics. SceneryTests reads the
 * billboard texture, the title's colour and the cloud offset from the same lines.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EndlessTests
{
	/// <summary>
	/// Whole lines are kept, position and colour included, so two fields compare equal only if
	/// every spawned tree and rock is unchanged.
	/// </summary>
	private static List<string> Field(Screen s)
	{
		return s.Lines.FindAll(l => l.StartsWith("sees Tree(Clone)") || l.StartsWith("sees Rock(Clone)"));
	}

	[Fact]
	public void AnimalsSpawnOverTimeAmongScatteredFieldItems()
	{
		using (GameSession game = new GameSession("Endless"))
		{
			game.Send("frames 30");
			Screen early = game.Show();
			Assert.Single(Fighter.Targets(early));
			List<string> field = Field(early);
			Assert.Equal(5, field.FindAll(l => l.Contains("Tree")).Count);
			Assert.Equal(3, field.FindAll(l => l.Contains("Rock")).Count);
			// Each line is cut from " color=" to its end, so more than four distinct tails among
			// the eight items means the colours are not all alike.
			Assert.True(new HashSet<string>(field.ConvertAll(l => l.Substring(l.IndexOf(" color=")))).Count > 4);
			Assert.All(field, l => Assert.Contains(", 1) scale=", l));
			// Frame counts add up over the session, so the counts are checked at 30, 90 and 390
			// frames: 1, 2 and then 4 animals.
			game.Send("frames 60");
			Assert.Equal(2, Fighter.Targets(game.Show()).Count);
			game.Send("frames 300");
			Assert.Equal(4, Fighter.Targets(game.Show()).Count);
		}
	}

	[Fact]
	public void NextWaveClearsTheAnimalsLeftOrStartsTheNextLevelOnAnEmptyField()
	{
		using (GameSession game = new GameSession("Endless"))
		{
			game.Send("frames 200");
			List<string> field = Field(game.Show());
			// With animals still on the field, Next Wave clears them but keeps the same trees and
			// rocks, and the button stays on screen.
			game.Click("Next Wave");
			game.Send("frames 100");
			Screen cleared = game.Show();
			Assert.Empty(Fighter.Targets(cleared));
			Assert.Equal(field, Field(cleared));
			Assert.True(cleared.Has("button", "Next Wave"));
			// The second click comes on an empty field and starts the next level, which brings a
			// different field and new animals.
			game.Click("Next Wave");
			game.Send("frames 70");
			Screen next = game.Show();
			Assert.NotEqual(field, Field(next));
			Assert.NotEmpty(Fighter.Targets(next));
			Assert.True(next.Has("button", "Next Wave"));
		}
		using (GameSession game = new GameSession("Endless"))
		{
			game.Send("frames 200");
			// Fights until the score label reads 400. Forty more frames then pass, and the check
			// below confirms the field has no animals left.
			Screen full = Fighter.Fight(game, s => s.Has("label", "Score: 400"));
			game.Send("frames 40");
			Screen empty = game.Show();
			Assert.Empty(Fighter.Targets(empty));
			game.Click("Next Wave");
			game.Send("frames 70");
			Screen next = game.Show();
			// The next level again scatters eight items: five trees and three rocks, as counted in
			// the first test.
			Assert.Equal(8, Field(next).Count);
			Assert.NotEqual(Field(empty), Field(next));
			Assert.NotEmpty(Fighter.Targets(next));
		}
	}
}

[Collection("in-process")]
public class EndlessRuleTests
{
	[Fact]
	public void EachNewLevelCountsMoreAnimalsFromTheLevelBefore()
	{
		GameObject go = new GameObject("endless");
		// The object is made inactive before the component is added. TryToMoveToNextLevel is then
		// called by hand, four times.
		go.active = false;
		EndlessLevel level = go.AddComponent<EndlessLevel>();
		level.fieldItems = new FieldItem[0];
		level.nBaseAnimals = 4;
		// animalsInField is static and would otherwise keep what earlier tests left in it.
		EndlessLevel.animalsInField.Clear();
		List<int> counts = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			level.TryToMoveToNextLevel();
			counts.Add(EndlessLevel.numAnimals);
		}
		// With nBaseAnimals 4, the four calls give 4, 4, 5 and 6. The first two stay at the base,
		// and each later call adds one.
		Assert.Equal(new[] { 4, 4, 5, 6 }, counts);
		Object.Destroy(go);
	}
}

public class SceneryTests
{
	private static float CloudsOffset(Screen s)
	{
		// Takes the first number inside "offset=(", the x offset, and parses it with the invariant
		// culture so that "." is always the decimal point.
		Match m = Regex.Match(s.Lines.Find(l => l.StartsWith("sees Clouds")), @"offset=\((-?[\d.]+),");
		return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
	}

	[Fact]
	public void TheSignPicksATextureTheTitleTakesItsColourAndTheSkyScrolls()
	{
		using (GameSession game = new GameSession("Endless"))
		{
			game.Send("frames 5");
			Screen first = game.Show();
			// The billboard must carry one of billboardA, billboardB or billboardC as its texture.
			Assert.Matches(" tex=billboard[ABC] ", first.Lines.Find(l => l.StartsWith("sees Billboard")));
			Assert.Contains("guitext LevelText \"Survive\" color=RGBA(1, 0, 0, 1)", first.Lines);
			game.Send("frames 90");
			// Over 90 frames the cloud x offset moves by 0.14 to 0.235. Abs allows either
			// direction.
			Assert.InRange(Mathf.Abs(CloudsOffset(game.Show()) - CloudsOffset(first)), 0.14f, 0.235f);
		}
	}
}
