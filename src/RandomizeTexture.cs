/*
 * Puts one randomly chosen texture on the renderer's material in Awake, then removes this
 * component.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class RandomizeTexture : MonoBehaviour
{
	public Texture2D[] textures;
	
	public virtual void Awake ()
	{
		renderer.material.mainTexture = textures[UnityEngine.Random.Range(0, textures.Length)];
		Destroy(this);
	}
}
