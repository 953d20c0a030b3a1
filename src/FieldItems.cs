/*
 * Inspector settings for scattering decorative field props: groups of prefabs, with a count, a
 * scale range, a near/far placement band, depth constraints, colours and a shade range.
 */
using System;

[Serializable]
public class FieldItems
{
	public FieldItem[] items;
}

[Serializable]
public class FieldItem {
	
	public UnityEngine.GameObject[] items;
	public int amount;
	public float scaleLow;
	public float scaleHigh;
	
	public UnityEngine.Vector2 nearFarDistInPercent = new UnityEngine.Vector2(0, 1);
	public float linearScaleWithDepth = 1;
	public float[] depthConstraints;
	
	public UnityEngine.Color[] colors;
	public float shadeRangeLow = 1;
	public float shadeRangeHigh = 1;
}
