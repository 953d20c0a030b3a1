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
	
	bool bWin;
	
	public virtual void Awake ()
	{
		// Music persists across level loads.
		GameObject.DontDestroyOnLoad(this);
	}
	
	public virtual void Start ()
	{
		// Each event id registered here must also be unregistered in OnDestroy, or the hub keeps a
		// reference to this object.
		EventSystem.Register(this, 12);
		EventSystem.Register(this, 14);
		EventSystem.Register(this, 13);
		EventSystem.Register(this, 29);
		EventSystem.Register(this, 45);
	}
	
	public virtual void OnDestroy ()
	{
		EventSystem.UnRegister(this, 12);
		EventSystem.UnRegister(this, 14);
		EventSystem.UnRegister(this, 13);
		EventSystem.UnRegister(this, 29);
		EventSystem.UnRegister(this, 45);
	}
	
	public override void CheckEvent (MyEvent e)
	{
		 bool b = default(bool);
		
		switch(e.type)
		{
		case 12:
			// data[0] is a bool that turns the music on or off; isPlaying prevents restarting a
			// track that is already playing.
			b = RuntimeServices.UnboxBoolean((object)e.data[0]);
			if(b)
			{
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
		
		case 14:
			audio.Stop();
			bWin = false;
			isPlaying = false;
			break;
		
		case 13:
			// A true value plays the win cue over the music through PlayOneShot; false only clears
			// the flag.
			b = RuntimeServices.UnboxBoolean(e.data[0]);
			if(b)
			{
				bWin = b;
				audio.PlayOneShot(winSound);
			}
			else
			{
				bWin = false;
			}
			break;
		
		case 29:
			// Changing the clip does not restart playback; event 12 must follow to play the new
			// clip.
			audio.clip = (AudioClip)RuntimeServices.Coerce(e.data[0], typeof(AudioClip));
			break;
		
		case 45:
			if(headshotSound)
				audio.PlayOneShot(headshotSound);
			break;
		}
	}
}
