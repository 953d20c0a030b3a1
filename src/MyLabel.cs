using System;
using UnityEngine;

/// <summary>
/// A text drawn by GUIManager, over its background texture when it has one.
/// </summary>
[Serializable]
public class MyLabel
{
	public Rect loc;
	public string text;
	public Color color = Color.white;
	public Texture2D background;
	public TextAnchor anchor = TextAnchor.MiddleCenter;
	public Font font;

	public MyLabel(Rect l, string t)
	{
		loc = l;
		text = t;
	}

	public MyLabel(Rect l, string t, Texture2D bg) : this(l, t)
	{
		background = bg;
	}

	public MyLabel(Rect l, string t, Color c) : this(l, t)
	{
		color = c;
	}

	public MyLabel(Rect l, string t, Texture2D bg, Color c) : this(l, t)
	{
		background = bg;
		color = c;
	}
}
