/*
 * Applies the configured color to the GUIText material once, then removes itself.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class TextColor : MonoBehaviour
{
	public Color color;
	
	public virtual void Awake ()
	{
		guiText.material.color = color;
		Destroy(this);
	}
}
