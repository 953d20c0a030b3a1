/*
 * Each SPAWN_TEXT event becomes a MyLabel placed at the screen point of a world position, added to
 * GUIManager and wrapped in a nested Item that tracks its lifetime. Each frame, Update advances
 * every Item, and Item.Update moves its label from the start point toward an end point chosen by
 * text type while fading it out. Once an Item is dead, the manager drops it from its list and from
 * GUIManager. The list is created in the constructor, so it exists before any event arrives.
 */
using UnityEngine;

using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo;
using System;
using Boo.Lang;


/// <summary>
/// Shows short floating on-screen labels asked for by SPAWN_TEXT events, then fades them out and
/// removes them from GUIManager when they expire.
/// </summary>
[System.Serializable]
public class Text2DManager : IListener
{
	
	
	 public Texture2D nullTexture;
	
	 public Texture2D achievementBG;

	/// <summary>
	/// Holds Text2DManager.Item entries in spawn order; they are read and removed by index.
	/// </summary>
	private UnityScript.Lang.Array items;

	public virtual void  Awake() {
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	public virtual void  Start() {
		EventSystem.Register(this, (int) eEventTypes.SPAWN_TEXT);
	}

	public virtual void  OnDestroy() {
		EventSystem.UnRegister(this, (int) eEventTypes.SPAWN_TEXT);
	}




	// this is how it works
	// an event is thrown saying, sup I need to print something
	public override void  CheckEvent( MyEvent e  ) {

		// event type, pos, text, type of text
		switch (e.type){
		
		case (int) eEventTypes.SPAWN_TEXT:
			
			// Event data layout: [0] world position, [1] text, [2] eTextType value.
			Vector3 pos = (Vector3) e.data[0];
			string text = (string) RuntimeServices.Coerce(e.data[1], typeof(string));
			int textType = RuntimeServices.UnboxInt32(e.data[2]);

			Vector3 scrPOs = Camera.main.WorldToScreenPoint( pos );
			
			MyLabel label = null;
			if(textType == (int) eTextType.CHALLENGE)
			{
			
				label = new MyLabel(new Rect (
					scrPOs.x, scrPOs.y, Screen.width * 0.1f, Screen.height * 0.1f),
					text,
					new Color(1, 0, 0, 1)
					);
				
				// A new challenge replaces only the first older challenge found, removing it from
				// both this list and GUIManager. The break stops the loop right after RemoveAt, so
				// the shifted indices are never read.
				for(int i = 0; i < items.length; i ++)
				{
					
					Text2DManager.Item currItem = (Text2DManager.Item) RuntimeServices.Coerce(items[i], typeof(Text2DManager.Item));
					
					if(currItem.type == (int) eTextType.CHALLENGE)
					{
						
						
				
						items.RemoveAt(i);
						GUIManager.Remove(   currItem.label );
						break;
					}
				}
				
				
			}
			else if(textType == (int) eTextType.ACHIEVEMENT)
				{
				
				label = new MyLabel(new Rect (
					scrPOs.x, scrPOs.y, Screen.width * 0.1f, Screen.height * 0.1f),
					text,
					new Color(1, 0.5f, 0, 1)
					);
				
			}
			
			else if(textType == (int) eTextType.POWERUP)
			{
				
				label = new MyLabel(new Rect (
					scrPOs.x, scrPOs.y, Screen.width * 0.1f, Screen.height * 0.1f),
					text,
					new Color(1, 0.5f, 0, 1)
					);
				
			}
			else
			{
				label = new MyLabel(new Rect (
					scrPOs.x, scrPOs.y, Screen.width * 0.1f, Screen.height * 0.1f),
					text,
					new Color(1, 0, 0, 1)
					);
			}
			
			// Every label lives for 1.5 seconds.
			items.Push ( new Text2DManager.Item( label, 1.5f, textType));
			
			
			if(textType == (int) eTextType.ACHIEVEMENT)
			{
				GUIManager.Add(label, 10, TextAnchor.MiddleCenter, achievementBG);
			}
			else
			{
				GUIManager.Add(label, 10, TextAnchor.MiddleCenter,  nullTexture);	
			}
			
			
			break;
		
		
		}
	}

	public Text2DManager()
	{
		items = new UnityScript.Lang.Array();
		
		
	}
	public virtual void  Update() {
		Text2DManager.Item curItem = null;
		
		for(int i = 0; i < items.length; i ++)
		{
			curItem  =  (Text2DManager.Item) RuntimeServices.Coerce(items[i], typeof(Text2DManager.Item));
			
			curItem.Update();
			
			if(curItem.bDead)
			{
				// The i-- offsets the loop's i++, so the element that slid into slot i after
				// RemoveAt is not skipped.
				items.RemoveAt(i--);
				GUIManager.Remove(   curItem.label );
				
			}
		}
		
	}
	
	[System.Serializable]
	public class Item
	{
		
		public  MyLabel label;

		public  float life;

		public  bool bDead;

		public  int type;

		private float curTime;

		private Vector2 originalPos;
		
		private Vector2 endPosition;

		private System.Action func;

		/// <summary>
		/// Picks the end point by type. Types with no case leave endPosition at (0,0), so their
		/// labels drift toward that corner.
		/// </summary>
		public Item(MyLabel l, float time, int t){

			type = t;
			label = l; // pass the label through

			life = time;// seconds
			
			originalPos = new Vector2(label.loc.x, label.loc.y);
			
			switch( t){
				
			case (int) eTextType.GAMEALERT:
				endPosition = new Vector2(Screen.width/2, Screen.height *0.05f);
				break;
			case (int) eTextType.FEEDBACK:
				
				endPosition = new Vector2(Screen.width/2 - Screen.width * 0.06f, GUIManager.g_ButtonSize.y/4);
				break;
			case (int) eTextType.POWERUP:
				endPosition = new Vector2(Screen.width/2, Screen.height *0.1f);
				break;
			// Challenge and achievement labels are moved to a fixed spot and given an endPosition
			// equal to their start, so they stay still and only fade.
			case (int) eTextType.CHALLENGE:
				label.loc.x = Screen.width/2 - Screen.width * 0.15f;
				label.loc.y =  Screen.height *0.2f;
				label.loc.width = Screen.width * 0.3f;
				label.loc.height = Screen.height * 0.1f;
				
				
				
				originalPos = new Vector2(label.loc.x, label.loc.y);
				endPosition = originalPos;
				
				
			func = Grow;
				
				break;
				
				case (int) eTextType.ACHIEVEMENT:
				// Overrides whatever text the event carried.
				label.text = "Achievement Unlocked";
				label.loc.x =0;
				label.loc.y =0;
				label.loc.width = Screen.width * 0.4f;
				label.loc.height = Screen.height * 0.1f;
				
				originalPos = new Vector2(label.loc.x, label.loc.y);
				endPosition = originalPos;
				
				
			func = Achievement;
				
				break;
				
				
			}
			
		}
		
		
		
		public virtual void  Grow() {
		}
		
		public virtual void  Achievement() {
		}
		
		
		
		
		/// <summary>
		/// Worked for a life of 1.5 s: alpha is (1.5 - 0.375) / 1.5 * 2 = 1.5 at 0.375 s, 1 at 0.75
		/// s and 0 at 1.5 s. It stays at 1 or above for the first half and then falls linearly to
		/// 0. Clamping curTime after the lerp keeps alpha from going negative. bDead is set on the
		/// first frame past life, and the manager removes the item in that same Update pass.
		/// </summary>
		public virtual void Update()
		{
			curTime += Time.deltaTime;
			
			if(curTime > life)
			{
			
				bDead = true;
			
			}
			
			label.loc.x = Mathf.Lerp(originalPos.x, endPosition.x, curTime/life);
			label.loc.y = Mathf.Lerp(originalPos.y, endPosition.y, curTime/life);
			
			if(curTime > life)
			curTime = life;
			
			label.color.a = (life - curTime) / life * 2;
			
			if(func!=null)
				func();
			
			
			
		}
	 
		
	}
	
	
}
