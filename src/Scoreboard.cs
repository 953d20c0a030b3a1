/*
 * Shows an end-of-level statistics panel and returns to the menu when the player is done. A
 * LEVEL_END or ENDING_SCOREBOARD event builds the panel in SurvivalScoreboard: a title, a
 * background, five rows of caption and value labels and a full-screen fade texture, with the
 * values made transparent. Update then fades the values in one at a time, or all at once on a
 * fresh press, and adds a Menu button when they are done. The button calls ScoreboardEnd, which
 * removes every element, re-enables input and posts MOVE_TO_MENU. Layout fields are set in percent
 * of the screen and turned into pixels once in Start.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

public class Scoreboard : IListener
{
    public float fDisplayTime = 5;
    public Texture2D background, fadeImage, labelBG, entryBG;
    /// <summary>
    /// Set in percent of screen size; Start overwrites it with pixels, as it does the other layout
    /// fields below.
    /// </summary>
    public Rect size;
    /// <summary>
    /// Seconds each value label takes to go from transparent to opaque.
    /// </summary>
    public float maxItemTransTime = 0.5f;
    public Vector2 titleGap, itemGap, itemSize;
    public Rect entrySize;
    public Vector2 titleSize;
    public Texture2D itemBG, titleBG;
    public Font titleFontLarge, itemFontLarge, titleFontSmall, itemFontSmall;
    public Vector2 innerSpace;
    private bool bBegin;
    private float itemTransTime = 0;
    /// <summary>
    /// Index of the value label in fadeInItems that Update is fading; SurvivalScoreboard resets it
    /// to 0.
    /// </summary>
    private int itemIndex = 0;
    private bool bTransitioning;
    private MyTexture fadeBG;
    private Font titleFont, itemFont;
    /// <summary>
    /// Holds only the value labels, in row order; they are also in labelItems, which is what
    /// ScoreboardEnd removes from the GUI.
    /// </summary>
    private Array fadeInItems = new Array();
    private Array labelItems = new Array();
    private Array textureItems = new Array();
    private Array buttonItems = new Array();
    public string titleName = "Level Statistics";

    /// <summary>
    /// Wraps ScoreboardEnd as the click callback handed to the Menu button.
    /// </summary>
    private class ScoreboardEndCallable : ICallable
    {
        private Scoreboard owner;

        public ScoreboardEndCallable(Scoreboard owner)
        {
            this.owner = owner;
        }

        public object Call(object[] args)
        {
            owner.ScoreboardEnd();
            return null;
        }
    }

    public virtual void Awake()
    {
        // Kept across scene loads so its event registrations stay in place from level to level.
        DontDestroyOnLoad(this);
    }

    public virtual void Start()
    {
        titleFont = titleFontSmall;
        itemFont = itemFontSmall;
        // Screens wider than 480 pixels get the large fonts; at 480 or less the small ones stay.
        if (Screen.width > 480)
        {
            titleFont = titleFontLarge;
            itemFont = itemFontLarge;
        }

        EventSystem.Register(this, (int)eEventTypes.LEVEL_END);
        EventSystem.Register(this, (int)eEventTypes.GAME_OVER);
        EventSystem.Register(this, (int)eEventTypes.ENDING_SCOREBOARD);
        size = ConvertToScreen(size);
        titleGap = ConvertToScreen(titleGap);
        itemGap = ConvertToScreen(itemGap);
        itemSize = ConvertToScreen(itemSize);
        titleSize = ConvertToScreen(titleSize);
        entrySize = ConvertToScreen(entrySize);
        innerSpace = ConvertToScreen(innerSpace);
    }

    /// <summary>
    /// Treats both components as percentages: on a 960-pixel-wide screen, an x of 25 becomes 0.25
    /// times 960, which is 240 pixels.
    /// </summary>
    public virtual Vector2 ConvertToScreen(Vector2 v)
    {
        v.x = (v.x / 100)*Screen.width;
        v.y = (v.y / 100)*Screen.height;
        return v;
    }

    /// <summary>
    /// Applies the same percentage scaling as the Vector2 form to position and size, so a rect of
    /// 10, 10, 80, 80 fills the middle 80 percent of the screen.
    /// </summary>
    public virtual Rect ConvertToScreen(Rect v)
    {
        v.x = (v.x / 100) * Screen.width;
        v.y = (v.y / 100) * Screen.height;
        v.width = (v.width / 100) * Screen.width;
        v.height = (v.height / 100) * Screen.height;
        return v;
    }

    public virtual void OnDestroy()
    {
        EventSystem.UnRegister(this, (int)eEventTypes.LEVEL_END);
        EventSystem.UnRegister(this, (int)eEventTypes.GAME_OVER);
        EventSystem.UnRegister(this, (int)eEventTypes.ENDING_SCOREBOARD);
    }

    public virtual void Update()
    {
        // Update stays idle until SurvivalScoreboard sets bBegin, and again after ScoreboardEnd
        // clears it.
        if (bBegin)
        {
            MyLabel myLabel = null;
            if (bTransitioning)
            {
                // A press counts only on the frame the first key goes down, so holding it skips
                // the animation just once; the skip shows every remaining value and the full fade
                // at once.
                if (MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0])
                {
                    fadeBG.alpha = 1;
                    while (itemIndex < fadeInItems.length)
                    {
                        myLabel = fadeInItems[itemIndex++] as MyLabel;
                        myLabel.color.a = 1;
                    }
                    // Clearing bTransitioning here and in the timed path below means the Menu
                    // button is created exactly once per scoreboard.
                    bTransitioning = false;
                    // The button sits in the bottom-right corner of the panel, with its right and
                    // bottom edges meeting those of size.
                    buttonItems.Push(new MyButton(new Rect(size.x + size.width - GUIManager.g_ButtonSize.x, 
                        size.y + size.height - GUIManager.g_ButtonSize.y,
                        GUIManager.g_ButtonSize.x,
                        GUIManager.g_ButtonSize.y),
                        "Menu", false, false, new ScoreboardEndCallable(this), null));
                    GUIManager.Add(buttonItems[buttonItems.length-1] as MyButton, 10);
                }
                else
                {
                    // Update label
                    // Upate fadeIn
                    // Check if > max
                    itemTransTime += Time.deltaTime;

                    myLabel = fadeInItems[itemIndex] as MyLabel;
                    // Alpha grows linearly with time: with maxItemTransTime 0.5, after 0.25
                    // seconds the label is at alpha 0.5. This read needs itemIndex to be inside
                    // fadeInItems, which holds five labels while transitioning.
                    myLabel.color.a = (1f / maxItemTransTime) * itemTransTime;

                    // The full-screen fade runs on its own clock and reaches full opacity one
                    // second after the panel appears, independent of the per-item timing.
                    fadeBG.alpha += Time.deltaTime;
                    if (fadeBG.alpha > 1)
                        fadeBG.alpha = 1;

                    // Once the time passes the limit, the next label starts from zero time; the
                    // finished label keeps the alpha just computed, which is above 1.
                    if (itemTransTime > maxItemTransTime)
                    {
                        itemTransTime = 0;
                        ++itemIndex;
                        // Activate button
                        if (itemIndex >= fadeInItems.length)
                        {
                            bTransitioning = false;
                            
                            buttonItems.Push(new MyButton(new Rect(size.x + size.width - GUIManager.g_ButtonSize.x,
                            size.y + size.height - GUIManager.g_ButtonSize.y,
                            GUIManager.g_ButtonSize.x,
                            GUIManager.g_ButtonSize.y),
                            "Menu", false, false, new ScoreboardEndCallable(this), null));
                            GUIManager.Add(buttonItems[buttonItems.length - 1] as MyButton, 10);
                        }
                    }
                }
            }
        }
    }            

    public override void CheckEvent(MyEvent e)
    {
        int type = e.type;
        // SCOREBOARD_BEGIN is not registered in Start, so this branch runs only if the event
        // reaches this listener some other way.
        if (type == (int)eEventTypes.SCOREBOARD_BEGIN)
        {
            SetupTotalScoreboard();
            EventSystem.AddEvent(new MyEvent((int)eEventTypes.STOP_INPUT, new Array(new bool[] { true })));
        }
        else if (type == (int)eEventTypes.LEVEL_END)
        {
            // Posts STOP_INPUT with true, the same event ScoreboardEnd sends with false when the
            // Menu button is clicked.
            SetupTotalScoreboard();
            EventSystem.AddEvent(new MyEvent((int)eEventTypes.STOP_INPUT, new Array(new bool[] { true })));
        }
        else if (type == (int)eEventTypes.GAME_OVER)
        {
            // GAME_OVER builds no panel; it only hides the HUD and stops input, so no Menu button
            // appears from this path.
            EventSystem.AddEvent(new MyEvent((int)eEventTypes.SHOW_HUD, new Array(new bool[] { false })));
            EventSystem.AddEvent(new MyEvent((int)eEventTypes.STOP_INPUT, new Array(new bool[] { true })));
        }
        else if (type == (int)eEventTypes.ENDING_SCOREBOARD)
        {
            SetupTotalScoreboard();
            EventSystem.AddEvent(new MyEvent((int)eEventTypes.STOP_INPUT, new Array(new bool[] { true })));
        }
    }

    public virtual void ScoreboardEnd()
    {
        // Input is re-enabled first. Every GUI element the panel added is then removed before the
        // lists are cleared, since the lists are the only record of what was added.
        EventSystem.AddEvent(new MyEvent((int)eEventTypes.STOP_INPUT, new Array(new bool[] { false })));
        int index = 0;

        for (index = 0; index < buttonItems.length; ++index)
            GUIManager.Remove(buttonItems[index] as MyButton);
        for (index = 0; index < labelItems.length; ++index)
            GUIManager.Remove(labelItems[index] as MyLabel);
        for (index = 0; index < textureItems.length; ++index)
            GUIManager.Remove(textureItems[index] as MyTexture);
        // fadeBG is in no list, so it is removed on its own; Update stops reading it once bBegin
        // is cleared below.
        GUIManager.Remove(fadeBG);
        fadeBG = null;
        textureItems.Clear();
        buttonItems.Clear();
        labelItems.Clear();
        fadeInItems.Clear();

        // Level_Manager answers MOVE_TO_MENU by fading out and loading the main menu scene.
        EventSystem.AddEvent(new MyEvent((int)eEventTypes.MOVE_TO_MENU, new Array(new int[] { 0 })));
        bBegin = false;
    }

    public virtual void SurvivalScoreboard()
    {
        // bBegin lets Update run and bTransitioning starts the one-by-one fade; the list clears
        // only drop references and remove nothing from the GUI.
        bBegin = true;
        bTransitioning = true;
        labelItems.Clear();
        textureItems.Clear();
        buttonItems.Clear();
        fadeInItems.Clear();
        // Create title
        labelItems.Push(new MyLabel(new Rect(size.x + size.width / 2 - titleSize.x / 2, size.y, titleSize.x, titleSize.y),
            titleName, titleBG, new Color(0, 0, 0, 1)));
        // The title label built above sits centred across the top edge of the panel.
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleCenter, titleBG, titleFont);
        // The full-screen fade texture starts at alpha 0 and is raised by Update.
        fadeBG = new MyTexture(new Rect(0, 0, Screen.width, Screen.height), fadeImage);
        GUIManager.Add(fadeBG);
        fadeBG.alpha = 0;
        // Create background
        textureItems.Push(new MyTexture(new Rect(size.x, size.y, size.width, size.height), background));
        GUIManager.Add(textureItems[textureItems.length - 1] as MyTexture);

        // Create shots fired
        
        int itemIndex = 0;
        // Row y is size.y + titleSize.y + titleGap.y + itemIndex × (itemGap.y + itemSize.y). With
        // size.y 100, titleSize.y 50, titleGap.y 10, itemGap.y 5 and itemSize.y 40, rows start at
        // 160, 205, 250 and 295. The strip is inset by innerSpace.x on both sides.
        textureItems.Push(new MyTexture(new Rect(size.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            itemSize.x - innerSpace.x*2, itemSize.y
        ), itemBG));
        GUIManager.Add(textureItems[textureItems.length - 1] as MyTexture);
        // Create label
        labelItems.Push(new MyLabel(new Rect(size.x + itemGap.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            itemSize.x, itemSize.y), "Shots Fired: ", null, new Color(0, 0, 1, 1)));
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        // Create count
        labelItems.Push(new MyLabel(new Rect(entrySize.x - innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            entrySize.width, itemSize.y), "" + StatisticsManager.numShotsCurrentLevel, null, new Color(0, 0, 0, 1)));
        // Add to fade in list
        fadeInItems.Push(labelItems[labelItems.length - 1]);
        // Value labels sit at entrySize.x minus innerSpace.x, an absolute screen x rather than an
        // offset from size.x, so they line up in one column across rows.
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        ++itemIndex;

        // Create shots hit
        textureItems.Push(new MyTexture(new Rect(size.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            itemSize.x - innerSpace.x * 2, itemSize.y
        ), itemBG));
        GUIManager.Add(textureItems[textureItems.length - 1] as MyTexture);
        labelItems.Push(new MyLabel(new Rect(size.x + itemGap.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            itemSize.x, itemSize.y), "Hit Count: ", null, new Color(0, 0, 1, 1)));
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        // Create count
        labelItems.Push(new MyLabel(new Rect(entrySize.x - innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            entrySize.width, itemSize.y), "" + StatisticsManager.numShotsHitCurrentLevel, null, new Color(0, 0, 0, 1)));
        // Add to fade in list
        fadeInItems.Push(labelItems[labelItems.length - 1]);
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        ++itemIndex;

        // Create hit percentage
        textureItems.Push(new MyTexture(new Rect(size.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            itemSize.x - innerSpace.x * 2, itemSize.y
        ), itemBG));
        GUIManager.Add(textureItems[textureItems.length - 1] as MyTexture);
        labelItems.Push(new MyLabel(new Rect(size.x + itemGap.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            itemSize.x, itemSize.y), "Hit Percentage: ", null, new Color(0, 0, 1, 1)));
        GUIManager.Add(labelItems[labelItems.length -1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        // Create count
        labelItems.Push(new MyLabel(new Rect(entrySize.x - innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            entrySize.width, itemSize.y), "" + StatisticsManager.GetAccuracyCurrentLevel(), null, new Color(0, 0, 0, 1)));
        // Add to fade in list
        fadeInItems.Push(labelItems[labelItems.length - 1]);
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        ++itemIndex;

        // Create total time
        textureItems.Push(new MyTexture(new Rect(size.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            itemSize.x - innerSpace.x * 2, itemSize.y
        ), itemBG));
        GUIManager.Add(textureItems[textureItems.length - 1] as MyTexture);
        labelItems.Push(new MyLabel(new Rect(size.x + itemGap.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            itemSize.x, itemSize.y), "Total Time: ", null, new Color(0, 0, 1, 1)));
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        // Create count
        labelItems.Push(new MyLabel(new Rect(entrySize.x - innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex),
            entrySize.width, itemSize.y), "" + HUD.GetTotalTimeInLevel(), null, new Color(0, 0, 0, 1)));
        // Add to fade in list
        fadeInItems.Push(labelItems[labelItems.length - 1]);
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        ++itemIndex;

        // Create final score
        float vOffset = itemSize.y;
        // vOffset adds one row height and leaves a blank row before the final score; with the
        // numbers above, this row starts at 380 instead of 340.
        textureItems.Push(new MyTexture(new Rect(size.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex) + vOffset,
            itemSize.x - innerSpace.x * 2, itemSize.y
        ), itemBG)); 
        GUIManager.Add(textureItems[textureItems.length - 1] as MyTexture);
        labelItems.Push(new MyLabel(new Rect(size.x + itemGap.x + innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex) + vOffset,
            itemSize.x, itemSize.y), "Final Score: ", null, new Color(0, 0, 1, 1)));
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        // Create count
        labelItems.Push(new MyLabel(new Rect(entrySize.x - innerSpace.x, size.y + titleSize.y + titleGap.y + (itemGap.y * itemIndex) + (itemSize.y * itemIndex) + vOffset,
            entrySize.width, itemSize.y), "" + StatisticsManager.GetFinalLevelScore(), null, new Color(0, 0, 0, 1)));
        // Add to fade in list
        fadeInItems.Push(labelItems[labelItems.length - 1]);
        GUIManager.Add(labelItems[labelItems.length - 1] as MyLabel, 10, TextAnchor.MiddleLeft, null, itemFont);
        ++itemIndex;

        // Make everything invisible
        for (int i = 0; i < fadeInItems.length; ++i)
        {
            // Only the value labels go transparent; titles, captions and strips show at once, and
            // Update fades the values in order from the first.
            MyLabel ml = (MyLabel)fadeInItems[i];
            ml.color.a = 0;
        }
        // The row counter above was a local shadowing this field, so the field is reset here for
        // Update to start at the first value.
        this.itemIndex = 0;

        // Display scoreboard
        EventSystem.AddEvent(new MyEvent((int)eEventTypes.STOP_INPUT, new Array(new bool[] { true })));

        // Play sound
        this.audio.Play();
    }

    public virtual void SetupTotalScoreboard()
    {
        // Vibrates the device, then builds the panel; every event branch that shows the panel goes
        // through here.
        iPhoneUtils.Vibrate();
        SurvivalScoreboard();
    }
}
