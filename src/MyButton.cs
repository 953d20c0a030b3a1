using System;
using Boo.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// A button drawn by GUIManager; a click on it calls callback with the button as the argument.
/// userData is whatever the creator wants the callback to read back.
/// </summary>
[Serializable]
public class MyButton
{
	public Rect loc;
	public string text;
	public float alpha = 1;
	public ICallable callback;
	public Array userData;
	public Texture2D background;
	public Color color = Color.white;
	public Font font;

	/// <summary>
	/// Every caller passes false for both flags; they are taken in the callers' form and not used.
	/// </summary>
	public MyButton(Rect l, string t, bool bToggle, bool bRepeat, ICallable f, Array data)
	{
		loc = l;
		text = t;
		callback = f;
		userData = data;
	}

	public MyButton(Rect l, string t, bool bToggle, bool bRepeat, Texture2D bg, ICallable f, Array data) : this(l, t, bToggle, bRepeat, f, data)
	{
		background = bg;
	}

	public MyButton(Rect l, string t, bool bToggle, bool bRepeat, Action<object> f, Array data) : this(l, t, bToggle, bRepeat, new ObjectActionCallable(f), data)
	{
	}

	public MyButton(Rect l, string t, bool bToggle, bool bRepeat, Texture2D bg, Action<MyButton> f, Array data) : this(l, t, bToggle, bRepeat, bg, new ButtonAction(f), data)
	{
	}

	public MyButton(Rect l, string t, bool bToggle, bool bRepeat, Texture2D bg, Action<object> f, Array data) : this(l, t, bToggle, bRepeat, bg, new ObjectActionCallable(f), data)
	{
	}

	/// <summary>
	/// Hands the clicked button to a delegate(MyButton e) handler.
	/// </summary>
	private class ButtonAction : ICallable
	{
		private Action<MyButton> action;

		public ButtonAction(Action<MyButton> a)
		{
			action = a;
		}

		public object Call(object[] args)
		{
			action(args != null && args.Length > 0 ? args[0] as MyButton : null);
			return null;
		}
	}
}
