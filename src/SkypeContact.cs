using System;

namespace ZenvaLio
{
	/// <summary>
	/// One contact of the Skype contact list, as Skype reports it.
	/// </summary>
	public class SkypeContact
	{
		private string id;
		private string displayname = "";
		private string fullname = "";

		public bool VoiceTag = false;
		public string OnlineStatus = "OFFLINE";
		public bool CallForwardingActive = false;
		public bool VoiceMail = false;
		public bool Blocked = false;
		public int BuddyStatus = 3;

		public string ID
		{
			get { return id; }
		}

		public string Displayname
		{
			set { displayname = value; }
		}

		public string Fullname
		{
			set { fullname = value; }
		}

		public SkypeContact(string id)
		{
			this.id = id;
		}

		/// <summary>
		/// The name shown in the list: the display name, else the full name, else the Skype ID;
		/// with showID the Skype ID follows in brackets.
		/// </summary>
		public string ToString(bool showID)
		{
			string name = displayname.Trim() != "" ? displayname : fullname.Trim() != "" ? fullname : id;
			if (showID && name != id)
				name += " (" + id + ")";
			return name;
		}

		public override string ToString()
		{
			return ToString(false);
		}
	}
}
