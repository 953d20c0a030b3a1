/*
 * All items live in two static lists shared by every scene script: layer values below 10 go in the
 * first list, 10 and above in the second. Since the fields are static and Awake keeps the
 * component across loads, one instance on Managers serves every scene. Update hit-tests the click
 * and calls at most one callback. OnGUI then draws both lists and afterwards calls each late-OnGUI
 * registration, which level loads leave in place.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Draws every shown label, button and texture in OnGUI: layer 0 first, then layer 10 over it,
/// each in the order added. A click fires only the topmost shown button under it. Scene scripts
/// add their items in Start, so all items are dropped when a level loads.
/// </summary>
[Serializable]
public class GUIManager : MonoBehaviour
{
	[NonSerialized]
	private static List<object>[] layers = { new List<object>(), new List<object>() };

	[NonSerialized]
	private static List<object> lateOnGUI = new List<object>();

	/// <summary>
	/// True for the frame in which a click hit a shown button.
	/// </summary>
	[NonSerialized]
	public static bool g_bClickedButton;

	public static Vector2 g_ButtonSize
	{
		// This is 20% of the screen width by 10% of its height; at 800x600 that is 160 by 60.
		get { return new Vector2(Screen.width * 0.2f, Screen.height * 0.1f); }
	}

	/// <summary>
	/// The shown buttons, bottom to top.
	/// </summary>
	public static MyButton[] Buttons
	{
		get
		{
			List<MyButton> buttons = new List<MyButton>();
			foreach (List<object> layer in layers)
				foreach (object item in layer)
					if (item is MyButton)
						buttons.Add((MyButton)item);
			return buttons.ToArray();
		}
	}

	private static void AddItem(object item, int layer)
	{
		// Adding an item that is already shown does nothing, so it keeps its place and layer. Any
		// layer below 10, such as -1 or 5, maps to list 0.
		if (item == null || IsShown(item))
			return;
		layers[layer >= 10 ? 1 : 0].Add(item);
	}

	private static void RemoveItem(object item)
	{
		if (item == null)
			return;
		// The caller does not name a layer, so the item is removed from both lists.
		layers[0].Remove(item);
		layers[1].Remove(item);
	}

	public static void Add(MyLabel label)
	{
		AddItem(label, 0);
	}

	public static void Add(MyLabel label, int layer)
	{
		AddItem(label, layer);
	}

	public static void Add(MyLabel label, int layer, TextAnchor anchor, Font font)
	{
		// Style is set only when the label is not yet shown. Re-adding a shown label with another
		// font leaves it unchanged, so it has to be removed before it can be restyled.
		if (!IsShown(label))
		{
			label.anchor = anchor;
			label.font = font;
		}
		AddItem(label, layer);
	}

	public static void Add(MyLabel label, int layer, TextAnchor anchor, Texture2D background)
	{
		if (!IsShown(label))
		{
			label.anchor = anchor;
			label.background = background;
		}
		AddItem(label, layer);
	}

	public static void Add(MyLabel label, int layer, TextAnchor anchor, Texture2D background, Font font)
	{
		if (!IsShown(label))
		{
			label.anchor = anchor;
			label.background = background;
			label.font = font;
		}
		AddItem(label, layer);
	}

	public static void Add(MyButton button)
	{
		AddItem(button, 0);
	}

	public static void Add(MyButton button, int layer)
	{
		AddItem(button, layer);
	}

	public static void Add(MyButton button, int layer, Color textColor)
	{
		if (!IsShown(button))
			button.color = textColor;
		AddItem(button, layer);
	}

	public static void Add(MyButton button, int layer, Color textColor, Font font)
	{
		if (!IsShown(button))
		{
			button.color = textColor;
			button.font = font;
		}
		AddItem(button, layer);
	}

	public static void Add(MyTexture texture)
	{
		AddItem(texture, 0);
	}

	public static void Add(MyTexture texture, int layer)
	{
		AddItem(texture, layer);
	}

	public static void Remove(MyLabel label)
	{
		RemoveItem(label);
	}

	public static void Remove(MyButton button)
	{
		RemoveItem(button);
	}

	public static void Remove(MyTexture texture)
	{
		RemoveItem(texture);
	}

	private static bool IsShown(object item)
	{
		return item != null && (layers[0].Contains(item) || layers[1].Contains(item));
	}

	public static void RegisterForLateOnGUI(ICallable f)
	{
		// Duplicates are allowed, and each registration is called once per OnGUI. Unregistering
		// removes only the first match.
		lateOnGUI.Add(f);
	}

	public static void RegisterForLateOnGUI(Action f)
	{
		lateOnGUI.Add(f);
	}

	public static void UnRegisterForLateOnGUI(ICallable f)
	{
		lateOnGUI.Remove(f);
	}

	public static void UnRegisterForLateOnGUI(Action f)
	{
		lateOnGUI.Remove(f);
	}

	public virtual void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public virtual void OnLevelWasLoaded(int level)
	{
		layers[0].Clear();
		layers[1].Clear();
	}

	/// <summary>
	/// Clicks are taken here, before any LateUpdate, so g_bClickedButton holds for the whole frame.
	/// </summary>
	public virtual void Update()
	{
		// This is reset every frame, so it is true only in the frame of a hit.
		g_bClickedButton = false;
		if (!Input.GetMouseButtonDown(0))
			return;
		// The mouse y is flipped to GUI coordinates (y down) so it can be compared with loc.
		Vector2 pos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		MyButton[] buttons = Buttons;
		// The scan starts from the last button, the topmost one, and returns after the first hit.
		for (int i = buttons.Length - 1; i >= 0; i--)
		{
			if (buttons[i].loc.Contains(pos))
			{
				g_bClickedButton = true;
				if (buttons[i].callback != null)
					buttons[i].callback.Call(new object[] { buttons[i] });
				return;
			}
		}
	}

	public virtual void OnGUI()
	{
		// One style object is reused, with its alignment and font set again for each label.
		GUIStyle style = new GUIStyle();
		foreach (List<object> layer in layers)
		{
			// The loop walks a copy of the list, so adding or removing an item during drawing does
			// not break it.
			foreach (object item in layer.ToArray())
			{
				Color c = GUI.color;
				if (item is MyTexture)
				{
					MyTexture t = (MyTexture)item;
					// The texture's alpha replaces the alpha of the current GUI colour.
					c.a = t.alpha;
					GUI.color = c;
					GUI.DrawTexture(t.loc, t.tex);
				}
				else if (item is MyLabel)
				{
					MyLabel l = (MyLabel)item;
					GUI.color = l.color;
					if (l.background != null)
						GUI.DrawTexture(l.loc, l.background);
					style.alignment = l.anchor;
					style.font = l.font;
					GUI.Label(l.loc, l.text, style);
				}
				else
				{
					MyButton b = (MyButton)item;
					c = b.color;
					// The button's alpha multiplies the alpha of its colour; for example, colour
					// alpha 1 with alpha 0.5 draws at half opacity.
					c.a *= b.alpha;
					GUI.color = c;
					if (b.background != null)
						GUI.DrawTexture(b.loc, b.background);
					GUI.Button(b.loc, b.text);
				}
				// The colour is reset to white after each item, so no tint carries over to the
				// next one.
				GUI.color = Color.white;
			}
		}
		// The loop walks a copy of the list, so a callback can unregister itself while it runs.
		foreach (object f in lateOnGUI.ToArray())
		{
			if (f is ICallable)
				((ICallable)f).Call(new object[0]);
			else
				((Action)f)();
		}
	}
}
