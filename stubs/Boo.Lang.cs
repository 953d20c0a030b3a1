// Stand-in for Boo.Lang (the Boo runtime that UnityScript code is compiled against): ICallable and
// the RuntimeServices members the game calls, doing the real conversions. No registry serves Boo.Lang.
using System;
using System.Collections;

namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static float UnboxSingle(object value)
		{
			return Convert.ToSingle(value);
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value);
		}

		public static bool UnboxBoolean(object value)
		{
			return Convert.ToBoolean(value);
		}

		public static bool ToBool(object value)
		{
			if (value == null)
				return false;
			if (value is bool)
				return (bool)value;
			if (value is IConvertible && !(value is string))
				return Convert.ToDouble(value) != 0;
			return true;
		}

		public static object Coerce(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type.IsArray && value is IEnumerable)
			{
				ArrayList list = new ArrayList();
				foreach (object item in (IEnumerable)value)
					list.Add(Coerce(item, type.GetElementType()));
				return list.ToArray(type.GetElementType());
			}
			if (type.IsEnum)
				return Enum.ToObject(type, value);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
				return Convert.ChangeType(value, type);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + type);
		}

		public static bool EqualityOperator(object a, object b)
		{
			if (a == null || b == null)
				return a == null && b == null;
			if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
				return Convert.ToDouble(a) == Convert.ToDouble(b);
			return a.Equals(b);
		}
	}
}
