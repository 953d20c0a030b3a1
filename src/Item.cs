using UnityEngine;

using Boo.Lang.Runtime;
using UnityScript.Lang;

using Boo;
using System;



/// <summary>
/// Holds a text and an untyped func reference.
/// </summary>
[System.Serializable]
public class Item
{

	public string text;

	public object func;// should point to the function on our object that gets called

    public Item(string t, object f)
	{

		text = t;
		func = f;
	}


	
}
