/*
 * Per-upgrade increments for a gun's gold, damage, reload and clip values.
 */
using System;
using UnityEngine;

[Serializable]
public class GunUpgrade {

	public float nGoldIncrement;
	public float nDamageIncrement;
	public float nReloadSpeedIncrement;
	public float nClipSizeIncrement;
	
	public GunUpgrade()
	{
		
	}
}
