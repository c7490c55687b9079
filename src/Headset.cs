using System;
using System.Collections;

namespace ZenvaLio
{
	/// <summary>
	/// A headset paired with the Bluetooth stack.
	/// </summary>
	public class Headset
	{
		private string name;
		private string address;

		public string Name
		{
			get { return name; }
		}

		public string Address
		{
			get { return address; }
		}

		public Headset(string name, string address)
		{
			this.name = name;
			this.address = address;
		}
	}

	/// <summary>
	/// The headsets in the stack's search order.
	/// </summary>
	public class HeadsetCollection
	{
		private ArrayList list = new ArrayList();

		public int Count
		{
			get { return list.Count; }
		}

		public Headset this[int index]
		{
			get { return (Headset)list[index]; }
		}

		public void Add(Headset headset)
		{
			list.Add(headset);
		}
	}
}
