/*
 * Keeps the game's player statistics in static fields so any script can read them through static
 * getters, while one instance, kept alive across scene loads, listens on EventSystem and updates
 * them. Awake copies inspector data into the statics and loads saved progress from PlayerPrefs.
 * Start then registers the event types that CheckEvent handles, and OnDestroy unregisters the same
 * list. Score, shot counts and kill streaks live only in memory, while gold, unlocks, upgrade
 * levels, max health, kill count, high scores and trophies are written back to PlayerPrefs as they
 * change. Trophies are raised as TROPHY_COMPLETE events, and this same listener records them when
 * those events come back.
 */
using UnityEngine;

using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo;
using System;
using Boo.Lang;

[System.Serializable]
public class StatisticsManager : IListener
{

	/// <summary>
	/// Gun slots in the order of _GunBases. GUN_MAX is the count, 4, and sizes the unlock and
	/// upgrade arrays.
	/// </summary>
	public enum eGunType
	{
		GUN_AK,
		GUN_MK11,
		GUN_M16,
		GUN_HK,
		GUN_MAX
	}

	/// <summary>
	/// Set in the inspector and copied to the static GunBases in Awake, so the static getters can
	/// reach the gun data.
	/// </summary>
	public GunBase[] _GunBases;

	public int maxUpgrades;

	/// <summary>
	/// Banner prefab that Awake instantiates only when the "InApp" pref is 0.
	/// </summary>
	public GameObject adBanner; 

	public static GameObject adBannerObj; 
	
	public static float adHeight; // 50, 90 will make it 90 for ipad, but scale up for the 5 

	public static int nCurrentLevelScore;

	public static int nCurrentLevelHighScore;

	public static int numShotsCurrentLevel;

	public static int numShotsTotal = 0;
	public static int numShotsHitCurrentLevel;

	public static int numShotsHitTotal = 0;

	public static int nLevel;

	/// <summary>
	/// Seconds since the last kill. Update advances it and each ANIMAL_DEAD zeroes it; it is
	/// compared with MAX_TIME_BETWEEN_KILLS to build kill streaks.
	/// </summary>
	public static float timeBetweenKills;

	public static int successiveKills;

	public static int nTotalKills;

	public static int nGold;

	public static int nNumEnemies;

	/// <summary>
	/// Private so that writes go through SetWaveNumber, which raises the wave trophies.
	/// </summary>
	private static int nWave;

	public static int nNumWaves;

	public static int nBaseNumEnemies;

	public static int nBaseEnemyHealth;

	public static int nBaseEnemySpeed;

	public static int nBaseEnemyAttack;

	public static int nBaseEnemyGold;

	public static float fBaseSpawnSpeed;

	public static int nTotalLevelTime;

	public static bool bMoreWaves;

	/// <summary>
	/// Indexed by eGunType, like nUpgradeLevels below; both are allocated in Awake with GUN_MAX
	/// slots.
	/// </summary>
	public static bool[] bUnlockedGuns;

	public static int[] nUpgradeLevels;

	public static float MAX_TIME_BETWEEN_KILLS = 2;

	public static bool bFirstLoad = true;

	public static int nHealthUpgradeMax = 4;

	public static GunBase[] GunBases;

	public static int nMaxUpgrades;

	public static float fPlayerHealth;

	public static float fBaseRandomSpawnSpeed;

	public static bool bHaveAdBanner;

	public static int nPlayerMaxHealth;

	public static int nHealthUpgrades;

	public static int nHealthUpgrade;

	/// <summary>
	/// Wave trophies fire only when the wave equals 30, 50 or 80 exactly, so jumping past one of
	/// those values skips it. Each trophy is also skipped once its PlayerPrefs flag is set.
	/// </summary>
	public static void SetWaveNumber(int i)
	{
		nWave = i;
		if(!GetIsTrophyComplete("Complete30Waves") && nWave == 30)
		{
			EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "Complete30Waves" }));
			
		}
		
		if(!GetIsTrophyComplete("Complete50Waves") && nWave == 50)
		{
			EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "Complete50Waves" }));
		}
		if(!GetIsTrophyComplete("Complete80Waves") && nWave == 80)
		{
			EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "Complete80Waves" }));
		}
	}

	public static int GetWaveNumber()
	{
		return nWave;
	}

	
	/// <summary>
	/// Worked: a width of 1024 or more gives 90, a width of 640 gives 640 / 480 * 50 ≈ 66.7, and a
	/// width of 480 or less keeps 50. A nonzero "InApp" pref overrides all of these with 0. Called
	/// from Awake, Start, Reset and OnLevelWasLoaded so the value follows the current screen size.
	/// </summary>
	public static void CalculateAdHeight()
	{
		
		adHeight = 50;
		if(Screen.width >= 1024) // ipad shit
		{
			adHeight = 90;
		}
		else if(Screen.width > 480)
		{
			// The 480f forces float division; with int division 640 / 480 would be 1.
			adHeight = ((Screen.width / 480f) * adHeight );
		}
		
		if(PlayerPrefs.GetInt("InApp") != 0)
		{
			adHeight = 0;
		}
	}

	public static int GetTotalLevelTime()
	{
		return nTotalLevelTime;
	}


	

	public static int GetGold()
	{
		return nGold;
	}


	


	
	

	

	public virtual void  Awake (){
		// The arrays are sized by GUN_MAX but filled by GunBases.Length. _GunBases must therefore
		// hold no more than GUN_MAX entries, or the loop below indexes past the end.
		bUnlockedGuns = new bool[(int)eGunType.GUN_MAX];
		nUpgradeLevels = new int[(int)eGunType.GUN_MAX];
		
		GunBases = _GunBases;
		nMaxUpgrades = maxUpgrades;
		CalculateAdHeight();
		// Keeps this object across scene loads; OnLevelWasLoaded then refreshes the ad height.
		UnityEngine.Object.DontDestroyOnLoad(this);	
		
		nGold = PlayerPrefs.GetInt("Gold");
		
		bHaveAdBanner = false;
		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install gets the banner.
		// RemovedAds reports the result through bHaveAdBanner.
		if(PlayerPrefs.GetInt("InApp") == 0)
		{
			adBannerObj = ((GameObject)(Instantiate(adBanner, new Vector3(0,0,0), Quaternion.identity)));
			bHaveAdBanner = true;
		}
		for( int i = 0; i < GunBases.Length; i++)
		{
			bUnlockedGuns[i] = false;
			
			nUpgradeLevels[i] = 0;
			// The upgrade level is loaded only for unlocked guns. A locked gun stays at level 0
			// whatever level is saved for it.
			if(PlayerPrefs.GetInt("Unlock_" + GunBases[i].szName) != 0)
			{
				bUnlockedGuns[i] = true;
				nUpgradeLevels[i] = PlayerPrefs.GetInt(GunBases[i].szName + "UpgradeLevel");
				
			}
		}
		
	
		
		if(PlayerPrefs.GetInt("MoreWaves") != 0)
		{
			bMoreWaves = true;
		}
		
		
		nGold = PlayerPrefs.GetInt("nGold");
		nPlayerMaxHealth = PlayerPrefs.GetInt("nPlayerMaxHealth");
		// A missing or zero saved value falls back to a maximum health of 100, and current health
		// starts full.
		if(nPlayerMaxHealth == 0)
		{
			nPlayerMaxHealth = 100;
		}
		fPlayerHealth = nPlayerMaxHealth;
		nHealthUpgrade = PlayerPrefs.GetInt("nHealthUpgrade");
		
		nTotalKills = PlayerPrefs.GetInt("nTotalKills");
		
	}
	
	 public virtual void  Start (){
		
		// This list must match the UnRegister list in OnDestroy and the cases in CheckEvent.
		EventSystem.Register(this, (int) eEventTypes.BULLET_SHOT);
		EventSystem.Register(this, (int) eEventTypes.LEVEL_BEGIN);
		EventSystem.Register(this, (int) eEventTypes.START_LEVEL);
		EventSystem.Register(this, (int) eEventTypes.EXTRA_OBJECT_HIT);
		EventSystem.Register(this, (int) eEventTypes.TAKE_DAMAGE);
		EventSystem.Register(this, (int) eEventTypes.ADD_SCORE);
		EventSystem.Register(this, (int) eEventTypes.WAVE_END);
		EventSystem.Register(this, (int) eEventTypes.GAME_OVER);
		EventSystem.Register(this, (int) eEventTypes.ANIMAL_HIT_WHILE_ALIVE);
		EventSystem.Register(this, (int) eEventTypes.NEXT_WAVE);
		EventSystem.Register(this, (int) eEventTypes.ANIMAL_DEAD);
		EventSystem.Register(this, (int) eEventTypes.GAIN_GOLD);
		EventSystem.Register(this, (int) eEventTypes.BOUGHT_MOREWAVES);
		EventSystem.Register(this, (int) eEventTypes.BOUGHT_GOLD);
		EventSystem.Register(this, (int) eEventTypes.ADD_TO_MAX_HEALTH);
		EventSystem.Register(this, (int) eEventTypes.TROPHY_COMPLETE);
		
		CalculateAdHeight();
	}
	
	 static public bool RemovedAds(){
		return !bHaveAdBanner;
	}
	
	 public virtual void  Reset (){
		CalculateAdHeight();	
	}
	
	 public virtual void  OnLevelWasLoaded (){
		CalculateAdHeight();	
	}
	
	 public virtual void  OnDestroy (){
		EventSystem.UnRegister(this, (int) eEventTypes.BULLET_SHOT);
		EventSystem.UnRegister(this, (int) eEventTypes.LEVEL_BEGIN);
		EventSystem.UnRegister(this, (int) eEventTypes.START_LEVEL);	
		EventSystem.UnRegister(this, (int) eEventTypes.EXTRA_OBJECT_HIT);
		EventSystem.UnRegister(this, (int) eEventTypes.TAKE_DAMAGE);
		EventSystem.UnRegister(this, (int) eEventTypes.ADD_SCORE);
		EventSystem.UnRegister(this, (int) eEventTypes.WAVE_END);
		EventSystem.UnRegister(this, (int) eEventTypes.GAME_OVER);
		EventSystem.UnRegister(this, (int) eEventTypes.ANIMAL_HIT_WHILE_ALIVE);
		EventSystem.UnRegister(this, (int) eEventTypes.NEXT_WAVE);
		EventSystem.UnRegister(this, (int) eEventTypes.ANIMAL_DEAD);
		EventSystem.UnRegister(this, (int) eEventTypes.GAIN_GOLD);
		EventSystem.UnRegister(this, (int) eEventTypes.BOUGHT_MOREWAVES);
		EventSystem.UnRegister(this, (int) eEventTypes.BOUGHT_GOLD);
		EventSystem.UnRegister(this, (int) eEventTypes.ADD_TO_MAX_HEALTH);
		EventSystem.UnRegister(this, (int) eEventTypes.TROPHY_COMPLETE);
	}
	
	 static public int GetHighscore(){
		return nCurrentLevelHighScore;
	}

	 static public int GetScore(){
		return nCurrentLevelScore;
	}

	static public void UpdateHighscore(){
		
		// Compares the accuracy-weighted score from GetTotalGameScore, not the raw score. It saves
		// per level under a key such as "nHighScore3" for level 3.
		if(GetTotalGameScore() > nCurrentLevelHighScore) {
			nCurrentLevelHighScore = GetTotalGameScore();
			PlayerPrefs.SetInt("nHighScore" + nLevel, nCurrentLevelHighScore);
		} 
	}

	/// <summary>
	/// Zeroes both the per-level and the Total shot counters, so the totals only span the current
	/// level. Then it loads the saved high score for the new level, or 0 if there is none.
	/// </summary>
	static public void ResetLevelData(int nlevel){
		nCurrentLevelScore = 0;
		nLevel = nlevel;
		numShotsTotal = 0;
		numShotsCurrentLevel = 0;
		numShotsHitCurrentLevel = 0;
		numShotsHitTotal = 0;
		nCurrentLevelHighScore = PlayerPrefs.GetInt("nHighScore" + nLevel);
	}

	 public override void  CheckEvent ( MyEvent e  ){
		switch (e.type){
			
			
		case (int) eEventTypes.WAVE_END:
			UpdateHighscore();	
			break;
			
		case (int) eEventTypes.LEVEL_BEGIN:
		print("hit level begin, shouldnt be here");
			break;
			
		case (int) eEventTypes.START_LEVEL:
			// data[0] carries the level number as a boxed int.
			int nlevel = RuntimeServices.UnboxInt32(e.data[0]);
			ResetLevelData(nlevel);
			
			
			break;
			
		case (int) eEventTypes.BULLET_SHOT:
			
			
			IncrementShotsFired();
			
			break;
			
		// UpdateHighscore runs before the reset so the final score is still counted.
		case (int) eEventTypes.GAME_OVER:
			UpdateHighscore();	
			nCurrentLevelScore = 0;
			nLevel = 0;
			numShotsTotal = 0;
			numShotsCurrentLevel = 0;
			numShotsHitCurrentLevel = 0;
			numShotsHitTotal = 0;
			
			break;
			
		case (int) eEventTypes.EXTRA_OBJECT_HIT:
			break;


		case (int) eEventTypes.ANIMAL_HIT_WHILE_ALIVE:
			
			IncrementShotsHit();
			break;
			
		case (int) eEventTypes.ADD_SCORE:
			
			
			// The enemy's gold value in data[0] is added to the score, not to nGold; gold arrives
			// through GAIN_GOLD.
			int gold = RuntimeServices.UnboxInt32(e.data[0]);
			// The HUD gets the raw score; the accuracy bonus is applied only in
			// GetFinalLevelScore.
			nCurrentLevelScore += gold;
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.HUD_UPDATE_SCORE, new int[]{ nCurrentLevelScore }));
			
			UpdateHighscore();
			
			break;
			
		case (int) eEventTypes.BOUGHT_MOREWAVES:
			bMoreWaves = true;
			PlayerPrefs.SetInt("MoreWaves",1);
			break;
			
		case (int) eEventTypes.ANIMAL_DEAD:
			
			
			// A kill within 2 seconds of the previous one extends the streak and shows an alert at
			// 2, 3 and 8 kills; a slower kill starts a new streak at 1. Example: after a long gap,
			// kills at 0.0 s, 1.5 s and 3.0 s count 1, 2 (DOUBLE KILL) and 3 (MULTI KILL), and a
			// fourth at 6.0 s resets the streak to 1.
			if(timeBetweenKills < MAX_TIME_BETWEEN_KILLS)
			{
				++successiveKills;
				timeBetweenKills = 0;
			switch (successiveKills){
				
			case 2:
				EventSystem.AddEvent(new MyEvent ((int) eEventTypes.SPAWN_TEXT, new object[]{ transform.position, "DOUBLE KILL", eTextType.GAMEALERT }));
		
				break;
			
			case 3:
				EventSystem.AddEvent(new MyEvent ((int) eEventTypes.SPAWN_TEXT, new object[]{ transform.position, "MULTI KILL", eTextType.GAMEALERT }));
	
				break;
				
			case 8:
				EventSystem.AddEvent(new MyEvent ((int) eEventTypes.SPAWN_TEXT, new object[]{ transform.position, "UNSTOPPABLE KILL", eTextType.GAMEALERT }));
	
			break;
				
			}
			}
			else
			{
				
				successiveKills = 1;
				timeBetweenKills = 0;
			}
			
			++nTotalKills;
			print(nTotalKills);
			// The lifetime kill count is saved on every kill. The trophy checks use >=, so the
			// first kill that crosses 100, 500 or 2000 raises that trophy unless its flag is
			// already set.
			PlayerPrefs.SetInt ("nTotalKills", nTotalKills);
			
			if(!GetIsTrophyComplete("100Kills") && nTotalKills >= 100)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "100Kills" }));
				
			}
			
			if(!GetIsTrophyComplete("500Kills") && nTotalKills >= 500)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "500Kills" }));
			}
			if(!GetIsTrophyComplete("2000Kills") && nTotalKills >= 2000)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "2000Kills" }));
			}
			
			break;
			
			case (int) eEventTypes.NEXT_WAVE:
			break;
			
			case (int) eEventTypes.GAIN_GOLD:
				
			int gold2 = RuntimeServices.UnboxInt32(e.data[0]);
			
			// Gold is saved immediately. The first gain that crosses 50 000, 200 000 or 1 000 000
			// raises that trophy unless its flag is already set.
			nGold += gold2;
			PlayerPrefs.SetInt("nGold", nGold);
			if(!GetIsTrophyComplete("50kGold") && nGold >= 50000)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "50kGold" }));
				
			}
			
			if(!GetIsTrophyComplete("200kGold") && nGold >= 200000)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "200kGold" }));
			}
			if(!GetIsTrophyComplete("1mGold") && nGold >= 1000000)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "1mGold" }));
			}
			break;
			
			// Same gold handling and trophy thresholds as GAIN_GOLD; the two cases must
			// be kept in step.
			case (int) eEventTypes.BOUGHT_GOLD:
				
			int gold3 = RuntimeServices.UnboxInt32(e.data[0]);
			nGold += gold3;
			
			PlayerPrefs.SetInt("nGold", nGold);
			if(!GetIsTrophyComplete("50kGold") && nGold >= 50000)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "50kGold" }));
				
			}
			
			if(!GetIsTrophyComplete("200kGold") && nGold >= 200000)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "200kGold" }));
			}
			if(!GetIsTrophyComplete("1mGold") && nGold >= 1000000)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "1mGold" }));
			}
			
			break;
			
			
		case (int) eEventTypes.ADD_TO_MAX_HEALTH:
			
			int health = RuntimeServices.UnboxInt32(e.data[0]);
			
			// Adds data[0] to the saved maximum but leaves fPlayerHealth unchanged.
			nPlayerMaxHealth += health;
			PlayerPrefs.SetInt("nPlayerMaxHealth", nPlayerMaxHealth);
			
			if(!GetIsTrophyComplete("200Health") && nPlayerMaxHealth >= 200)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "200Health" }));
				
			}
			
			if(!GetIsTrophyComplete("500Health") && nPlayerMaxHealth >= 500)
			{
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "500Health" }));
			}
			break;
			case (int) eEventTypes.TROPHY_COMPLETE:
			
				// Records the trophy name as a PlayerPrefs flag, which GetIsTrophyComplete checks
				// before raising it again, then shows the alert at this object's position.
				SetTrophyComplete((string) RuntimeServices.Coerce(e.data[0], typeof(string)));
				EventSystem.AddEvent(new MyEvent( (int) eEventTypes.SPAWN_TEXT, new object[]{ transform.position, "Achievement Unlocked", eTextType.ACHIEVEMENT }));
		break;
		}
	}
	
	 public virtual void  Update (){
		// Runs every frame so that timeBetweenKills measures seconds since the last kill.
		timeBetweenKills += Time.deltaTime;
	}
	
	 static public void  IncrementShotsFired (){
		++numShotsCurrentLevel;
		++numShotsTotal;
		
		
	}
	
	 static public void IncrementShotsHit (){
		
		
		++numShotsHitCurrentLevel;
		
		++numShotsHitTotal;
	}
	
	 /// <summary>
	 /// Returns hits divided by shots as a fraction. With no shots fired it returns 0 instead of
	 /// dividing by zero.
	 /// </summary>
	 static public float AccuracyCurrentLevel (){
		 
		 
		float f = numShotsCurrentLevel;
		
		if(f == 0)
		{
			return 0;
		}
		return (numShotsHitCurrentLevel / f );
	}
	
	 /// <summary>
	 /// Turns the fraction into a percent string by keeping the first two digits after the decimal
	 /// point. Worked: 0.75 gives "75%"; 0.5 gives "5", padded to "50%"; 0.3333 gives "33%"; 1
	 /// prints with no point and becomes "100%"; 0 becomes "0%". Digits past the second are cut,
	 /// not rounded.
	 /// </summary>
	 static public string GetAccuracyCurrentLevel (){
		
		string ret = "" + AccuracyCurrentLevel();
		int i = ret.IndexOf(".");
		if(i != -1)
		{
			ret = ret.Remove(0,i+1);
			if(ret.Length > 2)
			{
				ret = ret.Remove(2);
			}	
			else if(ret.Length == 1)
			{
				ret = ret + "0";
			}
		}
		else
		{
			if(ret == "1")
			{
				ret = "100";
			}
		}
		
		ret = ret + "%";
		return ret;
	}
	
	 /// <summary>
	 /// Applies the same formatting as GetAccuracyCurrentLevel to the Total counters, with the
	 /// zero-shot guard written inline.
	 /// </summary>
	 static public string GetAccuracyTotal (){
		
		float f = numShotsTotal;
		string ret = "" + ( (f == 0 ? 0 : (numShotsHitTotal / f))); // if zero, then 0, this would prevent it
		
		int i = ret.IndexOf(".");
		if(i != -1)
		{
			ret = ret.Remove(0,i+1);
			if(ret.Length > 2)
			{
				ret = ret.Remove(2);
			}	
			else if(ret.Length == 1)
			{
				ret = ret + ("0");
			}
		}
		else
		{
			if(ret == "1")
			{
				ret = "100";
			} 
		}
		
		ret = ret + "%";
		return ret;
	}
	
	 /// <summary>
	 /// Scales the raw score by 1 plus accuracy, so perfect accuracy doubles it: 200 points at 50%
	 /// gives 200 * 1.5 = 300. The cast truncates.
	 /// </summary>
	 static public int GetFinalLevelScore (){
		return (int) ((nCurrentLevelScore) * (AccuracyCurrentLevel() + 1));
	}
	
	 static public int GetTotalGameScore (){
		return GetFinalLevelScore();
	}
	
	 static public bool CanPurchase(int gold){
		return nGold >= gold;
	}
	
	 /// <summary>
	 /// Cost of the next upgrade: base gold plus base times increment times (current level + 1).
	 /// With a base of 100 and an increment of 1, level 0 costs 200 and level 2 costs 400.
	 /// </summary>
	 static public float GetUpgradeCost(int ngun){
		
		return (GunBases[ngun].nGold + (GunBases[ngun].nGold * GunBases[ngun].upgrade.nGoldIncrement) * (nUpgradeLevels[ngun] + 1));
	}
	
	 /// <summary>
	 /// The Upgraded getters use level + 1 to preview the next upgrade; the plain getters use the
	 /// current level.
	 /// </summary>
	 static public float GetUpgradedDamage( int ngun){
		return (GunBases[ngun].nDamage + (GunBases[ngun].nDamage * GunBases[ngun].upgrade.nDamageIncrement) * (nUpgradeLevels[ngun] + 1));
		
	}
	
	 static public float GetDamage( int ngun){
		
		return (GunBases[ngun].nDamage + (GunBases[ngun].nDamage * GunBases[ngun].upgrade.nDamageIncrement) * nUpgradeLevels[ngun] );
		
	}
	
	 /// <summary>
	 /// Reload speed is reduced by each level rather than increased, using the same
	 /// base-times-increment step.
	 /// </summary>
	 static public float GetUpgradedReloadSpeed( int ngun){
		return (GunBases[ngun].nReloadSpeed - (GunBases[ngun].nReloadSpeed * GunBases[ngun].upgrade.nReloadSpeedIncrement) * (nUpgradeLevels[ngun] + 1));
		
	}
	
	 static public float GetReloadSpeed( int ngun){
	
		return (GunBases[ngun].nReloadSpeed - (GunBases[ngun].nReloadSpeed * GunBases[ngun].upgrade.nReloadSpeedIncrement) * nUpgradeLevels[ngun] );
		
	}
	static public int GetUpgradedClipSize( int ngun){
		// The cast to int truncates the scaled clip size.
		return (int)(GunBases[ngun].nClipSize + (GunBases[ngun].nClipSize * GunBases[ngun].upgrade.nClipSizeIncrement) * (nUpgradeLevels[ngun] + 1));
		
	}
	
	 static public int GetClipSize( int ngun){
		
		return (int)(GunBases[ngun].nClipSize + (GunBases[ngun].nClipSize * GunBases[ngun].upgrade.nClipSizeIncrement) * nUpgradeLevels[ngun] );
		
	}
	
	 static public bool IsGunBought(int ngun){
		return bUnlockedGuns[ngun];
	}
	
	 /// <summary>
	 /// Marks the gun unlocked in memory and in PlayerPrefs under "Unlock_" plus its name, the key
	 /// Awake reads. It then announces the unlock and raises a trophy named "Bought" plus the gun
	 /// name.
	 /// </summary>
	 static public void  BuyGun ( int ngun  ){
		bUnlockedGuns[ngun] = true;
		PlayerPrefs.SetInt("Unlock_" + GunBases[ngun].szName, 1);
		EventSystem.AddEvent( new MyEvent((int) eEventTypes.UNLOCKED_WEAPON, new int[]{ ngun }));
		EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "Bought" + GunBases[ngun].szName }));
	}
	
	 /// <summary>
	 /// The level is saved under the gun name plus "UpgradeLevel", the key Awake reads back for
	 /// unlocked guns. The increment is not capped here; IsUpgradeMax reports when the level has
	 /// reached nMaxUpgrades.
	 /// </summary>
	 static public void  BuyUpgrade ( int ngun  ){
		nUpgradeLevels[ngun]++;
		PlayerPrefs.SetInt(GunBases[ngun].szName + "UpgradeLevel", nUpgradeLevels[ngun]);
		
		if(nUpgradeLevels[ngun] >= nMaxUpgrades)
		{
			
			
			EventSystem.AddEvent(new MyEvent( (int) eEventTypes.TROPHY_COMPLETE, new string[]{ "UpgradeMax" + GunBases[ngun].szName }));
		}
		
	}
	
	 static public bool IsUpgradeMax (int ngun){
		return nUpgradeLevels[ngun] >= nMaxUpgrades;
	}
	
	 /// <summary>
	 /// The cost grows by 5000 per purchase: 5000 for the first, and 20000 when three are already
	 /// owned.
	 /// </summary>
	 static public int GetNextHealthUpgradeCost(){
		
		return (nHealthUpgrade + 1) * 5000;
	}
	
	/// <summary>
	/// Only counts and saves the purchase; raising the maximum health goes through
	/// ADD_TO_MAX_HEALTH.
	/// </summary>
	static public void PurchaseHealthUpgrade(){
		nHealthUpgrade ++;
		PlayerPrefs.SetInt("nHealthUpgrade", nHealthUpgrade);
	}
	
	 static public bool GetIsHealthUpgradeMax(){
		return nHealthUpgrade >= nHealthUpgradeMax;
	}
	
	 /// <summary>
	 /// Deducts without checking the balance. CanPurchase is the check, and without it gold can go
	 /// below zero.
	 /// </summary>
	 static public void  Purchase ( int cost  ){
		nGold -= cost;
		PlayerPrefs.SetInt("nGold", nGold);
	}
	
	 /// <summary>
	 /// The key combines the current nLevel and wave, so level 2 wave 5 gives
	 /// "CompleteLevel2Wave5", the same format GetLevelWaveComplete reads.
	 /// </summary>
	 static public void  SetLevelWaveComplete (){
		PlayerPrefs.SetInt("CompleteLevel" + nLevel + "Wave" + nWave, 1);
	}
	
	 static public bool  GetLevelWaveComplete ( int level, int wave  ){
		
		return PlayerPrefs.GetInt("CompleteLevel" + level + "Wave" + wave) != 0;
	}
	
	 static public int GetPlayerMaxHealth(){
		return nPlayerMaxHealth;
	}
	
	 /// <summary>
	 /// Trophy names are used directly as PlayerPrefs keys, so a trophy name must not match another
	 /// key such as "nGold".
	 /// </summary>
	 static public bool GetIsTrophyComplete(string s){
		return PlayerPrefs.GetInt(s) != 0;
	}
	
	 static public void  SetTrophyComplete(string s){
		PlayerPrefs.SetInt(s,1);
	}
}
