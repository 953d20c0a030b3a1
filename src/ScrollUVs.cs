/*
 * Scrolls the material's main texture offset by uvChange units per second.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class ScrollUVs : MonoBehaviour
{
	public Vector2 uvChange;
	public bool bAddRandom;
	
	public virtual void Awake ()
	{
		if(bAddRandom)
		{
			// Adds up to half of each component, then flips the sign half the time, because the
			// int Range(0, 2) returns 0 or 1.
			uvChange += new Vector2(UnityEngine.Random.Range(0, uvChange.x*0.5f), UnityEngine.Random.Range(0, uvChange.y*0.5f));
			uvChange *= UnityEngine.Random.Range(0, 2) != 1 ? -1 : 1;
		}
	}
	
	public virtual void Update ()
	{
		renderer.material.mainTextureOffset += uvChange * Time.deltaTime;
	}
}
