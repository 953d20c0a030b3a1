/*
 * Queues events during a frame and dispatches them in LateUpdate to the listeners registered for
 * each event type, then clears the queue. listeners is indexed by event type, so Awake must run
 * before any Register call. Register and UnRegister never edit a slot's array in place; they build
 * a new array each time.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Listeners
{
	public IListener[] objects;
	public Listeners ()
	{
		objects = new IListener[0];
	}
	
}

[Serializable]
public class Events
{
	public Array evnts;
	public Events ()
	{
		this.evnts = new Array();
	}
	
}

[Serializable]
public class MyEvent
{
	public Array data;
	public int type;

	public MyEvent (int t, Array d)
	{
		this.data = d;
		this.type = t;
	}
}


[Serializable]
public class EventSystem : MonoBehaviour
{
	[NonSerialized]
	public static Listeners[] listeners = new Listeners[(int)eEventTypes.EVENTS_MAX];
	
	[NonSerialized]
	public static Array events = new Array();
	
	public virtual void Awake ()
	{
		GameObject.DontDestroyOnLoad(this);
		// Replaces the array from the static initializer, whose slots are all null, with one empty
		// Listeners per event type.
		listeners = new Listeners[(int)eEventTypes.EVENTS_MAX];
		for(var i = 0; i < listeners.Length; ++i)
		{
			listeners[i] = new Listeners();	
		}
	}
	
	public virtual void Start ()
	{
	}
	
	public virtual void LateUpdate ()
	{
		MyEvent e = null;
		IListener[] toNotify = null;
		// events.length is reread on each pass, so an event added by a listener during dispatch is
		// delivered in the same frame, before the Clear.
		for(int i = 0; i < events.length; ++i)
		{
			e = events[i] as MyEvent;
			toNotify = listeners[e.type].objects;
			for(int j = 0; j < toNotify.Length; ++j)
			{
				toNotify[j].CheckEvent(e);
			}
		}
		events.Clear();
	}
	
	public static void AddEvent(MyEvent e)
	{
		events.Push(e);
	}
	
	public static void Register(IListener obj, int type)
	{
		Array temp = new Array((IEnumerable)listeners[type].objects);
		temp.Push(obj);
		listeners[type].objects = (IListener[])temp.ToBuiltin(typeof(IListener));
	}
	
	public static void UnRegister(IListener obj, int type)
	{
		Array temp = new Array((IEnumerable)listeners[type].objects);
		for(int i = 0; i < temp.length; ++i)
		{
			// Only the first matching entry is removed, so a listener registered twice stays
			// registered once.
			if(RuntimeServices.EqualityOperator(temp[i], obj))
			{
				temp.RemoveAt(i);
				break;
			}
		}
		listeners[type].objects = (IListener[])temp.ToBuiltin(typeof(IListener));
	}
}
