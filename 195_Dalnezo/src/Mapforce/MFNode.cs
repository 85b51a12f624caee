/*
 * Static helpers turn nodes into plain values, alongside a key-and-items group holder and one
 * shared empty sequence. GetValue flattens a node into concatenated text, and CollectTypedValue
 * reduces a sequence to null, one value or an array, unwrapping each IMFNode through its
 * TypedValue.
 */
using System;
using System.Collections;

namespace Dalnezo.Mapforce {
	public class MFNode 
	{
		/// <summary>
		/// Recursively concatenates the strings of every item Select returns for AllChildren, so a
		/// node with no such items gives an empty string; a null argument throws from ToString.
		/// </summary>
		public static String GetValue(Object o)
		{
			if(o is IMFNode)
			{
				IMFNode node = (IMFNode)o;
				String val = "";
				foreach(Object child in node.Select(MFQueryKind.AllChildren,null))
				{
					val += GetValue(child);
				}
				return val;
			}
			else
			{
				return o.ToString();
			}
		}
		
		private static Object UnboxTypedValue(Object o)
		{
			if(o is IMFNode)
			{
				return ((IMFNode)o).TypedValue;
			}
			else
			{
				return o;
			}
		}
		
		private static void Add(ArrayList a, Object o)
		{
			if(o is ICollection)
			{
				a.AddRange((ICollection)o);
			}
			else
			{
				a.Add(o);
			}
		}
		
		/// <summary>
		/// No items give null, and one item gives that value as is; with two or more, collection
		/// values are flattened one level, so 1, {2,3} and 4 become {1,2,3,4}.
		/// </summary>
		public static Object CollectTypedValue(IEnumerable from)
		{
			IEnumerator e = from.GetEnumerator();
			if(e.MoveNext())
			{
				Object first = UnboxTypedValue(e.Current);
				if(e.MoveNext())
				{
					ArrayList a = new ArrayList();
					Add(a,first);
					Add(a,UnboxTypedValue(e.Current));
					while(e.MoveNext())
					{
						Add(a,UnboxTypedValue(e.Current));
					}
					return a.ToArray();
				}
				else
				{
					return first;
				}
			}
			else
			{
				return null;
			}
		}
	}
	
	public class Group
	{
		private Object key;
		private IEnumerable items;
		
		public Group(Object k, IEnumerable i)
		{
			key = k;
			items = i;
		}
		
		public Object Key
		{
			get {return key;}
		}
		
		public IEnumerable Items
		{
			get {return items;}
		}
	}
	
	public class MFEmptySequence : IEnumerable
	{
		private MFEmptySequence()
		{
		}
		
		public System.Collections.IEnumerator GetEnumerator()
		{
			return MFEmptySequence.Enumerator.Instance;
		}
		
		public static MFEmptySequence Instance = new MFEmptySequence();
		
		private class Enumerator : IMFEnumerator
		{
			private Enumerator()
			{
			}
			
			public Object Current
			{
				get {throw new InvalidOperationException();}
			}
			
			public int Position
			{
				get {throw new InvalidOperationException();}
			}
			
			public bool MoveNext()
			{
				return false;
			}
			
			public void Reset()
			{
			}
			
			public void Dispose()
			{
			}
			
			public static Enumerator Instance = new Enumerator();
		}
	}
}
