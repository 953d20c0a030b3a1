/*
 * Builds and runs the in-game heads-up display. Start lays out labels, textures and buttons from
 * the screen size and registers for game events. CheckEvent reacts to those events by adding or
 * removing elements through GUIManager and by posting follow-up events through EventSystem.
 * ShowHUD and HideHUD put up and take down the whole element set together, and ShowHUD also resets
 * per-level counters through SetupHUDData. Update refreshes texts from StatisticsManager every
 * frame and runs the wave-wait, level-end and game-over timers, which post NEXT_WAVE,
 * MOVE_TO_NEXT_LEVEL or ENDING_SCOREBOARD when they run out. Awake must run before Start, because
 * Start places elements relative to minimapSize.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class HUD : IListener {
	/// <summary>
	/// With the default 5, LateUpdate sets currentCountdown to 4 on a fresh press.
	/// </summary>
	public int countdownTillBegin;
	public Texture2D itemsBG;
	public Texture2D scoreBG;
	public Font gameoverFont;
	public Font scoreFontSmall;
	public Font scoreFontLarge;
	public Font deerLeftFontLarge;
	public Font deerLeftFontSmall;
	public Texture2D deerLeft;
	public Texture2D storeBackTexture;
	public Texture2D pauseTexture;
	public Texture2D playTexture;
	public Texture2D fadeBG;
	public Texture2D statisticsBackground;
	public Texture2D redTex;
	public Texture2D greenTex;
	public Texture2D helpScreen;
	public bool bDisplayHelp;
	public Font countdownFontSmall;
	public Font countdownFontLarge;
	public Font statisticsFontSmall;
	public Font statisticsFontLarge;
	private int currentCountdown;
	public Texture2D hudMinimapBackground;
	public bool bShowHelp;
	/// <summary>
	/// Seconds left before the next wave. Update counts it down only while it is above zero, and
	/// NextLevel parks it at -1 until WAVE_END sets a new wait.
	/// </summary>
	private float fTimeBetweenWaves;
	private float countdownInterval;
	private float currentCountdownInterval;
	/// <summary>
	/// Holds CountEffect items. Update drops each one, with its label, once it has faded, and
	/// HideHUD clears the whole list.
	/// </summary>
	private UnityScript.Lang.Array countEffects;
	private bool bDisplayCountdown;
	/// <summary>
	/// While false and no timer is running, Update adds frame time to the level clock.
	/// GameOverFunc, LEVEL_COMPLETE_EFFECT and HideHUD set it true to stop the clock.
	/// </summary>
	private bool bLevelEnded;
	private int nScore;
	private MyLabel scoreLabel;
	private float fTimeToShowGameOver;
	private bool bShowGameover;
	private MyLabel gameoverLabel;
	private float fTimeToShowLevelEnd;
	private float fShowLevelEnd;
	private bool bShowLevelEnd;
	private MyLabel levelEndLabel;
	private MyLabel highscoreLabel;
	private MyLabel goldLabel;
	private MyTexture scoreTex;
	private Font scoreFont;
	/// <summary>
	/// Total game score taken in SetupHUDData. HUD_UPDATE_SCORE adds it to the score carried by the
	/// event.
	/// </summary>
	private float oldScore;
	private MyTexture deerLeftTexture;
	private MyLabel deerLeftLabel;
	private Font deerLeftFont;
	private MyTexture statisticsBackgroundTex;
	private MyButton pauseButton;
	/// <summary>
	/// Static, like storeButton, storeBackButton and bStoreOpen, so the store callbacks and
	/// Update's Escape handling all swap the same buttons. Each Start call replaces these shared
	/// buttons.
	/// </summary>
	[NonSerialized]
	private static MyButton playButton;
	private MyLabel pauseMenuBG;
	private MyLabel pauseMenuLabel;
	private MyLabel waveCounter;
	private MyButton mainMenuButton;
	[NonSerialized]
	private static MyButton storeButton;
	[NonSerialized]
	private static MyButton storeBackButton;
	private MyTexture deerLeftLabelBG;
	private MyTexture helpScreenTex;
	private MyLabel helpScreenLabel;
	private float helpAlpha;
	private float helpMult;
	private MyTexture helpWeaponDemo;
	private Font countdownFont;
	private Font statisticsFont;
	private float statisticsFontSize;
	[NonSerialized]
	public static float fTotalTimeSpendCurrentLevel;
	private bool bFirstStart;
	private Rect minimapSize;
	private MyLabel spawntimeLeftLabel;
	private MyLabel enemyHealth;
	private MyLabel enemyAttack;
	private MyTexture playerHealthRed;
	private MyTexture playerHealthGreen;
	private MyLabel playerHealthNumber;
	
	private MyButton skipSpawnCounterButton;
	
	private int nGoldCurrentLevel;
	
	private MyLabel waveNumberLabel;
	
	public bool bPaused;
	private Texture2D nullTexture;
	[NonSerialized]
	private static bool bStoreOpen;
	/// <summary>
	/// Seconds the help prompt is held at full alpha before it starts fading again.
	/// </summary>
	private float pauseAlphaOut;
	
	public HUD ()
	{
		countdownTillBegin = 5;
		countdownInterval = 1;
		countEffects = new UnityScript.Lang.Array();
		bDisplayCountdown = true;
		fTimeToShowGameOver = 1;
		fTimeToShowLevelEnd = 1;
		helpAlpha = 1;
		helpMult = 2;
		bFirstStart = true;
	}
	
	/// <summary>
	/// Example with an 800x480 screen: the minimap rect starts at x 80, width 160 and height 96,
	/// and the shift moves x to 0. The rect is therefore centred on the point 10% across the
	/// screen. The wave label's text is fixed here from the values at this moment.
	/// </summary>
	public virtual void  Awake ()
	{
		fTimeToShowGameOver = 1;
		bShowGameover = false;
		bDisplayHelp = false;
		helpAlpha = 1.0f;
		helpMult = 1.0f;
		minimapSize = new Rect(Screen.width * 0.1f, 0, Screen.width * 0.2f, Screen.height * 0.2f);
		minimapSize.x -= minimapSize.width * 0.5f;
		
		waveNumberLabel = new MyLabel(new Rect(minimapSize), "Wave: " + StatisticsManager.GetWaveNumber() + "/" + StatisticsManager.nNumWaves);
		
		statisticsFont = statisticsFontSmall;
		statisticsFontSize = 10;
		
		// Screens wider than 480 pixels get the large font and a 14-point size instead of 10.
		if (Screen.width > 480)
		{
			statisticsFont = statisticsFontLarge;
			statisticsFontSize = 14;
		}
	}

	public virtual void  Start ()
	{
		float infoHeight = 20;
		if (Screen.width > 480) infoHeight = 40;
		// The spawn-time label sits just below the minimap and is 20% wider, half of the extra on
		// each side. With a minimap width of 160 this gives x -16 and width 192.
		spawntimeLeftLabel = new MyLabel(new Rect(minimapSize.x-minimapSize.width*0.1f, minimapSize.y + minimapSize.height, minimapSize.width*1.2f, infoHeight), "Time Till Spawn: 5", null, new Color(1,0,0,1));
		fTimeBetweenWaves = GameRules.CalculateWaveWaitTime();

		// Sized and textured from the first weapon, so Player.s_weapons needs at least one entry
		// before Start runs.
		helpWeaponDemo = new MyTexture(new Rect(0, Screen.height-Player.s_weapons[0].gunSize.y, Player.s_weapons[0].gunSize.x, Player.s_weapons[0].gunSize.y), Player.s_weapons[0].gunTexture);

		float yDecreaseStats = 14;
		
		deerLeftFont = deerLeftFontSmall;

		if (Screen.width > 480)
		{
			yDecreaseStats = 20;
			deerLeftFont = deerLeftFontLarge;
		}
		
		helpScreenTex = new MyTexture(new Rect(0, 0, Screen.width, Screen.height), helpScreen);
		helpScreenLabel = new MyLabel(new Rect(Screen.width * 0.2f, Screen.height * 0.7f, Screen.width * 0.6f, Screen.height * 0.1f), "Click to continue...",  null, new Color (0.20784314f, 0.8784314f, 0, 1));
		
		// The stats step of 14 gives a 42x18.2 area for the animals-left counter, and the step of
		// 20 gives 60x26. The icon is a square placed just to its left.
		Vector2 deerLeftSize = new Vector2 (yDecreaseStats*3, yDecreaseStats * 1.3f);
		
		deerLeftTexture = new MyTexture(new Rect(Screen.width - deerLeftSize.x - GUIManager.g_ButtonSize.y, GUIManager.g_ButtonSize.y * 1.2f, GUIManager.g_ButtonSize.y, GUIManager.g_ButtonSize.y), deerLeft);
		deerLeftLabel = new MyLabel(new Rect(Screen.width-deerLeftSize.x, GUIManager.g_ButtonSize.y * 1.2f, deerLeftSize.x, GUIManager.g_ButtonSize.y), "", null, new Color(1,0,0,1));
		
		scoreFont = scoreFontSmall;
		float offsetYStart = 17;
		
		countdownFont = countdownFontSmall;
		
		if (Screen.width > 480)
		{
			countdownFont = countdownFontLarge;
			scoreFont = scoreFontLarge;
			offsetYStart = 26;
		}

		// The score panel is centred horizontally, 30% of the screen wide and five rows tall, so
		// 85 or 130 pixels high.
		Rect r = new Rect(Screen.width * 0.5f, 0, Screen.width * 0.3f, offsetYStart*5);
		r.x -= r.width * 0.5f;
		scoreTex = new MyTexture(r, statisticsBackground);

		// Example with width 800 and row 26: r is at x 280 with width 240 and height 130. The
		// offset is then (312, about 30.95). Highscore sits one row (24) above that, gold 1.5 rows
		// below and the wave counter 2.5 rows below.
		Vector2 offset = new Vector2(r.x + Screen.width*0.04f, r.height / 4.2f);
		Vector2 size = new Vector2(r.width, (Screen.width > 480) ? 24 : 12);

		// The health bar sits just under the score panel. The green fill and the number share its
		// rect, and Update narrows only the green width.
		playerHealthRed = new MyTexture(new Rect(r.x, r.y+r.height*1.02f, r.width, size.y), redTex);
		playerHealthGreen = new MyTexture(playerHealthRed.loc, greenTex);
		playerHealthNumber = new MyLabel(playerHealthRed.loc, "Health: 100%", nullTexture, new Color(0,0,0,1));

		scoreLabel = new MyLabel(new Rect(offset.x, offset.y, size.x, size.y), "Score: 0", null,  new Color (0.20784314f, 0.8784314f, 0, 1));
		highscoreLabel = new MyLabel(new Rect(offset.x, offset.y-size.y, size.x, size.y), "Highscore: 0", null,  new Color (0.20784314f, 0.8784314f, 0, 1));
		goldLabel = new MyLabel(new Rect(offset.x, offset.y+size.y*1.5f, size.x, size.y), "Gold: " + StatisticsManager.nGold, null, new Color(1, 0.44705883f, 0, 1));
		waveCounter = new MyLabel(new Rect(offset.x, offset.y+size.y*2.5f, size.x, size.y), "Wave: " + StatisticsManager.nGold, null, new Color(1, 0, 0, 1));

		// Pause and play occupy the same top-right rect. Each one only posts PAUSE_GAME, and
		// CheckEvent swaps which of the two is on screen.
		pauseButton = new MyButton(new Rect(Screen.width - GUIManager.g_ButtonSize.x*0.5f, 0, GUIManager.g_ButtonSize.x*0.5f, GUIManager.g_ButtonSize.y*0.75f), string.Empty, false, false, pauseTexture, new ButtonCallback(delegate(MyButton e){ EventSystem.AddEvent(new MyEvent((int)eEventTypes.PAUSE_GAME, new System.Object[]{true})); }), new System.Object[]{this});
		playButton = new MyButton(new Rect(Screen.width - GUIManager.g_ButtonSize.x*0.5f, 0, GUIManager.g_ButtonSize.x*0.5f, GUIManager.g_ButtonSize.y*0.75f), string.Empty, false, false, playTexture, new ButtonCallback(delegate(MyButton e){ EventSystem.AddEvent(new MyEvent((int)eEventTypes.PAUSE_GAME, new System.Object[]{false})); }), new System.Object[]{this});
		
		// Centred under the spawn-time label. Its callback turns userData[0] into an ICallable and
		// calls it; here that is an ActionCallback wrapping NextLevel.
		skipSpawnCounterButton = new MyButton(new Rect(minimapSize.x+minimapSize.width*0.5f-GUIManager.g_ButtonSize.x*0.5f, minimapSize.y + minimapSize.height + infoHeight, GUIManager.g_ButtonSize.x, GUIManager.g_ButtonSize.y * 0.75f), "Next Wave", false, false, new ButtonCallback(delegate(MyButton e){ ((ICallable)RuntimeServices.Coerce(e.userData[0], typeof(ICallable))).Call(new object[0]);}), new System.Object[]{new ActionCallback(this.NextLevel)});

		// The statistics box sits under the animals-left row, spans the icon and the counter plus
		// one more button height, and is three font lines tall.
		Rect statisticsLoc = new Rect(Screen.width-deerLeftSize.x-GUIManager.g_ButtonSize.y*2, GUIManager.g_ButtonSize.y*2.2f, deerLeftSize.x+GUIManager.g_ButtonSize.y*2, statisticsFontSize*3);
		
		// The text area is inset 2.5% on each side and half a line from the top.
		Rect locTexts = new Rect(statisticsLoc.x+statisticsLoc.width * 0.025f, statisticsLoc.y+(statisticsFontSize*0.5f), statisticsLoc.width-(statisticsLoc.width*0.05f), statisticsLoc.height);
		
		statisticsBackgroundTex = new MyTexture(statisticsLoc, statisticsBackground);
		
		enemyHealth = new MyLabel(new Rect(locTexts.x, locTexts.y, locTexts.width, statisticsFontSize), "Wave Health: ", nullTexture, new Color(1,0.5f,0,1));
		enemyAttack = new MyLabel(new Rect(locTexts.x, locTexts.y+statisticsFontSize, locTexts.width, statisticsFontSize), "Wave Damage: ", nullTexture, new Color(1,0.5f,0,1));
		
		pauseMenuBG = new MyLabel(new Rect(Screen.width*0.3f, 0, Screen.width*0.4f, Screen.height), string.Empty);
		pauseMenuLabel = new MyLabel(new Rect(Screen.width*0.4f, 0, Screen.width*0.2f, 50), "Pause Menu");
		mainMenuButton = new MyButton(new Rect(Screen.width*0.4f, Screen.height*0.4f, Screen.width*0.2f, Screen.height*0.1f), "Main Menu", false, false, new ButtonCallback(delegate(MyButton e){ EventSystem.AddEvent(new MyEvent((int)eEventTypes.MOVE_TO_MENU, new System.Object[]{0})); }), new System.Object[]{this});
		
		// Opening the store swaps the play button for the back button so the two never show at
		// once. The back button and Escape in Update reverse the same steps.
		storeButton = new MyButton(new Rect(Screen.width*0.4f, Screen.height*0.3f, Screen.width*0.2f, Screen.height*0.1f), "Store", false, false, new ButtonCallback(delegate(MyButton e){ 
			InGameStore.Show();
			GUIManager.Add(storeBackButton);
			GUIManager.Remove(playButton);
			bStoreOpen = true;
		}), new System.Object[]{this});
		storeBackButton = new MyButton(new Rect(Screen.width-GUIManager.g_ButtonSize.x*0.75f, 0, GUIManager.g_ButtonSize.x*0.75f, GUIManager.g_ButtonSize.y*0.7f), "Back", false, false, storeBackTexture, new ButtonCallback(delegate(MyButton e){ 
			InGameStore.Hide();
			GUIManager.Remove(storeBackButton);
			GUIManager.Add(playButton);
			bStoreOpen = false;
		}), new System.Object[]{this});		
		
		levelEndLabel = new MyLabel(new Rect(Screen.width/2 - Screen.width * 0.2f, Screen.height/2 - 50, Screen.width * 0.4f, 100), "Complete!",  null, new Color (0.20784314f, 0.8784314f, 0, 1));
		gameoverLabel = new MyLabel(new Rect(Screen.width/2 - Screen.width * 0.2f, Screen.height/2 - 50, Screen.width * 0.4f, 100), "Game Over!",  null, new Color (0.20784314f, 0.8784314f, 0, 1));
		
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.SHOW_HUD, new System.Object[]{true}));
		
		// This list must stay the same as the UnRegister list in OnDestroy.
		EventSystem.Register(this, (int)eEventTypes.LEVEL_BEGIN);
		EventSystem.Register(this, (int)eEventTypes.MOVE_TO_NEXT_LEVEL);
		EventSystem.Register(this, (int)eEventTypes.HUD_UPDATE_SCORE);
		EventSystem.Register(this, (int)eEventTypes.LEVEL_BEGIN_TRANSITION);
		EventSystem.Register(this, (int)eEventTypes.SCOREBOARD_END);
		EventSystem.Register(this, (int)eEventTypes.LEVEL_COMPLETE_EFFECT);
		EventSystem.Register(this, (int)eEventTypes.ANIMAL_DEAD);
		EventSystem.Register(this, (int)eEventTypes.SHOW_HUD);
		EventSystem.Register(this, (int)eEventTypes.CHANGE_ANIMAL_HEAD_IMAGE);
		EventSystem.Register(this, (int)eEventTypes.GAMEOVER);
		EventSystem.Register(this, (int)eEventTypes.WAVE_END);
		EventSystem.Register(this, (int)eEventTypes.GAIN_GOLD);
		EventSystem.Register(this, (int)eEventTypes.PAUSE_GAME);
	}
	
	/// <summary>
	/// Unregisters every event type that Start registers, one for one.
	/// </summary>
	public virtual void OnDestroy ()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_BEGIN);
		EventSystem.UnRegister(this, (int)eEventTypes.MOVE_TO_NEXT_LEVEL);
		EventSystem.UnRegister(this, (int)eEventTypes.HUD_UPDATE_SCORE);
		EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_BEGIN_TRANSITION);
		EventSystem.UnRegister(this, (int)eEventTypes.SCOREBOARD_END);
		EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_COMPLETE_EFFECT);
		EventSystem.UnRegister(this, (int)eEventTypes.ANIMAL_DEAD);
		EventSystem.UnRegister(this, (int)eEventTypes.SHOW_HUD);
		EventSystem.UnRegister(this, (int)eEventTypes.CHANGE_ANIMAL_HEAD_IMAGE);
		EventSystem.UnRegister(this, (int)eEventTypes.GAMEOVER);
		EventSystem.UnRegister(this, (int)eEventTypes.WAVE_END);
		EventSystem.UnRegister(this, (int)eEventTypes.GAIN_GOLD);
		EventSystem.UnRegister(this, (int)eEventTypes.PAUSE_GAME);
	}
	
	/// <summary>
	/// Each case expects its payload in e.data[0]: an int for GAIN_GOLD and HUD_UPDATE_SCORE, a
	/// bool for SHOW_HUD and PAUSE_GAME, and a texture for CHANGE_ANIMAL_HEAD_IMAGE.
	/// </summary>
	public override void CheckEvent (MyEvent e)
	{
		switch (e.type) 
		{	
			case (int)eEventTypes.GAIN_GOLD:
				int _nAmount = RuntimeServices.UnboxInt32(e.data[0]);
				nGoldCurrentLevel += _nAmount;
				break;
			case (int)eEventTypes.LEVEL_BEGIN_TRANSITION:
				break;
			case (int)eEventTypes.LEVEL_BEGIN:
				bLevelEnded = false;
				break;
			case (int)eEventTypes.MOVE_TO_NEXT_LEVEL:
				// Stores whole seconds, truncated, then hides the HUD for the move to the next
				// level.
				StatisticsManager.nTotalLevelTime = (int)fTotalTimeSpendCurrentLevel;
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.SHOW_HUD, new System.Object[]{false})); 
				break;
			case (int)eEventTypes.HUD_UPDATE_SCORE:
				// Example: with oldScore 1200 and an event value of 300 the label reads "Score:
				// 1500". Update rewrites this text each frame from StatisticsManager.GetScore().
				nScore = RuntimeServices.UnboxInt32(e.data[0]);
				scoreLabel.text = "Score: " + (nScore + oldScore);
				highscoreLabel.text = "Highscore: " + StatisticsManager.GetHighscore();
			break;
			
				case (int)eEventTypes.ANIMAL_DEAD:
				deerLeftLabel.text = "x" + NormalLevel.NumberAnimalsLeft();
				break;
				
			case (int)eEventTypes.SCOREBOARD_END:
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.SHOW_HUD, new System.Object[]{true}));
				break;
				
			// The level-end label stays up for fTimeToShowLevelEnd seconds, then Update raises
			// MOVE_TO_NEXT_LEVEL.
			case (int)eEventTypes.LEVEL_COMPLETE_EFFECT:
				// Restarting fShowLevelEnd at 0 gives the label its full display time. Setting
				// bLevelEnded stops the level clock.
				bShowLevelEnd = true;
				fShowLevelEnd = 0;
				
				GUIManager.Add(levelEndLabel, 10, TextAnchor.MiddleCenter, gameoverFont);
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.PLAY_BACKGROUND_MUSIC, new System.Object[]{0}));
				bLevelEnded = true;
				break;
				
			case (int)eEventTypes.SHOW_HUD:
				if (RuntimeServices.ToBool(e.data[0])) ShowHUD();
				else HideHUD();
				break;
				
			case (int)eEventTypes.CHANGE_ANIMAL_HEAD_IMAGE:
				deerLeftTexture.tex = (Texture2D)RuntimeServices.Coerce(e.data[0], typeof(Texture2D));
				break;
			
			case (int)eEventTypes.GAMEOVER:
				GameOverFunc();
				break;
			
			case (int)eEventTypes.WAVE_END:
				// Restarts the wave-wait timer and shows the spawn label and skip button again.
				// While the timer runs, Update's else-chain skips the level clock even though
				// bLevelEnded is false.
				fTimeBetweenWaves = GameRules.CalculateWaveWaitTime();
				
				GUIManager.Add(spawntimeLeftLabel, 10, TextAnchor.MiddleCenter, scoreFont);
				GUIManager.Add(skipSpawnCounterButton);
				bLevelEnded = false;
				break;
				
			case (int)eEventTypes.PAUSE_GAME:
				// The payload must be a boxed bool. Resuming also takes down the store's back
				// button, so a paused store view does not stay on screen.
				bPaused = RuntimeServices.UnboxBoolean(e.data[0]);
				
				if (bPaused)
				{
					GUIManager.Remove(pauseButton);
					GUIManager.Add(playButton);
					
					GUIManager.Add(pauseMenuLabel, 10);
					GUIManager.Add(pauseMenuBG, 0, TextAnchor.MiddleCenter, fadeBG);
					GUIManager.Add(mainMenuButton, 10);
					GUIManager.Add(storeButton, 10);
				}
				else
				{
					GUIManager.Add(pauseButton);
					GUIManager.Remove(playButton);
					GUIManager.Remove(pauseMenuLabel);
					GUIManager.Remove(pauseMenuBG);
					GUIManager.Remove(mainMenuButton);
					GUIManager.Remove(storeButton);
					GUIManager.Remove(storeBackButton);
				}
				break;
		}
	}
	/// <summary>
	/// Splits whole seconds into minutes by repeated subtraction, without zero padding. For
	/// example, 135.7 seconds gives "2: 15" and 62 seconds gives "1: 2".
	/// </summary>
	public static string GetTotalTimeInLevel()
	{
		int fMin = 0;
		int fSec = (int)fTotalTimeSpendCurrentLevel;

		while (fSec >= 60)
		{
			fMin++;
			fSec -= 60;
		}

		return "" + fMin + ": " + fSec;
	}

	/// <summary>
	/// Called from ShowHUD, and needs the labels that Start creates. It resets the per-level score
	/// base, the countdown state, the effects list and the level clock.
	/// </summary>
	public virtual void SetupHUDData () {
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.HUD_UPDATE_DATA, new System.Object[]{true}));

		oldScore = StatisticsManager.GetTotalGameScore();
		
		bDisplayCountdown = true;
		nScore = 0;
		
		bDisplayCountdown = true;
		currentCountdownInterval = 0;
		currentCountdown = 0;
		countEffects = new UnityScript.Lang.Array();
		
		scoreLabel.text = "Score: " + oldScore;
		
		fShowLevelEnd = 0;
		bShowLevelEnd = false;
		
		fTotalTimeSpendCurrentLevel = 0;
		highscoreLabel.text = "Highscore: " + StatisticsManager.GetHighscore();
		
		deerLeftLabel.text = "x" + NormalLevel.NumberAnimalsLeft();
	}
	
	/// <summary>
	/// Adds every HUD element, and most sit on layer 0. SetupHUDData runs before the score labels
	/// are added, so they appear with fresh text.
	/// </summary>
	public virtual void ShowHUD ()
	{
		MiniMap.SetBackground(hudMinimapBackground);
		MiniMap.ShowMinimap();
		MiniMap.SetRect(minimapSize);
		GUIManager.Add(statisticsBackgroundTex);
		// WAVE_END adds the same label on layer 10 instead.
		GUIManager.Add(spawntimeLeftLabel, 0, TextAnchor.MiddleCenter, scoreFont);
		GUIManager.Add(skipSpawnCounterButton);
		
		GUIManager.Add(enemyAttack, 0, TextAnchor.MiddleCenter, statisticsFont);
		GUIManager.Add(enemyHealth, 0, TextAnchor.MiddleCenter, statisticsFont);
		
		SetupHUDData();

		GUIManager.Add(scoreLabel, 0, TextAnchor.MiddleLeft, scoreFont);
		GUIManager.Add(highscoreLabel, 0, TextAnchor.MiddleLeft, scoreFont);
		GUIManager.Add(scoreTex);
		// While paused the play button holds this spot; the pause button comes back on resume.
		if (!bPaused)
			GUIManager.Add(pauseButton);
		GUIManager.Add(waveCounter, 0, TextAnchor.MiddleLeft, scoreFont);
		
		GUIManager.Add(deerLeftTexture);
		GUIManager.Add(deerLeftLabel, 0, TextAnchor.MiddleCenter, deerLeftFont);
		GUIManager.Add(goldLabel, 0, TextAnchor.MiddleLeft, scoreFont);
		
		GUIManager.Add(playerHealthRed);
		GUIManager.Add(playerHealthGreen);
		GUIManager.Add(playerHealthNumber, 10);
	}
	
	/// <summary>
	/// Removes every element ShowHUD adds, plus any pause-menu and store buttons. It also stops the
	/// level clock and the countdown and clears the fading count labels.
	/// </summary>
	public virtual void HideHUD()
	{		
		GUIManager.Remove(spawntimeLeftLabel);
		MiniMap.HideMinimap();
		GUIManager.Remove(scoreLabel);
		GUIManager.Remove(highscoreLabel);
		GUIManager.Remove(scoreTex);
		GUIManager.Remove(goldLabel);
		GUIManager.Remove(playButton);
		
		GUIManager.Remove(pauseButton);
		GUIManager.Remove(deerLeftTexture);
		GUIManager.Remove(deerLeftLabel);
		GUIManager.Remove(skipSpawnCounterButton);
		
		GUIManager.Remove(pauseMenuLabel);
		GUIManager.Remove(pauseMenuBG);
		GUIManager.Remove(mainMenuButton);
		GUIManager.Remove(storeButton);
		
		GUIManager.Remove(storeBackButton);
		
		GUIManager.Remove(waveCounter);
		
		GUIManager.Remove(enemyAttack);
		GUIManager.Remove(statisticsBackgroundTex);
		GUIManager.Remove(enemyHealth);
		
		GUIManager.Remove(playerHealthRed);
		GUIManager.Remove(playerHealthGreen);
		GUIManager.Remove(playerHealthNumber);
		
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.HUD_UPDATE_DATA, new System.Object[]{false}));
		bLevelEnded = true;
		bDisplayCountdown = false;
		for (int i = 0; i < countEffects.Count; i++)
		{
			// Each label must leave GUIManager before the list is cleared, or nothing would still
			// reference the label to remove it.
			CountEffect cEffect = (CountEffect)RuntimeServices.Coerce(countEffects[i], typeof(CountEffect));
			GUIManager.Remove(cEffect.label);
		}
		countEffects.Clear();
	}
	
	public virtual void LevelEnd ()
	{		
	}
	
	/// <summary>
	/// Starts a one-second display. Update then posts ENDING_SCOREBOARD and hides the HUD, and
	/// SCOREBOARD_END later shows it again.
	/// </summary>
	public virtual void GameOverFunc ()
	{
		bShowGameover = true;
		fTimeToShowGameOver = 1;
		
		GUIManager.Add(gameoverLabel, 10, TextAnchor.MiddleCenter, gameoverFont);
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.PLAY_BACKGROUND_MUSIC, new System.Object[]{0}));
		bLevelEnded = true;
	}
	
	/// <summary>
	/// Reacts only while the help screen is hidden and the countdown is active. With the defaults
	/// it sets the interval to 11 and the countdown to 4.
	/// </summary>
	public virtual void LateUpdate () {
		if (!bDisplayHelp)
		{
			if (bDisplayCountdown)
			{
				// A fresh press means down this frame but not the previous one. Presses already
				// taken by a GUI button are ignored.
				if (MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0] && !GUIManager.g_bClickedButton) 
				{
					currentCountdownInterval = countdownInterval + 10;
					currentCountdown = (countdownTillBegin-1);
				}
			}
		}
	}
	
	/// <summary>
	/// Reached when the wave timer runs out or through the skip button. The -1 keeps Update's timer
	/// branch off until the next WAVE_END.
	/// </summary>
	public virtual void  NextLevel ()
	{
		EventSystem.AddEvent(new MyEvent((int)eEventTypes.NEXT_WAVE, null));
		GUIManager.Remove(spawntimeLeftLabel);
		GUIManager.Remove(skipSpawnCounterButton);
		fTimeBetweenWaves = -1;
	}
	
	public virtual void Update() {	
		// Escape handling goes in this order: close the store, then resume from pause, and only
		// otherwise leave to the menu.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (bStoreOpen)
			{
				InGameStore.Hide();
				GUIManager.Remove(storeBackButton);
				GUIManager.Add(playButton);
				bStoreOpen = false;
			}
			else if (bPaused)
			{
				EventSystem.AddEvent(new MyEvent((int)eEventTypes.PAUSE_GAME, new System.Object[]{false}));
			}
			else EventSystem.AddEvent(new MyEvent((int)eEventTypes.MOVE_TO_MENU, new System.Object[]{0}));
		}
		
		// These texts refresh every frame, even while paused or while the help screen shows.
		deerLeftLabel.text = "x" + NormalLevel.NumberAnimalsLeft();
		goldLabel.text = "Gold: " + StatisticsManager.nGold;

		nScore = StatisticsManager.GetScore();
		scoreLabel.text = "Score: " + nScore;
		highscoreLabel.text = "Highscore: " + StatisticsManager.GetHighscore();
		waveCounter.text = "Wave: " + StatisticsManager.GetWaveNumber() + "/" + StatisticsManager.nNumWaves;

		int wAttack = (int)GameRules.CalculateEnemyAttack();
		int wHealth = (int)GameRules.CalculateEnemyHealth();

		enemyAttack.text = "Wave damage: " + wAttack;
		enemyHealth.text = "Wave health: " + wHealth;
		
		int playerHealth = (int)StatisticsManager.fPlayerHealth;
		int playerMaxHealth = StatisticsManager.GetPlayerMaxHealth();

		playerHealthNumber.text = "Health: " + playerHealth + "/" + playerMaxHealth;

		// The green width is the health fraction times the full bar width. For example, 75 of 100
		// on a 240-wide bar gives 180.
		playerHealthGreen.loc.width = (StatisticsManager.fPlayerHealth / StatisticsManager.GetPlayerMaxHealth()) * playerHealthNumber.loc.width;

		// The else below pairs with the inner if, so the help branch runs only when not paused.
		// While paused, neither branch runs.
		if (!bPaused)
		if (!bDisplayHelp)
		{
			// Wave wait, level end, game over and the level clock form one else-chain, so at most
			// one of them advances in a frame.
			if (fTimeBetweenWaves > 0)
			{
				fTimeBetweenWaves -= Time.deltaTime;
				
				// Truncation shows 4 for 4.7, and shows 0 during the last second.
				int iTime = (int)fTimeBetweenWaves;
				
				spawntimeLeftLabel.text = "Time Till Spawn: " + iTime;
				
				if (fTimeBetweenWaves <= 0) NextLevel();
			}
			else if (bShowLevelEnd)
			{
				fShowLevelEnd += Time.deltaTime;
				
				if (fShowLevelEnd > fTimeToShowLevelEnd)
				{
					GUIManager.Remove(levelEndLabel);
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.MOVE_TO_NEXT_LEVEL, new System.Object[]{0}));
					
					bShowLevelEnd = false;
				}
			}
			else if (bShowGameover)
			{
				// Counts down from the 1 second that GameOverFunc sets.
				fTimeToShowGameOver -= Time.deltaTime;
				
				if (fTimeToShowGameOver < 0)
				{
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.ENDING_SCOREBOARD, new System.Object[]{null}));
					
					GUIManager.Remove(gameoverLabel);
					bShowGameover = false;
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.SHOW_HUD, new System.Object[]{false}));
				}
			}
			else if (!bLevelEnded)
			{
				fTotalTimeSpendCurrentLevel += Time.deltaTime;
				StatisticsManager.nTotalLevelTime = (int)fTotalTimeSpendCurrentLevel;
			}
			
			// After a removal, i-- makes the loop read the item that shifted into slot i, so no
			// item is skipped.
			for (int i = 0; i < countEffects.Count; i++)
			{
				CountEffect cEffect = countEffects[i] as CountEffect;
				
				if (!cEffect.Update())
				{
					countEffects.RemoveAt(i);
					GUIManager.Remove(cEffect.label);
					i--;
				}
			}
		}
		else
		{
			// Any frame with input 0 down closes the help screen; a fresh press is not required.
			if (MyInput.g_KeyDown[0])
			{
				bDisplayHelp = false;
				GUIManager.Remove(helpScreenTex);
				GUIManager.Remove(helpScreenLabel);
				GUIManager.Remove(helpWeaponDemo);
			}
			
			// The prompt pulses between 0 and 1 alpha. With helpMult 1 from Awake, the first step
			// overshoots 1, so the direction flips and the prompt holds for a second. It then
			// fades out over one second and rises back over one second.
			pauseAlphaOut-=Time.deltaTime;
			if (pauseAlphaOut<=0)
			{
				helpAlpha += Time.deltaTime * helpMult;
				if (helpAlpha < 0)
				{
					helpAlpha = 0;
					helpMult*= -1;
				}
				else if (helpAlpha > 1)
				{
					helpAlpha = 1;
					helpMult*= -1;
					pauseAlphaOut = 1;
				}
			}
			helpScreenLabel.color.a = helpAlpha;
		}
	}
	
	/// <summary>
	/// Wraps an Action&lt;MyButton&gt; as an ICallable. The first argument is passed through when
	/// it is a MyButton, and null is passed otherwise.
	/// </summary>
	private class ButtonCallback : ICallable
	{
		private readonly Action<MyButton> action;
		
		public ButtonCallback (Action<MyButton> action)
		{
			this.action = action;
		}
		
		public object Call (object[] args)
		{
			action((args != null && args.Length > 0) ? args[0] as MyButton : null);
			return null;
		}
	}
	
	/// <summary>
	/// Wraps a parameterless Action as an ICallable and ignores any arguments.
	/// </summary>
	private class ActionCallback : ICallable
	{
		private readonly Action action;
		
		public ActionCallback (Action action)
		{
			this.action = action;
		}
		
		public object Call (object[] args)
		{
			action();
			return null;
		}
	}
	
	[Serializable]
	public class CountEffect
	{
		public float fadeTime;
		public MyLabel label;
		
		public CountEffect (string t, float f, Color c)
		{
			fadeTime = f;
			
			// Uses the same centred rect as the level-end and game-over labels.
			label = new MyLabel(new Rect(Screen.width/2 - Screen.width * 0.2f, Screen.height/2 - 50, Screen.width * 0.4f, 100), t,  null, c);
		}

		public virtual bool Update () {
			fadeTime -= Time.deltaTime;

			label.color.a = fadeTime;
			
			// Returns false once fadeTime drops below zero. For example, f = 1 lasts about one
			// second.
			return fadeTime >= 0;
		}
	}
}
