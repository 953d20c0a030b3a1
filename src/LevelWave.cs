/*
 * Holds serialized settings for one wave: spawn transforms, locked SpawnPoints groups, enemy
 * prefabs, base numbers for count, speed, health, attack, gold and spawn rates, and a random-enemy
 * pool.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
#pragma warning disable CS0649, IDE1006, CS0414
public class LevelWave
{
	public Transform[] unlockedSpawnPoints;
  public SpawnPoints[] lockedSpawnPoints;
  public int nBaseEnemies = 5;
  public GameObject[] enemies;
  public float nBaseSpeed = 1;
  public float nBaseHealth = 1;
  public float fBaseSpawnRate = 1;
  public float nBaseAttack = 5;
  public int nBaseGold = 1;
  public GameObject[] randomChanceEnemies;
  public float fBaseRandomEnemySpawnRate = 10;
}
