using System;
using UnityEngine;

/// <summary>
/// Button state read once a frame: index 0 is the primary button or touch. g_KeyDownPrev holds the
/// previous frame, so a press is g_KeyDown[i] && !g_KeyDownPrev[i].
/// </summary>
[Serializable]
public class MyInput : MonoBehaviour
{
	[NonSerialized]
	public static bool[] g_KeyDown = new bool[3];

	[NonSerialized]
	public static bool[] g_KeyDownPrev = new bool[3];

	public virtual void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public virtual void Update()
	{
		for (int i = 0; i < g_KeyDown.Length; i++)
		{
			g_KeyDownPrev[i] = g_KeyDown[i];
			g_KeyDown[i] = Input.GetMouseButton(i);
		}
	}
}
