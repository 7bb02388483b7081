/*
 * Thin wrapper over ArrayList with vector-style names; State keeps its constants, opcodes,
 * variables, labels, functions and per-call variable pages in it, and uses the index PushBack
 * returns as the item's id.
 */
using System;
using System.Collections;

namespace BrasaTor
{
	public class PrilaRoVector
	{
		public ArrayList vector;

		public PrilaRoVector()
		{
			vector = new ArrayList();
		}

		public PrilaRoVector(PrilaRoVector v)
		{
			// ArrayList's collection constructor copies element references, so both vectors share
			// the same item objects.
			vector = new ArrayList(v.vector);
		}

		public int Size()
		{
			return vector.Count;
		}

		public bool Empty()
		{
			if (vector.Count == 0) return true;
			return false;
		}

		public int Capacity()
		{
			return vector.Capacity;
		}

		public Object this[int index]
		{
			get
			{
				return vector[index];
			}
			set
			{
				vector[index] = value;
			}
		}

		public int PushBack (Object newItem)
		{
			// ArrayList.Add returns the zero-based index of the new item, e.g. 3 when three items
			// were already present.
			return vector.Add(newItem);
		}

		public void PopBack ()
		{
			// On an empty vector this is RemoveAt(-1), which ArrayList rejects with an
			// ArgumentOutOfRangeException.
			vector.RemoveAt (vector.Count-1);
		}

		public void Clear()
		{
			vector.Clear();
		}

		public void Reserve(uint reserveSize)
		{
		}
	}
}
