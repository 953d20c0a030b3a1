// The scenes a Unity build of the game would hold, made in code: each object with the components
// and inspector values the scene file would give it. Art and sound are blank placeholders named
// after their field, so the screen record reads well.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Register maps each scene name to a builder method. Managers builds the persistent Managers
/// object once for the whole run, and the level builders share Player, HUD, Field, ZombiePrefab and
/// Route.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// This is set by the first Managers call and then kept. Later calls find it non-null and
	/// return, and Program.Show reads its AudioSource.
	/// </summary>
	public static GameObject managers;

	public static void Register()
	{
		Engine.RegisterScene("Boot", Boot);
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("SurvivalLevelSelect", LevelSelectScene);
		// Registers the scenes Level1 to Level4, which matches numLevels = 4 in Managers.
		for (int i = 1; i <= 4; i++)
		{
			// Each lambda captures its own copy of the level number. Capturing i itself would give
			// every level the value 5 once the loop ends.
			int level = i;
			Engine.RegisterScene("Level" + level, () => Level(level));
		}
		Engine.RegisterScene("Endless", Endless);
	}

	public static Texture2D Tex(string name)
	{
		// Every placeholder texture is 64 by 64 and only the name differs; the screen record
		// prints that name.
		return new Texture2D(64, 64) { name = name };
	}

	public static Font Font(string name)
	{
		return new Font { name = name };
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	/// <summary>
	/// The parent is set before localPosition, so the position is relative to the parent. With a
	/// null parent it is a world position.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	private static GameObject Prefab(string name)
	{
		return Engine.MakePrefab(new GameObject(name));
	}

	private static Camera MainCamera(Vector3 position)
	{
		GameObject go = Obj("Main Camera", null, position);
		// In Unity, Camera.main returns a camera tagged MainCamera, and Program.Show relies on
		// that.
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	/// <summary>
	/// Clips come in triples of name, length and wrap mode, for example "Idle", 1f, WrapMode.Loop.
	/// A length written as an int literal would make the (float) unboxing cast throw
	/// InvalidCastException, and a count that is not a multiple of three would index past the end.
	/// </summary>
	private static Animation Anim(GameObject go, params object[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		for (int i = 0; i < clips.Length; i += 3)
			anim.AddClip(new AnimationClip { length = (float)clips[i + 1], wrapMode = (WrapMode)clips[i + 2] }, (string)clips[i]);
		return anim;
	}

	/// <summary>Scene 0: the persistent managers (made once), and SingletonHack, which loads scene 1.</summary>
	private static void Boot()
	{
		// The managers are created before SingletonHack is added.
		Managers();
		Obj("SingletonHack", null, Vector3.zero).AddComponent<SingletonHack>();
	}

	/// <summary>
	/// The gun order here is the index used for the GunBase arrays, store.gunTex, the trophies and
	/// the unlockable weapons' gunType.
	/// </summary>
	public static readonly string[] GunNames = { "AK", "MK11", "M16", "HK" };

	public static void Managers()
	{
		// Without this guard a second call would build a second set of managers.
		if (managers != null)
			return;
		managers = Obj("Managers", null, new Vector3(0, 2, 20));
		GameObject m = managers;
		// This looping source is the music player that Program.Show reports.
		m.AddComponent<AudioSource>().loop = true;
		m.AddComponent<EventSystem>();
		m.AddComponent<GUIManager>();
		m.AddComponent<MyInput>();
		m.AddComponent<Joystick>();

		Level_Manager lm = m.AddComponent<Level_Manager>();
		lm.numLevels = 4;
		lm.gameCompleteFont = Font("gameCompleteFont");
		lm.gameCompleteFontSmall = Font("gameCompleteFontSmall");
		lm.fadeBG = Tex("fadeBG");
		lm.loadingImage = Tex("loadingImage");

		StatisticsManager sm = m.AddComponent<StatisticsManager>();
		sm.maxUpgrades = 5;
		sm.adBanner = Prefab("AdBanner");
		// These are parallel arrays indexed by gun. For example, index 1 (MK11) gets 1500 gold, 60
		// damage, a clip of 10 and a reload time of 3.
		int[] gold = { 1000, 1500, 2000, 3000 }, damage = { 40, 60, 50, 80 }, clip = { 30, 10, 20, 25 };
		float[] reload = { 2.5f, 3f, 3.5f, 4f };
		sm._GunBases = new GunBase[4];
		// Every gun gets the same upgrade increments.
		for (int i = 0; i < 4; i++)
			sm._GunBases[i] = new GunBase { szName = GunNames[i], nGold = gold[i], nDamage = damage[i], nReloadSpeed = reload[i], nClipSize = clip[i],
				upgrade = new GunUpgrade { nGoldIncrement = 0.5f, nDamageIncrement = 0.1f, nReloadSpeedIncrement = 0.05f, nClipSizeIncrement = 0.1f } };

		InGameStore store = m.AddComponent<InGameStore>();
		store.titleFontLarge = Font("titleFontLarge");
		store.titleFontSmall = Font("titleFontSmall");
		store.defaultStoreButtonBG = Tex("defaultStoreButtonBG");
		store.storeBG = Tex("storeBG");
		store.adTexture = Tex("adTexture");
		store.transparentBG = Tex("transparentBG");
		store.spinIcon = Tex("spinIcon");
		store.style = new GUIStyle();
		store.fontLarge = Font("fontLarge");
		store.purchaseComplete = Tex("purchaseComplete");
		store.nextTexture = Tex("nextTexture");
		store.prevTexture = Tex("prevTexture");
		store.storeItemTexture = Tex("storeItemTexture");
		store.healthTex = Tex("healthTex");
		store.goldTex = Tex("goldTex");
		store.gunTex = new Texture2D[4];
		for (int i = 0; i < 4; i++)
			store.gunTex[i] = Tex("gunTex" + GunNames[i]);
		// The store costs are set separately from the GunBase gold values; AK, for example, is
		// 2000 here against 1000 in GunBase.
		store.gunCost = new int[] { 2000, 4000, 6000, 10000 };

		TrophyRoom trophies = m.AddComponent<TrophyRoom>();
		List<_TrophyItem> items = new List<_TrophyItem>();
		// There are eleven award trophies, plus a Bought and an UpgradeMax trophy for each of the
		// four guns, 19 in all. Award descriptions repeat the trophy name.
		string[] awarded = { "100Kills", "500Kills", "2000Kills", "Complete30Waves", "Complete50Waves", "Complete80Waves", "50kGold", "200kGold", "1mGold", "200Health", "500Health" };
		foreach (string name in awarded)
			items.Add(new _TrophyItem { trophyName = name, description = name, background = Tex("trophy" + name) });
		foreach (string gun in GunNames)
		{
			items.Add(new _TrophyItem { trophyName = "Bought" + gun, description = "Bought " + gun, background = Tex("trophyBought" + gun) });
			items.Add(new _TrophyItem { trophyName = "UpgradeMax" + gun, description = "Upgrade Max " + gun, background = Tex("trophyUpgradeMax" + gun) });
		}
		trophies.trophies = items.ToArray();
		trophies.titleFontLarge = Font("titleFontLarge");
		trophies.titleFontSmall = Font("titleFontSmall");
		trophies.defaultStoreButtonBG = Tex("defaultStoreButtonBG");
		trophies.storeBG = Tex("trophyStoreBG");
		trophies.transparentBG = Tex("transparentBG");
		trophies.style = new GUIStyle();
		trophies.fontLarge = Font("fontLarge");
		trophies.nextTexture = Tex("nextTexture");
		trophies.prevTexture = Tex("prevTexture");
		trophies.storeItemTexture = Tex("storeItemTexture");
		trophies.notCompleteTexture = Tex("notCompleteTexture");

		m.AddComponent<Text2DManager>().achievementBG = Tex("achievementBG");

		// The scoreboard is a child of Managers with its own AudioSource for its sound.
		GameObject boardObj = Obj("Scoreboard", m.transform, Vector3.zero);
		boardObj.AddComponent<AudioSource>().clip = Clip("scoreboardSound");
		Scoreboard board = boardObj.AddComponent<Scoreboard>();
		board.background = Tex("scoreboardBackground");
		board.fadeImage = Tex("fadeImage");
		board.labelBG = Tex("labelBG");
		board.entryBG = Tex("entryBG");
		board.itemBG = Tex("itemBG");
		board.titleBG = Tex("titleBG");
		// These layout numbers are the inspector values that Scoreboard reads.
		board.size = new Rect(20, 5, 60, 90);
		board.titleSize = new Vector2(40, 10);
		board.titleGap = new Vector2(0, 5);
		board.itemGap = new Vector2(2, 2);
		board.itemSize = new Vector2(60, 10);
		board.entrySize = new Rect(62, 0, 15, 10);
		board.innerSpace = new Vector2(2, 0);
		board.titleFontLarge = Font("titleFontLarge");
		board.itemFontLarge = Font("itemFontLarge");
		board.titleFontSmall = Font("titleFontSmall");
		board.itemFontSmall = Font("itemFontSmall");

		MiniMap map = m.AddComponent<MiniMap>();
		map.enemyTex = Tex("enemyTex");
		map.playerTex = Tex("playerTex");
		map.minimapBackground = Tex("minimapBackground");
		map.playerRadar = Tex("playerRadar");

		Background music = m.AddComponent<Background>();
		music.winSound = Clip("winSound");
		music.headshotSound = Clip("headshotSound");

		GameOver over = m.AddComponent<GameOver>();
		over.gameoverSmall = Font("gameoverSmall");
		over.gameoverLarge = Font("gameoverLarge");
	}

	private static void MainMenu()
	{
		MainCamera(new Vector3(0, 1, -10));
		mainmenu menu = Obj("Menu", null, Vector3.zero).AddComponent<mainmenu>();
		menu.loading = Tex("loading");
		menu.fade = Tex("fade");
		menu.buttonBG = Tex("buttonBG");
		menu.backButtonBG = Tex("backButtonBG");
		menu.staticGeom = Obj("StaticGeometry", null, Vector3.zero);
	}

	private static void LevelSelectScene()
	{
		MainCamera(new Vector3(0, 1, -10));
		LevelSelect select = Obj("LevelSelect", null, Vector3.zero).AddComponent<LevelSelect>();
		select.loading = Tex("loading");
		select.fade = Tex("fade");
		select.backArrow = Tex("backArrow");
		select.titleFontLarge = Font("titleFontLarge");
		select.titleFontSmall = Font("titleFontSmall");
		select.storeBG = Tex("levelSelectBG");
		select.waveBG = Tex("waveBG");
		select.waveItemBG = Tex("waveItemBG");
		select.itemBorder = Tex("itemBorder");
		select.sceneBG = Tex("sceneBG");
		select.style = new GUIStyle();
		select.fontLarge = Font("fontLarge");
		string[] titles = { "Farm", "Forest", "Town", "Night" };
		select.items = new LevelSelect.LevelItem[4];
		// Item i uses the texture "level" + (i + 1) + "BG", so Farm gets level1BG. Every level
		// offers the waves 2, 5 and 10, with 20 and 30 as extra waves.
		for (int i = 0; i < 4; i++)
			select.items[i] = new LevelSelect.LevelItem { bg = Tex("level" + (i + 1) + "BG"), title = titles[i], waves = new int[] { 2, 5, 10 }, extraWaves = new int[] { 20, 30 } };
	}

	/// <summary>Shoot, Idle, Show and Reload clips on a gun node under the camera.</summary>
	private static Weapon Gun(Transform camera, string name, int gunType, int clipSize, float damage)
	{
		// As a child of the camera, the gun node moves with it, sitting 0.3 to the right, 0.3 down
		// and 0.5 ahead.
		GameObject node = Obj(name, camera, new Vector3(0.3f, -0.3f, 0.5f));
		Weapon w = new Weapon();
		w.gunType = gunType;
		w.gunNode = node;
		// Sets up the clip names Idle, Single_Shot, Show and Reload; only Idle loops.
		w.animNode = Anim(node, "Idle", 1f, WrapMode.Loop, "Single_Shot", 0.2f, WrapMode.Once, "Show", 0.5f, WrapMode.Once, "Reload", 2f, WrapMode.Once);
		w.muzzleFlashNode = Obj("Muzzle", node.transform, new Vector3(0, 0, 0.5f)).transform;
		w.muzzleFlashEffect = Prefab("MuzzleFlash");
		w.gunTexture = Tex("gunTexture" + name);
		w.gunSize = new Vector2(15, 15);
		w.ammoTexture = Tex("ammoTexture");
		w.ammoSize = new Vector2(1.5f, 4);
		w.ammoGap = new Vector2(0.2f, 0);
		w.scopeTexture = Tex("scopeTexture");
		w.scopeSize = new Vector2(20, 30);
		w.zoomInScopeSize = new Vector2(40, 60);
		w.zoomedInScope = Tex("zoomedInScope");
		w.zoomInPercentage = 0.1f;
		w.zoomButtonBG = Tex("zoomButtonBG");
		w.zoomFontSmall = Font("zoomFontSmall");
		w.zoomFontLarge = Font("zoomFontLarge");
		w.reloadTexture = Tex("reloadTexture");
		// Every gun gets the same reloadSpeed of 2; only the clip size, damage, name and gunType
		// vary.
		w.reloadSpeed = 2;
		w.clipSize = clipSize;
		w.shoot = Clip("shoot" + name);
		w.reload = Clip("reload" + name);
		w.damage = damage;
		return w;
	}

	/// <summary>A zombie: tagged Deer, a body box, a "Head" sphere, red and green bars, an animation node.</summary>
	private static GameObject ZombiePrefab(string name, bool exploder, GameObject blood, GameObject explosion)
	{
		GameObject root = Prefab(name);
		root.tag = "Deer";
		root.AddComponent<AudioSource>();
		BoxCollider body = root.AddComponent<BoxCollider>();
		// The body box spans 0 to 3.2 in height. The head sphere at 3.6 with radius 0.4 sits from
		// 3.2 to 4.0, and the bars at 4.5 hang above it.
		body.center = new Vector3(0, 1.6f, 0);
		body.size = new Vector3(1.2f, 3.2f, 1.2f);
		// The red and green bars share one position. Both are renderer children, so Show lists
		// their x scale.
		Obj("red", root.transform, new Vector3(0, 4.5f, 0)).AddComponent<Renderer>().material.mainTexture = Tex("red");
		Obj("green", root.transform, new Vector3(0, 4.5f, 0)).AddComponent<Renderer>().material.mainTexture = Tex("green");
		Anim(Obj("Model", root.transform, Vector3.zero), "Walk", 1f, WrapMode.Loop, "FastRun", 0.6f, WrapMode.Loop, "Attack", 1f, WrapMode.Loop, "Death", 1f, WrapMode.Once, "HitReaction", 0.5f, WrapMode.Once);
		GameObject head = Obj("Head", root.transform, new Vector3(0, 3.6f, 0));
		head.tag = "Head";
		head.AddComponent<SphereCollider>().radius = 0.4f;
		GameObject bloodEmit = Obj("BloodEmit", root.transform, new Vector3(0, 2, 0));
		Zombie z = root.AddComponent<Zombie>();
		// Exploders move and run faster and hit harder: speeds 2 and 4 with damage 30, against 1.5
		// and 3 with damage 5 for the others.
		z.moveSpeed = exploder ? 2 : 1.5f;
		z.runSpeed = exploder ? 4 : 3;
		z.animationNodeName = "Model";
		z.randomSounds = new[] { Clip("zombieGroan") };
		z.attackSounds = new[] { Clip("zombieAttack") };
		z.bloodEmit = bloodEmit;
		z.blood = blood;
		z.isExploder = exploder;
		z.explosion = explosion;
		z.fRadius = 400;
		z.attackDamage = exploder ? 30 : 5;
		return root;
	}

	private static Player MakePlayer(Camera cam, GameObject blood, GameObject explosion)
	{
		cam.gameObject.AddComponent<AudioSource>();
		Player p = cam.gameObject.AddComponent<Player>();
		// The pistol has gunType -1, a clip of 8 and damage 60. The four unlockable guns take
		// gunType 0 to 3 in GunNames order and start with their nodes deactivated.
		p.weapons = new[] { Gun(cam.transform, "Pistol", -1, 8, 60) };
		p.unlockableWeapons = new Weapon[4];
		// These clip sizes match the GunBase clip sizes in Managers.
		int[] clip = { 30, 10, 20, 25 };
		for (int i = 0; i < 4; i++)
		{
			p.unlockableWeapons[i] = Gun(cam.transform, GunNames[i], i, clip[i], 0);
			p.unlockableWeapons[i].gunNode.SetActiveRecursively(false);
		}
		p.shootTexture = Tex("shootTexture");
		p.shootSize = new Vector2(20, 25);
		p.isEndless = false;
		p.angleMax = new Vector2(80, 80);
		p.blood = blood;
		p.explosion = explosion;
		p.damageIMG = Tex("damageIMG");
		p.debrisMetal = Prefab("DebrisMetal");
		p.debrisDirt = Prefab("DebrisDirt");
		p.debrisDarkWood = Prefab("DebrisDarkWood");
		p.debrisLightWood = Prefab("DebrisLightWood");
		p.debrisConcrete = Prefab("DebrisConcrete");
		p.hurtSounds = new[] { Clip("hurtSound") };
		p.deathSounds = new[] { Clip("deathSound") };
		p.explosionEffect = Prefab("ExplosionEffect");
		return p;
	}

	private static HUD MakeHUD()
	{
		HUD hud = Obj("HUD", null, Vector3.zero).AddComponent<HUD>();
		foreach (string f in new[] { "itemsBG", "scoreBG", "deerLeft", "storeBackTexture", "pauseTexture", "playTexture", "fadeBG", "statisticsBackground", "redTex", "greenTex", "helpScreen", "hudMinimapBackground" })
			typeof(HUD).GetField(f).SetValue(hud, Tex(f));
		foreach (string f in new[] { "gameoverFont", "scoreFontSmall", "scoreFontLarge", "deerLeftFontLarge", "deerLeftFontSmall", "countdownFontSmall", "countdownFontLarge", "statisticsFontSmall", "statisticsFontLarge" })
			typeof(HUD).GetField(f).SetValue(hud, Font(f));
		return hud;
	}

	/// <summary>Ground tagged Dirt, the barrel, and scenery with RandomizeTexture, ScrollUVs and TextColor.</summary>
	private static void Field(GameObject explosionEffect)
	{
		GameObject ground = Obj("Ground", null, new Vector3(0, -0.5f, 0));
		ground.tag = "Dirt";
		// The box is 1 high and centred at y = -0.5, so the ground's top is at y = 0 and it spans
		// 600 by 600.
		ground.AddComponent<BoxCollider>().size = new Vector3(600, 1, 600);

		GameObject barrel = Obj("Barrel", null, new Vector3(6, 0, 25));
		barrel.tag = "Explosive";
		BoxCollider box = barrel.AddComponent<BoxCollider>();
		// The barrel box spans from the ground up to a height of 4.
		box.center = new Vector3(0, 2, 0);
		box.size = new Vector3(1.5f, 4, 1.5f);
		Explosive2 ex = barrel.AddComponent<Explosive2>();
		ex.explosionEffect = explosionEffect;

		GameObject sign = Obj("Billboard", null, new Vector3(-15, 3, 70));
		sign.AddComponent<Renderer>();
		sign.AddComponent<RandomizeTexture>().textures = new[] { Tex("billboardA"), Tex("billboardB"), Tex("billboardC") };

		GameObject sky = Obj("Clouds", null, new Vector3(0, 30, 200));
		sky.AddComponent<Renderer>().material.mainTexture = Tex("clouds");
		ScrollUVs scroll = sky.AddComponent<ScrollUVs>();
		scroll.uvChange = new Vector2(0.05f, 0.01f);
		scroll.bAddRandom = true;

		GameObject title = Obj("LevelText", null, Vector3.zero);
		title.AddComponent<GUIText>().text = "Survive";
		// The "Survive" text is given a red TextColor.
		title.AddComponent<TextColor>().color = new Color(1, 0, 0, 1);
	}

	private static void Level(int level)
	{
		Camera cam = MainCamera(new Vector3(0, 2, 0));
		// The blood and explosion prefabs are shared by the player and by every zombie type in the
		// level.
		GameObject blood = Prefab("Blood"), explosion = Prefab("Explosion"), effect = Prefab("ExplosionEffect");
		MakePlayer(cam, blood, explosion);

		GameObject mapCam = Obj("MinimapCamera", null, new Vector3(0, 100, 40));
		// A 90 degree turn about x points the minimap camera straight down from 100 units above z
		// = 40.
		mapCam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera worldCamera = mapCam.AddComponent<Camera>();

		MakeHUD();
		Field(effect);

		GameObject zombie = ZombiePrefab("Zombie", false, blood, explosion);
		GameObject brute = ZombiePrefab("Brute", false, blood, explosion);
		GameObject exploder = ZombiePrefab("Exploder", true, blood, explosion);

		LevelWave wave = new LevelWave();
		wave.unlockedSpawnPoints = new[] { Route("SpawnLeft", -3.494f, 60), Route("SpawnRight", 3.494f, 60) };
		// SpawnFar is locked until wave 2, when it unlocks and adds the brute as a new enemy.
		wave.lockedSpawnPoints = new[] { new SpawnPoints { loc = new[] { Route("SpawnFar", 0, 90) }, nWaveToUnlock = 2, newEnemies = new[] { brute } } };
		// For level 3, this gives 5 base enemies, health 70, attack 7 and gold 30.
		wave.nBaseEnemies = 2 + level;
		wave.enemies = new[] { zombie };
		wave.nBaseHealth = 40 + 10 * level;
		wave.nBaseAttack = 4 + level;
		wave.nBaseGold = 10 * level;
		wave.fBaseSpawnRate = 2;
		wave.randomChanceEnemies = new[] { exploder };
		wave.fBaseRandomEnemySpawnRate = 15;

		NormalLevel nl = Obj("Level", null, new Vector3(0, 2, 20)).AddComponent<NormalLevel>();
		nl.BeginingWave = wave;
		nl.setsOfEnemies = new LevelWave[0];
		nl.backgroundMusic = new[] { Clip("Level" + level + "Music") };
		nl.staticGeom = Obj("StaticGeometry", null, Vector3.zero);
		nl.worldLevelCamera = worldCamera;
	}

	/// <summary>A spawn point with its waypoints as a first-child chain towards the player.</summary>
	private static Transform Route(string name, float x, float z)
	{
		Transform spawn = Obj(name, null, new Vector3(x, 0, z)).transform;
		Transform last = spawn;
		// Each waypoint is a child of the previous one, so the local offsets add up. For SpawnLeft
		// (-3.494, 60), the world positions come out as (-2.6205, 45), (-0.8735, 15) and (1.747,
		// -30).
		for (int i = 1; i <= 3; i++)
			last = Obj(name + "Waypoint" + i, last, new Vector3(-x * i / 4, 0, -z * i / 4)).transform;
		return spawn;
	}

	private static void Endless()
	{
		// Endless uses the same player, HUD and field, but has no minimap camera and no wave data.
		Camera cam = MainCamera(new Vector3(0, 2, 0));
		GameObject blood = Prefab("Blood"), explosion = Prefab("Explosion");
		MakePlayer(cam, blood, explosion);
		MakeHUD();
		Field(Prefab("ExplosionEffect"));

		GameObject tree = Prefab("Tree");
		tree.AddComponent<Renderer>();
		GameObject rock = Prefab("Rock");
		rock.AddComponent<Renderer>();

		EndlessLevel el = Obj("EndlessLevel", null, Vector3.zero).AddComponent<EndlessLevel>();
		// There are five trees and three rocks. Only the rocks get depth constraints and a linear
		// scale with depth.
		el.fieldItems = new[]
		{
			new FieldItem { items = new[] { tree }, amount = 5, scaleLow = 0.8f, scaleHigh = 1.2f, nearFarDistInPercent = new Vector2(0.03f, 0.1f), linearScaleWithDepth = 0, depthConstraints = new float[0], colors = new[] { new Color(0.2f, 0.6f, 0.2f, 1), new Color(0.3f, 0.5f, 0.1f, 1) }, shadeRangeLow = 0.7f, shadeRangeHigh = 1 },
			new FieldItem { items = new[] { rock }, amount = 3, scaleLow = 0.5f, scaleHigh = 1, linearScaleWithDepth = 10, depthConstraints = new[] { 0.05f, 0.08f }, colors = new[] { new Color(0.5f, 0.5f, 0.5f, 1) }, shadeRangeLow = 0.8f, shadeRangeHigh = 1 },
		};
		// One zombie template is shared by both spawn locations, which reuse Route and have empty
		// node lists.
		el.animals = new[] { new AnimalTemplate { model = ZombiePrefab("Zombie", false, blood, explosion) } };
		el.animalSpawnLocations = new[]
		{
			new AnimalSpawnLocation { spawnLocation = Route("SpawnLeft", -3.494f, 60), nodes = new Transform[0] },
			new AnimalSpawnLocation { spawnLocation = Route("SpawnRight", 3.494f, 60), nodes = new Transform[0] },
		};
		el.scenes = new GameObject[0];
		el.animalTrophyHeads = new Texture2D[0];
		el.backgroundMusic = new[] { Clip("EndlessMusic") };
		el.nBaseAnimals = 4;
		el.zombieSpawnTimeMax = 2;
	}
}
