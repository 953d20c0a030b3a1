using System;
using UnityEngine;

/// <summary>
/// A texture drawn by GUIManager at loc with its own alpha.
/// </summary>
[Serializable]
public class MyTexture
{
	public Rect loc;
	public Texture2D tex;
	public float alpha = 1;

	public MyTexture(Rect l, Texture2D t)
	{
		loc = l;
		tex = t;
	}
}
