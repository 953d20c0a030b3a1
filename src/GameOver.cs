/*
 * Reacts to GAME_OVER by arming a countdown through the update callable. Update invokes that
 * callable every frame until the countdown drops below zero, and then level 0 is loaded. Awake
 * also publishes a font chosen by screen width through the static gameoverFont.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Boo.Lang;

[Serializable]
public class GameOver : IListener
{
	float timeToShowLoading = 1.0f;
	
	public Font gameoverSmall;
	public Font gameoverLarge;
	
	[NonSerialized]
	public static Font gameoverFont = null;
	
	public ICallable update;
	
	public virtual void Awake ()
	{
		GameObject.DontDestroyOnLoad(this);
		gameoverFont = gameoverSmall;
		if(Screen.width > 480)
			gameoverFont = gameoverLarge;
	}
	
	public virtual void Start ()
	{
		EventSystem.Register(this, (int)eEventTypes.GAME_OVER);
	}

	public virtual void OnDestroy ()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.GAME_OVER);
	}

	public override void CheckEvent (MyEvent e)
	{
		switch(e.type)
		{
		case (int)eEventTypes.GAME_OVER:
			// On GAME_OVER, waits half a second and then loads level 0. The update field switches
			// this per-frame work on.
			timeToShowLoading = 0.5f;
			update = new ActionCallable(CustUpdate);
			break;
		}
	}
	
	public virtual void CustUpdate ()
	{
		timeToShowLoading -= Time.deltaTime;
		if(timeToShowLoading < 0.0f)
		{
			// The callable is cleared before loading, so the countdown stops running once it has
			// fired.
			update = null;
			Application.LoadLevel(0);
		}
	}
	
	public virtual void Update ()
	{
		if(update != null)
			update.Call(new object[0]);
	}
}
