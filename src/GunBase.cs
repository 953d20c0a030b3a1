/*
 * Inspector data for one gun: cost, damage, reload, clip size and upgrade steps.
 */
using System;
using UnityEngine;

[Serializable]
public class GunBase {
	public  string szName;
	public  int nGold;
	public  int nDamage;
	public  float nReloadSpeed;
	public  int nClipSize;
	
	public  GunUpgrade upgrade;
	public GunBase()
	{
		
	}
}
