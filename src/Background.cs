/*
 * Plays background music and one-shot sounds in response to EventSystem events. Start registers
 * for five event types, OnDestroy unregisters the same five, and CheckEvent switches on the event
 * type. isPlaying keeps a repeated play request from restarting the clip, and MOVE_TO_MENU stops
 * playback and clears the win flag.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class Background : IListener
{
	bool isPlaying;
	
	public AudioClip winSound;
	public AudioClip headshotSound;
	
	float winCountdown;
	
	/// <summary>
	/// Set by PLAY_WIN_SOUND with true and cleared by PLAY_WIN_SOUND with false or by MOVE_TO_MENU.
	/// </summary>
	bool bWin;
	
	public virtual void Awake ()
	{
		GameObject.DontDestroyOnLoad(this);
	}
	
	public virtual void Start ()
	{
		EventSystem.Register(this, (int)eEventTypes.PLAY_BACKGROUND_MUSIC);
		EventSystem.Register(this, (int)eEventTypes.MOVE_TO_MENU);
		EventSystem.Register(this, (int)eEventTypes.PLAY_WIN_SOUND);
		EventSystem.Register(this, (int)eEventTypes.CHANGE_BACKGROUND_MUSIC);
		EventSystem.Register(this, (int)eEventTypes.HEADSHOT);
	}
	
	public virtual void OnDestroy ()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.PLAY_BACKGROUND_MUSIC);
		EventSystem.UnRegister(this, (int)eEventTypes.MOVE_TO_MENU);
		EventSystem.UnRegister(this, (int)eEventTypes.PLAY_WIN_SOUND);
		EventSystem.UnRegister(this, (int)eEventTypes.CHANGE_BACKGROUND_MUSIC);
		EventSystem.UnRegister(this, (int)eEventTypes.HEADSHOT);
	}
	
	public override void CheckEvent (MyEvent e)
	{
		 bool b;
		
		switch(e.type)
		{
		case (int)eEventTypes.PLAY_BACKGROUND_MUSIC:
			// data[0] carries the requested state as a boxed bool: true starts playback and false
			// stops it.
			b = RuntimeServices.UnboxBoolean(e.data[0]);
			if(b)
			{
				// The guard avoids calling Play on a playing source, which would restart the clip
				// from the beginning.
				if(!isPlaying)
				{
					audio.Play();
					isPlaying = true;
				}
			}
			else
			{
				audio.Stop();
				isPlaying = false;
			}
			break;
		
		case (int)eEventTypes.MOVE_TO_MENU:
			audio.Stop();
			bWin = false;
			isPlaying = false;
			break;
		
		case (int)eEventTypes.PLAY_WIN_SOUND:
			b = RuntimeServices.UnboxBoolean(e.data[0]);
			if(b)
			{
				bWin = b;
				// PlayOneShot layers the win clip over the music without replacing audio.clip.
				audio.PlayOneShot(winSound);
			}
			else
			{
				bWin = false;
			}
			break;
		
		case (int)eEventTypes.CHANGE_BACKGROUND_MUSIC:
			// Changing the clip does not restart playback; PLAY_BACKGROUND_MUSIC must follow to play the new
			// clip.
			audio.clip = (AudioClip)RuntimeServices.Coerce(e.data[0], typeof(AudioClip));
			break;
		
		case (int)eEventTypes.HEADSHOT:
			// Unity object truthiness: no one-shot plays when no headshot clip is assigned.
			if(headshotSound)
				audio.PlayOneShot(headshotSound);
			break;
		}
	}
}
