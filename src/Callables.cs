/*
 * Adapts plain .NET delegates to Boo's ICallable interface; both wrappers discard any result and
 * return null.
 */
using System;
using Boo.Lang;

public class ActionCallable : ICallable
{
	Action action;
	
	public ActionCallable(Action a)
	{
		action = a;
	}
	
	public object Call(object[] args)
	{
		action();
		return null;
	}
}

public class ObjectActionCallable : ICallable
{
	Action<object> action;
	
	public ObjectActionCallable(Action<object> a)
	{
		action = a;
	}
	
	public object Call(object[] args)
	{
		// Only the first argument is forwarded; null or empty args become null.
		action(args != null && args.Length > 0 ? args[0] : null);
		return null;
	}
}
