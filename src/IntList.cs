/*
 * Ints are kept boxed in an ArrayList and the indexer casts them back; its setter replaces an
 * existing entry and never appends.
 */
using System;
using System.Collections;

namespace ZenvaLio
{
	/// <summary>
	/// A list of ints.
	/// </summary>
	public class IntList
	{
		private ArrayList list = new ArrayList();

		public int Count
		{
			get { return list.Count; }
		}

		public int this[int index]
		{
			get { return (int)list[index]; }
			set { list[index] = value; }
		}

		public void Add(int val)
		{
			list.Add(val);
		}
	}
}
