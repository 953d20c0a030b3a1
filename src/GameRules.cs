/*
 * Static formulas that scale game values by the wave number, starting from base values held by
 * StatisticsManager, plus a distance falloff for explosion force.
 */
using UnityEngine;
using System;

[Serializable]
public class GameRules : MonoBehaviour {
	
	public static float CalculateExplosionDamage(Vector3 explosionPos, Vector3 objectPosition, float fRadiusSquared, float fExplosionForce)
	{
		float pushBackForce = 0;
		Vector3 distance = explosionPos - objectPosition;
		float fDistSquared = distance.sqrMagnitude;
		
		if(fDistSquared < fRadiusSquared)	
		{
			// Falls off linearly in squared distance: radius² 100, distance² 25 and force 10 give
			// 10 * 75 / 100 = 7.5; at or beyond the radius the result is 0.
			pushBackForce = fExplosionForce * ((fRadiusSquared - fDistSquared)/fRadiusSquared);
		}
		return pushBackForce;
	}
	
	public static float CalculateWaveWaitTime()
	{
		// The wait time equals the enemy count for the wave.
		return CalculateNumberOfEnemies();
	}

	public static float CalculateSpawnRate()
	{
		float ccW = StatisticsManager.GetWaveNumber() - 1;
		float b = StatisticsManager.fBaseSpawnSpeed;
		// Drops by 5% of the base per wave after the first: wave 3 gives b * 0.9, and wave 21
		// gives 0.
		return b - b * (ccW * .05f);
	}
	
	public static float CalculateRandomSpawnRate()
	{
		float ccW = StatisticsManager.GetWaveNumber() - 1;
		float b = StatisticsManager.fBaseRandomSpawnSpeed;
		return b - b * (ccW * .05f);
	}
	
	public static float CalculateEnemyHealth()
	{
		float ccW = StatisticsManager.GetWaveNumber() - 1;
		float b = StatisticsManager.nBaseEnemyHealth;
		// Grows by 10% of the base per wave: wave 5 gives b * 1.4.
		return b + b * (ccW * .1f);
	}
	
	public static float CalculateNumberOfEnemies()
	{
		float ccW = StatisticsManager.GetWaveNumber() - 1;
		float b = StatisticsManager.nBaseNumEnemies;
		// Equals b times the wave number: base 5 at wave 3 gives 15.
		return b + b * (ccW);
	}
	public static float CalculateEnemyAttack()
	{
		float ccW = StatisticsManager.GetWaveNumber() - 1;
		float b = StatisticsManager.nBaseEnemyAttack;
		return b + b * (ccW * .1f);
	}
	
	public static float CalculateEnemyGold()
	{
		float ccW = StatisticsManager.GetWaveNumber() - 1;
		float b = StatisticsManager.nBaseEnemyGold;
		// Grows with the square of the waves past the first: wave 4 gives b * 10.
		return b + b * (ccW * ccW);
	}

}
