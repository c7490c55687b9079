using System;
using System.Collections;

namespace ZenvaLio
{
	/// <summary>
	/// A list of strings.
	/// </summary>
	public class StringList
	{
		private ArrayList list = new ArrayList();

		public int Count
		{
			get { return list.Count; }
		}

		public string this[int index]
		{
			get { return (string)list[index]; }
		}

		public void Add(string s)
		{
			list.Add(s);
		}

		/// <summary>
		/// -1 when the string is not in the list.
		/// </summary>
		public int IndexOf(string s)
		{
			return list.IndexOf(s);
		}
	}
}
