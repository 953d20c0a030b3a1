/*
 * Runs an endless series of levels: it scatters random scenery in front of the main camera, spawns
 * animals from templates at random spawn locations on a timer, and tracks them until they die or a
 * wave ends. Events drive the flow: LEVEL_BEGIN starts play, ANIMAL_DEAD removes a tracked animal,
 * and SCOREBOARD_END or NEXT_WAVE call TryToMoveToNextLevel, which either starts the next level or
 * clears the field. The spawn counters and the list of animals in the field are static, so Awake
 * and Start reset them and NumberAnimalsLeft reads them without an instance. Start registers for
 * the events and OnDestroy removes each registration.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class EndlessLevel : IListener {

/* individual field items, their spawn locations, and rules governing their randomization. */
	public FieldItem[] fieldItems;

/* individual animals, their spawn locations, and rules governing their spawning. */
	public AnimalTemplate[] animals;

	public GameObject[] scenes;

	/// <summary>
	/// Counts animals spawned this level; Update stops spawning once it reaches numAnimals, and
	/// BeginLevel resets it when it rebuilds the field.
	/// </summary>
	[NonSerialized] public static int numSpawned = 0;

/* the current level number */
	int nLevel = 0;

	public AnimalSpawnLocation[] animalSpawnLocations;

/* Base amount of animals that will spawn */
	public int nBaseAnimals = 4;

	public GameObject cameraPref;

	public GameObject cubePref;

	/// <summary>
	/// Target animal count for the level, the truncated result of CalculateNumAnimals.
	/// </summary>
	[NonSerialized] public static int numAnimals = 0;

/* Animals that are currently in the field. */
	[NonSerialized] public static UnityScript.Lang.Array animalsInField = new UnityScript.Lang.Array();

/* Animals to be removed during the next update */
	[NonSerialized] public static UnityScript.Lang.Array animalsToRemove = new UnityScript.Lang.Array();

/* The game objects for field items that have been spawned. */
	ArrayList fieldGameItems = new ArrayList();

	public Texture2D[] animalTrophyHeads;

/* The background music for the level. */
	public AudioClip[] backgroundMusic;

	public float randomAnimalPopupDepth = .3f;

	public GameObject currentScene;

	public float zombieSpawnTimeMax = 2;

	/// <summary>
	/// Starts at zero, so the first Update that runs below the target spawns an animal at once.
	/// </summary>
	float timeTillZombieSpawns = 0;

	/// <summary>
	/// Period of the random-spawn countdown; Update shrinks it by 0.1 seconds per second of play,
	/// so from 30 it reaches zero after 300 seconds.
	/// </summary>
	float timeTillRandomAnimalSpawnsMax = 30.0f;

	float timeTillRandomAnimalSpawns = 0;

	/// <summary>
	/// Set by LEVEL_BEGIN and BeginLevel, cleared by GAMEOVER and EndLevel; it gates only the
	/// random-spawn countdown, not the regular spawning in Update.
	/// </summary>
	bool bPlaying = false;

	[Serializable]
	public class OptimizeItems
	{
		public UnityScript.Lang.Array objs = new UnityScript.Lang.Array();
	}

	RenderTexture[] renderTargets;

	public static int NumberAnimalsLeft()
	{
		// Animals still to come plus those alive: with numAnimals 6, numSpawned 4 and 2 in the
		// field, 6 - 4 + 2 = 4.
		return numAnimals - numSpawned + animalsInField.Count;
	}

	public virtual void Awake ()
	{
		animalsInField = new UnityScript.Lang.Array();
		numSpawned = 0;
		// The cast truncates; at level 0 this is 0 / π + 4 = 4 with the default nBaseAnimals.
		numAnimals = (int)CalculateNumAnimals();

		animalsToRemove = new UnityScript.Lang.Array();
		nLevel = 0;

		timeTillRandomAnimalSpawnsMax = 30;
		// A random starting point means the first random-spawn cycle does not run its full length.
		timeTillRandomAnimalSpawns = UnityEngine.Random.Range(0.0f, timeTillRandomAnimalSpawnsMax);
		// The minimap places its markers through this camera, as NormalLevel hands it its own.
		MiniMap.SetCamera(Camera.main);
	}

	public virtual void Start ()
	{
		nLevel = 0;
		numSpawned = 0;
		numAnimals = (int)CalculateNumAnimals();
		// nLevel is 0 here, so the count equals nBaseAnimals before the first field is scattered.
		RandomizePlayfield();

		EventSystem.Register(this, (int)eEventTypes.STOP_INPUT);
		EventSystem.Register(this, (int)eEventTypes.LEVEL_BEGIN);
		EventSystem.Register(this, (int)eEventTypes.SET_ENEMY_PATH);
		EventSystem.Register(this, (int)eEventTypes.ANIMAL_DEAD);
		EventSystem.Register(this, (int)eEventTypes.SCOREBOARD_END);
		EventSystem.Register(this, (int)eEventTypes.NEXT_WAVE);
		EventSystem.Register(this, (int)eEventTypes.SPAWN_ANIMAL);
		EventSystem.Register(this, (int)eEventTypes.GAMEOVER);
	}

	public virtual void OnDestroy ()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.STOP_INPUT);
		EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_BEGIN);
		EventSystem.UnRegister(this, (int)eEventTypes.SET_ENEMY_PATH);
		EventSystem.UnRegister(this, (int)eEventTypes.ANIMAL_DEAD);
		EventSystem.UnRegister(this, (int)eEventTypes.SCOREBOARD_END);
		EventSystem.UnRegister(this, (int)eEventTypes.NEXT_WAVE);
		EventSystem.UnRegister(this, (int)eEventTypes.SPAWN_ANIMAL);
		EventSystem.UnRegister(this, (int)eEventTypes.GAMEOVER);
	}

	public override void CheckEvent(MyEvent e)
	{
		if(e == null)
			return;

		int type = e.type;

		if(type == (int)eEventTypes.STOP_INPUT)
		{
			// Pausing reuses EndLevel, so it also pauses the camera scroll; unpausing only resumes
			// play, so the level number stays.
			EndLevel();
		}
		else if(type == (int)eEventTypes.LEVEL_BEGIN)
		{
			bPlaying = true;
		}
		else if(type == (int)eEventTypes.ANIMAL_DEAD)
		{
			// The first data entry is the instance ID that SpawnAnimal recorded when the animal
			// was created.
			_RemoveAnimal(Convert.ToInt32(e.data[0]));
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.HUD_UPDATE_DATA, new int[] { 0 } ) );
		}
		else if(type == (int)eEventTypes.SCOREBOARD_END)
		{
			TryToMoveToNextLevel();
		}
		else if(type == (int)eEventTypes.NEXT_WAVE)
		{
			TryToMoveToNextLevel();
		}
		else if(type == (int)eEventTypes.SPAWN_ANIMAL)
		{
			// Bypasses the spawn timer and the numAnimals cap, but SpawnAnimal still increments
			// numSpawned.
			AnimalTemplate at = animals[UnityEngine.Random.Range(0, animals.Length)];
			AnimalSpawnLocation asl = animalSpawnLocations[UnityEngine.Random.Range(0, animalSpawnLocations.Length)];

			SpawnAnimal(at,  asl.spawnLocation, asl.nodes);
		}
		else if(type == (int)eEventTypes.GAMEOVER)
		{
			bPlaying = false;		
		}
	}

	public virtual void Update()
	{
		if(bPlaying)
		{
			// The countdown wraps back to the current period, which keeps shrinking below.
			timeTillRandomAnimalSpawns -= Time.deltaTime;
			if(timeTillRandomAnimalSpawns < 0)
				timeTillRandomAnimalSpawns = timeTillRandomAnimalSpawnsMax;

			timeTillRandomAnimalSpawnsMax -= Time.deltaTime *.1f;
		}

		// Regular spawning ignores bPlaying and runs while fewer than numAnimals have spawned, one
		// animal every zombieSpawnTimeMax seconds; with the default 2 and 4 animals, the last
		// appears about 6 seconds after the first.
		if(numSpawned < numAnimals)
		{
			timeTillZombieSpawns -= Time.deltaTime;
			
			if(timeTillZombieSpawns < 0)
			{
				timeTillZombieSpawns = zombieSpawnTimeMax;
				AnimalSpawnLocation asl = animalSpawnLocations[UnityEngine.Random.Range(0, animalSpawnLocations.Length)];
				AnimalTemplate at = animals[UnityEngine.Random.Range(0, animals.Length)];

				SpawnAnimal(at, asl.spawnLocation, asl.nodes);
			}
		}
	}

	public virtual void TryToMoveToNextLevel()
	{
		// An empty field means the wave was cleared, so a new level begins; otherwise the
		// survivors are destroyed and only WAVE_END is raised, which leaves the level number and
		// spawn counters unchanged.
		if(animalsInField.Count == 0)
		{
			BeginLevel();
			
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.WAVE_END, new int[1]));
		}
		else
		{
			for(int i = 0;i < animalsInField.Count;i++)
				UnityEngine.Object.Destroy(((FieldAnimal)animalsInField[i]).gameObj);

			animalsInField.Clear();
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.WAVE_END, new int[1]));
		}
	}

	public virtual void EndLevel()
	{
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.HUD_UPDATE_DATA, null));

		bPlaying = false;
	}

	public virtual void BeginLevel()
	{
		// The playfield is rebuilt only when no animals remain. The count is computed before
		// nLevel++, so it uses the previous level number: the first call computes 4 and then sets
		// nLevel to 1.
		if(animalsInField.Count == 0)
		{
			for(int i = 0;i < fieldGameItems.Count;i++)
				UnityEngine.Object.Destroy((GameObject)((GameObject)fieldGameItems[i]));

			fieldGameItems.Clear();
			numSpawned = 0;
			RandomizePlayfield();
			numAnimals = (int)CalculateNumAnimals();
		}

		nLevel++;
		bPlaying = true;
	}

	public virtual void _RemoveAnimal(int instID)
	{
		// Removes only the first entry with a matching ID; an ID that is not in the list changes
		// nothing.
		for(int i = 0;i < animalsInField.Count;i++)
			if(((FieldAnimal)animalsInField[i]).instID == instID)
			{
				animalsInField.RemoveAt(i);
				return;
			}
	}

	public virtual float CalculateNumAnimals()
	{
		// nLevel * nLevel is an integer, then divided by π as a float, so growth is quadratic:
		// level 3 gives 9 / π + 4 ≈ 6.86, which callers truncate to 6.
		return nLevel * nLevel/Mathf.PI +  nBaseAnimals;
	}

	public virtual void SpawnAnimal(AnimalTemplate t, Transform loc, Transform[] nodes)
	{
		int nAttack = UnityEngine.Random.Range(0, 2);

		GameObject obj = Instantiate(t.model, loc.position, loc.rotation) as GameObject;
		// The instance ID stored here is what ANIMAL_DEAD later passes to _RemoveAnimal.
		animalsInField.Add(new FieldAnimal(obj, obj.GetInstanceID()));

		numSpawned++;
	}

	public virtual void RandomizePlayfield()
	{
		int i = 0;
		GameObject pref = null;

		for(i = 0;i < fieldItems.Length;i++)
		{
			FieldItem fi = fieldItems[i];

			for(int j = 0;j < fi.amount;j++)
			{
				Ray r;
				float depth;

				if(fi.depthConstraints.Length == 0)
				{
					// Integer Random.Range excludes its upper bound, so the screen point lies in
					// [0, width) by [0, height).
					r = Camera.main.ScreenPointToRay(new Vector3(UnityEngine.Random.Range(0, Screen.width), UnityEngine.Random.Range(0, Screen.height), .1f));
					// Without constraints, depth is a random distance between the two fractions of
					// the far clip plane; with a far plane of 1000 and fractions 0.2 and 0.6, it
					// falls between 200 and 600.
					depth = UnityEngine.Random.Range(fi.nearFarDistInPercent.x * 	Camera.main.farClipPlane, fi.nearFarDistInPercent.y * Camera.main.farClipPlane);
				}
				else
				{
					r = Camera.main.ScreenPointToRay(new Vector3(UnityEngine.Random.Range(0, Screen.width), UnityEngine.Random.Range(0, Screen.height), .1f));
					// With constraints, depth is one of the listed fractions of the far plane.
					depth = fi.depthConstraints[UnityEngine.Random.Range(0, fi.depthConstraints.Length)] * Camera.main.farClipPlane;
				}

				Vector3 vec = r.GetPoint(depth);
				// Flattens the point onto the ground plane at y 0.
				vec.y = 0;

				// Constrained items take the z of the screen-centre ray at the same depth, so all
				// items using one fraction share a z and form a row.
				if(fi.depthConstraints.Length != 0)
					vec.z = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, .1f)).GetPoint(depth).z;

				int num = UnityEngine.Random.Range(0, fi.items.Length);

				pref = Instantiate(fi.items[num], vec, fi.items[num].transform.rotation) as GameObject;
				
				pref.transform.Rotate(0, UnityEngine.Random.Range(0f, 360f), 0);
				
				// Scale is a random factor in [scaleLow, scaleHigh], multiplied by depth / far
				// plane * linearScaleWithDepth when that value is nonzero: at half the far plane
				// with 2, the extra factor is 1, so nearer items shrink.
				pref.transform.localScale = pref.transform.localScale * (UnityEngine.Random.Range(fi.scaleLow, fi.scaleHigh) * ((fi.linearScaleWithDepth == 0) ? 1 : (depth / Camera.main.farClipPlane * fi.linearScaleWithDepth)));
				
				pref.renderer.material.color = fi.colors[UnityEngine.Random.Range(0, fi.colors.Length)];
				// The shade factor multiplies every channel, alpha included, so alpha is set back
				// to 1 below.
				pref.renderer.material.color = pref.renderer.material.color * UnityEngine.Random.Range(fi.shadeRangeLow, fi.shadeRangeHigh);
				Color tempc = pref.renderer.material.color;
				tempc.a = 1;
				pref.renderer.material.color = tempc;

				// Tracked so BeginLevel can destroy these objects before scattering new ones.
				fieldGameItems.Add(pref);
			}
		}

		Optimize();
	}

	public virtual void Optimize()
	{
	}
}
