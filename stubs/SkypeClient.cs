// Stand-in for the Skype application and its desktop API link, which cannot be had here.
// SkypeClient plays Skype: it reads the account named by the setting ZENVALIO_SKYPE_ACCOUNT
// (a tab-separated text file, see account.txt), answers the commands of Skype.cs in Skype's
// reply format with the #tag echoed, keeps the state of calls, audio devices and contacts, and
// raises SkypeAttach and SkypeResponse on the UI thread (a hidden window, posted with
// BeginInvoke), as Skype's window messages would arrive.
// The far side comes in as lines on standard input (not read when ZENVALIO_SKYPE_STDIN is 0), or
// through FarSide:
//   allow | refuse                   answer a pending authorisation
//   ring <contact>                   the contact calls in
//   answer | hangup [call]           the other side answers / ends the call (default: the latest)
//   user <contact> <PROPERTY> <value> a contact changes: ONLINESTATUS, DISPLAYNAME, IS_CF_ACTIVE,
//                                    CAN_LEAVE_VM, BUDDYSTATUS, ISBLOCKED
//   add <contact line of the account> a new contact is authorised
//   signout | signin                 Skype signs out / in (CONNECTING, then ONLINE; while online,
//                                    as when the link drops and comes back)
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ZenvaLio
{
	public class SkypeClient : Form
	{
		private static SkypeClient current = null;
		private static Thread farSide = null;

		private string handle = "";
		private int protocol = 6;
		private string access = "allowed";
		private bool attached = false;
		private bool online = true;
		private int nextCall = 1001;
		// contact id -> property -> value, in the account's order
		private ArrayList ids = new ArrayList();
		private Hashtable users = new Hashtable();
		// call id -> string[] { partner, type, status }
		private SortedList calls = new SortedList();
		private Hashtable devices = new Hashtable();

		public event SkypeAttachHandler SkypeAttach;
		public event SkypeResponseHandler SkypeResponse;

		public SkypeClient()
		{
			CreateHandle();
			current = this;
			if (farSide == null && Environment.GetEnvironmentVariable("ZENVALIO_SKYPE_STDIN") != "0")
			{
				farSide = new Thread(new ThreadStart(ReadStandardInput));
				farSide.Name = "SkypeFarSide";
				farSide.IsBackground = true;
				farSide.Start();
			}
		}

		[DllImport("libc")]
		private static extern int poll(int[] fds, int count, int timeout);

		[DllImport("libc")]
		private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

		/// <summary>
		/// Reads standard input with poll and read, so that no thread blocked in a read holds up
		/// Mono's exit, and no line waits in a reader's buffer.
		/// </summary>
		private static void ReadStandardInput()
		{
			// struct pollfd for fd 0, events POLLIN
			int[] fds = { 0, 1 };
			byte[] buffer = new byte[4096];
			StringBuilder line = new StringBuilder();
			while (true)
			{
				// Nothing yet, or interrupted by the runtime's signals: wait again.
				if (poll(fds, 1, 200) <= 0)
					continue;
				int n = (int)read(0, buffer, (IntPtr)buffer.Length);
				if (n <= 0)
					return;
				line.Append(Encoding.UTF8.GetString(buffer, 0, n));
				for (int end = line.ToString().IndexOf('\n'); end != -1; end = line.ToString().IndexOf('\n'))
				{
					string text = line.ToString(0, end).TrimEnd('\r');
					line.Remove(0, end + 1);
					if (current != null)
						current.FarSide(text);
				}
			}
		}

		#region Link

		public bool Connect()
		{
			lock (this)
			{
				string file = Environment.GetEnvironmentVariable("ZENVALIO_SKYPE_ACCOUNT");
				if (file == null || !File.Exists(file))
				{
					Attach(SkypeAttachStatus.NotAvailable);
					return false;
				}
				if (handle == "")
					ReadAccount(file);
				if (access == "refused")
					Attach(SkypeAttachStatus.Refused);
				else if (!attached)
				{
					Attach(SkypeAttachStatus.PendingAuthorization);
					if (access == "allowed")
						Allow();
				}
				return true;
			}
		}

		public void Disconnect()
		{
			attached = false;
		}

		private void ReadAccount(string file)
		{
			foreach (string line in File.ReadAllLines(file))
			{
				string[] fields = line.Split('\t');
				if (line.StartsWith("#") || fields.Length < 2)
					continue;
				if (fields[0] == "handle")
					handle = fields[1];
				if (fields[0] == "protocol")
					protocol = int.Parse(fields[1]);
				if (fields[0] == "access")
					access = fields[1];
				if (fields[0] == "contact")
					AddContact(line.Substring(8));
			}
		}

		private string AddContact(string line)
		{
			string[] f = line.Split('\t');
			Hashtable user = new Hashtable();
			user["FULLNAME"] = f[1];
			user["DISPLAYNAME"] = f[2];
			user["ONLINESTATUS"] = f[3];
			user["IS_CF_ACTIVE"] = f[4];
			user["CAN_LEAVE_VM"] = f[5];
			user["BUDDYSTATUS"] = f[6];
			user["ISBLOCKED"] = "FALSE";
			if (!users.Contains(f[0]))
				ids.Add(f[0]);
			users[f[0]] = user;
			return f[0];
		}

		private void Allow()
		{
			attached = true;
			online = true;
			Attach(SkypeAttachStatus.Success);
		}

		private void Attach(SkypeAttachStatus status)
		{
			Post(new SkypeAttachEventArgs(status));
		}

		private void Notify(string text)
		{
			if (attached)
				Post(new SkypeResponseEventArgs(text));
		}

		private void Post(EventArgs e)
		{
			try
			{
				BeginInvoke(new EventHandler(Raise), new object[] { this, e });
			}
			catch (InvalidOperationException)
			{
			}
		}

		private void Raise(object sender, EventArgs e)
		{
			if (e is SkypeAttachEventArgs && SkypeAttach != null)
				SkypeAttach(this, (SkypeAttachEventArgs)e);
			if (e is SkypeResponseEventArgs && SkypeResponse != null)
				SkypeResponse(this, (SkypeResponseEventArgs)e);
		}

		#endregion

		#region Commands

		public bool Command(string command)
		{
			lock (this)
			{
				if (!attached)
					return false;
				string tag = "";
				if (command.StartsWith("#"))
				{
					int space = command.IndexOf(' ');
					tag = command.Substring(0, space + 1);
					command = command.Substring(space + 1);
				}
				string reply = Answer(command.Split(new char[] { ' ' }, 5));
				if (reply != null)
					Notify(tag + reply);
				return true;
			}
		}

		private string Answer(string[] a)
		{
			string command = string.Join(" ", a);
			if (a.Length < 2)
				return "ERROR 2 Unknown command";
			if (a[0] == "PROTOCOL")
				return "PROTOCOL " + Math.Min(int.Parse(a[1]), protocol);
			if (command == "GET CURRENTUSERHANDLE")
				return "CURRENTUSERHANDLE " + handle;
			if (command == "GET CONNSTATUS")
				return "CONNSTATUS " + (online ? "ONLINE" : "LOGGEDOUT");
			if (command == "SEARCH GROUPS ALL")
				return "GROUPS 1, 2";
			if (a[0] == "GET" && a[1] == "GROUP" && a.Length == 4)
				return "GROUP " + a[2] + " " + a[3] + " " + (a[3] == "TYPE" ? (a[2] == "1" ? "ALL_USERS" : "ONLINE_FRIENDS") : Members(a[2] == "1"));
			if (a[0] == "GET" && a[1] == "USER" && a.Length == 4 && users.Contains(a[2]))
				return "USER " + a[2] + " " + a[3] + " " + Utf8Bytes((string)((Hashtable)users[a[2]])[a[3]]);
			if (a[0] == "SET" && (a[1].StartsWith("AUDIO_") || a[1] == "RINGER"))
			{
				devices[a[1]] = a.Length > 2 ? command.Substring(5 + a[1].Length) : "";
				return a[1] + " " + devices[a[1]];
			}
			if (a[0] == "CALL" && a.Length == 2 && users.Contains(a[1]))
				return PlaceCall(a[1]);
			if (a[0] == "SET" && a[1] == "CALL" && a.Length == 5 && a[3] == "STATUS" && calls.Contains(a[2]))
			{
				SetCallStatus(a[2], a[4]);
				return null;
			}
			if (a[0] == "GET" && a[1] == "CALL" && a.Length == 4 && calls.Contains(a[2]))
			{
				string[] call = (string[])calls[a[2]];
				return "CALL " + a[2] + " " + a[3] + " " + (a[3] == "TYPE" ? call[1] : a[3] == "PARTNER_HANDLE" ? call[0] : call[2]);
			}
			if (a[0] == "ALTER" && a[1] == "VOICEMAIL")
				return command;
			return "ERROR 2 Unknown command";
		}

		/// <summary>
		/// All contacts, or those online, comma separated.
		/// </summary>
		private string Members(bool all)
		{
			StringBuilder list = new StringBuilder();
			foreach (string id in ids)
				if (all || (string)((Hashtable)users[id])["ONLINESTATUS"] != "OFFLINE")
					list.Append((list.Length > 0 ? ", " : "") + id);
			return list.ToString();
		}

		/// <summary>
		/// Skype sends text as UTF-8 bytes, one char per byte.
		/// </summary>
		private static string Utf8Bytes(string text)
		{
			StringBuilder s = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(text))
				s.Append((char)b);
			return s.ToString();
		}

		/// <summary>
		/// An outgoing call is routed and rings, unless the contact is offline without forwarding.
		/// </summary>
		private string PlaceCall(string partner)
		{
			string id = (nextCall++).ToString();
			calls[id] = new string[] { partner, "OUTGOING_P2P", "ROUTING" };
			Hashtable user = (Hashtable)users[partner];
			bool reachable = (string)user["ONLINESTATUS"] != "OFFLINE" || (string)user["IS_CF_ACTIVE"] == "TRUE";
			Notify("CALL " + id + " STATUS ROUTING");
			SetCallStatus(id, reachable ? "RINGING" : "FAILED");
			return null;
		}

		private void SetCallStatus(string id, string status)
		{
			string[] call = (string[])calls[id];
			call[2] = status;
			Notify("CALL " + id + " STATUS " + status);
			if (status == "FINISHED" || status == "FAILED" || status == "REFUSED" || status == "MISSED")
				calls.Remove(id);
		}

		#endregion

		#region Far side

		/// <summary>
		/// One line of what happens on the far side (see the top of this file).
		/// </summary>
		public void FarSide(string line)
		{
			lock (this)
			{
				string[] a = line.Trim().Split(new char[] { ' ' }, 4);
				string call = a.Length > 1 ? a[1] : (calls.Count > 0 ? (string)calls.GetKey(calls.Count - 1) : "");
				if (a[0] == "allow")
					Allow();
				else if (a[0] == "refuse")
					Attach(SkypeAttachStatus.Refused);
				else if (a[0] == "ring" && users.Contains(a[1]))
				{
					string id = (nextCall++).ToString();
					calls[id] = new string[] { a[1], "INCOMING_P2P", "RINGING" };
					Notify("CALL " + id + " STATUS RINGING");
				}
				else if (a[0] == "answer" && calls.Contains(call))
					SetCallStatus(call, "INPROGRESS");
				else if (a[0] == "hangup" && calls.Contains(call))
					SetCallStatus(call, "FINISHED");
				else if (a[0] == "user" && a.Length == 4 && users.Contains(a[1]))
				{
					((Hashtable)users[a[1]])[a[2]] = a[3];
					Notify("USER " + a[1] + " " + a[2] + " " + a[3]);
				}
				else if (a[0] == "add")
					Notify("USER " + AddContact(line.Substring(4)) + " ISAUTHORIZED TRUE");
				else if (a[0] == "signout" || a[0] == "signin")
				{
					online = a[0] == "signin";
					if (online)
						Notify("CONNSTATUS CONNECTING");
					Notify("CONNSTATUS " + (online ? "ONLINE" : "LOGGEDOUT"));
				}
			}
		}

		#endregion
	}
}
