/*
 * Checks EventSystem and GameRules in this process, inside the shared "in-process" collection
 * because both use statics. Recorder components store each MyEvent they are handed. That lets the
 * test see that a queued event reaches only the listeners registered for its type, only once, and
 * not before LateUpdate. The rules test sets StatisticsManager's static base values and wave
 * number, then reads the values GameRules derives at waves 1 and 4.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("in-process")]
public class EventAndRulesTests
{
	private class Recorder : IListener
	{
		public List<MyEvent> Got = new List<MyEvent>();

		public override void CheckEvent(MyEvent e)
		{
			Got.Add(e);
		}
	}

	[Fact]
	public void EventSystemDeliversAQueuedEventOnceInLateUpdateToItsListenersOnly()
	{
		GameObject go = new GameObject("events");
		EventSystem system = go.AddComponent<EventSystem>();
		Recorder a = go.AddComponent<Recorder>(), b = go.AddComponent<Recorder>(), other = go.AddComponent<Recorder>();
		EventSystem.Register(a, (int)eEventTypes.GAIN_GOLD);
		EventSystem.Register(b, (int)eEventTypes.GAIN_GOLD);
		EventSystem.Register(other, (int)eEventTypes.ADD_SCORE);

		MyEvent e = new MyEvent((int)eEventTypes.GAIN_GOLD, new int[] { 5 });
		EventSystem.AddEvent(e);
		Assert.Empty(a.Got);
		system.LateUpdate();
		// The second LateUpdate shows the queue was emptied by the first: each list still holds e
		// just once.
		system.LateUpdate();
		Assert.Equal(new[] { e }, a.Got);
		Assert.Equal(new[] { e }, b.Got);
		Assert.Empty(other.Got);

		// After unregistering, a keeps its single event while b gets the second one.
		EventSystem.UnRegister(a, (int)eEventTypes.GAIN_GOLD);
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.GAIN_GOLD, new int[] { 1 }));
		system.LateUpdate();
		Assert.Single(a.Got);
		Assert.Equal(2, b.Got.Count);
		Object.Destroy(go);
	}

	[Fact]
	public void GameRulesScaleSpawnRateHealthEnemiesAndGoldWithTheWave()
	{
		StatisticsManager.fBaseSpawnSpeed = 2;
		StatisticsManager.nBaseEnemyHealth = 50;
		StatisticsManager.nBaseNumEnemies = 5;
		StatisticsManager.nBaseEnemyGold = 10;
		StatisticsManager.nBaseEnemyAttack = 5;
		StatisticsManager.SetWaveNumber(1);
		Assert.Equal(2f, GameRules.CalculateSpawnRate(), 3);
		Assert.Equal(50f, GameRules.CalculateEnemyHealth(), 3);
		Assert.Equal(5f, GameRules.CalculateNumberOfEnemies(), 3);
		Assert.Equal(10f, GameRules.CalculateEnemyGold(), 3);
		// At wave 4, against the bases above: spawn rate goes from 2 to 1.7, health from 50 to 65,
		// enemies from 5 to 20 and gold from 10 to 100. Attack, checked only here, goes from 5 to
		// 6.5.
		StatisticsManager.SetWaveNumber(4);
		Assert.Equal(1.7f, GameRules.CalculateSpawnRate(), 3);
		Assert.Equal(65f, GameRules.CalculateEnemyHealth(), 3);
		Assert.Equal(20f, GameRules.CalculateNumberOfEnemies(), 3);
		Assert.Equal(100f, GameRules.CalculateEnemyGold(), 3);
		Assert.Equal(6.5f, GameRules.CalculateEnemyAttack(), 3);
	}
}
