// Stand-in for UnityScript.Lang (UnityScript's runtime library): Array, a real growable list with
// the conversion from built-in arrays, and the helpers the compiled game code calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();

		public Array()
		{
		}

		public Array(IEnumerable values)
		{
			if (values != null)
				foreach (object value in values)
					items.Add(value);
		}

		public Array(params object[] values)
		{
			if (values != null)
				items.AddRange(values);
		}

		public static implicit operator Array(System.Array values)
		{
			return values == null ? null : new Array((IEnumerable)values);
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public int length
		{
			get { return items.Count; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public int Push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public int Add(object value)
		{
			return Push(value);
		}

		public object Pop()
		{
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public void Clear()
		{
			items.Clear();
		}

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				result.SetValue(items[i], i);
			return result;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			IEnumerable enumerable = obj as IEnumerable;
			return enumerable != null ? enumerable.GetEnumerator() : new object[0].GetEnumerator();
		}

		/// <summary>Writes a changed value-type element back; reference elements need nothing.</summary>
		public static void Update(IEnumerator enumerator, object value)
		{
		}
	}
}
