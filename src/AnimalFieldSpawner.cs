/*
 * Holds inspector data for field animals: a template model, a spawn point with its path nodes, and
 * a spawned animal's object, instance id and starting depth.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnimalTemplate {
	
	public  GameObject model;
}

[Serializable]
public class AnimalSpawnLocation {
	public  Transform spawnLocation;
	public  Transform[] nodes;
}

[Serializable]
public class FieldAnimal {
	public GameObject gameObj;
	public float z;
	public int instID;
	public FieldAnimal(GameObject g, int i)
	{
		gameObj = g;
		instID = i;
		// Depth is copied once at construction from the object's world z, so later moves of the
		// object do not change it.
		z = g.transform.position.z;
	}
}
