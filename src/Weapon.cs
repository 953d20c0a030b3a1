/*
 * Manages one gun's on-screen state: its animations, the ammo icons that also serve as the bullet
 * count, a reload progress bar, and a scope with a zoom toggle button. Init converts percentage
 * sizes to pixels and builds the GUI items. GunBegin and GunEnd add and remove those items through
 * GUIManager. Fired pops one icon per shot, and Reload must be called every frame until the reload
 * animation stops, when the clip is refilled. Update rereads the stats and returns finished shot
 * and show animations to Idle.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Weapon
{
	public int gunType = -1;
	public GameObject gunNode;
	public Animation animNode;
	
	public Transform muzzleFlashNode;
	public GameObject muzzleFlashEffect;
	
	public Texture2D gunTexture;
	public Vector2 gunSize;
	
	public Texture2D ammoTexture;
	public Vector2 ammoSize;
	public Vector2 ammoGap;
	
	public Texture2D scopeTexture;
	public Vector2 scopeSize;
	
	public Vector2 zoomInScopeSize;
	public Texture2D zoomedInScope;
	public float zoomInPercentage;
	
	public Texture2D zoomButtonBG;
	public Font zoomFontSmall;
	public Font zoomFontLarge;
	object zoomFont;
	
	public Texture2D reloadTexture;
	public float reloadSpeed;
	public int clipSize;
	public AudioClip shoot;
	public AudioClip reload;
	public float damage;
	public bool bExplosion;
	public float radius = 40f;
	
	/// <summary>
	/// Holds one MyTexture per remaining bullet; its length is the ammo count that HasBullets and
	/// FullAmmo read.
	/// </summary>
	Array mytextures = new Array();
	/// <summary>
	/// 0 means no reload is running; Reload sets it to 1 when it starts the animation and back to 0
	/// when the clip refills.
	/// </summary>
	float reloadTime;
	MyTexture reloadtex;
	
	Rect displayArea;
	MyTexture zoomOutScope;
	MyTexture zoomInScope;
	public MyTexture scope;
	bool shouldReload;
	public MyButton zoomButton;
	bool zoomed;
	public float zoomAmount;
	public bool weaponHidden = true;
	
	bool bShot;
	bool bShown = true;
	
	public virtual void Init(){
		animNode["Single_Shot"].speed = 1.25f;
		zoomFont = zoomFontSmall;
		if(Screen.width > 480) zoomFont = zoomFontLarge;
		
		// The zoom amount is a fraction of the far clip distance, for example 0.5 with
		// farClipPlane 1000 gives 500.
		zoomAmount = zoomInPercentage * Camera.main.farClipPlane;
		
		// Inspector values are percentages of the screen, so gunSize.x 20 on an 800-pixel screen
		// becomes 160 pixels; a second Init call would scale them again.
		gunSize.x = (gunSize.x/100)*Screen.width;
		gunSize.y = (gunSize.y/100)*Screen.height;
		
		scopeSize.x = (scopeSize.x/100)*Screen.width;
		scopeSize.y = (scopeSize.y/100)*Screen.height;
		
		zoomInScopeSize.x = (zoomInScopeSize.x/100)*Screen.width;
		zoomInScopeSize.y = (zoomInScopeSize.y/100)*Screen.height;
		
		ammoSize.x = (ammoSize.x/100)*Screen.width;
		ammoSize.y = (ammoSize.y/100)*Screen.height;
		
		ammoGap.x = (ammoGap.x/100)*Screen.width;
		ammoGap.y = (ammoGap.y/100)*Screen.height;
		
		// Icons start half a button and one gun width left of centre and step right by icon width
		// plus gap, so icon 2 sits 2*(ammoSize.x+ammoGap.x) past icon 0.
		for(int i = 0; i < clipSize; ++i)
			mytextures.Push(new MyTexture(new Rect(Screen.width/2-GUIManager.g_ButtonSize.x/2-gunSize.x+i*ammoSize.x+ammoGap.x*i, Screen.height-gunSize.y-ammoSize.y-StatisticsManager.adHeight, ammoSize.x, ammoSize.y), ammoTexture));
		
		// The reload bar sits above the gun area at a fifth of its height; Reload grows its width
		// from 0 up to gunSize.x.
		reloadtex = new MyTexture(new Rect(Screen.width/2-GUIManager.g_ButtonSize.x/2-gunSize.x,
									Screen.height-gunSize.y*1.2f-StatisticsManager.adHeight, gunSize.x, gunSize.y*0.2f), reloadTexture);
		
		zoomOutScope = new MyTexture(new Rect(Screen.width/2-scopeSize.x/2, Screen.height/2-scopeSize.y/2, scopeSize.x, scopeSize.y), scopeTexture);
		zoomInScope = new MyTexture(new Rect(Screen.width/2-zoomInScopeSize.x/2, Screen.height/2-zoomInScopeSize.y/2, zoomInScopeSize.x, zoomInScopeSize.y), zoomedInScope);
		
		zoomButton = new MyButton(new Rect(0, 0, zoomOutScope.loc.width, zoomOutScope.loc.height*0.25f), "Zoom In", false, false,
											zoomButtonBG, new ObjectActionCallable(delegate(object e)
											{
												// Toggles zoom, broadcasts the new state as
												// ZOOM_IN_OUT, and swaps which scope texture is registered
												// with the GUI.
												zoomed = !zoomed;
												
												
												EventSystem.AddEvent(new MyEvent((int)eEventTypes.ZOOM_IN_OUT, new Array(new object[]{zoomed})));
												if(zoomed)
												{
													zoomButton.text = "Zoom Out";
													// The current scope is removed before the swap, so
													// only one scope texture is drawn.
													GUIManager.Remove(scope);
													scope = zoomInScope;
													GUIManager.Add(scope);
												}
												else
												{
													zoomButton.text = "Zoom In";
													GUIManager.Remove(scope);
													scope = zoomOutScope;
													GUIManager.Add(scope);
												}
											}), null);
	}
	
	public virtual bool ShouldReload()
	{
		return shouldReload;
	}
	
	public virtual void Update()
	{
		
		if(gunType != -1)
		{
			// Stats are reread every frame; a changed clipSize only takes effect at the next
			// completed Reload, which builds that many icons.
			damage = StatisticsManager.GetDamage(gunType);
			clipSize = StatisticsManager.GetClipSize(gunType);
			reloadSpeed = StatisticsManager.GetReloadSpeed(gunType);
			float baseReloadTime = 4.0f;
			if(gunType == (int)StatisticsManager.eGunType.GUN_AK)
				baseReloadTime = 2.5f;
			else if(gunType == (int)StatisticsManager.eGunType.GUN_MK11)
				baseReloadTime = 3.0f;
			else if(gunType == (int)StatisticsManager.eGunType.GUN_M16)
				baseReloadTime = 3.5f;
			else if(gunType == (int)StatisticsManager.eGunType.GUN_HK)
				baseReloadTime = 4.0f;
			
			// The reload animation is sped up so it lasts reloadSpeed seconds; the two baseReloadTime
			// factors cancel out. For example, a 2 s clip with reloadSpeed 1 gets speed 2.
			animNode["Reload"].speed = (baseReloadTime/reloadSpeed) * (animNode["Reload"].length/baseReloadTime);
		}
		
		// bShown also blocks Fired and Reload until the Show animation has finished.
		if(bShot && !animNode.IsPlaying("Single_Shot"))
		{
			animNode.CrossFade("Idle", 0.1f);
			bShot = false;
		}
		
		if(bShown && !animNode.IsPlaying("Show"))
		{
			animNode.CrossFade("Idle", 0.1f);
			bShown = false;
		}
	}
	
	public virtual void Fired()
	{
		if(!bShown)
		{
			// An empty clip only sets the flag that ShouldReload reports; no shot is fired.
			if(mytextures.length == 0)
				shouldReload = true;
			else
			{
				// The last icon is removed, so ammo disappears from right to left.
				GUIManager.Remove(mytextures[mytextures.length-1] as MyTexture);
				mytextures.Pop();
				animNode.Play("Idle");
				animNode.CrossFade("Single_Shot", 0.1f);
				
				bShot = true;
				bShown = false;
				GameObject muzzleFlash = (GameObject)GameObject.Instantiate(muzzleFlashEffect, muzzleFlashNode.position, muzzleFlashNode.rotation);
				muzzleFlash.transform.parent = muzzleFlashNode;
				
			}
			
		}
	}
	
	public virtual bool HasBullets()
	{
		return mytextures.length != 0;
	}
	
	public virtual bool FullAmmo()
	{
		return clipSize <= mytextures.length;
	}
	
	public virtual void GunEnd()
	{
		for(int i = 0; i < mytextures.length; ++i)
			GUIManager.Remove(mytextures[i] as MyTexture);
		GUIManager.Remove(scope);
		
		// Resetting reloadTime means a later Reload starts the animation over; the icons were
		// already cleared when that reload began.
		if(shouldReload)
		{
			GUIManager.Remove(reloadtex);
			reloadTime = 0.0f;
		}

		GUIManager.Remove(zoomButton);
		zoomed = false;
		scope = zoomOutScope;
		zoomButton.text = "Zoom In";
		GUIManager.Remove(reloadtex);
		
		shouldReload = false;
		if(gunNode)
			gunNode.SetActiveRecursively(false);
		bShown = false;
		bShot = false;
	}
	
	public virtual void GunBegin()
	{
		gunNode.SetActiveRecursively(true);
		for(int i = 0; i < mytextures.length; ++i)
			GUIManager.Add(mytextures[i] as MyTexture);
		
		scope = zoomOutScope;
		GUIManager.Add(scope);
		GUIManager.Add(zoomButton);
		if(shouldReload)
			GUIManager.Add(reloadtex);
		
		bShown = true;
		animNode.CrossFade("Show", 0.2f);
	}
	
	public virtual void Reload()
	{
		if(!bShown)
		{
			bShown = false;
			bShot = false;
			// On the first call of a reload: start the animation, show an empty bar and remove
			// every ammo icon.
			if(reloadTime == 0)
			{
				animNode.CrossFade("Reload", 0.2f);
			
				GUIManager.Add(reloadtex);
				reloadtex.loc.width = 0.0f;
				for(int i = 0; i < mytextures.length; ++i)
					GUIManager.Remove(mytextures[i] as MyTexture);
				mytextures.Clear();
				reloadTime = 1.0f;
			}
			// The bar tracks animation progress, for example time 1 of a 2 s Reload clip with
			// gunSize.x 160 gives a width of 80.
			reloadtex.loc.width = (animNode["Reload"].time/animNode["Reload"].length)*gunSize.x;
			// When the animation ends, clipSize icons are rebuilt with Init's layout and the shoot
			// button text is reset.
			if(!animNode.IsPlaying("Reload"))
			{
				GUIManager.Remove(reloadtex);
				for(int i = 0; i < clipSize; ++i)
				{
					mytextures.Push(new MyTexture(new Rect(Screen.width/2-GUIManager.g_ButtonSize.x/2-gunSize.x+i*ammoSize.x+ammoGap.x*i, Screen.height-gunSize.y-ammoSize.y-StatisticsManager.adHeight, ammoSize.x, ammoSize.y), ammoTexture));
					GUIManager.Add(mytextures[mytextures.length-1] as MyTexture);
				}
				reloadTime = 0.0f;
				shouldReload = false;
				Player.shootButton.text = "Shoot";
				
				animNode.CrossFade("Idle", 0.2f);
			}
		}
	}
}
