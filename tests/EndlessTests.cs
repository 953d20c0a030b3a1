using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EndlessTests
{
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
			Assert.True(new HashSet<string>(field.ConvertAll(l => l.Substring(l.IndexOf(" color=")))).Count > 4);
			Assert.All(field, l => Assert.Contains(", 1) scale=", l));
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
			game.Click("Next Wave");
			game.Send("frames 100");
			Screen cleared = game.Show();
			Assert.Empty(Fighter.Targets(cleared));
			Assert.Equal(field, Field(cleared));
			Assert.True(cleared.Has("button", "Next Wave"));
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
			Screen full = Fighter.Fight(game, s => s.Has("label", "Score: 400"));
			game.Send("frames 40");
			Screen empty = game.Show();
			Assert.Empty(Fighter.Targets(empty));
			game.Click("Next Wave");
			game.Send("frames 70");
			Screen next = game.Show();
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
		go.active = false;
		EndlessLevel level = go.AddComponent<EndlessLevel>();
		level.fieldItems = new FieldItem[0];
		level.nBaseAnimals = 4;
		EndlessLevel.animalsInField.Clear();
		List<int> counts = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			level.TryToMoveToNextLevel();
			counts.Add(EndlessLevel.numAnimals);
		}
		Assert.Equal(new[] { 4, 4, 5, 6 }, counts);

		GameObject animal = new GameObject("animal");
		EndlessLevel.animalsInField.Add(new FieldAnimal(animal, animal.GetInstanceID()));
		EndlessLevel.numSpawned = 3;
		level.TryToMoveToNextLevel();
		Assert.Equal(0, EndlessLevel.animalsInField.Count);
		Assert.Equal(6, EndlessLevel.numAnimals);
		Assert.Equal(3, EndlessLevel.numSpawned);
		Object.Destroy(go);
	}
}

[Collection("in-process")]
public class SceneryTests
{
	[Fact]
	public void SceneryPicksATextureScrollsAndColoursItsTextThenLetsGo()
	{
		Texture2D[] textures = { new Texture2D(1, 1) { name = "a" }, new Texture2D(1, 1) { name = "b" } };
		GameObject sign = null, sky = null, text = null;
		Engine.Build(() =>
		{
			sign = new GameObject("sign");
			sign.AddComponent<Renderer>();
			sign.AddComponent<RandomizeTexture>().textures = textures;
			sky = new GameObject("sky");
			sky.AddComponent<Renderer>();
			sky.AddComponent<ScrollUVs>().uvChange = new Vector2(0.3f, 0);
			text = new GameObject("text");
			text.AddComponent<GUIText>();
			text.AddComponent<TextColor>().color = new Color(1, 0, 0, 1);
		});

		Assert.Contains(sign.renderer.material.mainTexture, textures);
		Assert.Equal(new Color(1, 0, 0, 1), text.guiText.material.color);
		for (int i = 0; i < 30; i++)
			Engine.Frame();
		Assert.Null(sign.GetComponent<RandomizeTexture>());
		Assert.Null(text.GetComponent<TextColor>());
		Assert.Equal(0.3f, sky.renderer.material.mainTextureOffset.x, 2);

		GameObject random = new GameObject("random");
		random.AddComponent<Renderer>();
		random.active = false;
		ScrollUVs faster = random.AddComponent<ScrollUVs>();
		faster.uvChange = new Vector2(0.3f, 0);
		faster.bAddRandom = true;
		faster.Awake();
		Assert.InRange(Mathf.Abs(faster.uvChange.x), 0.3f, 0.45f);
		foreach (GameObject o in new[] { sign, sky, text, random })
			Object.Destroy(o);
	}
}
