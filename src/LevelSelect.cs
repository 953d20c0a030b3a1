/*
 * Builds a level-select screen from the items array. Start sizes a centered panel from the screen,
 * then registers with GUIManager a title, a Back button, and a labelled image button for each
 * level. Clicking a level button runs OnLevelButtonClicked, which clears earlier wave buttons,
 * fits the wave box onto that level's cell and adds a button for each unlocked wave count; those
 * buttons post START_LEVEL. The layout rectangles and shared GUI objects are static, and
 * CalculateWaveBox needs waveItemBGTex, which Start creates. The purchase flag at Start, or a
 * BOUGHT_MOREWAVES event, appends each level's extraWaves to its waves, and Back fades the screen
 * in Update before loading the main menu.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class LevelSelect : IListener
{
    /// <summary>
    /// One selectable level: bg is its button image, title is drawn above its grid cell, waves
    /// lists the wave counts offered, and extraWaves is appended to waves once more waves are
    /// bought.
    /// </summary>
    [Serializable]
    public class LevelItem
    {
        public Texture2D bg;

        public int[] waves;

        public GameObject sceneItem;

        public int[] extraWaves;

        public string title;
    }

    /// <summary>
    /// Wraps a delegate as a Boo ICallable so lambdas can be handed to MyButton and stored in
    /// transFunc; Call passes its argument array straight through and always returns null.
    /// </summary>
    private class CallableAction : Boo.Lang.ICallable
    {
        private readonly Action<object[]> body;

        public CallableAction(Action<object[]> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            body(args);
            return null;
        }
    }

    public Texture2D loading;

    public Texture2D fade;

    public LevelItem[] items;

    [NonSerialized]
    public static Array levelButtons = new Array();

    /// <summary>
    /// Wave buttons currently on screen; RemoveWaveItems takes them out of GUIManager and empties
    /// this list before another level's set is added.
    /// </summary>
    [NonSerialized]
    public static Array waveButtons = new Array();

    [NonSerialized]
    public static Array waveBorders = new Array();

    [NonSerialized]
    public static Array waveHeader = new Array();

    /// <summary>
    /// The level grid is maxItemsX columns by maxItemsY rows; storeItemSize divides the inner panel
    /// by these counts.
    /// </summary>
    [NonSerialized]
    public static int maxItemsX = 3;

    [NonSerialized]
    public static int maxItemsY = 2;

    /// <summary>
    /// Wave buttons stack in a single column, and CalculateWaveBox splits the wave box height into
    /// waveMaxItemsY slots.
    /// </summary>
    [NonSerialized]
    public static int waveMaxItemsX = 1;

    [NonSerialized]
    public static int waveMaxItemsY = 3;

    /// <summary>
    /// These initial values come from the screen size at class load; Start replaces each one, so
    /// code running before Start sees full-screen values rather than the panel layout.
    /// </summary>
    [NonSerialized]
    public static Rect storeBoundary = new Rect(0, 0, Screen.width, Screen.height);

    [NonSerialized]
    public static Rect storeTitleArea = new Rect(storeBoundary.x, storeBoundary.y, storeBoundary.width, storeBoundary.height * 0.1f);

    [NonSerialized]
    public static Rect storeInsideArea = new Rect(storeBoundary.x + storeBoundary.width * 0.05f, storeTitleArea.y, 0, 0);

    [NonSerialized]
    public static Rect storeItemSize = new Rect(storeBoundary.x, storeBoundary.y, storeBoundary.width / maxItemsX, storeBoundary.height / maxItemsY);

    [NonSerialized]
    public static Rect waveInsideArea = new Rect(0, 0, 0, 0);

    [NonSerialized]
    public static Rect waveItemSize = new Rect(0, 0, 0, 0);

    /// <summary>
    /// Zero-based index of the level whose wave buttons are shown; -1 until a level button is
    /// clicked.
    /// </summary>
    [NonSerialized]
    public static int nSelectedLevel = -1;

    public Texture2D backArrow;

    /// <summary>
    /// Fade progress: it starts at 1 and drops by deltaTime while bTransition is set, so the fade
    /// takes about one second.
    /// </summary>
    private float fAlpha = 1;

    /// <summary>
    /// Set by the Back button; Update then runs the fade and calls transFunc once fAlpha drops
    /// below zero.
    /// </summary>
    private bool bTransition;

    private Boo.Lang.ICallable transFunc;

    private float fTransTime;

    private MyTexture fadeTex;

    public Font titleFontLarge;

    public Font titleFontSmall;

    [NonSerialized]
    public static MyTexture backgroundTex;

    [NonSerialized]
    public static MyTexture waveItemBGTex;

    [NonSerialized]
    public static MyLabel waveSelectDescription;

    [NonSerialized]
    public static MyTexture sceneTex;

    /// <summary>
    /// 14, or 20 on screens wider than 480 pixels; level titles, the description label and the wave
    /// button rows are sized from it.
    /// </summary>
    [NonSerialized]
    public static float fontSize;

    public Texture2D storeBG;

    public Texture2D waveBG;

    public Texture2D waveItemBG;

    public Texture2D itemBorder;

    public Texture2D sceneBG;

    public UnityEngine.GUIStyle style;

    public Font fontLarge;

    [NonSerialized]
    public static GameObject current3DScene;

    public virtual void Awake()
    {
        // BOUGHT_MOREWAVES triggers AddExtraLevels; OnDestroy unregisters the same id, so the two
        // must stay in step.
        EventSystem.Register(this, (int)eEventTypes.BOUGHT_MOREWAVES);
    }

    /// <summary>
    /// AddExtraLevels runs before any button is built, so the level buttons are created with the
    /// already extended waves arrays.
    /// </summary>
    public virtual void Start()
    {
        if (StatisticsManager.bMoreWaves)
        {
            AddExtraLevels();
        }
        // The panel covers the central 80% of the screen: on a 1000x600 screen it starts at (100,
        // 60) and is 800x480, and the title area is 320x48 at x 340.
        storeBoundary = new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f);
        storeTitleArea = new Rect(storeBoundary.x + storeBoundary.width / 2 - storeBoundary.width * 0.2f, storeBoundary.y, storeBoundary.width * 0.4f, storeBoundary.height * 0.1f);
        // The inner area starts 5% of the panel below the title and leaves a 5% margin on each
        // side; for the 800x480 panel that gives x 140, y 132, 720x384, and grid cells of 240x192.
        storeInsideArea = new Rect(storeBoundary.x + storeBoundary.width * 0.05f, storeTitleArea.y + storeTitleArea.height + storeBoundary.height * 0.05f, 0, 0);
        storeInsideArea.width = storeBoundary.width - storeBoundary.width * 0.1f;
        storeInsideArea.height = storeBoundary.height - storeBoundary.height * 0.1f - storeTitleArea.height;
        storeItemSize = new Rect(storeInsideArea.x, storeInsideArea.y, storeInsideArea.width / maxItemsX, storeInsideArea.height / maxItemsY);
        // The wave area and slot size set here are replaced by CalculateWaveBox as soon as a level
        // is clicked.
        waveInsideArea = new Rect(storeInsideArea.x + storeInsideArea.width * 0.35f, storeInsideArea.y + storeInsideArea.height * 0.1f, storeInsideArea.width * 0.3f, storeInsideArea.height * 0.5f);
        waveItemSize = new Rect(waveInsideArea.x + waveInsideArea.width * 0.05f, waveInsideArea.y + waveInsideArea.height * 0.05f, waveInsideArea.width / waveMaxItemsX - waveInsideArea.width * 0.1f, waveInsideArea.height / waveMaxItemsY - waveInsideArea.height * 0.1f);
        waveItemSize.x = waveItemSize.x + waveItemSize.width * 0.05f;
        waveItemSize.y = waveItemSize.y + waveItemSize.height * 0.05f;
        waveItemSize.height = waveItemSize.height - waveItemSize.height * 0.1f;
        waveItemSize.width = waveItemSize.width - waveItemSize.width * 0.1f;
        fontSize = 14;
        if (Screen.width > 480)
        {
            style.font = fontLarge;
            fontSize = 20;
        }
        // The description sits 70% of the way down the panel, and its height scales as three times
        // fontSize.
        waveSelectDescription = new MyLabel(new Rect(storeBoundary.x + storeBoundary.width * 0.3f, storeBoundary.y + storeBoundary.height * 0.7f, storeBoundary.width * 0.4f, fontSize * 3), "Select your level and\nnumber of waves.", itemBorder, new Color(1, 1, 1, 1));
        GUIManager.Add(waveSelectDescription, 10);
        waveItemBGTex = new MyTexture(waveInsideArea, waveItemBG);
        backgroundTex = new MyTexture(storeBoundary, storeBG);
        sceneTex = new MyTexture
        (
            new Rect
            (
                0, 
                0, 
                Screen.width, 
                Screen.height
            ), 
            sceneBG
        );
        GUIManager.Add(backgroundTex);
        GUIManager.Add(new MyLabel(new Rect(Screen.width / 2 - GUIManager.g_ButtonSize.x, 0, GUIManager.g_ButtonSize.x * 2, GUIManager.g_ButtonSize.y), "Level Select", new UnityEngine.Color(0, 0, 0, 1)), 0);
        // Back does not load the menu directly: it arms the fade, adds the full-screen fade
        // texture at zero alpha plus a loading image, and Update calls TransitionToMenu once the
        // fade has run.
        MyButton back = new MyButton(new Rect(Screen.width - GUIManager.g_ButtonSize.x, 0, GUIManager.g_ButtonSize.x * 0.75f, GUIManager.g_ButtonSize.y * 0.7f), "Back", false, false, backArrow, new CallableAction(args =>
        {
            transFunc = new CallableAction(transArgs => TransitionToMenu());
            bTransition = true;
            fTransTime = 0.5f;
            fadeTex = new MyTexture(new Rect(0, 0, Screen.width, Screen.height), fade);
            fadeTex.alpha = 0;
            GUIManager.Add(fadeTex);
            GUIManager.Add(new MyTexture(new Rect(Screen.width * 0.4f, Screen.height * 0.5f - Screen.height * 0.05f, Screen.width * 0.2f, Screen.height * 0.1f), loading));
        }), new Array(new int[1]));
        GUIManager.Add(back);
        // Each level gets a title label above its cell, an image button inset within the cell, and
        // a border label over the whole cell. The button's userData is [waves, one-based level,
        // this], which OnLevelButtonClicked reads by position.
        for (int i = 0; i < items.Length; i++)
        {
            UnityEngine.Rect levelRect = GetLevelItemRect(i);
            GUIManager.Add(new MyLabel(new Rect(levelRect.x, levelRect.y - fontSize * 1.5f, levelRect.width, fontSize * 1.5f), items[i].title), 10);
            MyButton _button = new MyButton(new Rect(levelRect.x + levelRect.width * 0.05f, levelRect.y + levelRect.width * 0.05f, levelRect.width * 0.9f, levelRect.height * 0.9f), string.Empty, false, false, items[i].bg, new CallableAction(args => OnLevelButtonClicked((MyButton)args[0])), new Array(new object[] { items[i].waves, i + 1, this }));
            GUIManager.Add(_button, 10);
            GUIManager.Add(new MyLabel(GetLevelItemRect(i), string.Empty, itemBorder), 10);
        }
    }

    public virtual void OnDestroy()
    {
        EventSystem.UnRegister(this, (int)eEventTypes.BOUGHT_MOREWAVES);
    }

    public override void CheckEvent(MyEvent e)
    {
        int type = e.type;
        if (type == (int)eEventTypes.BOUGHT_MOREWAVES)
        {
            AddExtraLevels();
        }
    }

    /// <summary>
    /// Replaces each item's waves with a new array holding the old entries followed by extraWaves:
    /// waves {5, 10} with extraWaves {15, 20} become {5, 10, 15, 20}. Each call appends another
    /// copy.
    /// </summary>
    public virtual void AddExtraLevels()
    {
        for (int i = 0; i < items.Length; i++)
        {
            Array array = new Array(items[i].waves);
            for (int j = 0; j < items[i].extraWaves.Length; j++)
            {
                array.Push(items[i].extraWaves[j]);
            }
            items[i].waves = (int[])array.ToBuiltin(typeof(int));
        }
    }

    /// <summary>
    /// Places the wave box over level cell i, using the full cell width, starting 5% down and 90%
    /// high. Each wave slot is a third of that height, because waveMaxItemsX is 1 and waveMaxItemsY
    /// is 3; the zero multipliers leave positions unchanged.
    /// </summary>
    public static void CalculateWaveBox(int i)
    {
        Rect levelItemRect = GetLevelItemRect(i);
        waveInsideArea = new Rect(levelItemRect.x + levelItemRect.width * 0, levelItemRect.y + levelItemRect.height * 0.05f, levelItemRect.width, levelItemRect.height * 0.9f);
        waveItemSize = new Rect(waveInsideArea.x + waveInsideArea.width * 0, waveInsideArea.y + waveInsideArea.height * 0, waveInsideArea.width / waveMaxItemsX - waveInsideArea.width * 0, waveInsideArea.height / waveMaxItemsY - waveInsideArea.height * 0);
        waveItemBGTex.loc = waveInsideArea;
    }

    /// <summary>
    /// Clears the previous level's wave buttons from GUIManager and from waveButtons, then removes
    /// the wave background texture.
    /// </summary>
    public static void RemoveWaveItems()
    {
        for (int i = 0; i < waveButtons.length; i++)
        {
            GUIManager.Remove(waveButtons[i] as MyButton);
        }
        waveButtons.Clear();
        GUIManager.Remove(waveItemBGTex);
    }

    /// <summary>
    /// Turns an index into a column and row by repeatedly subtracting the column count. The row
    /// stops growing at maxItemsY - 1, so any remaining count stays in the column: with 3 columns,
    /// index 4 gives row 1, column 1.
    /// </summary>
    public static Rect GetLevelItemRect(int i)
    {
        int column = 0;
        int row = 0;
        int remaining = i;
        while (remaining >= maxItemsX)
        {
            remaining -= maxItemsX;
            row++;
            if (row >= maxItemsY - 1)
            {
                break;
            }
        }
        column = remaining;
        return new Rect(storeInsideArea.x + column * storeItemSize.width, storeInsideArea.y + row * storeItemSize.height, storeItemSize.width, storeItemSize.height);
    }

    /// <summary>
    /// With one column, row equals i. Rows are three font heights apart, each button is two font
    /// heights tall, and the first starts half a font height into the wave box; with fontSize 20, i
    /// = 2 sits 130 pixels down and is 40 high.
    /// </summary>
    public static Rect GetWaveItemRect(int i)
    {
        int column = 0;
        int row = 0;
        int remaining;
        for (remaining = i; remaining >= waveMaxItemsX; remaining -= waveMaxItemsX)
        {
            row++;
        }
        column = remaining;
        return new Rect(waveInsideArea.x + column * waveItemSize.width, waveInsideArea.y + row * fontSize + row * fontSize * 2 + fontSize * 0.5f, waveItemSize.width, fontSize * 2);
    }

    public virtual void Update()
    {
        // The overlay's alpha rises as fAlpha falls, taking it from transparent to opaque; when
        // fAlpha goes below zero it is clamped to zero and transFunc is invoked.
        if (bTransition)
        {
            fAlpha -= Time.deltaTime;
            if (fAlpha < 0)
            {
                fAlpha = 0;
                transFunc.Call(new object[0]);
            }
            if (fadeTex != null)
            {
                fadeTex.alpha = 1 - fAlpha;
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape raises MOVE_TO_MENU with a single zero argument.
            EventSystem.AddEvent(new MyEvent((int)eEventTypes.MOVE_TO_MENU, new Array(new int[1])));
        }
    }

    public virtual void TransitionToMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// If userData[0] is not already an int[], Boo's runtime coerces it to one. userData[1] is the
    /// one-based level, which is stored zero-based in nSelectedLevel.
    /// </summary>
    internal void OnLevelButtonClicked(MyButton e)
    {
        object wavesData = e.userData[0];
        if (!(wavesData is int[]))
        {
            wavesData = RuntimeServices.Coerce(wavesData, typeof(int[]));
        }
        int[] waves = (int[])wavesData;
        int level = RuntimeServices.UnboxInt32(e.userData[1]);
        RemoveWaveItems();
        CalculateWaveBox(level - 1);
        nSelectedLevel = level - 1;
        // A wave count is offered if it is the first entry or if the level was completed at the
        // previous entry's count; the index guard keeps j - 1 from reaching -1. With waves {5, 10,
        // 15}, 10 appears once count 5 is complete and 15 once 10 is. Skipped entries still keep
        // their row, since the button position uses j.
        for (int j = 0; j < waves.Length; j++)
        {
            if (!(StatisticsManager.GetLevelWaveComplete(level, waves[(j - 1 <= -1) ? 0 : (j - 1)]) || j == 0))
            {
                continue;
            }
            // Each wave button carries its count in userData[0]; clicking it posts START_LEVEL
            // with the level captured from this call.
            MyButton myButton = new MyButton(GetWaveItemRect(j), "Waves: " + waves[j], false, false, new CallableAction(args =>
            {
                MyButton waveButton = (MyButton)args[0];
                // START_LEVEL carries the one-based level number and the chosen wave count.
                EventSystem.AddEvent(new MyEvent((int)eEventTypes.START_LEVEL, new Array(new object[] { level, waveButton.userData[0] })));
            }), new Array(new int[] { waves[j] }));
            waveButtons.Push(myButton);
            GUIManager.Add(myButton, 10, new UnityEngine.Color(0, 0, 0, 1));
        }
    }
}
