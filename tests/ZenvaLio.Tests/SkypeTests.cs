/*
 * Drives the contact list and the Skype link. Lines are sent through Program.Skype to the client's
 * FarSide. Account writes copies of account.txt with another access value or protocol, to give
 * refused, pending and too-old starts. Results are read from the list, the status panel, dialogs
 * recorded in Messages, and private fields fetched by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZenvaLio.Tests
{
	/// <summary>
	/// The Skype link and the contact list, with the Skype stand-in playing the far side.
	/// </summary>
	public class SkypeTests
	{
		/// <summary>
		/// This is the default order, sort index 0. Dave Miller is last and is the one the
		/// hide-offline box removes.
		/// </summary>
		private static readonly string[] ByStatus = { "Alice", "Bob Stone", "Erin", "Carol", "Dave Miller" };

		private static string Account(string access, int protocol)
		{
			// For example, "refused" and 6 give account-refused6.txt.
			string file = Program.Data + "/account-" + access + protocol + ".txt";
			// Replace only changes the exact text "access\tallowed" and "protocol\t6". If
			// account.txt lacks either one, that part of the copy is unchanged.
			File.WriteAllText(file, File.ReadAllText(Program.Stubs + "/account.txt").Replace("access\tallowed", "access\t" + access).Replace("protocol\t6", "protocol\t" + protocol));
			return file;
		}

		[Fact]
		public void ContactsAreSortedAndFollowWhatSkypeReports()
		{
			using (Program program = new Program())
			{
				Assert.True(program.WaitFor(() => program.ContactList().Length == 5));
				Assert.Equal(ByStatus, program.ContactList());

				program.OnUi(() => program.Control<ComboBox>("cb_contactsort").SelectedIndex = 1);
				// This is checked without waiting, so re-sorting happens inside the UI call that
				// changed the box.
				Assert.Equal(new[] { "Alice", "Bob Stone", "Carol", "Dave Miller", "Erin" }, program.ContactList());
				program.OnUi(() => program.Control<ComboBox>("cb_contactsort").SelectedIndex = 0);

				program.OnUi(() => program.Control<CheckBox>("cb_hideoffline").Checked = true);
				Assert.Equal(new[] { "Alice", "Bob Stone", "Erin", "Carol" }, program.ContactList());
				program.OnUi(() => program.Control<CheckBox>("cb_showID").Checked = true);
				Assert.Equal("Alice (alice.walker)", program.ContactList()[0]);
				program.OnUi(() => program.Control<CheckBox>("cb_showID").Checked = false);

				// Hide-offline is still on, so Dave coming online puts him back at index 2,
				// between Bob Stone and Erin.
				program.Skype("user dave.miller ONLINESTATUS ONLINE");
				Assert.True(program.WaitFor(() => program.ContactList()[2] == "Dave Miller"));
				program.Skype("user carol.king IS_CF_ACTIVE FALSE");
				Assert.True(program.WaitFor(() => program.ContactList().Length == 4));
				program.Skype("user alice.walker DISPLAYNAME Ali");
				Assert.True(program.WaitFor(() => program.ContactList()[0] == "Ali"));
				// The fields are tab-separated. The list shows the third field, Frank, not the
				// second, and places him at index 4 once Carol has gone.
				program.Skype("add frank.hill\tFrank Hill\tFrank\tONLINE\tFALSE\tFALSE\t3");
				Assert.True(program.WaitFor(() => Array.IndexOf(program.ContactList(), "Frank") == 4));
			}
		}

		[Fact]
		public void SigningOutEmptiesTheListAndSigningInLoadsItAgain()
		{
			using (Program program = new Program())
			{
				Assert.True(program.WaitFor(() => program.ContactList().Length == 5));
				program.Skype("signout");
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: disconnected" && program.ContactList().Length == 0));
				program.Skype("signin");
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: connected" && program.ContactList().Length == 5));

				// The link drops and comes back: the list loads again and the old ping thread ends.
				Thread ping = PingThread(program);
				program.Skype("signin");
				Assert.True(program.WaitFor(() => PingThread(program) != ping && PingThread(program) != null && program.ContactList().Length == 5));
				// The old ping thread must have ended, not just been replaced.
				Assert.False(ping.IsAlive);
			}
		}

		private static Thread PingThread(Program program)
		{
			// The Skype object is fetched on the UI thread, and its private pingThread field is
			// then read by reflection.
			return (Thread)typeof(Skype).GetField("pingThread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(program.Get("skype"));
		}

		[Fact]
		public void RefusedAccessIsReportedAndTheProgramQuits()
		{
			using (Program program = new Program(Account("refused", 6)))
			{
				Assert.True(program.Closed());
				// The window closes by itself; the warning was recorded by the default dialog
				// handling.
				Assert.Contains(program.Messages, m => m.StartsWith("Warning: You have configured Skype to deny zenvalio access"));
			}
		}

		[Fact]
		public void PendingAuthorisationThenAllowedConnects()
		{
			using (Program program = new Program(Account("pending", 6)))
			{
				// While access is pending, the balloon timer runs and the status stays
				// disconnected.
				Assert.True(program.WaitFor(() => ((System.Timers.Timer)program.Get("balloonTimer")).Enabled));
				Assert.Equal("Skype: disconnected", program.Status("skypeStatus"));
				program.Skype("allow");
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: connected"));
				Assert.False(((System.Timers.Timer)program.Get("balloonTimer")).Enabled);
			}
		}

		[Fact]
		public void TooOldSkypeIsReportedAndTheProgramQuits()
		{
			using (Program program = new Program(Account("allowed", 5)))
			{
				Assert.True(program.Closed());
				Assert.Contains(program.Messages, m => m.Contains("version of Skype is too old"));
				// Single means the too-old warning is the only dialog shown.
				Assert.Single(program.Messages);
			}
		}
	}
}
