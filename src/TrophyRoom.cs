/*
 * Shows an achievements screen as a paged 3×3 grid of trophy tiles that slides in and out. Awake
 * computes the layout rectangles one screen width off to the right. Start builds one TrophyItem
 * per inspector entry in the same order, marks completed ones from StatisticsManager, and creates
 * the page buttons. Show adds the current page to GUIManager and installs ShowTransition as
 * updateFunc, which Update calls every frame until the slide finishes. Hide installs
 * HideTransition, which slides back and then removes the items. Nearly all state is static, so the
 * static Show and Hide work on what the live instance built, and TROPHY_COMPLETE events mark items
 * complete by trophyName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// One inspector entry: tile image, optional description and the name used to look up completion.
/// An empty description gives an image-only tile.
/// </summary>
[Serializable]
public class _TrophyItem {
	
	public Texture2D background;
	public string description;
	public string trophyName;
	
}

/// <summary>
/// The three labels drawn for one tile. Completed tiles draw the image and description, and others
/// draw only the notcomplete cover.
/// </summary>
[Serializable]
public class TrophyItem {
	
	public MyLabel background;
	public MyLabel description;
	public MyLabel notcomplete;
	public bool isComplete;

	/// <summary>
	/// isComplete starts false; Start or UnlockTrophy sets it.
	/// </summary>
	public TrophyItem(MyLabel t, MyLabel l, MyLabel n)
	{
		background = t;
		description = l;
		notcomplete = n;
	}
}

[Serializable]
public class TrophyRoom : IListener {
	
	/// <summary>
	/// Wraps a parameterless Action as an ICallable, so plain methods and anonymous delegates can
	/// be stored in updateFunc and given to MyButton. Call ignores its arguments and returns null.
	/// </summary>
	private class Callback : ICallable {
		private Action action;
		
		public Callback(Action a)
		{
			action = a;
		}
		
		public object Call(object[] args)
		{
			action();
			return null;
		}
	}
	
	/// <summary>
	/// Kept in the same order as trophyItems; UnlockTrophy pairs the two arrays by index.
	/// </summary>
	public  _TrophyItem[] trophies;
		
	public  Font titleFontLarge;
	public  Font titleFontSmall;
	
	
	[NonSerialized]
	private  static Array  trophyItems = new Array();
	
	/// <summary>
	/// Three columns by three rows, giving 9 tiles per page.
	/// </summary>
	[NonSerialized]
	private  static int maxItemsX = 3;
	[NonSerialized]
	private  static int maxItemsY = 3;
	
	
	/// <summary>
	/// These initial values come from the screen size when the class is first used; Awake replaces
	/// all of them.
	/// </summary>
	[NonSerialized]
	private  static Rect storeBoundary = new Rect(0, 0, Screen.width, Screen.height);
	[NonSerialized]
	private  static Rect storeTitleArea = new Rect(storeBoundary.x, storeBoundary.y,
			storeBoundary.width, storeBoundary.height * 0.1f);
	
	[NonSerialized]
	private  static Rect storeInsideArea = new Rect(storeBoundary.x + storeBoundary.width * 0.05f, storeTitleArea.y,0, 0);
	
	[NonSerialized]
	private  static Rect storeItemSize = new Rect(storeBoundary.x, storeBoundary.y,
			storeBoundary.width / maxItemsX, storeBoundary.height / maxItemsY);
	
	[NonSerialized]
	private  static MyButton backgroundTexButton;
	public  Texture2D defaultStoreButtonBG;
	public  Texture2D storeBG;
	public  Texture2D transparentBG;
	public  GUIStyle style;
	public  Font fontLarge;

	public  Texture2D nextTexture;
	public  Texture2D prevTexture;
	public  Texture2D storeItemTexture;
	public  Texture2D notCompleteTexture;
	
	
	[NonSerialized]
	private  static Color labelColor = new Color(1,0.5f, 0, 1);
	
	[NonSerialized]
	private  static GUIStyle globalStyle;
	
	[NonSerialized]
	private  static MyLabel storeTitle;
	
	private  MyLabel nullLabel;
	
	[NonSerialized]
	private  static Font titleFont;
	
	[NonSerialized]
	private  static float fontHeight;
	
	[NonSerialized]
	private  static float storeItemTitleHeight;
	
	[NonSerialized]
	private  static Texture2D nullTexture;
	
	[NonSerialized]
	private  static int nStorePageIndex;
	
	[NonSerialized]
	private  static MyButton nextButton;
	[NonSerialized]
	private  static MyButton prevButton;
	
    [NonSerialized]
	private  static Font styleFont;
	
	[NonSerialized]
	private static float labelHeight;
	
	
	//used for the slot machine animation update
	[NonSerialized]
	private  static ICallable updateFunc;
	[NonSerialized]
	private  static float showTime = 0; //the current shown time of the transition
	[NonSerialized]
	private  static float  showTimeMax = 1; //the showTime needed to complete the animation
	[NonSerialized]
	private  static Vector2 transitionSize = new Vector2(1, 0); //the screen size in pixels
	/// <summary>
	/// (1, 0) means the screen slides along x only.
	/// </summary>
	[NonSerialized]
	private  static Vector2 showDir = new Vector2(1, 0);
	
	/// <summary>
	/// Guards GUIManager so a page's items are added or removed only once.
	/// </summary>
	[NonSerialized]
	private  static bool bGUIItemsOn;

	public virtual void Awake()
	{
		// Keeps this object alive across scene loads.
		DontDestroyOnLoad(this);
		
		transitionSize = new Vector2(Screen.width, Screen.height);

		globalStyle = style;
		titleFont = titleFontSmall;
		if (Screen.width > 480)
			titleFont = titleFontLarge;
		
		// The rest position is shifted by one screen along showDir, which places it off screen. On
		// an 800×600 screen, x = 80 + 800 = 880, y = 60, width 640, height 480, and a completed
		// slide subtracts 800 to bring x back to 80.
		storeBoundary = new Rect(Screen.width * 0.1f + transitionSize.x * showDir.x,
				Screen.height * 0.1f +  + transitionSize.y * showDir.y,
				Screen.width * 0.8f, Screen.height * 0.8f);

		// The title is centred and 40% of the screen wide. In the 800×600 example, x = 880 + 320 -
		// 128 = 1072, width 256, height 48.
		storeTitleArea = new Rect(storeBoundary.x + storeBoundary.width/2 - storeBoundary.width * 0.2f, storeBoundary.y,
				storeBoundary.width * 0.4f, storeBoundary.height * 0.1f);
		
		// The inner area has 5% margins. In the example, y = 60 + 48 + 24 = 132, width 640 - 64 =
		// 576 and height 480 - 48 - 48 = 384, which makes each tile 192 × 128.
		storeInsideArea = new Rect(storeBoundary.x + storeBoundary.width * 0.05f, storeTitleArea.y + storeTitleArea.height + storeBoundary.height * 0.05f,0, 0);		
		storeInsideArea.width = storeBoundary.width - storeBoundary.width * 0.10f;
		storeInsideArea.height = storeBoundary.height - storeTitleArea.height - storeBoundary.height * 0.10f;		
		
		storeItemSize = new Rect(storeInsideArea.x, storeInsideArea.y,
				storeInsideArea.width / maxItemsX, storeInsideArea.height / maxItemsY);
		
		fontHeight = 10;
		if (Screen.width > 480)
		{
			fontHeight = 16;
			// This assigns to the font of the inspector-supplied GUIStyle itself, not to a copy.
			style.font = fontLarge;
		}
		
		styleFont = style.font;
		
		storeItemTitleHeight = storeItemSize.height * 0.25f;
	}
	
	public virtual void Start()
	{
		// A button with a no-op callback is used as the dimmed panel background.
		backgroundTexButton = new MyButton(storeBoundary, "", false, false, storeBG, new Callback(delegate(){
		}), new int[1]);
		storeTitle = new MyLabel(storeTitleArea, "Achievements", new Color(0, 1, 0, 1));

		// Three text lines: 30 pixels on small screens, 48 on larger ones.
		labelHeight = fontHeight * 3;
		
		var i = 0; 
		
		// Labels start at y = -1000 until UpdateTransition places them. With no description, the
		// image fills the whole tile and the description slot gets nullLabel, which this class
		// never assigns, so drawing code skips it. Otherwise the image is labelHeight shorter to
		// leave room for the text.
		for (i =0; i < trophies.Length; i++)
		{
			if (trophies[i].description == string.Empty)
				trophyItems.Push(new TrophyItem(new MyLabel(new Rect(0, -1000, storeItemSize.width, storeItemSize.height), string.Empty, trophies[i].background, new Color(1, 1, 1, 1 )),
				nullLabel,
				new MyLabel(new Rect(0, -1000, storeItemSize.width, storeItemSize.height),  string.Empty, notCompleteTexture, new Color(1, 1, 1, 1))));
			else
			trophyItems.Push(new TrophyItem(new MyLabel(new Rect(0, -1000, storeItemSize.width, storeItemSize.height - labelHeight), string.Empty, trophies[i].background, new Color(1, 1, 1, 1 )),
			new MyLabel(new Rect(0, -1000, storeItemSize.width, labelHeight), trophies[i].description, storeItemTexture, labelColor),
			new MyLabel(new Rect(0, -1000, storeItemSize.width, storeItemSize.height),  string.Empty, notCompleteTexture, new Color(1, 1, 1, 1))));
			
			if (CheckIsTrophyComplete(i))
			{
				//unlock
				var temp = (TrophyItem)trophyItems[trophyItems.length-1];
				temp.isComplete = true;
			}					
		}
		
		var size = storeBoundary.width * 0.1f;
		var halfHeight = storeBoundary.height * 0.4f;

		
		// Removes the current page before changing the index, because RemoveGUIItems works from
		// nStorePageIndex. The page count uses a float so Ceil rounds up: 20 trophies give
		// ceil(20/9) = 3 pages, and index 2 wraps to 0.
		nextButton = new MyButton(new Rect(storeBoundary.x + storeBoundary.width - size, storeBoundary.y + storeBoundary.height * 0.5f - halfHeight * 0.5f ,size, halfHeight), string.Empty, false, false, nextTexture, new Callback(delegate(){
			
			RemoveGUIItems();	
			
			nStorePageIndex+=1;

			float temp = trophyItems.length;
			var num = (int)Mathf.Ceil(temp / (maxItemsX * maxItemsY));
			if (nStorePageIndex >= num)
				nStorePageIndex = 0;
			
			// Called once rather than installed as updateFunc. When a slide has already finished,
			// showTime stays at its maximum, so this just places the new page in its final
			// position.
			ShowTransition();	
			ShowGUIItems();
		}), new int[1]);
		
		// Going back from page 0 wraps to the last page, for example page 2 when there are 20
		// trophies.
		prevButton = new MyButton(new Rect(storeInsideArea.x + storeInsideArea.width - size, storeInsideArea.y + storeInsideArea.height * 0.5f - halfHeight * 0.5f  ,size, halfHeight), string.Empty, false, false, prevTexture, new Callback(delegate(){
			
			RemoveGUIItems();	

			nStorePageIndex-=1;
			
			if ( nStorePageIndex < 0 )
			{
				float temp = trophyItems.length;
				var num = (int)Mathf.Ceil(temp / (maxItemsX * maxItemsY));
				nStorePageIndex = num - 1;
			}
			
			ShowTransition();	
			ShowGUIItems();
		}), new int[1]);
		
		EventSystem.Register(this, (int)eEventTypes.TROPHY_COMPLETE);			
	}		
	
	public virtual void OnDestroy()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.TROPHY_COMPLETE);			
	}
	
	public override void CheckEvent(MyEvent e)
	{
		switch (e.type)
		{
			case (int)eEventTypes.TROPHY_COMPLETE:
				UnlockTrophy((string)e.data[0]);
				break;
		}
	}

	// Update is called once per frame
	public virtual void Update () {
	
		// updateFunc drives the slide and clears itself when the slide finishes.
		if (updateFunc !=null)
			updateFunc.Call(new object[0]);
	}
	
	/// <summary>
	/// Items are added first so they are visible as they slide in from off screen.
	/// </summary>
	public static void Show()
	{	
		ShowGUIItems();
		updateFunc = new Callback(ShowTransition);
	}
	
	public static void Hide()
	{	
		// Items stay registered until HideTransition reaches zero.
		updateFunc = new Callback(HideTransition);
	}
	

	/// <summary>
	/// With showTimeMax 1 and 0.4-second frames, showTime goes 0.4, 0.8, then 1.2, which is clamped
	/// to 1. Because the clamp assigns the exact maximum, the equality test below can end the
	/// slide.
	/// </summary>
	public static void ShowTransition()
	{
		showTime += Time.deltaTime;
		
		//Evaluate the time and see if it's over the max value, if so clamp to the max
		if (showTime > showTimeMax)
			showTime = showTimeMax;
		
		UpdateTransition();
		
		if (showTime == showTimeMax)
			updateFunc = null;
	}
	
	/// <summary>
	/// Each element sits at its rest position minus transitionSize × showTime/showTimeMax ×
	/// showDir. At fraction 1 the whole screen offset from Awake is removed and the panel is in
	/// view; at 0 it is off screen.
	/// </summary>
	public static void UpdateTransition()
	{
		storeTitle.loc.x = storeTitleArea.x - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		storeTitle.loc.y = storeTitleArea.y - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		backgroundTexButton.loc.x = storeBoundary.x - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		backgroundTexButton.loc.y = storeBoundary.y - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		nextButton.loc.x = storeBoundary.x + storeBoundary.width - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		nextButton.loc.y = storeBoundary.y + storeBoundary.height * 0.5f - nextButton.loc.height * 0.5f - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		// The previous button is placed one button width to the left of the panel, using
		// nextButton's width.
		prevButton.loc.x = storeBoundary.x - nextButton.loc.width - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		prevButton.loc.y = storeBoundary.y + storeBoundary.height * 0.5f - prevButton.loc.height * 0.5f - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		
				
		//itterate through all the items and offset their positions
		var i = 0;
		// Page p covers items p×9 up to p×9+8; for example page 1 covers items 9 to 17.
		var storeOffset = nStorePageIndex * maxItemsX * maxItemsY;
		var storeTo = maxItemsX * maxItemsY;

		for (i = storeOffset; i < trophyItems.length && i < storeTo * (nStorePageIndex + 1); i++)
		{		
			var temp =(TrophyItem)trophyItems[i];
			
			var x = 0;
			var y = 0;
			
			// Repeated subtraction splits the page position into a row and a column: position 7
			// gives row 2, column 1.
			var iCounter = (i - storeOffset);
			while (iCounter >= maxItemsX)
			{
				y++;
				iCounter = iCounter - maxItemsX;
			}
			
			if (y >= maxItemsY)
				return;
				
			x = iCounter;			
			var labelPos = 0.0f;
			
			var myTitle = temp.description;			
			if (myTitle != null)
			{
				myTitle.loc.x = storeInsideArea.x - transitionSize.x * (showTime / showTimeMax) * showDir.x + x * storeItemSize.width;
				myTitle.loc.y = storeInsideArea.y - transitionSize.y * (showTime / showTimeMax) * showDir.y + y * storeItemSize.height ;	
				// With a description, the text takes the top strip of the tile and the image is
				// pushed down by labelHeight.
				labelPos = -labelHeight;
			}
			
			var myImage = temp.background;
			myImage.loc.x = storeInsideArea.x - transitionSize.x * (showTime / showTimeMax) * showDir.x + x * storeItemSize.width;
			myImage.loc.y = storeInsideArea.y  - transitionSize.y * (showTime / showTimeMax) * showDir.y + y * storeItemSize.height - labelPos;

			var myImgComp = temp.notcomplete;
			myImgComp.loc.x = storeInsideArea.x - transitionSize.x * (showTime / showTimeMax) * showDir.x + x * storeItemSize.width;
			myImgComp.loc.y = storeInsideArea.y  - transitionSize.y * (showTime / showTimeMax) * showDir.y + y * storeItemSize.height;		
	
		}
	}
	
	/// <summary>
	/// Runs the slide backwards. At zero the panel is back off screen, so the items are removed and
	/// updates stop.
	/// </summary>
	public static void HideTransition()
	{
		showTime -= Time.deltaTime;
			
			if (showTime < 0)
			showTime = 0;
			
			UpdateTransition();
			
			if (showTime == 0)
			{			
				showTime = 0;
				updateFunc = null;
				RemoveGUIItems();
			}
	}
	
	/// <summary>
	/// Removes only the current page's tiles, so it must run before nStorePageIndex changes.
	/// </summary>
	public static void RemoveGUIItems()
	{
		if (bGUIItemsOn)
		{
			GUIManager.Remove(backgroundTexButton);
			GUIManager.Remove(storeTitle);
			
			var i =0;
			var storeOffset = nStorePageIndex * maxItemsX * maxItemsY;
			var storeTo = maxItemsX * maxItemsY;
			
			for (i = storeOffset; i < trophyItems.length && i < storeTo * (nStorePageIndex + 1); i++)
			{		
				var temp =(TrophyItem)trophyItems[i];
				GUIManager.Remove(temp.background);
				GUIManager.Remove(temp.description);
				GUIManager.Remove(temp.notcomplete);
			}
	
			bGUIItemsOn = false;
		
			GUIManager.Remove(nextButton);
			GUIManager.Remove(prevButton);
		}
		
	}
	
	/// <summary>
	/// All items go on layer 10. The page buttons are added only when there are more than 9
	/// trophies, that is, more than one page.
	/// </summary>
	public static void ShowGUIItems()
	{
		if (!bGUIItemsOn)
		{
			GUIManager.Add(backgroundTexButton, 10);
			backgroundTexButton.alpha = 0.75f;
			GUIManager.Add(storeTitle, 10, TextAnchor.MiddleCenter, titleFont);
			
			var i =0;
			var storeOffset = nStorePageIndex * maxItemsX * maxItemsY;
			var storeTo = maxItemsX * maxItemsY;
			
			bGUIItemsOn = true;
			
			
			for (i = storeOffset; i < trophyItems.length && i < storeTo * (nStorePageIndex + 1); i++)
			{		
				var temp =(TrophyItem)trophyItems[i];
				
				if (temp.isComplete == true)
				{
					if (temp.description != null)
						GUIManager.Add(temp.description, 10, TextAnchor.MiddleCenter, styleFont);
					GUIManager.Add(temp.background, 10);
				}
				else
				{
					GUIManager.Add(temp.notcomplete, 10);
				}
			}
		
			if (trophyItems.length > maxItemsX * maxItemsY)
			{
				GUIManager.Add(nextButton,10);
				GUIManager.Add(prevButton,10);
			}
		}
	}
	
	
	/// <summary>
	/// Looks up completion in StatisticsManager by trophyName.
	/// </summary>
	public virtual bool CheckIsTrophyComplete(int i)
	{
			
		if (StatisticsManager.GetIsTrophyComplete(trophies[i].trophyName) == true)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Marks every item whose trophy has the name s. The change shows only the next time
	/// ShowGUIItems adds that page.
	/// </summary>
	public virtual void UnlockTrophy(string s)
	{
		for (var i=0;i<trophyItems.length;i++)
		{
			if (trophies[i].trophyName == s)
			{
				var temp = (TrophyItem)trophyItems[i];
				temp.isComplete = true;
			}
		}
	}

}
