/*
 * Serializable rectangular limits held as a minimum and a maximum corner.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class Boundary
{
	public Vector2 min = Vector2.zero;
	public Vector2 max = Vector2.zero;
}
