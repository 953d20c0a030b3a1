/*
 * Serialized group of spawn transforms, with a wave number and enemy prefabs tied to it.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
#pragma warning disable CS0649
public class SpawnPoints
{
    public Transform[] loc;

    public int nWaveToUnlock;

    public GameObject[] newEnemies;
}
