/*
 * Drives an enemy that moves toward the main camera, attacks once it is within attackDistance, and
 * dies from hits, headshots or explosions sent through EventSystem. Update calls the current
 * StateFunc each frame unless the game is paused or a hit has frozen it. ChangeState runs the old
 * state's exit callback, then the new state's entry method, then installs the new per-frame and
 * exit callbacks. CheckEvent applies damage and configuration events, most of them filtered by
 * comparing data[0] with this GameObject. Die, guarded by bDead, broadcasts the score, gold and
 * text events, and exploders detonate instead of attacking.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Zombie : IListener
{
	[Serializable]
	public enum eAnimalState : int
	{
		WALK = 0,
		RUN = 1,
		DEAD = 2,
		ATTACK = 3,
	}

	/// <summary>
	/// Wraps a parameterless method as an ICallable so state handlers can be stored in StateFunc
	/// and StateOutFunc. Call ignores its arguments and returns null.
	/// </summary>
	private sealed class StateCallback : ICallable
	{
		private readonly Action action;

		public StateCallback(Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

	public float moveSpeed;

	public float runSpeed;

	public int nScore;

	public float fHealth;

	public float fHealthMax;

	public GameObject deathDrop;

	public GameObject healthbar;

	[NonSerialized]
	private static string SZ_RUN = "FastRun";

	[NonSerialized]
	private static string SZ_WALK = "Walk";

	[NonSerialized]
	private static string SZ_ATTACK = "Attack";

	[NonSerialized]
	private static string SZ_DEATH = "Death";

	[NonSerialized]
	private static string SZ_HITREACTION = "HitReaction";

	public string animationNodeName;

	public AudioClip[] randomSounds;

	public AudioClip[] attackSounds;

	[NonSerialized]
	private static float HIT_FREEZE_TIME = 0.1f;

	public GameObject bloodEmit;

	public int nGoldToAdd;

	/// <summary>
	/// SET_ENEMY_PATH fills this with world positions taken from a chain of first children.
	/// </summary>
	private UnityScript.Lang.Array thePath;

	/// <summary>
	/// Holds the current eAnimalState as an int, and ChangeState compares against it to skip
	/// re-entering the same state.
	/// </summary>
	private int nState;

	private float fStateTime;

	private float fMaxStateTime;

	/// <summary>
	/// Awake must assign both callbacks, because Update and ChangeState call them without a null
	/// check.
	/// </summary>
	private ICallable StateFunc;

	private ICallable StateOutFunc;

	[NonSerialized]
	public static bool bShotBullet;

	private bool bShotBulletPrev;

	private float fShotBulletTime;

	private float fShotBulletMaxTime;

	private Transform healthLayer1;

	private Transform healthLayer2;

	/// <summary>
	/// oldHealth and oldSpeed keep the base values from Awake, so SetupDifficulty scales from them
	/// instead of compounding on earlier scaling.
	/// </summary>
	private float oldHealth;

	private float oldSpeed;

	private Animation animationNode;

	private bool bDead;

	private Vector3 originalScale;

	private float countdownToRandomSound;

	private bool bSpawnDrop;

	/// <summary>
	/// This is the target point, held at the zombie's own height so that facing and distance checks
	/// stay level.
	/// </summary>
	private Vector3 endPoint;

	/// <summary>
	/// This counts down the freeze after a hit. Update clamps it so it never goes below zero.
	/// </summary>
	private float fHitTime;

	private bool bPaused;

	public Transform healthGreen;

	public Transform healthRed;

	public bool isExploder;

	public GameObject explosion;

	public float fRadius;

	public float attackDistance;

	public float attackInterval;

	private float timeTillAttack;

	public float attackDamage;

	public GameObject blood;

	public Zombie()
	{
		nScore = 100;
		fHealth = 100f;
		fHealthMax = 100f;
		nGoldToAdd = 1;
		thePath = new UnityScript.Lang.Array();
		fShotBulletMaxTime = 5f;
		bSpawnDrop = true;
		attackDistance = 10f;
		attackInterval = 1f;
		attackDamage = 5f;
	}

	public virtual void Awake()
	{
		// Both the "red" and "green" children must exist, because the lines after the loop use
		// them without a check.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
		while (enumerator.MoveNext())
		{
			Transform child = (Transform)enumerator.Current;
			if (child.name == "red")
			{
				healthRed = child;
				UnityRuntimeServices.Update(enumerator, child);
			}
			else if (child.name == "green")
			{
				healthGreen = child;
				UnityRuntimeServices.Update(enumerator, child);
			}
		}
		healthGreen.active = false;
		healthRed.active = false;
		// The first facing target is up to 2 units to either side of the camera and 2 units
		// forward, at the zombie's height.
		endPoint = Camera.main.transform.position + new Vector3(UnityEngine.Random.Range(-2f, 2f), 0f, 2f);
		endPoint.y = transform.position.y;
		transform.LookAt(endPoint);
		// attackSounds must hold at least one clip, or the index throws.
		audio.clip = attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)];
		countdownToRandomSound = UnityEngine.Random.Range(8f, 22f);
		originalScale = transform.root.localScale;
		// A child named animationNodeName must exist. If that child has no Animation, the
		// GameObject's own Animation is used.
		animationNode = transform.Find(animationNodeName).animation;

		if (animationNode == null)
		{
			animationNode = this.gameObject.animation;
		}

		oldHealth = fHealth;
		oldSpeed = moveSpeed;
		if (!isExploder)
		{
			// Integer Random.Range excludes its maximum, so this yields 0 to 5: a one-in-three
			// chance to walk and two-in-three to run, and the default case is never reached.
			switch (UnityEngine.Random.Range(0, 6))
			{
			default:
				break;
			case 0:
			case 1:
				nState = (int)eAnimalState.WALK;
				StateFunc = new StateCallback(Walk);
				StateOutFunc = new StateCallback(WalkOut);
				// Integer Range(2, 5) yields 2, 3 or 4.
				fMaxStateTime = UnityEngine.Random.Range(2, 5);
				fStateTime = 0f;

				if (animationNode != null)
				{
					animationNode.CrossFade(SZ_WALK, 0.1f);
				}
				break;
			case 2:
			case 3:
			case 4:
			case 5:
				nState = (int)eAnimalState.RUN;
				StateFunc = new StateCallback(Run);
				StateOutFunc = new StateCallback(RunOut);
				fMaxStateTime = UnityEngine.Random.Range(2, 5);
				fStateTime = 0f;

				if (animationNode != null)
				{
					animationNode.CrossFade(SZ_RUN, 0.1f);
				}
				break;
			}
		}
		else
		{
			nState = (int)eAnimalState.RUN;
			StateFunc = new StateCallback(Run);
			StateOutFunc = new StateCallback(RunOut);
			fMaxStateTime = UnityEngine.Random.Range(2, 5);
			fStateTime = 0f;

			if (animationNode != null)
			{
				animationNode.CrossFade(SZ_RUN, 0.1f);
			}
		}

		if (animationNode != null)
		{
			// The hit reaction plays at four times speed so the queued locomotion clip resumes
			// quickly.
			animationNode[SZ_HITREACTION].speed = 4f;
		}

		EventSystem.Register(this, (int)eEventTypes.ANIMAL_HIT);
		EventSystem.Register(this, (int)eEventTypes.BULLET_SHOT);
		EventSystem.Register(this, (int)eEventTypes.EXPLOSION);
		EventSystem.Register(this, (int)eEventTypes.GAMEOVER);
		EventSystem.Register(this, (int)eEventTypes.ANIMAL_HEADSHOT);
		EventSystem.Register(this, (int)eEventTypes.SET_ENEMY_PATH);
		EventSystem.Register(this, (int)eEventTypes.SET_ENEMY_ATTACK);
		EventSystem.Register(this, (int)eEventTypes.SET_ENEMY_HEALTH);
		EventSystem.Register(this, (int)eEventTypes.SET_ENEMY_GOLD);
		EventSystem.Register(this, (int)eEventTypes.PAUSE_GAME);
		SetupDifficulty();
		MiniMap.AddEnemy(transform);
		// The target is reset to the camera's exact position. The exploder adjustment below is
		// applied on top of the difficulty-scaled values.
		endPoint = Camera.main.transform.position;
		endPoint.y = transform.position.y;
		if (isExploder)
		{
			moveSpeed *= 2f;
			fHealth /= 2f;
		}
	}
	/// <summary>
	/// Scales speed and health by 1 + 0.25 × minutes², capped at 1.5, always starting from the base
	/// values. For example, at 1 minute the factor is 1.25, and at 2 minutes it would be 2, so it
	/// is clamped to 1.5. The cap is reached at about 85 seconds.
	/// </summary>
	public virtual void SetupDifficulty()
	{
		moveSpeed = oldSpeed;
		fHealth = oldHealth;
		float minutes = HUD.fTotalTimeSpendCurrentLevel / 60f;
		float scale = 1f + minutes * minutes * 0.25f;
		if (scale > 1.5f)
		{
			scale = 1.5f;
		}
		moveSpeed *= scale;
		fHealth *= scale;
	}

	/// <summary>
	/// A headshot doubles nScore before any events are sent, so both ADD_SCORE and the "+N" text
	/// show the doubled value, for example 200 instead of 100.
	/// </summary>
	public virtual void Die(bool headshot)
	{
		MiniMap.RemoveEnemy(transform);
		if (headshot)
		{
			nScore *= 2;
		}
		bDead = true;
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.ADD_SCORE, new int[1] { nScore }));
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.ANIMAL_DEAD, new int[1] { gameObject.GetInstanceID() }));
		print("sent animal dead event");
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.GAIN_GOLD, new int[1] { nGoldToAdd }));
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.SPAWN_TEXT, new object[3]
		{
			transform.position,
			"+" + nScore,
			eTextType.SCORE
		}));
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.SPAWN_TEXT, new object[3]
		{
			transform.position,
			"+" + nGoldToAdd,
			eTextType.GOLD
		}));
		if (headshot)
		{
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.SPAWN_TEXT, new object[3]
			{
				transform.position,
				"HEADSHOT",
				eTextType.GAMEALERT
			}));
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.HEADSHOT, new int[1]));
		}
		if (bSpawnDrop && deathDrop != null)
		{
			UnityEngine.Object.Instantiate(deathDrop, transform.position, Quaternion.identity);
		}
		// An exploder detonates on death, which destroys its GameObject at once.
		if (isExploder)
		{
			Explode();
		}
	}

	/// <summary>
	/// EXPLOSION and PLAYER_EXPLOSION share the payload of position, fRadius and attackDamage, so
	/// an exploder's attackDamage is also its blast damage.
	/// </summary>
	public virtual void Explode()
	{
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.EXPLOSION, new object[3] { transform.position, fRadius, attackDamage }));
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.PLAYER_EXPLOSION, new object[3] { transform.position, fRadius, attackDamage }));
		UnityEngine.Object.Instantiate(explosion, transform.position, transform.rotation);
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Removes every registration made in Awake, plus the minimap entry.
	/// </summary>
	public virtual void OnDestroy()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.ANIMAL_HIT);
		EventSystem.UnRegister(this, (int)eEventTypes.BULLET_SHOT);
		EventSystem.UnRegister(this, (int)eEventTypes.EXPLOSION);
		EventSystem.UnRegister(this, (int)eEventTypes.GAMEOVER);
		EventSystem.UnRegister(this, (int)eEventTypes.ANIMAL_HEADSHOT);
		EventSystem.UnRegister(this, (int)eEventTypes.SET_ENEMY_PATH);
		EventSystem.UnRegister(this, (int)eEventTypes.SET_ENEMY_ATTACK);
		EventSystem.UnRegister(this, (int)eEventTypes.SET_ENEMY_HEALTH);
		EventSystem.UnRegister(this, (int)eEventTypes.SET_ENEMY_GOLD);
		EventSystem.UnRegister(this, (int)eEventTypes.PAUSE_GAME);
		MiniMap.RemoveEnemy(transform);
	}

	public override void CheckEvent(MyEvent e)
	{
		float wDamage;
		switch (e.type)
		{
		case (int)eEventTypes.ANIMAL_HIT:
			// The payload is object-typed, so the comparison goes through the runtime's equality
			// operator. Dead zombies ignore hits.
			if (RuntimeServices.EqualityOperator(e.data[0], gameObject) && nState != (int)eAnimalState.DEAD)
			{
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.ANIMAL_HIT_WHILE_ALIVE, new int[1]));
				wDamage = RuntimeServices.UnboxSingle(e.data[1]);
				fHealth -= wDamage;
				// The hit reaction starts instantly, and the queued crossfade returns to the
				// current state's loop. DEAD has no queued clip.
				animationNode.CrossFade(SZ_HITREACTION, 0f);
				// Update runs no state logic for the next 0.1 seconds.
				fHitTime = HIT_FREEZE_TIME;
				switch (nState)
				{
				case (int)eAnimalState.WALK:
					animationNode.CrossFadeQueued(SZ_WALK, 0.2f);
					break;
				case (int)eAnimalState.RUN:
					animationNode.CrossFadeQueued(SZ_RUN, 0.2f);
					break;
				case (int)eAnimalState.ATTACK:
					animationNode.CrossFadeQueued(SZ_ATTACK, 0.2f);
					break;
				}
				// bDead ensures Die runs only once. Health is clamped to zero afterwards so the
				// health bar is not drawn negative.
				if (fHealth <= 0f)
				{
					ChangeState(eAnimalState.DEAD);
					if (!bDead)
					{
						Die(false);
					}
					fHealth = 0f;
				}
				else
				{
					audio.Play();
				}
			}
			break;
		case (int)eEventTypes.ANIMAL_HEADSHOT:
			if (RuntimeServices.EqualityOperator(e.data[0], gameObject) && nState != (int)eAnimalState.DEAD)
			{
				// The health bar children are activated only on a headshot.
				healthGreen.active = true;
				healthRed.active = true;
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.ANIMAL_HIT_WHILE_ALIVE, new int[1]));
				fHealth = -1f;
				ChangeState(eAnimalState.DEAD);
				if (!bDead)
				{
					Die(true);
				}
				fHealth = 0f;
			}
			break;
		case (int)eEventTypes.BULLET_SHOT:
			break;
		case (int)eEventTypes.EXPLOSION:
			// Explosions are not filtered by target, so every living zombie takes damage scaled by
			// GameRules from its distance to the center.
			if (nState != (int)eAnimalState.DEAD)
			{
				Vector3 explosionCenter = (Vector3)e.data[0];
				float explosionRadius = RuntimeServices.UnboxSingle(e.data[1]);
				float explosionDamage = RuntimeServices.UnboxSingle(e.data[2]);
				fHealth -= GameRules.CalculateExplosionDamage(explosionCenter, transform.position, explosionRadius, explosionDamage);
				if (fHealth <= 0f)
				{
					ChangeState(eAnimalState.DEAD);
					if (!bDead)
					{
						Die(false);
					}
					break;
				}
			}
			break;
		case (int)eEventTypes.GAMEOVER:
			UnityEngine.Object.Destroy(gameObject);
			break;
		case (int)eEventTypes.SET_ENEMY_PATH:
		{
			GameObject who = (GameObject)e.data[0];
			Transform node = (Transform)e.data[1];
			if (who == gameObject)
			{
				// Descends the hierarchy taking only the first child at each level until it
				// reaches a node with no children. For example, node with children [A, C] and A
				// with child B pushes A's position, then B's. The starting node itself is never
				// pushed.
				while (true)
				{
					bool hasChild = false;
					IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(node);
					while (enumerator.MoveNext())
					{
						Transform child = (Transform)enumerator.Current;
						thePath.Push(child.position);
						UnityRuntimeServices.Update(enumerator, child);
						node = child;
						UnityRuntimeServices.Update(enumerator, child);
						hasChild = true;
						break;
					}
					if (!hasChild)
					{
						break;
					}
				}
			}
			break;
		}
		case (int)eEventTypes.SET_ENEMY_HEALTH:
		{
			GameObject x = (GameObject)e.data[0];
			wDamage = RuntimeServices.UnboxSingle(e.data[1]);
			if (x == gameObject)
			{
				// Sets both current and maximum health, so the bar starts full. An exploder halves
				// both; for example, 80 becomes 40.
				fHealth = wDamage;
				fHealthMax = wDamage;
				if (isExploder)
				{
					fHealth /= 2f;
					fHealthMax = fHealth;
				}
			}
			break;
		}
		case (int)eEventTypes.SET_ENEMY_ATTACK:
			// Exploders keep their attackDamage, because it also sets their blast damage.
			if (RuntimeServices.EqualityOperator(e.data[0], gameObject) && !isExploder)
			{
				attackDamage = RuntimeServices.UnboxSingle(e.data[1]);
			}
			break;
		case (int)eEventTypes.SET_ENEMY_GOLD:
			if (RuntimeServices.EqualityOperator(e.data[0], gameObject))
			{
				nGoldToAdd = RuntimeServices.UnboxInt32(e.data[1]);
			}
			break;
		case (int)eEventTypes.PAUSE_GAME:
			// data[0] true pauses, false resumes; every animation state is toggled so clips hold
			// their current frame.
			if (RuntimeServices.UnboxBoolean(e.data[0]))
			{
				// While bPaused is set, Update does nothing.
				bPaused = true;
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(animationNode);
				while (enumerator.MoveNext())
				{
					AnimationState anState = (AnimationState)enumerator.Current;
					anState.enabled = false;
					UnityRuntimeServices.Update(enumerator, anState);
				}
			}
			else
			{
				bPaused = false;
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(animationNode);
				while (enumerator.MoveNext())
				{
					AnimationState anState = (AnimationState)enumerator.Current;
					anState.enabled = true;
					UnityRuntimeServices.Update(enumerator, anState);
				}
			}
			break;
		}
	}

	public virtual void Update()
	{
		if (!bPaused)
		{
			if (fHitTime <= 0f)
			{
				// The random idle sound is replayed 8 to 22 seconds after the last one.
				// randomSounds must be non-empty.
				StateFunc.Call(new object[0]);
				countdownToRandomSound -= Time.deltaTime;
				if (countdownToRandomSound < 0f)
				{
					audio.PlayOneShot(randomSounds[UnityEngine.Random.Range(0, randomSounds.Length)]);
					countdownToRandomSound = UnityEngine.Random.Range(8f, 22f);
				}
				// Zeroing y before LookAt turns the zombie only about the vertical axis, and the
				// original height is then restored.
				float height = transform.position.y;
				Vector3 copy = transform.position;
				copy.y = 0f;
				transform.position = copy;
				Vector3 copy2 = endPoint;
				copy2.y = 0f;
				transform.LookAt(copy2);
				Vector3 copy3 = transform.position;
				copy3.y = height;
				transform.position = copy3;
				// The green bar sits at x = 0 and is scaled to the health ratio, while the red bar
				// starts where green ends and fills the remainder. At 75/100 health, green has
				// scale 0.75, and red sits at 0.75 with scale 0.25. Checking fHealthMax avoids
				// dividing by zero.
				if (healthRed != null && healthGreen != null && fHealthMax != 0f)
				{
					Vector3 copy4 = healthRed.localPosition;
					copy4.x = fHealth / fHealthMax;
					healthRed.localPosition = copy4;
					Vector3 copy5 = healthRed.localScale;
					copy5.x = 1f - fHealth / fHealthMax;
					healthRed.localScale = copy5;
					Vector3 copy6 = healthGreen.localPosition;
					copy6.x = 0f;
					healthGreen.localPosition = copy6;
					Vector3 copy7 = healthGreen.localScale;
					copy7.x = fHealth / fHealthMax;
					healthGreen.localScale = copy7;
				}
			}
			else
			{
				fHitTime -= Time.deltaTime;
				if (fHitTime < 0f)
				{
					fHitTime = 0f;
				}
			}
		}
	}

	/// <summary>
	/// Once within range, the zombie snaps to exactly attackDistance from endPoint and switches to
	/// attack.
	/// </summary>
	public virtual void Walk()
	{
		transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed);
		if (NearCamera() && fHitTime == 0f)
		{
			transform.position = GetAttackLocation();
			ChangeState(eAnimalState.ATTACK);
		}
	}

	public virtual void WalkIn()
	{
		// This yields 5 to 14.
		fMaxStateTime = UnityEngine.Random.Range(5, 15);
		fStateTime = 0f;

		if (animationNode != null)
		{
			animationNode.CrossFade(SZ_WALK, 0.3f);
		}
	}

	public virtual void WalkOut()
	{
	}

	/// <summary>
	/// Run moves at runSpeed, which SetupDifficulty does not scale.
	/// </summary>
	public virtual void Run()
	{
		transform.Translate(Vector3.forward * Time.deltaTime * runSpeed);
		if (NearCamera() && fHitTime == 0f)
		{
			transform.position = GetAttackLocation();
			ChangeState(eAnimalState.ATTACK);
		}
	}

	public virtual void RunIn()
	{
		// This yields 2 or 3.
		fMaxStateTime = UnityEngine.Random.Range(2, 4);
		fStateTime = 0f;

		if (animationNode != null)
		{
			animationNode.CrossFade(SZ_RUN, 0.1f);
		}
	}

	public virtual void RunOut()
	{
	}

	/// <summary>
	/// After fMaxStateTime, which DeadIn sets to 1 second, both branches destroy the object. With
	/// bSpawnDrop set, it first switches to WALK, which restores scale through DeadOut and runs
	/// WalkIn, then rescales stats and clears bDead.
	/// </summary>
	public virtual void Dead()
	{
		fStateTime += Time.deltaTime;
		if (fStateTime <= fMaxStateTime)
		{
			return;
		}
		if (bSpawnDrop)
		{
			ChangeState(eAnimalState.WALK);
			SetupDifficulty();
			bDead = false;
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void DeadIn()
	{
		fMaxStateTime = 1f;
		fStateTime = 0f;
		audio.Play();

		if (animationNode != null)
		{
			animationNode.CrossFade(SZ_DEATH, 0.3f);
		}
	}

	public virtual void DeadOut()
	{
		transform.root.localScale = originalScale;
	}

	/// <summary>
	/// The exit callback runs before nState changes, and the entry method runs before the new
	/// callbacks are installed.
	/// </summary>
	public virtual void ChangeState(eAnimalState newState)
	{
		if ((int)newState == nState)
		{
			return;
		}
		StateOutFunc.Call(new object[0]);
		nState = (int)newState;
		switch (newState)
		{
		case eAnimalState.WALK:
			WalkIn();
			StateOutFunc = new StateCallback(WalkOut);
			StateFunc = new StateCallback(Walk);
			break;
		case eAnimalState.RUN:
			RunIn();
			StateOutFunc = new StateCallback(RunOut);
			StateFunc = new StateCallback(Run);
			break;
		case eAnimalState.DEAD:
			DeadIn();
			StateOutFunc = new StateCallback(DeadOut);
			StateFunc = new StateCallback(Dead);
			break;
		case eAnimalState.ATTACK:
			AttackIn();
			StateOutFunc = new StateCallback(AttackOut);
			StateFunc = new StateCallback(Attack);
			break;
		}
	}

	/// <summary>
	/// Measures distance on the level plane, and the comparison is strict. With the default
	/// attackDistance of 10, 9.9 is near but 10 is not.
	/// </summary>
	public virtual bool NearCamera()
	{
		Vector3 copy = transform.position;
		copy.y = 0f;
		Vector3 copy2 = endPoint;
		copy2.y = 0f;
		if (Vector3.Distance(copy, copy2) >= attackDistance)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the point attackDistance behind endPoint along the zombie's facing, at its own
	/// height. With endPoint at the origin, facing +z and a distance of 10, the result is (0, y,
	/// -10).
	/// </summary>
	public virtual Vector3 GetAttackLocation()
	{
		Vector3 location = endPoint - transform.forward * attackDistance;
		location.y = transform.position.y;
		return location;
	}

	/// <summary>
	/// A non-exploder re-aims at the camera's current position. An exploder detonates as soon as it
	/// reaches attack range.
	/// </summary>
	public virtual void AttackIn()
	{
		if (!isExploder)
		{
			if (animationNode != null)
			{
				animationNode.CrossFade(SZ_ATTACK, 0.3f);
			}

			endPoint = Camera.main.transform.position;
			endPoint.y = transform.position.y;
		}
		else
		{
			Explode();
		}
	}

	/// <summary>
	/// Damage is sent each time the accumulated time exceeds attackInterval. timeTillAttack is not
	/// reset on entry, so time carried over from earlier attacks counts toward the next hit.
	/// bloodEmit and blood must be assigned.
	/// </summary>
	public virtual void Attack()
	{
		timeTillAttack += Time.deltaTime;
		if (timeTillAttack > attackInterval)
		{
			timeTillAttack = 0f;
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.TAKE_DAMAGE, new float[1] { attackDamage }));
			UnityEngine.Object.Instantiate(blood, bloodEmit.transform.position, Quaternion.identity);
		}
		if (!audio.isPlaying)
		{
			audio.clip = attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)];
			audio.Play();
		}
	}

	public virtual void AttackOut()
	{
	}
}
