using System;
using System.Collections;
using System.IO;

namespace ZenvaLio
{
	/// <summary>
	/// The Skype contact list, in the order the main form sorts it.
	/// </summary>
	public class SkypeContactList
	{
		private ArrayList list = new ArrayList();

		public int Count
		{
			get { return list.Count; }
		}

		/// <summary>
		/// The account's profile folder: a contact has a voice tag when its ID.wav and ID.cep are
		/// there.
		/// </summary>
		public string ProfileDir
		{
			set
			{
				for (int i = 0; i < list.Count; i++)
				{
					string tag = value + "\\" + this[i].ID;
					this[i].VoiceTag = File.Exists(tag + ".wav") && File.Exists(tag + ".cep");
				}
			}
		}

		public SkypeContact this[int index]
		{
			get { return (SkypeContact)list[index]; }
			set { list[index] = value; }
		}

		/// <summary>
		/// null when no contact has this ID.
		/// </summary>
		public SkypeContact this[string id]
		{
			get
			{
				int index = IndexOf(id);
				return index == -1 ? null : this[index];
			}
		}

		public void Add(SkypeContact contact)
		{
			list.Add(contact);
		}

		public void Remove(string id)
		{
			int index = IndexOf(id);
			if (index != -1)
				list.RemoveAt(index);
		}

		public void Clear()
		{
			list.Clear();
		}

		public int IndexOf(string id)
		{
			for (int i = 0; i < list.Count; i++)
				if (this[i].ID == id)
					return i;
			return -1;
		}
	}
}
