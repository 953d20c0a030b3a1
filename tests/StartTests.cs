/*
 * Checks that a fresh session reaches MainMenu with its title and four buttons. Then, in process,
 * checks that a click fires only the topmost of two overlapping MyButtons registered with
 * GUIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartReachesTheMainMenuWithItsButtons()
	{
		using (GameSession game = new GameSession())
		{
			game.Send("frames 10");
			Screen s = game.Show();
			Assert.Equal("MainMenu", s.Scene);
			Assert.True(s.Has("label", "Zombie Defense"));
			foreach (string b in new[] { "Play", "Exit", "Store", "Trophies" })
				Assert.True(s.Has("button", b), b);
		}
	}
}

/// <summary>
/// xUnit runs tests in one collection one at a time, which matters because this test changes static
/// GUIManager and Input state.
/// </summary>
[Collection("in-process")]
public class ClickTests
{
	[Fact]
	public void AClickFiresOnlyTheTopmostShownButtonUnderIt()
	{
		GameObject go = new GameObject("gui");
		go.AddComponent<GUIManager>();
		List<string> fired = new List<string>();
		MyButton under = new MyButton(new Rect(0, 0, 100, 100), "under", false, false, (object e) => fired.Add("under"), null);
		MyButton over = new MyButton(new Rect(50, 50, 100, 100), "over", false, false, (object e) => fired.Add("over"), null);
		GUIManager.Add(over, 10);
		GUIManager.Add(under, 0);
		GUIManager.Add(under, 10);

		// Input y counts from the screen bottom, so this point is 60 pixels down in GUI space,
		// inside both rectangles.
		Input.mousePosition = new Vector3(60, UnityEngine.Screen.height - 60, 0);
		Input.SetKey(KeyCode.Mouse0, true);
		Engine.Frame();
		Assert.True(GUIManager.g_bClickedButton);
		Engine.Frame();
		Input.SetKey(KeyCode.Mouse0, false);
		Engine.Frame();
		Input.mousePosition = new Vector3(10, UnityEngine.Screen.height - 10, 0);
		Input.SetKey(KeyCode.Mouse0, true);
		Engine.Frame();
		Input.SetKey(KeyCode.Mouse0, false);
		Engine.Frame();
		// Each click fires one handler, even though the rectangles overlap and under is registered
		// twice.
		Assert.Equal(new[] { "over", "under" }, fired);
		// Removing the buttons and destroying the object keeps them out of later in-process tests.
		GUIManager.Remove(over);
		GUIManager.Remove(under);
		Object.Destroy(go);
	}
}
