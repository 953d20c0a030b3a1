/*
 * Awake builds the first spawn route from the starting wave, measures the camera's ground
 * rectangle for the minimap, queues pause and music events and seeds StatisticsManager with the
 * wave's base values. Start subscribes to seven event types, and CheckEvent changes state when
 * they arrive: NEXT_WAVE resets counters, pulls new rates from GameRules and unlocks routes
 * scheduled for that wave, while PAUSE_GAME and WAVE_BEGIN toggle whether Update spawns. Update
 * spawns on two timers, one for the regular enemy list and one for random-chance enemies, and
 * hands every new enemy its path, health, attack and gold through events. Kill and enemy counts
 * are static, so NumberAnimalsLeft can read them without an instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Runs one level: spawns waves from unlocked spawn routes, counts kills through ANIMAL_DEAD, and
/// asks for the next wave or the post-game screen when a wave is cleared.
/// </summary>
[Serializable]
public class NormalLevel : IListener {
	public  LevelWave[] setsOfEnemies;
	public  LevelWave BeginingWave;
	/// <summary>
	/// One WaveSetPoints per unlocked route: the first is added in Awake, later ones by
	/// AddLockedWavesToUnlockedWaves, and Update picks one of them at random for each frame.
	/// </summary>
	public  Array waveSets = new Array();
	/// <summary>
	/// Copied from StatisticsManager.nNumWaves in Awake; _RemoveAnimal compares it with the current
	/// wave to decide between a wave end and a level end.
	/// </summary>
	public  int numberWaves;
	public  AudioClip[] backgroundMusic;
	public  GameObject staticGeom;
	public  Camera worldLevelCamera;
	
	/// <summary>
	/// X and z of the world points under the camera's bottom-left and top-right screen corners;
	/// they are passed to MiniMap as the world size.
	/// </summary>
	private  Vector2 levelMin;
	private  Vector2 levelMax;
	
	[NonSerialized]
	private  static int numEnemies = 0;
	private  float enemyHealth = 0;
	private  float spawnRate = 0;
	private  float timeTillZombieSpawn = 0;
	private  bool bStarted;
	[NonSerialized]
	private  static int numKills = 0;
	private  int numSpawned = 0;
	
	private  float fRandomSpawnRate = 0;
	private  bool bPaused;
	private  float fTimeTillRandomZombie = 0;
	[NonSerialized]
	private  static int nCurrentWave = 1;
	
	/// <summary>
	/// Cursor into each route's point list, indexed like waveSets, so routes advance independently;
	/// there is room for 50 routes.
	/// </summary>
	private  int[] spawnIndex = new int[50];
	
	public virtual void Awake()
	{
		int i;
		for (i = 0; i < 50; i++)
		{
			spawnIndex[i] = 0;
		}
		
		var w = new WaveSetPoints();
		
		
		for (var j = 0; j<BeginingWave.unlockedSpawnPoints.Length; j++)
		{
			w.trans.Push(BeginingWave.unlockedSpawnPoints[j]);
		}
		
		
		waveSets.Push(w);
		
		// ScreenToWorldPoint takes the distance from the camera as z, and the camera's height is
		// passed, so for a camera looking straight down the corners fall on the ground plane at
		// height 0.
		var bottomLeft = worldLevelCamera.ScreenToWorldPoint(new Vector3(0, 0, worldLevelCamera.transform.position.y));
		levelMin = new Vector2(bottomLeft.x, bottomLeft.z);
		var topRight = worldLevelCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, worldLevelCamera.transform.position.y));
		levelMax = new Vector2(topRight.x, topRight.z);
	
		MiniMap.SetWorldSize(new Vector2(levelMin.x, levelMin.y), new Vector2(levelMax.x, levelMax.y));
		MiniMap.SetCamera(worldLevelCamera);
		
		timeTillZombieSpawn = 0;
		//puase it for now
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.PAUSE_GAME, new bool[1]));
		if (backgroundMusic.Length != 0)
		{
			// The integer form of Random.Range excludes its upper bound, so any clip in the array
			// can be chosen.
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.CHANGE_BACKGROUND_MUSIC, new AudioClip[]{backgroundMusic[UnityEngine.Random.Range(0, backgroundMusic.Length)]} ));
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.PLAY_BACKGROUND_MUSIC, new bool[]{true}));
		}
		// The earlier PAUSE_GAME carried false (the default of a new bool[1]) and this one carries
		// true, so the last pause state queued is paused.
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.PAUSE_GAME, new bool[]{true}));

		StatisticsManager.nNumEnemies = BeginingWave.nBaseEnemies;
		StatisticsManager.SetWaveNumber(1);
		// The display shows wave 1 while the counter starts at 0; the first NEXT_WAVE raises it
		// to 1 before any locked set is checked.
		nCurrentWave = 0;
		numberWaves = StatisticsManager.nNumWaves;
		
		StatisticsManager.nBaseNumEnemies			= BeginingWave.nBaseEnemies			;
		StatisticsManager.nBaseEnemyHealth 			= (int)BeginingWave.nBaseHealth 			;
		StatisticsManager.nBaseEnemySpeed 			= (int)BeginingWave.nBaseSpeed 			;
		StatisticsManager.fBaseSpawnSpeed  			= BeginingWave.fBaseSpawnRate 		;
		StatisticsManager.nBaseEnemyAttack 			= (int)BeginingWave.nBaseAttack 			;
		StatisticsManager.nBaseEnemyGold 			= BeginingWave.nBaseGold 			;
		StatisticsManager.fBaseRandomSpawnSpeed 	= BeginingWave.fBaseRandomEnemySpawnRate;
		
		// The first wave uses the base enemy count directly; later waves take theirs from
		// GameRules in NEXT_WAVE.
		numEnemies = BeginingWave.nBaseEnemies;
		numKills = 0;
		// Combines the static children of staticGeom for static batching.
		StaticBatchingUtility.Combine(staticGeom);
		
	}
	
	/// <summary>
	/// Unlocks locked set ind: its points become a new route in waveSets, and its newEnemies are
	/// appended to BeginingWave.enemies, so they join the regular spawn pool for the rest of the
	/// level. For example, 3 enemies plus 2 new ones gives a pool of 5. Calling it twice with the
	/// same ind adds the route and the enemies twice.
	/// </summary>
	public virtual void AddLockedWavesToUnlockedWaves(int ind)
	{
		var w = new WaveSetPoints();
		
		
		for (var j = 0; j < BeginingWave.lockedSpawnPoints[ind].loc.Length; j++)
		{
			w.trans.Push(BeginingWave.lockedSpawnPoints[ind].loc[j]);
		}
		
		waveSets.Push(w);
		
		Array enemiesToAdd = new Array((IEnumerable)BeginingWave.enemies);
		for (var i = 0; i < BeginingWave.lockedSpawnPoints[ind].newEnemies.Length; i++)
			enemiesToAdd.Push(BeginingWave.lockedSpawnPoints[ind].newEnemies[i]);
		
		// BeginingWave.enemies is replaced with a fresh built-in array, because Update draws from
		// it with an index below its Length.
		BeginingWave.enemies = (GameObject[])enemiesToAdd.ToBuiltin(typeof(GameObject));
		
	}
	
	public virtual void Start()
	{
		//register the start control with the event system.
		EventSystem.Register(this, (int)eEventTypes.MOVE_TO_MENU);
		EventSystem.Register(this, (int)eEventTypes.ANIMAL_DEAD);
		EventSystem.Register(this, (int)eEventTypes.LEVEL_BEGIN);
		EventSystem.Register(this, (int)eEventTypes.LEVEL_END);
		EventSystem.Register(this, (int)eEventTypes.WAVE_BEGIN);
		EventSystem.Register(this, (int)eEventTypes.NEXT_WAVE);
		EventSystem.Register(this, (int)eEventTypes.PAUSE_GAME);
	}
	
	
	/// <summary>
	/// Must unregister exactly the seven event types that Start registers.
	/// </summary>
	public virtual void OnDestroy()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.MOVE_TO_MENU);
		EventSystem.UnRegister(this, (int)eEventTypes.ANIMAL_DEAD);
		EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_BEGIN);
		EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_END);
		EventSystem.UnRegister(this, (int)eEventTypes.WAVE_BEGIN);
		EventSystem.UnRegister(this, (int)eEventTypes.NEXT_WAVE);
		EventSystem.UnRegister(this, (int)eEventTypes.PAUSE_GAME);
	}
	

	
	public override void CheckEvent(MyEvent e){

		switch (e.type)
		{
			case (int)eEventTypes.ANIMAL_DEAD:
				// The kill is counted before _RemoveAnimal runs, so the kill that reaches the
				// total triggers the end of the wave.
				numKills++;
				_RemoveAnimal( (int)(e.data[0] ) );
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.ADD_SCORE, new int[1]));
				break;
				
			case (int)eEventTypes.MOVE_TO_MENU:
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.PLAY_BACKGROUND_MUSIC, new int[1]));
					break;
						
			case (int)eEventTypes.LEVEL_BEGIN:
				break;
				
			case (int)eEventTypes.WAVE_BEGIN:
				// Setting bStarted lets Update start spawning; the minimap bounds are sent again.
				bStarted = true;
				MiniMap.SetWorldSize(new Vector2(levelMin.x, levelMin.y), new Vector2(levelMax.x, levelMax.y));
				break;
	
			case (int)eEventTypes.LEVEL_END:
				
				bStarted = false;
				
			break;
			
			case (int)eEventTypes.NEXT_WAVE:
			
			// The counter rises first, so the unlock test below compares against the new wave
			// number; the wave number is stored in StatisticsManager before the GameRules
			// calculations run.
			nCurrentWave++;
				numKills = 0;
				numSpawned = 0;
				StatisticsManager.SetWaveNumber(nCurrentWave);
				
				spawnRate = GameRules.CalculateSpawnRate();
			enemyHealth = GameRules.CalculateEnemyHealth();
				// The cast truncates, so a calculated 7.9 enemies becomes 7.
				numEnemies = (int)GameRules.CalculateNumberOfEnemies();
				
				fRandomSpawnRate = GameRules.CalculateRandomSpawnRate();
				bStarted = true;
				MiniMap.SetWorldSize(new Vector2(levelMin.x, levelMin.y), new Vector2(levelMax.x, levelMax.y));

				// Zero makes the first random-chance spawn happen on the next spawning frame.
				fTimeTillRandomZombie = 0;
				
				if (BeginingWave.lockedSpawnPoints != null)
				{
					// Only sets whose nWaveToUnlock equals the new wave unlock. Since the counter
					// is at least 1 when this check runs, a set marked 0 never unlocks.
					for (var i=0;i<BeginingWave.lockedSpawnPoints.Length; i++)
					{
						if (BeginingWave.lockedSpawnPoints[i].nWaveToUnlock == nCurrentWave)
						{
							AddLockedWavesToUnlockedWaves(i);
						}
					}
				}
				break;
				

			
			case (int)eEventTypes.PAUSE_GAME:
				// The first data element is cast to bool; true stops spawning in Update.
				bPaused = (bool)e.data[0];
				break;
		}
	}
	
	/// <summary>
	/// Planned enemies minus kills in the current wave, for example 20 - 7 = 13.
	/// </summary>
	public static int NumberAnimalsLeft()
	{
		//this is mainly for debug display purposes
		return (nCurrentWave > -1) ? numEnemies - numKills : 0;
	}
	

	public virtual void Update()
	{			
		// Spawning runs only while a wave is started and not paused, and only until the planned
		// number have been spawned through SpawnAnimal.
		if (bStarted == true && bPaused == false && numSpawned < numEnemies)
		{	
			// A route is picked at random every frame, and its current cursor point is read
			// whether or not a spawn happens this frame.
			var ind = UnityEngine.Random.Range(0, waveSets.length);
			var p = (WaveSetPoints)waveSets[ind];

			var vec = p.trans;
			var loc = (Transform)vec[spawnIndex[ind]];
			
			timeTillZombieSpawn -= Time.deltaTime;
			
			// The timer starts at 0, so the first regular spawn happens on the first spawning
			// frame; after that the timer resets to spawnRate, for example one spawn every 2
			// seconds.
			if (timeTillZombieSpawn < 0)
			{
				timeTillZombieSpawn = spawnRate;
				var animal = BeginingWave.enemies[UnityEngine.Random.Range(0, BeginingWave.enemies.Length)];
				SpawnAnimal(animal, loc);
				spawnIndex[ind]++;
				
				// The cursor wraps, so a route with 3 points spawns at 0, 1, 2, 0, and so on.
				if (spawnIndex[ind] >= vec.length)
					spawnIndex[ind] = 0; 		
			}
			
			fTimeTillRandomZombie -= Time.deltaTime;
			if (fTimeTillRandomZombie < 0)
			{
				fTimeTillRandomZombie = fRandomSpawnRate;
				
				// With an empty list the timer still resets but nothing spawns. Random-chance
				// spawns are made inline rather than through SpawnAnimal, so they do not raise
				// numSpawned.
				if (BeginingWave.randomChanceEnemies.Length != 0)
				{
					var animal = BeginingWave.randomChanceEnemies[UnityEngine.Random.Range(0, BeginingWave.randomChanceEnemies.Length)];
		
					Transform nextPoint = null;
					// Iterating a Transform visits its children; the first child is the first
					// waypoint passed in SET_ENEMY_PATH, and it stays null if the point has no
					// children.
					if (loc)
					foreach (Transform elem in loc)
					{
						nextPoint = elem;
						break;
					}
					
					GameObject newAnimal = (GameObject)GameObject.Instantiate(animal, loc.position, animal.transform.rotation);
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.SET_ENEMY_PATH, new UnityEngine.Object[]{newAnimal, nextPoint}));
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.SET_ENEMY_HEALTH,  new System.Object[]{ newAnimal, GameRules.CalculateEnemyHealth()}));
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.SET_ENEMY_ATTACK,  new System.Object[]{ newAnimal, GameRules.CalculateEnemyAttack()}));
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.SET_ENEMY_GOLD,  new System.Object[]{ newAnimal, GameRules.CalculateEnemyGold()}));
					spawnIndex[ind]++;

					if (spawnIndex[ind] >= vec.length)
						spawnIndex[ind] = 0; 	
				}
			}
		}
	}
	
	/// <summary>
	/// Fires once the kills reach the planned count. Because the test is &gt;=, any later kill in
	/// the same wave fires these events again.
	/// </summary>
	public virtual void _RemoveAnimal(int instID)
	{
		if (numKills >= numEnemies)
		{
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.SPAWN_TEXT, new object[]{transform.position, "Wave Over", eTextType.GAMEALERT}));
				StatisticsManager.SetLevelWaveComplete();	
				//If all animals are killed and the waves are done change to the next level.
				if (nCurrentWave + 1  > numberWaves)
				{
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.LEVEL_COMPLETE_EFFECT, new object[1]));
				}
				else
				{
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.WAVE_END, new int[1]));
					StatisticsManager.SetWaveNumber(nCurrentWave);
				}
		}
	}
	
	/// <summary>
	/// Creates the enemy at the spawn point using the prefab's own rotation. Four events then set
	/// its path (the point's first child), health, attack and gold, and numSpawned is counted so
	/// Update stops at numEnemies.
	/// </summary>
	public virtual void SpawnAnimal(GameObject t, Transform spawn)
	{
		Transform nextPoint = null;
		if (spawn)
		foreach (Transform elem in spawn)
		{
			nextPoint = elem;
			
			break;
		}
		
		GameObject newAnimal = (GameObject)GameObject.Instantiate(t, spawn.position, t.transform.rotation);
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.SET_ENEMY_PATH, new UnityEngine.Object[]{newAnimal, nextPoint}));
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.SET_ENEMY_HEALTH,  new System.Object[]{ newAnimal, GameRules.CalculateEnemyHealth()}));
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.SET_ENEMY_ATTACK,  new System.Object[]{ newAnimal, GameRules.CalculateEnemyAttack()}));
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.SET_ENEMY_GOLD,  new System.Object[]{ newAnimal, GameRules.CalculateEnemyGold()}));
		numSpawned++;
	}

}
