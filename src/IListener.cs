/*
 * Base listener class that receives dispatched events through the overridable CheckEvent.
 */
using System;
using UnityEngine;

[Serializable]
public class IListener : MonoBehaviour {
	
	public virtual void CheckEvent(MyEvent e)
	{
		
	}
	
	public virtual void Main()
	{
		
	}
}
