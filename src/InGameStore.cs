/*
 * An animated in-game store for Unity's immediate-mode GUI, with nearly all of its state in static
 * fields shared by every caller. Awake copies inspector assets into statics and computes the
 * layout, and Start builds the store entries into a grid of 4 by 2 cells per page. Show and Hide
 * make Update run a slide transition each frame. A click on an entry starts a purchase that blocks
 * further clicks. The purchase result raises a timed popup drawn in LateOnGUI, and after a success
 * a stored callback rebuilds the affected entry. Entry rows live in two parallel lists, storeItems
 * and masterButtons, which are always pushed and removed together so that the same index refers to
 * the same entry in both.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InGameStore : MonoBehaviour {

	/// <summary>
	/// Seconds the success popup stays up; ItemSuccess loads it into fPurchaseLabelLife. The
	/// failure popup uses the value below instead.
	/// </summary>
	static float PURCHASE_SUCCESS_SHOW_TIME = 1;
	static float PURCHASE_FAIL_SHOW_TIME = 2;

	public Font titleFontLarge;
	public Font titleFontSmall;
	static MyButton backgroundTexButton;
	public Texture2D defaultStoreButtonBG;
	public Texture2D storeBG;
	/// <summary>
	/// Purchasable items; index i here matches masterButtons[i], because every add pushes to both
	/// and RemoveStoreItemWithButton removes from both.
	/// </summary>
	static UnityScript.Lang.Array storeItems = new UnityScript.Lang.Array();
	static UnityScript.Lang.Array masterButtons = new UnityScript.Lang.Array();
	static int maxItemsX = 4;
	static int maxItemsY = 2;
	/// <summary>
	/// Placeholder rectangles from the screen size at class load; Awake replaces all four before
	/// anything is drawn.
	/// </summary>
	static Rect storeBoundary = new Rect(0,0, Screen.width, Screen.height);
	static Rect storeTitleArea = new Rect(storeBoundary.x, storeBoundary.y,storeBoundary.width,storeBoundary.height*0.1f);
	static Rect storeInsideArea = new Rect(storeBoundary.x+storeBoundary.width*0.05f, storeTitleArea.y, 0,0);
	static Rect storeItemSize = new Rect(storeBoundary.x, storeBoundary.y, storeBoundary.width/maxItemsX, storeBoundary.height/maxItemsY);
	/// <summary>
	/// False from a click until the result popup ends. While false, clicks are refused and
	/// LateOnGUI draws the dimmed spinner overlay.
	/// </summary>
	static bool bCanDoInApp = true;
	/// <summary>
	/// Set by the clicked entry just before TryPurchase, and run by Update only once the success
	/// popup has run out. A failed purchase leaves it set but never calls it; the next click
	/// overwrites it.
	/// </summary>
	public static Boo.Lang.ICallable GlobalSuccessCallback;
	public static string GlobalFailText;
	/// <summary>
	/// Countdown for the current result popup. The last 0.5 seconds fade it out, and below zero it
	/// ends.
	/// </summary>
	static float fPurchaseLabelLife = 1.0f;
	public Texture2D adTexture;
	public Texture2D transparentBG;
	public Texture2D spinIcon;
	static float spinAngle = 0.0f;
	public GUIStyle style;
	/// <summary>
	/// Opacity of the dimming overlay during a purchase; it rises 1 per second and is capped at
	/// maxAlphaBG.
	/// </summary>
	static float fAlpha = 0.00f;
	public Font fontLarge;
	static Color labelColor = new Color(1,0.5f,0,1);
	public float maxAlphaBG = 0.5f;
	static bool bDisplayPurchaseSuccess = false;
	static bool bDisplayPurchaseFail = false;
	public Texture2D purchaseComplete;
	static UnityScript.Lang.Array storeLineSeparatorH = new UnityScript.Lang.Array();
	static UnityScript.Lang.Array storeLineSeparatorV = new UnityScript.Lang.Array();
	public Texture2D nextTexture;
	public Texture2D prevTexture;
	public Texture2D storeItemTexture;
	public Texture2D healthTex;
	public Texture2D goldTex;
	static Texture2D fadedBG;
	static Texture2D healthTexture;
	static Texture2D spinImage;
	static Texture2D completePopupTex;
	static GUIStyle globalStyle;
	static MyLabel storeTitle;
	static Font titleFont;
	/// <summary>
	/// Per-frame hook run by Update: ShowTransition or HideTransition while sliding, and null when
	/// idle.
	/// </summary>
	static Boo.Lang.ICallable updateFunc;
	static float fontHeight;
	static float completeAlpha = 1.0f;
	static Texture2D s_defaultStoreButtonBG;
	static Texture2D[] s_gunTex;
	static MyLabel goldLabel;
	static Texture2D nullTexture;
	static float storeItemTitleHeight;
	/// <summary>
	/// The slide lasts showTimeMax seconds along showDir. (0,-1) places the panel one screen height
	/// above its resting place, so it slides downwards.
	/// </summary>
	static float showTimeMax = 1.0f;
	static Vector2 showDir = new Vector2(0,-1);
	/// <summary>
	/// Zero-based page; page p shows entries p*8 to p*8+7.
	/// </summary>
	static int nStorePageIndex = 0;
	static MyButton nextButton;
	static MyButton prevButton;
	static Font styleFont;
	static Texture2D storeItemBG;
	static Texture2D goldTexture;
	static Vector2 gridlineSize;
	static float showTime = 0.0f;
	public Texture2D[] gunTex;
	public int[] gunCost;
	static Vector2 transitionSize;
	/// <summary>
	/// Whether the store widgets are registered with GUIManager; it keeps ShowGUIItems and
	/// RemoveGUIItems from adding or removing twice.
	/// </summary>
	static bool bGUIItemsOn = false;

	/// <summary>
	/// Wraps a delegate as a Boo callable that ignores its arguments.
	/// </summary>
	static Boo.Lang.ICallable AsCallable(System.Action action) {
		return new DelegateCallable(action, args => action());
	}
	/// <summary>
	/// Passes the first argument to the action as a MyButton, and passes null if there is no
	/// argument or it is not a MyButton.
	/// </summary>
	static Boo.Lang.ICallable AsCallable(System.Action<MyButton> action) {
		return new DelegateCallable(action, args => action(args != null && args.Length > 0 ? args[0] as MyButton : null));
	}
	/// <summary>
	/// Adapter between C# delegates and Boo callables. Call always returns null.
	/// </summary>
	class DelegateCallable : Boo.Lang.ICallable {
		readonly System.Delegate source;
		readonly System.Action<object[]> invoke;
		public DelegateCallable(System.Delegate source, System.Action<object[]> invoke) {
			this.source = source;
			this.invoke = invoke;
		}
		public object Call(object[] args) {
			invoke(args);
			return null;
		}
		/// <summary>
		/// Equality and hash follow the wrapped delegate, so two wrappers made from the same static
		/// method compare equal. This lets RemoveGUIItems build a fresh wrapper of LateOnGUI to
		/// match the one it registered, wherever the lookup uses Equals.
		/// </summary>
		public override bool Equals(object obj) {
			var other = obj as DelegateCallable;
			return other != null && source.Equals(other.source);
		}
		public override int GetHashCode() {
			return source.GetHashCode();
		}
	}

	/// <summary>
	/// Copies the instance's inspector assets into the static fields used by the static methods, so
	/// this runs before Start or any static drawing.
	/// </summary>
	public virtual void Awake() {
		goldTexture = goldTex;
		healthTexture = healthTex;
		storeItemBG = storeItemTexture;
		s_gunTex = gunTex;
		s_defaultStoreButtonBG = defaultStoreButtonBG;
		// Keeps the store object across scene loads, along with its statics.
		DontDestroyOnLoad(this);
		transitionSize = new Vector2(Screen.width, Screen.height);
		globalStyle = style;
		fadedBG = transparentBG;
		spinImage = spinIcon;
		completePopupTex = purchaseComplete;
		titleFont = titleFontSmall;
		if( Screen.width > 480 )
			titleFont = titleFontLarge;
		// The panel is 80% of the screen with a 10% margin, shifted by one transition offset. On
		// an 800x480 screen it comes to x=80, y=48-480=-432, width 640 and height 384, so it
		// starts off screen.
		storeBoundary = new Rect(Screen.width*0.1f+transitionSize.x*showDir.x, Screen.height*0.1f+transitionSize.y*showDir.y,Screen.width*0.8f, Screen.height*0.8f);
		// Title strip is 40% of the panel wide and centred, 10% tall; on 800x480 that gives x=272,
		// width 256, height 38.4.
		storeTitleArea = new Rect(storeBoundary.x+storeBoundary.width/2 - storeBoundary.width*0.2f,
				storeBoundary.y, storeBoundary.width*0.4f, storeBoundary.height*0.1f);
		// Inner grid area is inset 5% of the panel width on each side and starts 5% of the panel
		// height below the title. On 800x480 that gives x=112, y=-374.4, width 576 and height
		// 307.2.
		storeInsideArea = new Rect(storeBoundary.x+storeBoundary.width*0.05f,storeTitleArea.y+storeTitleArea.height+storeBoundary.height*0.05f,0,0);
		storeInsideArea.width = storeBoundary.width-storeBoundary.width*0.1f;
		storeInsideArea.height = storeBoundary.height-storeTitleArea.height-storeBoundary.height*0.1f;
		// One grid cell; 576/4 by 307.2/2 gives 144x153.6 on 800x480.
		storeItemSize = new Rect(storeInsideArea.x, storeInsideArea.y, storeInsideArea.width/maxItemsX, storeInsideArea.height/maxItemsY);
		fontHeight = 10;
		if( Screen.width > 480 ) {
			fontHeight = 16;
			style.font = fontLarge;
		}
		styleFont = style.font;
		// Grid line thickness is a quarter of the font height: 2.5 pixels on small screens and 4
		// on screens wider than 480.
		gridlineSize = new Vector2(fontHeight*0.25f,fontHeight*0.25f);
		storeItemTitleHeight = storeItemSize.height*0.25f;
		goldLabel = new MyLabel(new Rect(storeInsideArea.x, storeInsideArea.y, storeInsideArea.width*0.25f, storeInsideArea.height*0.1f),
		" Gold: "+StatisticsManager.GetGold(), new Color(1,0.5f,0,1));
	}
	/// <summary>
	/// Builds every widget once: background, grid lines, title, entries and page arrows. It reads
	/// layout values from Awake, so it must come after it.
	/// </summary>
	public virtual void Start() {
		backgroundTexButton = new MyButton(storeBoundary, "", false, false, storeBG, AsCallable(e => {
		}), new int[1]);
		// maxItemsX+1 tall thin strips, one on each column edge, each centred on the edge by
		// subtracting half the thickness.
		for( var i = 0; i < maxItemsX+1; i++ )
			storeLineSeparatorH.Push(new MyLabel(new Rect(storeInsideArea.x+storeItemSize.width*i-gridlineSize.x*0.5f,storeInsideArea.y, gridlineSize.x, storeInsideArea.height+gridlineSize.y),"",fadedBG));
		// maxItemsY+1 wide thin strips, one on each row edge.
		for( var i = 0; i < maxItemsY+1; i++ )
			storeLineSeparatorV.Push(new MyLabel(new Rect(storeInsideArea.x,storeInsideArea.y+storeItemSize.height*i-gridlineSize.y*0.5f,storeInsideArea.width+gridlineSize.x, gridlineSize.y),"",fadedBG));
		storeTitle = new MyLabel(storeTitleArea, "Game Store", new Color(0,1,0,1));
		MasterStoreItem item;
		MyButton button;
		IStoreItem storeItem;
		// The MoreWaves entry is only offered while it has not been bought. Its button userData is
		// {storeItem, item}.
		if( !StatisticsManager.bMoreWaves ) {
			storeItem  = new StoreItem("MoreWaves", 10000);
			storeItem.RegisterSuccess(AsCallable(ItemSuccess));
			storeItem.RegisterFail(AsCallable(ItemFail));
			storeItems.Push(storeItem);
			item = new MasterStoreItem();
			
			// Cell-sized invisible button that takes the click for the whole entry; the labels and
			// buttons in otherLabels and otherButtons are drawn over it.
			button = new MyButton(new Rect(0,0, storeItemSize.width, storeItemSize.height),"",false,false,nullTexture,AsCallable(e => {
			if( CanPurchase() ) {
				// Blocks further purchases and turns on the spinner until Update finishes the
				// result popup.
				bCanDoInApp = false;
				var st = e.userData[0] as StoreItem;
				// Runs after the success popup. The page's widgets are removed first, while the
				// page range still matches the lists. Then the entry is dropped, and re-showing
				// and one ShowTransition step lay out the shifted grid.
				GlobalSuccessCallback = AsCallable(() => {
					RemoveGUIItems();
					
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.BOUGHT_MOREWAVES, new int[1]));
					RemoveStoreItemWithButton(e.userData[0] as StoreItem, e.userData[1] as MasterStoreItem);
				
					ShowGUIItems();
					ShowTransition();
				});
				st.TryPurchase();
			}
			}), new object[] { storeItem, item } );
			
			item.button = button;
			item.otherButtons.Push(new StoreItemButton(new MyButton( new Rect(0,0, storeItemSize.width, fontHeight*4),"",false,false,defaultStoreButtonBG,AsCallable(e => {
			}), new int[1])));
			
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.5f, storeItemSize.width,fontHeight), "More Wave", nullTexture, labelColor)));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.5f+fontHeight, storeItemSize.width,fontHeight), "difficulties", nullTexture, labelColor)));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.5f+fontHeight*2, storeItemSize.width,fontHeight), ""+storeItem.nGold+" gold", nullTexture, labelColor)));
			
			
			masterButtons.Push(item);
		}
		// Health upgrade entry, present until the upgrade is at its maximum. Its price comes from
		// the next upgrade cost and is refreshed after each purchase.
		if( !StatisticsManager.GetIsHealthUpgradeMax() ) {
			storeItem  = new StoreItem("BuyHealth", StatisticsManager.GetNextHealthUpgradeCost());
			storeItem.RegisterSuccess(AsCallable(ItemSuccess));
			storeItem.RegisterFail(AsCallable(ItemFail));
			storeItems.Push(storeItem);
			item = new MasterStoreItem();
			
			// userData is {storeItem, item}. otherLabels[0] is the text label whose text is
			// rewritten after a purchase.
			button = new MyButton(new Rect(0,0, storeItemSize.width, storeItemSize.height),"",false,false,nullTexture,AsCallable(e => {
				if( CanPurchase() ) {
				bCanDoInApp = false;
				var store = e.userData[0] as StoreItem;
				var masterItem = e.userData[1] as MasterStoreItem;
				var healthLabel = masterItem.otherLabels[0] as StoreItemLabel;
				GlobalSuccessCallback = AsCallable(() => {
					RemoveGUIItems();
					StatisticsManager.PurchaseHealthUpgrade();
					
					// Raises maximum health by 100 through the event system, matching the "+100"
					// in the label.
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.ADD_TO_MAX_HEALTH, new int[] { 100 }));
					// At the maximum the entry is removed; otherwise the same StoreItem is
					// re-priced so the next TryPurchase charges the new cost.
					if( StatisticsManager.GetIsHealthUpgradeMax() )
						RemoveStoreItemWithButton(e.userData[0] as StoreItem, e.userData[1] as MasterStoreItem);
					else {
						store.nGold = StatisticsManager.GetNextHealthUpgradeCost();
						healthLabel.guiItem.text = "+100\nMax health\n"+StatisticsManager.GetNextHealthUpgradeCost();
					}
					ShowTransition();
					ShowGUIItems();
				});
				store.TryPurchase();
			}
			}), new object[] { storeItem, item } );
			
			item.button = button;
			item.otherButtons.Push(new StoreItemButton(new MyButton( new Rect(0,0, storeItemSize.width, fontHeight*4),"",false,false,defaultStoreButtonBG,AsCallable(e => {
			}), new int[1])));
			
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.0f, storeItemSize.width,fontHeight*4), "+100\nMax health\n"+StatisticsManager.GetNextHealthUpgradeCost(), nullTexture, labelColor)));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*4, storeItemSize.width, storeItemSize.height-fontHeight*4), "", healthTexture, new Color(1,1,1, 1))));
			
			
			masterButtons.Push(item);
		}
		
		// Adds the gun entries. Each is a purchase entry if the gun is not owned, or else an
		// upgrade entry.
		AddGunButtons();
		
		
		// Places the entries of the first page only. For example, index 5 gives y=1 and x=1, and
		// index 8 gives y=2, which stops the loop. Later pages are placed by UpdateTransition.
		for (var ind = 0; ind < masterButtons.length; ind++) {
			var bu = masterButtons[ind] as MasterStoreItem;
			int x;
			int y=0;
			int o;
			// Repeated subtraction gives y = ind / maxItemsX and o = ind % maxItemsX.
			for( o=ind; o >= maxItemsX; y++)
				o-=maxItemsX;
			if( y >= maxItemsY )
				break;
			x = o;
			button = bu.button as MyButton;
			button.loc.x = storeInsideArea.x+x*storeItemSize.width;
			button.loc.y = storeInsideArea.y+y*storeItemSize.height;
			for( var i = 0; i < bu.otherLabels.length; i++ ) {
				var lab1 = bu.otherLabels[i] as StoreItemLabel;
				var lab2 = lab1.guiItem as MyLabel;
				lab2.loc.x = button.loc.x+lab1.originalPosition.x;
				lab2.loc.y = button.loc.y+lab1.originalPosition.y;
			}
			for( var i = 0; i < bu.otherButtons.length; i++ ) {
				var lab11 = bu.otherButtons[i] as StoreItemButton;
				var lab22 = lab11.guiItem as MyButton;
				lab22.loc.x = button.loc.x+lab11.originalPosition.x;
				lab22.loc.y = button.loc.y+lab11.originalPosition.y;
			}
		}
		
	// The arrows are 10% of the panel wide and 40% of its height, vertically centred.
	var nextHeight = storeBoundary.height*0.4f;
	var width = storeBoundary.width*0.1f;
	// Next arrow. It removes the current page first, because RemoveGUIItems uses nStorePageIndex
	// to find what to remove.
	nextButton = new MyButton(new Rect(storeBoundary.x+storeBoundary.width-width,storeBoundary.y+storeBoundary.height*0.5f - nextHeight*0.5f,width,nextHeight),"",false,false,nextTexture,AsCallable(e => {
        RemoveGUIItems();
		nStorePageIndex++;
		float size = masterButtons.length;
		// Page count is the ceiling of entries / 8. With 10 entries there are 2 pages, so stepping
		// from page 1 wraps to 0.
		var y = (int)Mathf.Ceil(size/(maxItemsX*maxItemsY));
		if ( nStorePageIndex >= y) 
			nStorePageIndex = 0;
		ShowTransition();
		ShowGUIItems();
	}), new int[1]);
	
	// Previous arrow. From page 0 it wraps to the last page, ceil(count/8)-1. UpdateTransition
	// later moves it to the panel's left edge.
	prevButton = new MyButton(new Rect(storeInsideArea.x+storeInsideArea.width-width,storeInsideArea.y+storeInsideArea.height*0.5f - nextHeight*0.5f,width,nextHeight),"",false,false,prevTexture,AsCallable(e => {
        RemoveGUIItems();
		nStorePageIndex--;
		if ( nStorePageIndex < 0) {
			float size = masterButtons.length;
			var y = (int)Mathf.Ceil(size/(maxItemsX*maxItemsY));
			nStorePageIndex = y-1;
			}
			
		ShowTransition();
		ShowGUIItems();
	}), new int[1]);
	}
	/// <summary>
	/// Each frame it refreshes the gold text, animates the purchase overlay, times the result
	/// popups and runs the transition hook.
	/// </summary>
	public virtual void Update() {
	goldLabel.text = " Gold: "+StatisticsManager.GetGold();
		// The spinner turns 360 degrees per second while a purchase is pending.
		if( !bCanDoInApp ) {
			spinAngle += Time.deltaTime*360;
			fAlpha +=  Time.deltaTime;
			if( fAlpha > maxAlphaBG )
				fAlpha = maxAlphaBG;
		}
		// Success popup timing. With a 1-second life, completeAlpha stays at 1 for 0.5 seconds,
		// then falls 2 per second to 0 just as the life ends.
		if( bDisplayPurchaseSuccess ) {
			fPurchaseLabelLife -= Time.deltaTime;
			if( fPurchaseLabelLife < 0.5f ) {
				completeAlpha -= Time.deltaTime*2;
				if( completeAlpha < 0 )
					completeAlpha = 0;
			}
			else {
				completeAlpha +=  Time.deltaTime*2;
				if( completeAlpha > 1 )
					completeAlpha = 1;				
			}
			// Expiry clears the popup, re-enables purchases and restores the defaults. Only then
			// does it run the success callback, so the entry is rebuilt after the popup.
			if( fPurchaseLabelLife < 0 ) {
				bDisplayPurchaseSuccess = false;
				bCanDoInApp = true;
				fAlpha = 0;
				fPurchaseLabelLife = 2;
				completeAlpha = 1;
				if(GlobalSuccessCallback != null)
					GlobalSuccessCallback.Call(new object[0]);
			}
		}
		// The failure popup follows the same timing with a 2-second life, but calls no callback.
		if( bDisplayPurchaseFail ) {
			fPurchaseLabelLife -= Time.deltaTime;
			if( fPurchaseLabelLife < 0.5f ) {
				completeAlpha -= Time.deltaTime*2;
				if( completeAlpha < 0 )
					completeAlpha = 0;
			}
			else {
				completeAlpha +=  Time.deltaTime*2;
				if( completeAlpha > 1 )
					completeAlpha = 1;				
			}
			if( fPurchaseLabelLife < 0 ) {
				bDisplayPurchaseFail = false;
				bCanDoInApp = true;
				fAlpha = 0;
				fPurchaseLabelLife = 2;
				completeAlpha = 1;
			}
		}
		// The hook runs after the popup logic, so a success callback that sets up a transition
		// does not run it until the next frame.
		if( updateFunc != null )
			updateFunc.Call(new object[0]);
	}
	/// <summary>
	/// Draws over the normal GUI pass: first the pending-purchase overlay, then whichever result
	/// popup is active.
	/// </summary>
	public static void LateOnGUI() {
		float alpha;
		Color col;
		if( !bCanDoInApp ) {
			alpha = fAlpha;
			col = GUI.color;
			col.a = alpha;
			GUI.color = col;
			// Full-screen dim at the current fAlpha. The alpha is put back to 1 afterwards so the
			// spinner and later drawing are opaque.
			GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), fadedBG);
			col.a = 1;
			GUI.color = col;
			// Rotates the GUI matrix about the screen centre for the spinner, then undoes it with
			// the negative angle so later drawing is not rotated.
			GUIUtility.RotateAroundPivot(spinAngle, new Vector2(Screen.width/2,Screen.height/2));
			GUI.DrawTexture(new Rect(Screen.width/2-Screen.width*0.05f,Screen.height/2-Screen.width*0.05f,Screen.width*0.1f,Screen.width*0.1f),spinImage);
			GUIUtility.RotateAroundPivot(-spinAngle, new Vector2(Screen.width/2,Screen.height/2));
		}
		// The success image and the failure text share one centre rectangle, 40% by 10% of the
		// screen, and both fade with completeAlpha.
		if( bDisplayPurchaseSuccess ) {
			alpha = completeAlpha;
			col = GUI.color;
			col.a = alpha;
			GUI.color = col;
			GUI.DrawTexture(new Rect(Screen.width*0.3f,Screen.height*0.45f,Screen.width*0.4f,Screen.height*0.1f), completePopupTex);
			col.a = 1;
			GUI.color = col;
		}
		if( bDisplayPurchaseFail ) {
			alpha = completeAlpha;
			col = GUI.color;
			col.a = alpha;
			GUI.color = col;
			GUI.Label(new Rect(Screen.width*0.3f,Screen.height*0.45f,Screen.width*0.4f,Screen.height*0.1f), InGameStore.GlobalFailText, globalStyle);
			col.a = 1;
			GUI.color = col;
		}
	}
	
	/// <summary>
	/// Registered as every StoreItem's success handler. It starts the success popup, whose expiry
	/// in Update triggers GlobalSuccessCallback.
	/// </summary>
	public static void ItemSuccess() {
		bDisplayPurchaseSuccess = true;
		fPurchaseLabelLife = PURCHASE_SUCCESS_SHOW_TIME;
	}
	public static void ItemFail() {
		bDisplayPurchaseFail = true;
		fPurchaseLabelLife = PURCHASE_FAIL_SHOW_TIME;
	}
	/// <summary>
	/// True when no purchase is pending and no result popup is showing.
	/// </summary>
	public static bool CanPurchase() {
		return bCanDoInApp;
	}
	/// <summary>
	/// Registers the widgets at their current, off-screen positions, then slides them in over the
	/// following frames.
	/// </summary>
	public static void Show() {
		ShowGUIItems();
		updateFunc = AsCallable(ShowTransition);
	}
	/// <summary>
	/// Slides the store out. HideTransition unregisters the widgets when the slide ends.
	/// </summary>
	public static void Hide() {
		updateFunc = AsCallable(HideTransition);
	}
	/// <summary>
	/// One step of the slide-in. Calling it directly when showTime is already at its maximum only
	/// re-places every widget, which the purchase callbacks use to lay out a changed grid.
	/// </summary>
	public static void ShowTransition() {
		
		showTime += Time.deltaTime;
		if( showTime > showTimeMax )
			showTime = showTimeMax;
		
		UpdateTransition();
		// The exact comparison holds because the clamp above assigns showTimeMax itself.
		if( showTime == showTimeMax ) {
			updateFunc = null;
			
		}
	}
	/// <summary>
	/// Moves every widget from its rest position by transitionSize*(showTime/showTimeMax)*showDir.
	/// With showDir (0,-1) the y offset runs from 0 at showTime=0 to a full screen height downwards
	/// at the end, which brings the panel from above the screen into view.
	/// </summary>
	public static void UpdateTransition() {
		storeTitle.loc.x = storeTitleArea.x-transitionSize.x*(showTime/showTimeMax)*showDir.x;
		storeTitle.loc.y = storeTitleArea.y-transitionSize.y*(showTime/showTimeMax)*showDir.y;
		backgroundTexButton.loc.x = storeBoundary.x-transitionSize.x*(showTime/showTimeMax)*showDir.x;
		backgroundTexButton.loc.y = storeBoundary.y-transitionSize.y*(showTime/showTimeMax)*showDir.y;
		nextButton.loc.x = storeBoundary.x+storeBoundary.width-transitionSize.x*(showTime/showTimeMax)*showDir.x;
		nextButton.loc.y = storeBoundary.y+storeBoundary.height*0.5f-nextButton.loc.height*0.5f-transitionSize.y*(showTime/showTimeMax)*showDir.y;
		prevButton.loc.x = storeBoundary.x-nextButton.loc.width-transitionSize.x*(showTime/showTimeMax)*showDir.x;
		prevButton.loc.y = storeBoundary.y+storeBoundary.height*0.5f-prevButton.loc.height*0.5f-transitionSize.y*(showTime/showTimeMax)*showDir.y;
		goldLabel.loc.x = storeInsideArea.x-transitionSize.x*(showTime/showTimeMax)*showDir.x;
		goldLabel.loc.y = storeInsideArea.y-storeTitleArea.height-transitionSize.y*(showTime/showTimeMax)*showDir.y;
		var ind = 0;
		// Only the current page's entries are placed, at cells numbered from 0 within the page.
		// Entries on other pages keep stale positions until their page is shown.
		for (var i = nStorePageIndex*maxItemsX*maxItemsY; i < masterButtons.length && ind < maxItemsX*maxItemsY*(nStorePageIndex+1); i++, ind++ ) {
			var bu = masterButtons[i] as MasterStoreItem;
			int x;
			int y=0;
			int o;
			for( o=ind; o >= maxItemsX; y++)
				o-=maxItemsX;
			if( y >= maxItemsY )
				break;
			x = o;
			var button = bu.button as MyButton;
			button.loc.x = storeInsideArea.x-transitionSize.x*(showTime/showTimeMax)*showDir.x+x*storeItemSize.width;
			button.loc.y = storeInsideArea.y-transitionSize.y*(showTime/showTimeMax)*showDir.y+y*storeItemSize.height;
			for( var j = 0; j < bu.otherLabels.length; j++ ) {
				var lab1 = bu.otherLabels[j] as StoreItemLabel;
				var lab2 = lab1.guiItem as MyLabel;
				lab2.loc.x = button.loc.x+lab1.originalPosition.x;
				lab2.loc.y = button.loc.y+lab1.originalPosition.y;
			}
			for( var j = 0; j < bu.otherButtons.length; j++ ) {
				var lab11 = bu.otherButtons[j] as StoreItemButton;
				var lab22 = lab11.guiItem as MyButton;
				lab22.loc.x = button.loc.x+lab11.originalPosition.x;
				lab22.loc.y = button.loc.y+lab11.originalPosition.y;
			}
		}
		MyLabel label;
		for (var j=0; j < storeLineSeparatorH.length; j++ ) {
			label = storeLineSeparatorH[j] as MyLabel;
			label.loc.x = storeInsideArea.x+storeItemSize.width*j-gridlineSize.x*0.5f-transitionSize.x*(showTime/showTimeMax)*showDir.x;
			label.loc.y = storeInsideArea.y-gridlineSize.y*0.5f-transitionSize.y*(showTime/showTimeMax)*showDir.y;
		}
		for (var j=0; j < storeLineSeparatorV.length; j++ ) {
			label = storeLineSeparatorV[j] as MyLabel;
			label.loc.x = storeInsideArea.x-gridlineSize.x*0.5f-transitionSize.x*(showTime/showTimeMax)*showDir.x;
			label.loc.y = storeInsideArea.y+storeItemSize.height*j-gridlineSize.x*0.5f-transitionSize.y*(showTime/showTimeMax)*showDir.y;
		}
	}
	/// <summary>
	/// One step of the slide-out. When it reaches 0 it stops the hook and unregisters the widgets.
	/// </summary>
	public static void HideTransition() {
		showTime -= Time.deltaTime;
		if( showTime < 0 )
			showTime = 0;
		
		UpdateTransition();
		if( showTime == 0 ) {
			showTime = 0;
			updateFunc = null;
			RemoveGUIItems();
			
		}
	}
	/// <summary>
	/// Unregisters the overlay hook, the fixed widgets, the current page's entries and the arrows.
	/// It must run before nStorePageIndex or the lists change, because it finds the entries by the
	/// current page range.
	/// </summary>
	public static void RemoveGUIItems() {
		if( bGUIItemsOn ) {
			GUIManager.UnRegisterForLateOnGUI(AsCallable(LateOnGUI));
			GUIManager.Remove(backgroundTexButton);
			GUIManager.Remove(storeTitle);
			GUIManager.Remove(goldLabel);
			// Shuts down the current page's StoreItems by the same indices as masterButtons, which
			// works because the two lists stay in step.
			for (var i = nStorePageIndex*maxItemsX*maxItemsY; i < masterButtons.length && i < maxItemsX*maxItemsY*(nStorePageIndex+1); i++ ) {
				var store = storeItems[i] as IStoreItem;
				store.Shutdown();
			}
			for (var i = nStorePageIndex*maxItemsX*maxItemsY; i < masterButtons.length && i < maxItemsX*maxItemsY*(nStorePageIndex+1); i++ ) {
				var st = masterButtons[i] as MasterStoreItem;
				GUIManager.Remove(st.button);
				for( var j = 0; j < st.otherLabels.length; j++ ) {
					var lab = st.otherLabels[j] as StoreItemLabel;
					GUIManager.Remove(lab.guiItem);
				}
				for( var j = 0; j < st.otherButtons.length; j++ ) {
					var lab2 = st.otherButtons[j] as StoreItemButton;
					GUIManager.Remove(lab2.guiItem);
				}
			}
			for (var i=0; i < storeLineSeparatorH.length; i++ ) {
				var label1 = storeLineSeparatorH[i] as MyLabel;
				GUIManager.Remove(label1);
			}
			for (var i=0; i < storeLineSeparatorV.length; i++ ) {
				var label = storeLineSeparatorV[i] as MyLabel;
				GUIManager.Remove(label);
			}
			bGUIItemsOn = false;
			GUIManager.Remove(nextButton);
			GUIManager.Remove(prevButton);
		}
	}
	/// <summary>
	/// Registers the fixed widgets and the current page's entries at layer 10. Each entry's labels
	/// and overlay buttons are added before its clickable cell button.
	/// </summary>
	public static void ShowGUIItems() {
		if( !bGUIItemsOn ) {
			GUIManager.RegisterForLateOnGUI(AsCallable(LateOnGUI));
			GUIManager.Add(backgroundTexButton, 10);
			backgroundTexButton.alpha = 0.75f;
			GUIManager.Add(storeTitle,10,TextAnchor.MiddleCenter, titleFont);
			GUIManager.Add(goldLabel,10,TextAnchor.MiddleLeft, s_defaultStoreButtonBG, styleFont);
			for (var i = nStorePageIndex*maxItemsX*maxItemsY; i < masterButtons.length && i < maxItemsX*maxItemsY*(nStorePageIndex+1); i++ ) {
				var st = masterButtons[i] as MasterStoreItem;
				for( var j = 0; j < st.otherLabels.length; j++ ) {
					var lab = st.otherLabels[j] as StoreItemLabel;
					GUIManager.Add(lab.guiItem,10,TextAnchor.MiddleCenter, styleFont);
				}
				for( var j = 0; j < st.otherButtons.length; j++ ) {
					var lab2 = st.otherButtons[j] as StoreItemButton;
					GUIManager.Add(lab2.guiItem,10,labelColor, styleFont);
				}
				GUIManager.Add(st.button,10,labelColor, styleFont);
			}
			// Page arrows appear only when there are more than 8 entries, that is, more than one
			// page.
			if( masterButtons.length > maxItemsX*maxItemsY ) {
				GUIManager.Add(nextButton,10);
				GUIManager.Add(prevButton,10);
			}
			for (var i=0; i < storeLineSeparatorH.length; i++ ) {
				var label1 = storeLineSeparatorH[i] as MyLabel;
				GUIManager.Add(label1,10);
			}
			for (var i=0; i < storeLineSeparatorV.length; i++ ) {
				var label = storeLineSeparatorV[i] as MyLabel;
				GUIManager.Add(label,10);
			}
			bGUIItemsOn = true;
		}
	}
	/// <summary>
	/// Adds one entry for each of guns 0 to 3, so gunCost and gunTex need at least four elements
	/// each.
	/// </summary>
	public virtual void AddGunButtons() {
	MyButton button;
	StoreItem storeItem;
	MasterStoreItem item;
		for(var i = 0; i < 4; i++ )
			if( !StatisticsManager.IsGunBought(i) ) {
			item = new MasterStoreItem();
			storeItem  = new StoreItem(StatisticsManager.GunBases[i].szName, gunCost[i]);
			storeItem.RegisterSuccess(AsCallable(ItemSuccess));
			storeItem.RegisterFail(AsCallable(ItemFail));
			storeItems.Push(storeItem);
			// userData is {storeItem, gun index, item}. The gun index is in slot 1 here but in
			// slot 2 for upgrade entries, so the casts in each callback must match their own
			// array.
			button = new MyButton(new Rect(0,0, storeItemSize.width, storeItemSize.height),"",false,false,nullTexture,AsCallable(e => {
			if( CanPurchase() ) {
				
				bCanDoInApp = false;
				var st = e.userData[0] as StoreItem;
				
				GlobalSuccessCallback = AsCallable(() => {
					// Records the gun as owned before the entry is swapped. The replacement
					// upgrade entry is appended at the end of the lists, so it may land on another
					// page.
					StatisticsManager.BuyGun((int)e.userData[1]);
					RemoveGUIItems();
					
					RemoveStoreItemWithButton(e.userData[0] as StoreItem, e.userData[2] as MasterStoreItem);
					AddUpgradeWeaponStoreItem((int)e.userData[1]);
				
					ShowTransition();
					ShowGUIItems();
				});
				st.TryPurchase();
			}
			}), new object[] { storeItem, i, item } );
			item.button = button;
			
			// Header strip 3 font heights tall, then the gun picture filling the rest of the cell;
			// the labels below are stacked at offsets inside the same cell.
			item.otherButtons.Push(new StoreItemButton(new MyButton( new Rect(0,0, storeItemSize.width, fontHeight*3),"",false,false,defaultStoreButtonBG,AsCallable(e => {
			}), new int[1])));
			
			item.otherButtons.Push(new StoreItemButton(new MyButton( new Rect(0,fontHeight*3, storeItemSize.width, storeItemSize.height-fontHeight*3),"",false,false,gunTex[i],AsCallable(e => {
			}), new int[1])));
			
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.5f, storeItemSize.width,fontHeight), "Buy "+StatisticsManager.GunBases[i].szName, nullTexture, labelColor)));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.5f+fontHeight, storeItemSize.width,fontHeight), ""+storeItem.nGold+" gold", nullTexture, labelColor)));
			
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*3, storeItemSize.width,storeItemSize.height-fontHeight*3), "", storeItemBG, new Color(1,1,1, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.5f+fontHeight*2.5f, storeItemSize.width,fontHeight), "Damage: "+StatisticsManager.GetDamage(i), nullTexture, new Color(1,0,0, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.5f+fontHeight*3.5f, storeItemSize.width,fontHeight), "Reload: "+StatisticsManager.GetReloadSpeed(i), nullTexture, new Color(1,0,0, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*0.5f+fontHeight*4.5f, storeItemSize.width,fontHeight), "Clip: "+StatisticsManager.GetClipSize(i), nullTexture, new Color(1,0,0, 1))));
			masterButtons.Push(item);
		} else {
			AddUpgradeWeaponStoreItem(i);
		}
	}
	/// <summary>
	/// Removes the given StoreItem from storeItems and the given entry from masterButtons, and
	/// unregisters the entry's widgets. Only the first match in each list is removed.
	/// </summary>
	public static void ReplaceWeaponItemWithUpgrade(StoreItem storeItem, MasterStoreItem button, int ind) {
		for( var i = 0; i < storeItems.length; i++ )
			if( storeItems[i] == storeItem ) {
			storeItems.RemoveAt(i);
			break;
			}
		for( var i = 0; i < masterButtons.length; i++ )
			if( masterButtons[i] == button ) {
			GUIManager.Remove(button.button);
			for (var j = 0; j < button.otherButtons.length; j++ ) {
			var lab2 = button.otherButtons[j] as StoreItemButton;
			GUIManager.Remove(lab2.guiItem);
			}
			for (var j = 0; j < button.otherLabels.length; j++ ) {
			var lab = button.otherLabels[j] as StoreItemLabel;
			GUIManager.Remove(lab.guiItem);
			}
			masterButtons.RemoveAt(i);
			break;
			}
			
	}
	/// <summary>
	/// Removes the given StoreItem from storeItems and the given entry from masterButtons, and
	/// unregisters the entry's widgets. Removal shifts later entries down by one, which moves items
	/// between pages.
	/// </summary>
	public static void RemoveStoreItemWithButton(StoreItem storeItem, MasterStoreItem button) {
		for( var i = 0; i < storeItems.length; i++ )
			if( storeItems[i] == storeItem ) {
			storeItems.RemoveAt(i);
			break;
			}
		for( var i = 0; i < masterButtons.length; i++ )
			if( masterButtons[i] == button ) {
			GUIManager.Remove(button.button);
			for (var j = 0; j < button.otherButtons.length; j++ ) {
			var lab2 = button.otherButtons[j] as StoreItemButton;
			GUIManager.Remove(lab2.guiItem);
			}
			for (var j = 0; j < button.otherLabels.length; j++ ) {
			var lab = button.otherLabels[j] as StoreItemLabel;
			GUIManager.Remove(lab.guiItem);
			}
			masterButtons.RemoveAt(i);
			break;
			}
			
	}
	/// <summary>
	/// Adds an upgrade entry for gun i unless that gun is fully upgraded. It is static because the
	/// gun purchase callback calls it after the initial build.
	/// </summary>
	public static void AddUpgradeWeaponStoreItem(int i) {
	MyButton button;
	StoreItem storeItem;
	MasterStoreItem item;
		 if( !StatisticsManager.IsUpgradeMax(i) ) {
			item = new MasterStoreItem();
			// Priced at the current upgrade cost, truncated to int. After each upgrade the
			// callback re-prices it.
			storeItem  = new StoreItem(StatisticsManager.GunBases[i].szName+"_Upgrade", (int)StatisticsManager.GetUpgradeCost(i));
			storeItem.RegisterSuccess(AsCallable(ItemSuccess));
			storeItem.RegisterFail(AsCallable(ItemFail));
			storeItems.Push(storeItem);
			button = new MyButton(new Rect(0,0, storeItemSize.width, storeItemSize.height),"",false,false,nullTexture,AsCallable(e => {
				
			if( CanPurchase() ) {
				bCanDoInApp = false;
				var store = e.userData[0] as StoreItem;
				
				// After a successful upgrade, rewrites the value labels and the header in place
				// instead of rebuilding the entry.
				GlobalSuccessCallback = AsCallable(() => {
					StatisticsManager.BuyUpgrade((int)e.userData[2]);
					var masterItem = e.userData[1] as MasterStoreItem;
				// otherLabels runs 0 background, 1 "Damage:", 2 damage value, 3 "Reload:", 4
				// reload value, 5 "Clip:", 6 clip value, so 2, 4 and 6 are the values; adding or
				// reordering labels below shifts these indices.
				var dmgLabel = (masterItem.otherLabels[2] as StoreItemLabel).guiItem as MyLabel;
				var relLabel = (masterItem.otherLabels[4] as StoreItemLabel).guiItem as MyLabel;
				var clpLabel = (masterItem.otherLabels[6] as StoreItemLabel).guiItem as MyLabel;
				var buyButton = (masterItem.otherButtons[0] as StoreItemButton).guiItem as MyButton;
					// At the maximum the labels show plain values, and the button's callback is
					// replaced with a no-op, so later clicks on this entry do nothing.
					if(StatisticsManager.IsUpgradeMax((int)e.userData[2])) {
						dmgLabel.text = ""+StatisticsManager.GetDamage((int)e.userData[2]);
						relLabel.text = ""+StatisticsManager.GetReloadSpeed((int)e.userData[2]);
						clpLabel.text = ""+StatisticsManager.GetClipSize((int)e.userData[2]);
						
						e.callback = AsCallable(() => {});
						buyButton.text = "Upgrade Max\n*";
					}
					else {
						// Otherwise each label shows "current ==> upgraded", and the StoreItem
						// takes the next cost for the following purchase.
						dmgLabel.text = ""+StatisticsManager.GetDamage((int)e.userData[2])+" ==> "+StatisticsManager.GetUpgradedDamage((int)e.userData[2]);
				relLabel.text = ""+StatisticsManager.GetReloadSpeed((int)e.userData[2])+" ==> "+StatisticsManager.GetUpgradedReloadSpeed((int)e.userData[2]);
				clpLabel.text = ""+StatisticsManager.GetClipSize((int)e.userData[2])+" ==> "+StatisticsManager.GetUpgradedClipSize((int)e.userData[2]);
				 buyButton.text = "Upgrade "+StatisticsManager.GunBases[(int)e.userData[2]].szName+": \n"+StatisticsManager.GetUpgradeCost((int)e.userData[2])+" gold";
				 store.nGold = (int)StatisticsManager.GetUpgradeCost((int)e.userData[2]);
				}
				});
				store.TryPurchase();
			}
			}), new object[] { storeItem, item, i } );
			item.button = button;
			
			item.otherButtons.Push(new StoreItemButton(new MyButton( new Rect(0,0, storeItemSize.width, fontHeight*3),"Upgrade "+StatisticsManager.GunBases[i].szName+": \n"+StatisticsManager.GetUpgradeCost(i)+" gold",false,false,s_defaultStoreButtonBG,AsCallable(e => {
			}), new int[1])));
			
			item.otherButtons.Push(new StoreItemButton(new MyButton( new Rect(0,fontHeight*3, storeItemSize.width, storeItemSize.height-fontHeight*3),"",false,false,s_gunTex[i],AsCallable(e => {
			}), new int[1])));
			
			// Background, then label/value pairs with the values one font height under their
			// captions. Extra gaps of 0.2 and 0.4 font heights separate the three pairs.
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*3, storeItemSize.width,storeItemSize.height-fontHeight*3), "", storeItemBG, new Color(1,1,1, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*3+fontHeight*0.05f, storeItemSize.width,fontHeight), "Damage:", nullTexture, new Color(1,0,0, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*3+fontHeight*0.05f+fontHeight, storeItemSize.width,fontHeight), ""+StatisticsManager.GetDamage(i)+(StatisticsManager.IsUpgradeMax(i) ?"":" ==> "+StatisticsManager.GetUpgradedDamage(i)), nullTexture, new Color(1,0,0, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*3+fontHeight*0.05f+fontHeight*2+fontHeight*0.2f, storeItemSize.width,fontHeight), "Reload:", nullTexture, new Color(1,0,0, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*3+fontHeight*0.05f+fontHeight*3+fontHeight*0.2f, storeItemSize.width,fontHeight), ""+StatisticsManager.GetReloadSpeed(i)+(StatisticsManager.IsUpgradeMax(i) ?"":" ==> "+StatisticsManager.GetUpgradedReloadSpeed(i)), nullTexture, new Color(1,0,0, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*3+fontHeight*0.05f+fontHeight*4+fontHeight*0.4f, storeItemSize.width,fontHeight), "Clip:", nullTexture, new Color(1,0,0, 1))));
			item.otherLabels.Push(new StoreItemLabel(new MyLabel(new Rect(0,fontHeight*3+fontHeight*0.05f+fontHeight*5+fontHeight*0.4f, storeItemSize.width,fontHeight), ""+StatisticsManager.GetClipSize(i)+(StatisticsManager.IsUpgradeMax(i) ?"":" ==> "+StatisticsManager.GetUpgradedClipSize(i)), nullTexture, new Color(1,0,0, 1))));
			masterButtons.Push(item);
			
		
		}
	}
}
