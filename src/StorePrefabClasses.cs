/*
 * Holds data for store entries: wrappers around GUI items that keep each item's starting
 * rectangle, and a purchasable item tied to a PlayerPrefs key and a gold price. TryPurchase checks
 * the gold through StatisticsManager. On success it runs Success, which saves the key, spends the
 * gold and calls every success callback. Otherwise it runs Fail, which sets the shared failure
 * text and calls every fail callback. Callbacks sit in untyped arrays and are coerced to ICallable
 * only when invoked.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable]
public class MasterStoreItem
{
	public MyButton button;
	public Array otherLabels;
	public Array otherButtons;
	
	public MasterStoreItem()
	{
		otherLabels = new Array();
		otherButtons = new Array();
	}
	
}

[Serializable]
public class StoreItemLabel
{
	public MyLabel guiItem;
	public Rect originalPosition;
	
	public StoreItemLabel (MyLabel l)
	{
		this.guiItem = l;
		// Rect is a struct, so this copy keeps the starting rectangle even after guiItem.loc
		// changes.
		this.originalPosition = guiItem.loc;
	}
}

[Serializable]
public class StoreItemButton
{
	public MyButton guiItem;
	public Rect originalPosition;
	
	public StoreItemButton (MyButton t)
	{
		this.guiItem = t;
		this.originalPosition = guiItem.loc;
	}
}

/// <summary>
/// Every virtual here does nothing; StoreItem overrides the registration methods to use the
/// callback arrays created in this constructor.
/// </summary>
[Serializable]
public class IStoreItem
{
	public int nGold;
	public Array successCallbacks;
	public Array failCallbacks;
	
	public IStoreItem()
	{
		successCallbacks = new Array();
		failCallbacks = new Array();
	}
	
	public virtual void Init()
	{
		
	}
	
	public virtual void Shutdown()
	{
		
	}
	
	public virtual void RegisterSuccess(ICallable f)
	{
		
	}
	
	public virtual void UnRegisterSuccess(ICallable f)
	{
		
	}
	
	public virtual void RegisterFail(ICallable f)
	{
		
	}
	
	public virtual void UnRegisterFail(ICallable f)
	{
		
	}
}

[Serializable]
public class StoreItem : IStoreItem
{
	public string playerPrefName;
	public StoreItem(string prefName, int gold)
	{
		this.playerPrefName = prefName;
		this.nGold = gold;
	}
	
	public override void Init()
	{
		
	}
	
	public override void Shutdown()
	{
		
	}
	
	public override void RegisterSuccess(ICallable f)
	{
		successCallbacks.Push(f);
	}
	
	public override void UnRegisterSuccess(ICallable f)
	{
		for(int i = 0; i < successCallbacks.length; ++i)
		{
			// Only the first matching callback is removed, compared with Boo runtime equality.
			if(RuntimeServices.EqualityOperator(successCallbacks[i], f))
			{
				successCallbacks.RemoveAt(i);
				break;
			}
		}
	}
	
	public override void RegisterFail(ICallable f)
	{
		failCallbacks.Push(f);
	}
	
	public override void UnRegisterFail(ICallable f)
	{
		for(int i = 0; i < failCallbacks.length; ++i)
		{
			if(RuntimeServices.EqualityOperator(failCallbacks[i], f))
			{
				failCallbacks.RemoveAt(i);
				break;
			}
		}
	}
	
	public virtual bool TryPurchase()
	{
		if(StatisticsManager.CanPurchase(nGold))
		{
			Success();
			return true;
		}
		else
		{
			Fail();
			return false;
		}
	}
	
	public virtual void Success()
	{
		// The key is set before the gold is deducted and before any callback runs, so callbacks
		// already see the item as owned.
		PlayerPrefs.SetInt(playerPrefName, 1);
		StatisticsManager.Purchase(nGold);
		for(int i = 0; i < successCallbacks.length; ++i)
		{
			ICallable function = RuntimeServices.Coerce(successCallbacks[i], typeof(ICallable)) as ICallable;
			function.Call(new object[0]);
		}	
	}
	
	public virtual void Fail()
	{
		InGameStore.GlobalFailText = "Not Enough Gold";
		for(int i = 0; i < failCallbacks.length; ++i)
		{
			ICallable function = RuntimeServices.Coerce(failCallbacks[i], typeof(ICallable)) as ICallable;
			function.Call(new object[0]);
		}
	}
}
