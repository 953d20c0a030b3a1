/*
 * Drives scene changes for the game. Next-level, menu and start-level events each put a
 * full-screen fade and a loading or game-complete label on the GUI, then start a timed transition.
 * When that time passes, Update loads the current level's scene or the main menu, or posts
 * GAME_OVER once the level count is passed. The object survives scene loads, so curLevel and its
 * event registrations carry over between scenes.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

public class Level_Manager : IListener
{
    /// <summary>
    /// Highest level number that is loaded as a scene; when LoadNextLevel moves curLevel past it,
    /// the game-complete label is shown instead.
    /// </summary>
    public int numLevels = 4;
    private int curLevel;
    /// <summary>
    /// Seconds a transition lasts before Update loads the scene; the fade alpha rises one unit per
    /// second, so it reaches full just as this default of 1 runs out.
    /// </summary>
    private float fMaxTransitionTime = 1;
    private float fTransitionTime;
    private bool bTransitioning;
    private MyLabel gameCompleteLabel;
    public Font gameCompleteFont;
    public Font gameCompleteFontSmall;
    public Texture2D fadeBG;
    private MyLabel fadeTex;
    public Texture2D loadingImage;
    private MyLabel loadingTex;
    private bool bLoadMenu;

    public virtual void Awake()
    {
        DontDestroyOnLoad(this);
    }

	public virtual void Start ()
    {
        float buttonHeight = 38;
        bTransitioning = false;
        fTransitionTime = 0;
        fadeTex = new MyLabel(new Rect(0, 0, Screen.width, Screen.height), string.Empty, fadeBG);
        loadingTex = new MyLabel(new Rect(Screen.width/2 - Screen.width*0.1f, Screen.height/2 -Screen.height*0.05f, Screen.width*0.2f, Screen.height*0.1f), string.Empty, loadingImage);
        // Sized from buttonHeight 38, this gives a 380 by 57 pixel label centred on the screen.
        gameCompleteLabel = new MyLabel(new Rect(Screen.width/2 - buttonHeight*5, Screen.height/2 - (buttonHeight/2)*1.5f, buttonHeight*10, buttonHeight*1.5f), "Game Complete!", Color.red);
        
        EventSystem.Register(this, (int)eEventTypes.MOVE_TO_NEXT_LEVEL);
        EventSystem.Register(this, (int)eEventTypes.MOVE_TO_MENU);
        EventSystem.Register(this, (int)eEventTypes.START_LEVEL);
	}

    public virtual void OnDestroy()
    {
        EventSystem.UnRegister(this, (int)eEventTypes.MOVE_TO_NEXT_LEVEL);
        EventSystem.UnRegister(this, (int)eEventTypes.MOVE_TO_MENU);
        EventSystem.UnRegister(this, (int)eEventTypes.START_LEVEL);
    }

    public override void CheckEvent(MyEvent e)
    {
        int type = e.type;
        if (type == (int)eEventTypes.MOVE_TO_NEXT_LEVEL)
        {
            LoadNextLevel();
        }
        else if (type == (int)eEventTypes.MOVE_TO_MENU)
        {
            LoadMenu();
        }
        else if (type == (int)eEventTypes.START_LEVEL)
        {
            LoadLevel((int)e.data[0]);// load level .data[0]
            // The second data entry becomes the wave count in StatisticsManager.
            StatisticsManager.nNumWaves = (int)e.data[1];
        }
    }

    public virtual void LoadMenu()
    {
        GUIManager.Add(fadeTex, 10);
        fadeTex.color.a = 0;
        // Resetting to 0 keeps Update out of the game-complete branch, so bLoadMenu picks the menu
        // scene.
        curLevel = 0;
        bTransitioning = true;
        fTransitionTime = 0;
        GUIManager.Add(loadingTex, 10);
        bLoadMenu = true;
    }

	public virtual void Update ()
    {
	    if (bTransitioning)
        {
            fTransitionTime += Time.deltaTime;
            fadeTex.color.a += Time.deltaTime;
            if (fadeTex.color.a > 1)
                fadeTex.color.a = 1;
        }

        if (bTransitioning == true && fTransitionTime > fMaxTransitionTime)
        {
            bTransitioning = false;

            // For example, with numLevels 4, advancing from level 4 makes curLevel 5, so GAME_OVER
            // is posted with data 0 and curLevel goes back to 0; from level 3 it becomes 4 and
            // scene Level4 loads.
            if (curLevel > numLevels)
            {
                GUIManager.Remove(gameCompleteLabel);
                EventSystem.AddEvent(new MyEvent((int)eEventTypes.GAME_OVER, new Array(new int[] { 0 })));
                curLevel = 0;
            }
            else
            {
                if (!bLoadMenu)
                    Application.LoadLevel("Level" + curLevel);
                else
                {
                    Application.LoadLevel("MainMenu");
                    bLoadMenu = false;
                }
            }       
        }	
	}

    public virtual void LoadNextLevel()
    {
        GUIManager.Add(fadeTex, 10);
        fadeTex.color.a = 0;
        curLevel += 1;
        StatisticsManager.nLevel = curLevel;
        bTransitioning = true;
        fTransitionTime = 0;
        if (curLevel > numLevels)
            GUIManager.Add(gameCompleteLabel, 10, TextAnchor.MiddleCenter, gameCompleteFont);
        else
            GUIManager.Add(loadingTex, 10);
    }

    public virtual void LoadLevel(int i)
    {
        GUIManager.Add(fadeTex, 10);
        fadeTex.color.a = 0;

        curLevel = i;
        StatisticsManager.nLevel = curLevel;
        bTransitioning = true;
        fTransitionTime = 0;
        GUIManager.Add(loadingTex, 10);
    }

}
