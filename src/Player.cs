/*
 * Controls the first-person shooter player. It turns keyboard and joystick input into
 * camera-holder rotation, fires raycasts from the current weapon's scope centre, and turns hits
 * into game events and spawned effects. It also tracks health against incoming damage events.
 * Awake builds the shoot, reload and weapon-cycle buttons and registers for events; Start puts
 * them on screen and enables input, and LevelEnd or pausing takes them off again. nWeapon indexes
 * the active entry of weapons, and weaponButtons grows in step with weapons, so the same index
 * picks the button shown. Each change to fHealth is copied into StatisticsManager.fPlayerHealth.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Player : IListener
{
	/// <summary>
	/// Weapons the player owns. AddWeapon replaces this array with a longer one, so nWeapon and
	/// weaponButtons must stay in range of it.
	/// </summary>
	public Weapon[] weapons;

	/// <summary>
	/// Indexed by gun type number, from the bought-gun loop in Awake and from UNLOCKED_WEAPON
	/// events.
	/// </summary>
	public Weapon[] unlockableWeapons;

	public Texture2D shootTexture;

	/// <summary>
	/// Entered as percentages of the screen and converted to pixels in Awake; for example 20 on a
	/// 1280-wide screen becomes 256.
	/// </summary>
	public Vector2 shootSize;

	public bool isEndless;

	public Vector2 angleMax;

	public GameObject blood;

	/// <summary>
	/// Set by the reload button, and cleared in Update once the active weapon reports full ammo.
	/// </summary>
	public bool bReload;

	public GameObject explosion;

	public float fHealthMax;

	public float fHealth;

	public Texture2D damageIMG;

	public GameObject debrisMetal;

	public GameObject debrisDirt;

	public GameObject debrisDarkWood;

	public GameObject debrisLightWood;

	public GameObject debrisConcrete;

	public AudioClip[] hurtSounds;

	public AudioClip[] deathSounds;

	[NonSerialized]
	public static Weapon[] s_weapons;

	/// <summary>
	/// Gates all of Update's work and is toggled by Start, LevelEnd, pausing and the level start
	/// and over hooks.
	/// </summary>
	private bool bCanCheckInput;

	private bool canChangeScope;

	private MyLabel reloadLabel;

	[NonSerialized]
	public static MyButton shootButton;

	private Camera mainCamera;

	/// <summary>
	/// Index of the active weapon; it wraps to 0 when cycling past the last weapon.
	/// </summary>
	private int nWeapon;

	private Vector2 scopeLocation;

	/// <summary>
	/// Opacity of the pulsing reload label, kept within 0 to 1 by Update.
	/// </summary>
	private float reloadAlpha;

	/// <summary>
	/// Either +1 or -1, flipped by Update whenever reloadAlpha hits a bound.
	/// </summary>
	private float reloadAlphaMult;

	/// <summary>
	/// Slot 0 is the bottom strip set in Awake; slot 1 is refreshed each frame to the active
	/// weapon's zoom button.
	/// </summary>
	private Rect[] clickBoundary;

	private Vector2 randomScopeMovement;

	private Vector2 accumTime;

	private Vector3 originalCameraPosition;

	private UnityScript.Lang.Array weaponButtons;

	private Vector2 angleRotation;

	private MyTexture zoomBGTex;

	private MyTexture zoomThumbTex;

	private Vector2 rotateSpeed;

	private MyButton reloadButton;

	private MyTexture damageTex;

	private float yRotMax;

	private float yRotMin;

	/// <summary>
	/// Pitch in degrees, rebuilt from originalRotation on every rotate call and clamped to
	/// yRotMin..yRotMax.
	/// </summary>
	private float yRot;

	[NonSerialized]
	public static float xRot;

	private bool bPaused;

	public GameObject scopePref;

	private GameObject scopeObj;

	/// <summary>
	/// Base orientation that every rotate call starts from, so yRot and xRot act as absolute
	/// angles.
	/// </summary>
	private Quaternion originalRotation;

	public GameObject explosionEffect;

	private UnityScript.Lang.Array buttonAreas;

	private UnityScript.Lang.Array buttonReactions;

	/// <summary>
	/// Defaults only; Awake overwrites both health values with StatisticsManager's maximum.
	/// </summary>
	public Player()
	{
		isEndless = true;
		fHealthMax = 100;
		fHealth = fHealthMax;
		canChangeScope = true;
		reloadAlpha = 1;
		reloadAlphaMult = -1;
		clickBoundary = new Rect[2];
		weaponButtons = new UnityScript.Lang.Array();
		rotateSpeed = new Vector2(20, 20);
		yRotMax = 80;
		yRotMin = -80;
		buttonAreas = new UnityScript.Lang.Array();
		buttonReactions = new UnityScript.Lang.Array();
	}

	public virtual void Awake()
	{
		fHealthMax = StatisticsManager.GetPlayerMaxHealth();
		fHealth = StatisticsManager.GetPlayerMaxHealth();
		StatisticsManager.fPlayerHealth = fHealth;
		originalRotation = transform.rotation;
		s_weapons = weapons;
		bReload = false;
		// Takes the first camera that Camera.allCameras lists, and remembers its start position.
		mainCamera = Camera.allCameras[0];
		originalCameraPosition = mainCamera.transform.position;
		// A strip two button-heights tall across the bottom of the screen.
		clickBoundary[0] = new Rect(0, Screen.height - GUIManager.g_ButtonSize.y * 2, Screen.width, GUIManager.g_ButtonSize.y * 2);
		shootSize.x = shootSize.x / 100f * Screen.width;
		shootSize.y = shootSize.y / 100f * Screen.height;
		damageTex = new MyTexture(new Rect(0, 0, Screen.width, Screen.height), damageIMG);
		// Bottom-right shoot button, enlarged by 1.25 when no ad banner is shown; for example,
		// 200x100 pixels with adHeight 0 becomes 250x125 at (width-250, height-125).
		shootButton = new MyButton(new Rect(Screen.width - shootSize.x * (StatisticsManager.adHeight != 0 ? 1 : 1.25f), Screen.height - shootSize.y * (StatisticsManager.adHeight != 0 ? 1 : 1.25f), shootSize.x * (StatisticsManager.adHeight != 0 ? 1 : 1.25f), shootSize.y * (StatisticsManager.adHeight != 0 ? 1 : 1.25f)), "Shoot", false, false, shootTexture, delegate(MyButton e)
		{
			// Ignores taps while the weapon wants to reload. Bullets are checked before and after
			// Shoot so that only the shot that empties the gun switches the button text and adds
			// the reload label.
			if (!weapons[nWeapon].ShouldReload())
			{
				bool hadBullets = weapons[nWeapon].HasBullets();
				Shoot();
				if (hadBullets && !weapons[nWeapon].HasBullets())
				{
					shootButton.text = "Reload";
					reloadLabel = new MyLabel(new Rect(Screen.width/2 - GUIManager.g_ButtonSize.x/2 - weapons[nWeapon].gunSize.x, Screen.height - weapons[nWeapon].gunSize.y * 1.5f - StatisticsManager.adHeight, GUIManager.g_ButtonSize.x, weapons[nWeapon].gunSize.y/2), "Reload", null, new UnityEngine.Color(53f/255f, 224f/255f, 0f/255f, 1f));
					GUIManager.Add(reloadLabel, 0);
				}
			}
		}, new UnityScript.Lang.Array(new object[1]));
		// Sits just right of centre; when an ad banner is present it is half height and lifted by
		// adHeight.
		reloadButton = new MyButton(new Rect(Screen.width / 2 + GUIManager.g_ButtonSize.x/2, Screen.height - ((StatisticsManager.adHeight == 0) ? GUIManager.g_ButtonSize.y : GUIManager.g_ButtonSize.y/2) - StatisticsManager.adHeight, GUIManager.g_ButtonSize.x, ((StatisticsManager.adHeight == 0) ? GUIManager.g_ButtonSize.y : GUIManager.g_ButtonSize.y/2) ), "Reload", false, false, delegate(object e)
		{
			// Only starts a reload when the weapon is not full; Update then calls Reload each
			// frame until it is.
			if (!weapons[nWeapon].FullAmmo())
			{
				bReload = true;
				audio.PlayOneShot(weapons[nWeapon].reload);
			}
		}, new UnityScript.Lang.Array(new int[1]));
		// Input stays off until Start runs.
		bCanCheckInput = false;
		for (int i = 0; i < weapons.Length; i++)
		{
			weapons[i].Init();
			// One cycle button per weapon, placed left of centre above any ad banner. Its userData
			// carries this Player, which the handler reads back.
			weaponButtons.Push(new MyButton(new Rect(Screen.width/2 - GUIManager.g_ButtonSize.x/2 - weapons[i].gunSize.x, Screen.height - weapons[i].gunSize.y - StatisticsManager.adHeight, weapons[i].gunSize.x, weapons[i].gunSize.y), string.Empty, false, false, weapons[i].gunTexture, delegate(MyButton e)
			{
				// Cycling does nothing when only one weapon is owned.
				if (weapons.Length != 1)
				{
					object data = e.userData[0];
					if (!(data is Player))
					{
						// userData is untyped, so the Boo runtime coerces it back to Player.
						data = RuntimeServices.Coerce(data, typeof(Player));
					}
					Player player = (Player) data;
					GUIManager.Remove(player.reloadLabel);
					player.reloadLabel = null;
					// Hides the old button and ends the old gun before advancing. For example,
					// with 3 weapons and nWeapon 2, the index becomes 3, which wraps to 0, and the
					// new gun's button is shown.
					GUIManager.Remove(player.weaponButtons[player.nWeapon] as MyButton);
					player.weapons[player.nWeapon].GunEnd();
					player.nWeapon = player.nWeapon + 1;
					if (player.nWeapon >= player.weapons.Length)
					{
						player.nWeapon = 0;
					}
					GUIManager.Add(player.weaponButtons[player.nWeapon] as MyButton);
					player.weapons[player.nWeapon].GunBegin();
					// An empty gun gets the reload label and "Reload" text at once; otherwise the
					// shoot text is restored.
					if (!player.weapons[player.nWeapon].HasBullets())
					{
						player.reloadLabel = new MyLabel(new Rect(Screen.width/2 - GUIManager.g_ButtonSize.x/2 - player.weapons[player.nWeapon].gunSize.x, Screen.height - player.weapons[player.nWeapon].gunSize.y * 1.5f - StatisticsManager.adHeight, GUIManager.g_ButtonSize.x, player.weapons[player.nWeapon].gunSize.y/2), "Reload", null, new UnityEngine.Color(53f/255f, 224f/255f, 0f/255f, 1f));
						GUIManager.Add(player.reloadLabel, 0);
						shootButton.text = "Reload";
					}
					else
					{
						shootButton.text = "Shoot";
					}
				}
			}, new UnityScript.Lang.Array(this)));
		}
		// OnDestroy unregisters this same set of event types.
		EventSystem.Register(this, (int)eEventTypes.LEVEL_END);
		EventSystem.Register(this, (int)eEventTypes.LEVEL_BEGIN);
		EventSystem.Register(this, (int)eEventTypes.WAVE_BEGIN);
		EventSystem.Register(this, (int)eEventTypes.NEXT_WAVE);
		EventSystem.Register(this, (int)eEventTypes.STOP_INPUT);
		EventSystem.Register(this, (int)eEventTypes.ZOOM_IN_OUT);
		EventSystem.Register(this, (int)eEventTypes.SHOW_HUD);
		EventSystem.Register(this, (int)eEventTypes.TAKE_DAMAGE);
		EventSystem.Register(this, (int)eEventTypes.EXPLOSION);
		EventSystem.Register(this, (int)eEventTypes.PAUSE_GAME);
		EventSystem.Register(this, (int)eEventTypes.UNLOCKED_WEAPON);
		EventSystem.Register(this, (int)eEventTypes.PLAYER_EXPLOSION);
		EventSystem.Register(this, (int)eEventTypes.ADD_TO_MAX_HEALTH);
		EventSystem.Register(this, (int)eEventTypes.REMOVE_AD_BANNER);
		scopeLocation.x = Screen.width / 2;
		scopeLocation.y = Screen.height / 2;
		MiniMap.AddPlayer(transform);
		// Re-adds every gun marked bought, using the gun type number as the index into
		// unlockableWeapons.
		for (int gun = 0; gun < (int)StatisticsManager.eGunType.GUN_MAX; gun++)
			if (StatisticsManager.IsGunBought(gun))
				AddWeapon(gun);
	}

	/// <summary>
	/// Copies weapons into a UnityScript Array, appends unlockableWeapons[ind], converts back to a
	/// Weapon[], then calls Init and pushes a cycle button with the same handler as in Awake.
	/// Nothing stops the same ind being added twice.
	/// </summary>
	public virtual void AddWeapon(int ind)
	{
		Weapon weapon = unlockableWeapons[ind];
		UnityScript.Lang.Array list = new UnityScript.Lang.Array(weapons);
		list.Push(weapon);
		weapons = (Weapon[]) list.ToBuiltin(typeof(Weapon));
		int index = weapons.Length - 1;
		weapons[index].Init();
		weaponButtons.Push(new MyButton(new Rect(Screen.width/2 - GUIManager.g_ButtonSize.x/2 - weapons[index].gunSize.x, Screen.height - weapons[index].gunSize.y - StatisticsManager.adHeight, weapons[index].gunSize.x, weapons[index].gunSize.y), string.Empty, false, false, weapons[index].gunTexture, delegate(MyButton e)
		{
			if (weapons.Length != 1)
			{
				object data = e.userData[0];
				if (!(data is Player))
				{
					data = RuntimeServices.Coerce(data, typeof(Player));
				}
				Player player = (Player) data;
				GUIManager.Remove(player.reloadLabel);
				player.reloadLabel = null;
				GUIManager.Remove(player.weaponButtons[player.nWeapon] as MyButton);
				player.weapons[player.nWeapon].GunEnd();
				player.nWeapon = player.nWeapon + 1;
				if (player.nWeapon >= player.weapons.Length)
				{
					player.nWeapon = 0;
				}
				GUIManager.Add(player.weaponButtons[player.nWeapon] as MyButton);
				player.weapons[player.nWeapon].GunBegin();
				if (!player.weapons[player.nWeapon].HasBullets())
				{
					player.reloadLabel = new MyLabel(new Rect(Screen.width/2 - GUIManager.g_ButtonSize.x/2 - player.weapons[player.nWeapon].gunSize.x, Screen.height - player.weapons[player.nWeapon].gunSize.y * 1.5f - StatisticsManager.adHeight, GUIManager.g_ButtonSize.x, player.weapons[player.nWeapon].gunSize.y/2), "Reload", null, new UnityEngine.Color(53f/255f, 224f/255f, 0f/255f, 1f));	
					GUIManager.Add(player.reloadLabel, 0);
					shootButton.text = "Reload";
				}
				else
				{
					shootButton.text = "Shoot";
				}
			}
		}, new UnityScript.Lang.Array(this)));
	}

	public virtual void Start()
	{
		bReload = false;
		bCanCheckInput = true;
		// Begins the weapon at nWeapon, which is 0 unless it was changed earlier.
		weapons[nWeapon].GunBegin();
		GUIManager.Add(shootButton, 0, new UnityEngine.Color(53f/255f, 224f/255f, 0f/255f, 1f));
		GUIManager.Add(weaponButtons[nWeapon] as MyButton, 0);
		// A label made before Start, for example by cycling to an empty gun, is shown too.
		if(reloadLabel != null)
			GUIManager.Add(reloadLabel, 0);
		scopeLocation.x = Screen.width / 2;
		scopeLocation.y = Screen.height / 2;
		GUIManager.Add(reloadButton);
		Joystick.RegisterJoystickMoved(RotatePlayerBasedOnJoystick);
	}

	/// <summary>
	/// Removes the event, minimap and joystick hooks made in Awake and Start, then runs LevelEnd to
	/// clear the HUD.
	/// </summary>
	public virtual void OnDestroy()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_END);
		EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_BEGIN);
		EventSystem.UnRegister(this, (int)eEventTypes.STOP_INPUT);
		EventSystem.UnRegister(this, (int)eEventTypes.ZOOM_IN_OUT);
		EventSystem.UnRegister(this, (int)eEventTypes.SHOW_HUD);
		EventSystem.UnRegister(this, (int)eEventTypes.TAKE_DAMAGE);
		EventSystem.UnRegister(this, (int)eEventTypes.EXPLOSION);
		EventSystem.UnRegister(this, (int)eEventTypes.WAVE_BEGIN);
		EventSystem.UnRegister(this, (int)eEventTypes.NEXT_WAVE);
		EventSystem.UnRegister(this, (int)eEventTypes.PAUSE_GAME);
		EventSystem.UnRegister(this, (int)eEventTypes.UNLOCKED_WEAPON);
		EventSystem.UnRegister(this, (int)eEventTypes.PLAYER_EXPLOSION);
		EventSystem.UnRegister(this, (int)eEventTypes.ADD_TO_MAX_HEALTH);
		EventSystem.UnRegister(this, (int)eEventTypes.REMOVE_AD_BANNER);
		MiniMap.RemovePlayer(transform);
		Joystick.UnRegisterJoystickMoved(RotatePlayerBasedOnJoystick);
		LevelEnd();
	}

	/// <summary>
	/// Squares each axis but keeps its sign, so small deflections turn slowly: 0.5 gives 0.25 and
	/// -0.5 gives -0.25. At full deflection it turns 60 degrees per second, with vertical input
	/// inverted.
	/// </summary>
	public virtual void RotatePlayerBasedOnJoystick(Vector2 offset)
	{
		float speed = 60;
		offset.x = offset.x * Mathf.Abs(offset.x);
		offset.y = offset.y * Mathf.Abs(offset.y);


		// Resetting to originalRotation first means Rotate applies the accumulated angles rather
		// than adding to the last frame's turn.
		transform.rotation = originalRotation;
		offset.y = -offset.y;
		yRot += offset.y * Time.deltaTime * speed;
		xRot += offset.x * Time.deltaTime * speed;

		if (yRot > yRotMax)
		{
			yRot = yRotMax;
		}
		if (yRot < yRotMin)
		{
			yRot = yRotMin;
		}

		transform.Rotate(yRot, xRot, 0);
	}

	/// <summary>
	/// WASD turns at 100 degrees per second using the same reset-and-rotate scheme as the joystick;
	/// W pitches by lowering yRot.
	/// </summary>
	public virtual void RotatePlayerKeyboard()
	{
		float speed = 100;
		transform.rotation = originalRotation;

		if (Input.GetKey(KeyCode.A))
			xRot -= Time.deltaTime * speed;
		if (Input.GetKey(KeyCode.W))
			yRot -= Time.deltaTime * speed;
		if (Input.GetKey(KeyCode.D))
			xRot += Time.deltaTime * speed;
		if (Input.GetKey(KeyCode.S))
			yRot += Time.deltaTime * speed;

		if (yRot > yRotMax)
		{
			yRot = yRotMax;
		}
		if (yRot < yRotMin)
		{
			yRot = yRotMin;
		}

		transform.Rotate(yRot, xRot, 0);
	}


	/// <summary>
	/// Dispatches the registered event types; STOP_INPUT is handled exactly like LEVEL_END.
	/// </summary>
	public override void CheckEvent(MyEvent e)
	{
		int type = e.type;
		if (type == (int)eEventTypes.LEVEL_END)
		{
			LevelEnd();
		}
		else if (type == (int)eEventTypes.LEVEL_BEGIN)
		{
			LevelBegin();
		}
		else if (type == (int)eEventTypes.STOP_INPUT)
		{
			LevelEnd();
		}
		else if (type == (int)eEventTypes.TAKE_DAMAGE)
		{
			// Damage is ignored once health is at or below 0.
			if (fHealth > 0)
			{
				// The first hit from full health puts the damage overlay on screen, fully
				// transparent.
				if (fHealth == fHealthMax)
				{
				    GUIManager.Add(damageTex);
				    damageTex.alpha = 0;
				}
				float damage = RuntimeServices.UnboxSingle(e.data[0]);
				fHealth -= damage;
				// Overlay opacity rises by damage/100, so 25 damage adds 0.25; Update fades it
				// back down.
				damageTex.alpha = damageTex.alpha + damage/100f;
				Hurt();
				StatisticsManager.fPlayerHealth = fHealth;
			}
		}
		else if (type == (int)eEventTypes.PAUSE_GAME)
		{
			// data[0] holds the pause flag. Pausing clears the same HUD items as LevelEnd but
			// leaves the gun running; unpausing restores them as Start does.
			bPaused = RuntimeServices.UnboxBoolean(e.data[0]);
			if (bPaused)
			{
				bCanCheckInput = false;
				GUIManager.Remove(shootButton);
				GUIManager.Remove(weaponButtons[nWeapon] as MyButton);
				GUIManager.Remove(reloadLabel);
				GUIManager.Remove(reloadButton);
				Joystick.UnRegisterJoystickMoved(RotatePlayerBasedOnJoystick);
			}
			else
			{
				bCanCheckInput = true;
				GUIManager.Add(reloadButton);
				Joystick.RegisterJoystickMoved(RotatePlayerBasedOnJoystick);
				GUIManager.Add(shootButton, 0, new UnityEngine.Color(53f/255f, 224f/255f, 0f/255f, 1f));
				GUIManager.Add(weaponButtons[nWeapon] as MyButton, 0);
				if (reloadLabel != null)
					GUIManager.Add(reloadLabel, 0);
			}
		}
		else if (type == (int)eEventTypes.UNLOCKED_WEAPON)
		{
			int ind = RuntimeServices.UnboxInt32(e.data[0]);
			AddWeapon(ind);
		}
		else if (type == (int)eEventTypes.PLAYER_EXPLOSION)
		{
			// data holds the blast position, maximum distance and maximum damage, which GameRules
			// turns into the damage taken at this player's position.
			Vector3 explLocation = (Vector3) e.data[0];
			float maxDistance = RuntimeServices.UnboxSingle(e.data[1]);
			float maxDamage = RuntimeServices.UnboxSingle(e.data[2]);
			fHealth -= GameRules.CalculateExplosionDamage(explLocation, transform.position, maxDistance, maxDamage);
			StatisticsManager.fPlayerHealth = fHealth;
		}
		else if (type == (int)eEventTypes.ADD_TO_MAX_HEALTH)
		{
			float reward = RuntimeServices.UnboxSingle(e.data[0]);
			// Raises only the cap; current health is unchanged.
			fHealthMax += reward;
		}
		else if (type == (int)eEventTypes.REMOVE_AD_BANNER)
		{
			UpdateItemsAffectedByAds();
		}
	}

	/// <summary>
	/// Plays a random death or hurt clip (the int Random.Range excludes its upper bound, so any
	/// clip index can be picked) and raises GAMEOVER at 0 or below.
	/// </summary>
	public virtual void Hurt()
	{
		if (fHealth <= 0)
		{
			audio.PlayOneShot(deathSounds[UnityEngine.Random.Range(0, deathSounds.Length)]);
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.GAMEOVER, new UnityScript.Lang.Array(new int[1])));
		}
		else
		{
			audio.PlayOneShot(hurtSounds[UnityEngine.Random.Range(0, hurtSounds.Length)]);
		}
		StatisticsManager.fPlayerHealth = fHealth;
	}

	/// <summary>
	/// Ends the active gun, stops input and takes all player HUD items and the joystick hook away.
	/// </summary>
	public virtual void LevelEnd()
	{
		weapons[nWeapon].GunEnd();
		bCanCheckInput = false;
		GUIManager.Remove(shootButton);
		GUIManager.Remove(weaponButtons[nWeapon] as MyButton);
		GUIManager.Remove(reloadLabel);
		GUIManager.Remove(reloadButton);
		Joystick.UnRegisterJoystickMoved(RotatePlayerBasedOnJoystick);
	}

	public virtual void LevelBegin()
	{
	}

	public virtual void Update()
	{
		if (bCanCheckInput)
		{
			RotatePlayerKeyboard();
			if(damageTex != null)
			{
				// Fades the damage overlay by 0.03 per second, so an alpha of 0.3 clears in 10
				// seconds, and floors it at 0.
				damageTex.alpha = damageTex.alpha - Time.deltaTime * 0.03f;
				if(damageTex.alpha < 0)
					damageTex.alpha = 0;
			}

			// Phase accumulators for the scope sway values.
			accumTime.x = accumTime.x + Time.deltaTime * 2;
			accumTime.y = accumTime.y + Time.deltaTime * 3;
			randomScopeMovement.x = Mathf.Cos(accumTime.x) * Mathf.Tan(accumTime.x) * Screen.width * .01f;
			randomScopeMovement.y = Mathf.Sin(accumTime.y) * Mathf.Sin(accumTime.y) * Screen.height * .01f;
			// Reloads every frame while the weapon asks for it or the reload button set bReload,
			// removing the pulsing label on entry.
			if (weapons[nWeapon].ShouldReload() || bReload)
			{
				if(reloadLabel != null)
				{
					GUIManager.Remove(reloadLabel);
					reloadLabel = null;
					reloadAlpha = 1;
				}
				weapons[nWeapon].Reload();
				if (weapons[nWeapon].FullAmmo())
				{
					bReload = false;
				}
			}
			weapons[nWeapon].Update();
			// Scope rects use top-down GUI y, so y is flipped for the screen; for example, a scope
			// at y 100 and height 50 on a 720-high screen gives 720-125 = 595.
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(weapons[nWeapon].scope.loc.x + weapons[nWeapon].scope.loc.width / 2,Screen.height  - (weapons[nWeapon].scope.loc.y + weapons[nWeapon].scope.loc.height / 2), 0.1f));
			Debug.DrawRay(ray.origin, ray.direction * 1000, new UnityEngine.Color(1, 0, 0, 1));

			clickBoundary[1] = weapons[nWeapon].zoomButton.loc;

			// Pulses the reload label between 0 and 1 at one unit per second, reversing direction
			// at each bound.
			if(reloadLabel != null)
			{
				reloadLabel.color.a = reloadAlpha;
				reloadAlpha += Time.deltaTime * reloadAlphaMult;
				if(reloadAlpha > 1)
				{
					reloadAlphaMult = reloadAlphaMult * -1;
					reloadAlpha = 1;
				}
				else if(reloadAlpha < 0)
				{
					reloadAlpha = 0;
					reloadAlphaMult = reloadAlphaMult * -1;
				}
			}

		}
	}

	public virtual void OnLevelStart()
	{
		bCanCheckInput = true;
	}

	public virtual void OnLevelOver()
	{
		bCanCheckInput = false;
	}



	/// <summary>
	/// With bullets, it fires, raises BULLET_SHOT and raycasts through the scope centre; without
	/// bullets, it plays the reload clip and still calls Fired.
	/// </summary>
	public virtual void Shoot()
	{
		if (weapons[nWeapon].HasBullets())
		{
			weapons[nWeapon].Fired();
			EventSystem.AddEvent(new MyEvent((int)eEventTypes.BULLET_SHOT, new UnityScript.Lang.Array(new int[1])));
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(weapons[nWeapon].scope.loc.x + weapons[nWeapon].scope.loc.width / 2,Screen.height  - (weapons[nWeapon].scope.loc.y + weapons[nWeapon].scope.loc.height / 2), 0.1f));
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				// Branch order matters: an explosive weapon overrides any tag, root-object tags
				// are checked before the hit collider's material tags, and untagged hits fall back
				// to dirt debris.
				if (weapons[nWeapon].bExplosion)
				{
					// Ray directions are unit length, so the effect spawns one unit back toward
					// the shooter. The event carries the weapon radius squared, not the radius.
					Instantiate(explosion, hit.point - ray.direction, UnityEngine.Quaternion.FromToRotation(new Vector3(1, 1, 1), ray.direction));
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.EXPLOSION, new UnityScript.Lang.Array(hit.collider.transform.root.position, weapons[nWeapon].radius * weapons[nWeapon].radius, weapons[nWeapon].damage)));
				}
				else if (hit.collider.transform.root.gameObject.tag == "Deer")
				{
					Instantiate(blood, hit.point, UnityEngine.Quaternion.Euler(hit.normal));
					// The animal is found by its root tag, and a headshot by the tag of the exact
					// collider hit.
					if (hit.collider.gameObject.tag == "Head")
					{
						EventSystem.AddEvent(new MyEvent((int)eEventTypes.ANIMAL_HEADSHOT, new UnityScript.Lang.Array(hit.collider.transform.root.gameObject, weapons[nWeapon].damage)));
					}
					else
					{
						EventSystem.AddEvent(new MyEvent((int)eEventTypes.ANIMAL_HIT, new UnityScript.Lang.Array(hit.collider.transform.root.gameObject, weapons[nWeapon].damage)));
					}
				}
				else if (hit.collider.transform.root.gameObject.tag == "Other")
				{
					Instantiate(blood, hit.point - ray.direction, UnityEngine.Quaternion.FromToRotation(new Vector3(1, 1, 1), ray.direction));
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.EXTRA_OBJECT_HIT, new UnityScript.Lang.Array(hit.collider.transform.root.gameObject, weapons[nWeapon].damage)));
				}
				else if (hit.collider.transform.root.gameObject.tag == "Explosive")
				{
					// Raises HIT_EXPLOSIVE for the collider, raises an explosion at the hit point
					// with fixed arguments, spawns effects and destroys the whole root object.
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.HIT_EXPLOSIVE, new UnityScript.Lang.Array(hit.collider.gameObject, weapons[nWeapon].damage)));
					Instantiate(debrisMetal, hit.point, UnityEngine.Quaternion.Euler(hit.normal));
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.EXPLOSION, new UnityScript.Lang.Array(hit.point, 1000, 2000)));
					Instantiate(explosionEffect, hit.collider.transform.root.position, UnityEngine.Quaternion.Euler(hit.normal));
					Destroy(hit.collider.transform.root.gameObject);
				}
				else if (hit.collider.gameObject.tag == "Metal")
				{
					Instantiate(debrisMetal, hit.point, UnityEngine.Quaternion.Euler(hit.normal));
				}
				else if (hit.collider.gameObject.tag == "Dirt")
				{
					Instantiate(debrisDirt, hit.point, UnityEngine.Quaternion.Euler(hit.normal));
				}
				else if (hit.collider.gameObject.tag == "Concrete")
				{
					Instantiate(debrisConcrete, hit.point, UnityEngine.Quaternion.Euler(hit.normal));
				}
				else if (hit.collider.gameObject.tag == "LightWood")
				{
					Instantiate(debrisLightWood, hit.point, UnityEngine.Quaternion.Euler(hit.normal));
				}
				else if (hit.collider.gameObject.tag == "DarkWood")
				{
					Instantiate(debrisDarkWood, hit.point, UnityEngine.Quaternion.Euler(hit.normal));
				}
				else
				{
					Instantiate(debrisDirt, hit.point, UnityEngine.Quaternion.Euler(hit.normal));
				}
			}

			audio.PlayOneShot(weapons[nWeapon].shoot);
		}
		else
		{
			audio.PlayOneShot(weapons[nWeapon].reload);
			weapons[nWeapon].Fired();
		}
	}

	public virtual void CheckButtonsMultiTouch()
	{
		int count = buttonAreas.length;
		for (int i = 0; i < count; i++)
		{
		}
	}

	/// <summary>
	/// Uses strict comparisons, so edges count as outside: for the rect (10,10,100,50), x=110 and
	/// y=10 are both outside. Each test runs only if the previous one passed.
	/// </summary>
	public virtual bool TouchInsideArea(Vector2 pos, Rect area)
	{
		bool inside = pos.x < area.x + area.width;
		if (inside)
		{
			inside = pos.x > area.x;
		}
		if (inside)
		{
			inside = pos.y < area.y + area.height;
		}
		if (inside)
		{
			inside = pos.y > area.y;
		}
		return inside;
	}

	public virtual void UpdateItemsAffectedByAds()
	{
	}
}
