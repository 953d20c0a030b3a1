using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A virtual stick: a press in the left half of the screen sets its centre, and while the primary
/// button stays down every registered method gets the drag from that centre, scaled to -1..1 on
/// each axis (y up).
/// </summary>
[Serializable]
public class Joystick : MonoBehaviour
{
	[NonSerialized]
	private static List<Action<Vector2>> joystickMoved = new List<Action<Vector2>>();

	/// <summary>
	/// The drag, as a fraction of the screen height, that gives a full offset of 1.
	/// </summary>
	private const float RADIUS = 0.2f;

	private bool bDragging;
	private Vector2 center;

	public static void RegisterJoystickMoved(Action<Vector2> f)
	{
		joystickMoved.Add(f);
	}

	public static void UnRegisterJoystickMoved(Action<Vector2> f)
	{
		joystickMoved.Remove(f);
	}

	public virtual void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public virtual void Update()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0) && pos.x < Screen.width / 2)
		{
			bDragging = true;
			center = pos;
		}
		if (!Input.GetMouseButton(0))
			bDragging = false;
		if (bDragging)
		{
			Vector2 offset = (pos - center) / (Screen.height * RADIUS);
			offset.x = Mathf.Clamp(offset.x, -1, 1);
			offset.y = Mathf.Clamp(offset.y, -1, 1);
			foreach (Action<Vector2> f in joystickMoved.ToArray())
				f(offset);
		}
	}
}
