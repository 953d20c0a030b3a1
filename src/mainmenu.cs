/*
 * Builds the main menu: Play and Exit buttons, a title, and Store and Trophies buttons, all
 * registered with GUIManager. Opening the store or the trophy room swaps its button for a Back
 * button and sets a static flag. Update reads these flags so Escape closes whichever screen is
 * open, or quits the application. Choosing Play disables every GUIManager button and starts a fade
 * that Update drives each frame. When the fade reaches zero, Update calls transFunc, which loads
 * the survival level select scene.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class mainmenu : MonoBehaviour
{
	public UnityScript.Lang.Array items = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array buttons = new UnityScript.Lang.Array();
	public Texture2D loading;
	public Texture2D fade;
	public Texture2D buttonBG;
	public GameObject staticGeom;
	public Texture2D backButtonBG;
	private MyLabel menuTitle;
	/// <summary>
	/// Opacity of the Play and Exit buttons: 1 is fully visible, and Update lowers it toward 0
	/// during the Play transition.
	/// </summary>
	private float fAlpha = 1;
	private bool bTransition;
	private ICallable transFunc;
	private float fTransTime;
	private MyTexture fadeTex;
	private ICallable funcUpdate;
	private MyButton storeButton;
	private MyButton storeBackButton;
	private MyLabel storeTitle;
	private UnityScript.Lang.Array adremovalObjects = new UnityScript.Lang.Array();
	private MyTexture storeBG;
	private MyButton trophyRoomBackButton;
	private MyButton trophyRoomButton;
	private bool bDisplayDoYouWantToQuit;
	[System.NonSerialized]
	private static bool bStoreOpen;
	[System.NonSerialized]
	private static bool bTrophyOpen;

	public virtual void Awake()
	{
		// Only landscape-left autorotation stays enabled; the other three orientations are turned
		// off.
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		iPhoneKeyboard.autorotateToLandscapeLeft = true;
		iPhoneKeyboard.autorotateToLandscapeRight = false;
	}

	public virtual void Start()
	{
		// Only buttons is reset here; Update fades exactly the Play and Exit buttons pushed into
		// it below.
		buttons = new UnityScript.Lang.Array();
		items.Push(new Item("Play", new Callback(PlayClicked)));
		items.Push(new Item("Exit", new Callback(ExitClicked)));
		for (int index = 0; index < items.length; index++)
		{
			Item item = items[index] as Item;
			// Buttons stack downward from the screen's middle. With two items, the integer
			// division items.length / 2 gives 1. The first button's top sits one button height
			// above centre, and the second starts 3% of the screen height below centre.
			Rect rect = new Rect(
				Screen.width / 2 - GUIManager.g_ButtonSize.x / 2 * 1.3f,
				Screen.height / 2 - items.length / 2 * GUIManager.g_ButtonSize.y + GUIManager.g_ButtonSize.y * index + Screen.height * 0.03f * index,
				GUIManager.g_ButtonSize.x * 1.6f,
				GUIManager.g_ButtonSize.y);
			// Item.func is coerced through the Boo runtime to ICallable before the button receives
			// it.
			ICallable func = (ICallable)RuntimeServices.Coerce(item.func, typeof(ICallable));
			MyButton button = new MyButton(rect, item.text, false, false, func, null);
			GUIManager.Add(button, 0, new Color(0, 0, 0, 1));
			buttons.Push(button);
		}
		menuTitle = new MyLabel(new Rect(Screen.width / 2 - GUIManager.g_ButtonSize.x, 0, GUIManager.g_ButtonSize.x * 2, GUIManager.g_ButtonSize.y), "Zombie Defense", new Color(0, 0, 0, 1));
		GUIManager.Add(menuTitle, 0);
		fAlpha = 1;
		bTransition = false;
		// Both Back buttons are built here but only added to GUIManager when the store or the
		// trophy room opens.
		storeBackButton = new MyButton(new Rect(0, 0, GUIManager.g_ButtonSize.x * 0.75f, GUIManager.g_ButtonSize.y), "Back", false, false, backButtonBG, new Callback(StoreBackClicked), new int[] { 0 });
		storeButton = new MyButton(new Rect(0, 0, GUIManager.g_ButtonSize.x, GUIManager.g_ButtonSize.y), "Store", false, false, new Callback(StoreButtonClicked), new int[] { 0 });
		GUIManager.Add(storeButton);
		trophyRoomBackButton = new MyButton(new Rect(Screen.width - GUIManager.g_ButtonSize.x * 0.75f, 0, GUIManager.g_ButtonSize.x * 0.75f, GUIManager.g_ButtonSize.y), "Back", false, false, backButtonBG, new Callback(TrophyBackClicked), new int[] { 0 });
		trophyRoomButton = new MyButton(new Rect(Screen.width - GUIManager.g_ButtonSize.x, 0, GUIManager.g_ButtonSize.x, GUIManager.g_ButtonSize.y), "Trophies", false, false, new Callback(TrophyClicked), new int[] { 0 });
		GUIManager.Add(trophyRoomButton);
		// Combines the static geometry under staticGeom for static batching.
		StaticBatchingUtility.Combine(staticGeom);
	}

	public virtual void AlertOK(string s)
	{
		// Only these three spellings act; any other string leaves the quit prompt flag unchanged.
		if (s == "Yes" || s == "YES" || s == "yes")
		{
			Application.Quit();
		}
		else if (s == "Cancel" || s == "CANCEL" || s == "cancel")
		{
			bDisplayDoYouWantToQuit = false;
		}
	}

	public virtual void AlertCanceled()
	{
		Application.Quit();
	}

	public virtual void StoreClicked()
	{
		InGameStore.Show();
		// The Trophies button is also removed, so only the store's Back button stays reachable;
		// StoreClosed puts both buttons back.
		GUIManager.Remove(storeButton);
		GUIManager.Add(storeBackButton);
		GUIManager.Remove(trophyRoomButton);
		bStoreOpen = true;
	}

	public virtual void StoreClosed()
	{
		InGameStore.Hide();
		GUIManager.Remove(storeBackButton);
		GUIManager.Add(storeButton);
		GUIManager.Add(trophyRoomButton);
		bStoreOpen = false;
	}

	public virtual void Update()
	{
		if (bTransition)
		{
			// Alpha drops by elapsed seconds, so fading from 1 to 0 takes about one second. It is
			// clamped to 0 before the buttons and the overlay read it, so they finish fully
			// transparent and fully opaque respectively.
			fAlpha -= Time.deltaTime;
			if (fAlpha < 0)
			{
				fAlpha = 0;
				transFunc.Call(new object[0]);
			}
			for (int i = 0; i < buttons.length; i++)
			{
				(buttons[i] as MyButton).alpha = fAlpha;
			}
			if (fadeTex != null)
			{
				fadeTex.alpha = 1 - fAlpha;
			}
		}
		if (funcUpdate != null)
		{
			funcUpdate.Call(new object[0]);
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes the store first, then the trophy room, and only quits when neither is
			// open; the trophy branch repeats TrophyBackClicked.
			if (bStoreOpen)
			{
				StoreClosed();
			}
			else if (bTrophyOpen)
			{
				TrophyRoom.Hide();
				GUIManager.Add(trophyRoomButton);
				GUIManager.Remove(trophyRoomBackButton);
				GUIManager.Add(storeButton);
				bTrophyOpen = false;
			}
			else
			{
				Application.Quit();
			}
		}
	}

	public virtual void PlayTransFunc()
	{
	}

	public virtual void EndlessModeTransFunc()
	{
		Application.LoadLevel("SurvivalLevelSelect");
	}

	private void PlayClicked(object e)
	{
		// The lambda discards its argument. When Update calls transFunc after the fade, it loads
		// the SurvivalLevelSelect scene.
		transFunc = new Callback(arg => EndlessModeTransFunc());
		bTransition = true;
		// Every registered button, not only the menu's own, is pointed at IgnoreClick, so no click
		// acts during the fade.
		for (int i = 0; i < GUIManager.Buttons.Length; i++)
		{
			GUIManager.Buttons[i].callback = new Callback(IgnoreClick);
		}
		fTransTime = 0.5f;
		// The full-screen overlay starts transparent, and Update sets its alpha to 1 - fAlpha.
		fadeTex = new MyTexture(new Rect(0, 0, Screen.width, Screen.height), fade);
		fadeTex.alpha = 0;
		GUIManager.Add(fadeTex);
		// The loading image is 20% by 10% of the screen, placed at 40% across and 45% down, so it
		// is centred.
		GUIManager.Add(new MyTexture(new Rect(Screen.width * 0.4f, Screen.height * 0.5f - Screen.height * 0.05f, Screen.width * 0.2f, Screen.height * 0.1f), loading));
	}

	private void IgnoreClick(object e)
	{
	}

	private void ExitClicked(object e)
	{
		Application.Quit();
	}

	private void StoreBackClicked(object e)
	{
		StoreClosed();
	}

	private void StoreButtonClicked(object e)
	{
		StoreClicked();
	}

	private void TrophyBackClicked(object e)
	{
		TrophyRoom.Hide();
		GUIManager.Add(trophyRoomButton);
		GUIManager.Remove(trophyRoomBackButton);
		GUIManager.Add(storeButton);
		bTrophyOpen = false;
	}

	private void TrophyClicked(object e)
	{
		// The Store button is removed while the trophy room is open; TrophyBackClicked or Escape
		// restores it.
		TrophyRoom.Show();
		GUIManager.Add(trophyRoomBackButton);
		GUIManager.Remove(trophyRoomButton);
		GUIManager.Remove(storeButton);
		bTrophyOpen = true;
	}

	/// <summary>
	/// Adapts an Action&lt;object&gt; to ICallable so private methods can serve as button
	/// callbacks. Call forwards the first argument, or null when args is null or empty, and always
	/// returns null.
	/// </summary>
	private sealed class Callback : ICallable
	{
		private readonly System.Action<object> action;

		public Callback(System.Action<object> action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action(args != null && args.Length > 0 ? args[0] : null);
			return null;
		}
	}
}
