/*
 * Part of the main form that reads settings from the registry at startup, handles the help page's
 * links and hover texts, and checks for updates. ReadConfigFromRegistry restores window geometry,
 * skin, sound and update options, and reports through its ref argument whether the window was left
 * minimized. The update check runs on a worker thread and hands each result to the form's thread
 * with BeginInvoke, either to ShowUpdate or to ShowMessage.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ZenvaLio
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Registry Functions

		/// <summary>
		/// The reverse of SaveConfigToRegistry; minimized is set when the window was left in the tray.
		/// </summary>
		private void ReadConfigFromRegistry(ref bool minimized)
		{
			// The startup flag keeps cb_autorun_CheckedChanged from writing the Run key back.
			startup=true;
			SearchSkins();
			string skin="";
			try
			{
				RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\Zenvalio");
				if(regKey != null)
				{
					m_left=Convert.ToInt32(regKey.GetValue("Left",Left));
					m_top=Convert.ToInt32(regKey.GetValue("Top",Top));
					m_width=Convert.ToInt32(regKey.GetValue("Width",Width));
					m_height=Convert.ToInt32(regKey.GetValue("Height",Height));
					// A zero or negative saved size counts as no saved geometry, and the default
					// placement stays.
					if(m_width>0 && m_height>0)
					{
						StartPosition=FormStartPosition.Manual;
						Location=new Point(m_left,m_top);
						// The form is scaled by AutoScaleBaseSize when it loads; the saved size is already scaled.
						Rectangle bounds=new Rectangle(m_left,m_top,m_width,m_height);
						Load+=delegate{Bounds=bounds;};
					}
					// The saved skin is later compared with the upper-cased item names, so it
					// matches only when it is stored in capitals.
					skin=(string)regKey.GetValue("Skin","");
					cb_disableBBSounds.Checked=Convert.ToInt32(regKey.GetValue("DisableSounds",0))==1;
					SetAutomaticUpdates(Convert.ToInt32(regKey.GetValue("AutoUpdates",1))==1);
					if(regKey.GetValue("LastUpdate")!=null)
					{
						// The value is read as DateTime ticks.
						lastUpdate=new DateTime(Convert.ToInt64(regKey.GetValue("LastUpdate")));
						UpdateLastUpdate();
					}
					// A value of 2 maximizes the window now, and 3 is only reported to the caller
					// through minimized. A value of 1, the default, or any other value leaves the
					// window state alone.
					switch(Convert.ToInt32(regKey.GetValue("WindowState",1)))
					{
						case 2:
							WindowState=FormWindowState.Maximized;
							break;
						case 3:
							minimized=true;
							break;
					}
					regKey.Close();
				}
				else
					SetAutomaticUpdates(automaticUpdates);

				// OpenSubKey with one argument opens the key read-only; the checkbox only mirrors
				// whether a ZenvaLio value exists in the machine-wide Run key.
				RegistryKey key=Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
				if(key != null)
				{
					cb_autorun.Checked=key.GetValue("ZenvaLio")!=null;
					key.Close();
				}
			}
			catch(Exception e)
			{
				// A failure skips the rest of the registry reads, but the skin selection and the
				// reset of startup below still run.
				Log.WriteLine("ReadConfigFromRegistry Exception:"+e.ToString());
			}

			// Without a match, index stays 0, the first skin; with several matches, the last one
			// wins.
			int index=0;
			for(int i=0;i<cb_skin.Items.Count;i++)
				if(cb_skin.Items[i].ToString().ToUpper()==skin)
					index=i;
			cb_skin.SelectedIndex=index;
			startup=false;
		}

		#endregion

		#region Help Page

		/// <summary>
		/// Errors from both attempts end in the log, so callers never see an exception.
		/// </summary>
		private void BrowseTo(string url)
		{
			try
			{
				try
				{
					Process.Start(url);
				}
				catch(System.ComponentModel.Win32Exception)
				{
					// Without a shell handler for web pages (Mono), the desktop's opener opens it.
					Process.Start("xdg-open",url);
				}
			}
			catch(Exception e)
			{
				Log.WriteLine("BrowseTo "+url+" Exception:"+e.ToString());
			}
		}

		private void hb_1_Click(object sender, System.EventArgs e)
		{
			BrowseTo("http://www.vendor.example/help");
		}

		private void hb_3_Click(object sender, System.EventArgs e)
		{
			BrowseTo("http://www.vendor.example/helpdesk");
		}

		private void hb_4_Click(object sender, System.EventArgs e)
		{
			BrowseTo("http://www.vendor.example/forum");
		}

		private void hb_5_Click(object sender, System.EventArgs e)
		{
			BrowseTo("http://www.vendor.example/report");
		}

		private void hb_6_Click(object sender, System.EventArgs e)
		{
			// The wizard's steps work on the Bluetooth stack, which runs behind the licence.
			if(bt!=null)
				RunWizard();
		}

		private void hb_7_Click(object sender, System.EventArgs e)
		{
			BrowseTo("http://www.vendor.example/equipment");
		}

		/// <summary>
		/// Each hover puts its own text in the second context help area; the page backgrounds below
		/// put back the default text.
		/// </summary>
		private void hb_1_MouseHover(object sender, System.EventArgs e)
		{
			SetContextHelp2(CH2_HELP);
		}

		private void hb_3_MouseHover(object sender, System.EventArgs e)
		{
			SetContextHelp2(CH2_HELPDESK);
		}

		private void hb_4_MouseHover(object sender, System.EventArgs e)
		{
			SetContextHelp2(CH2_FORUM);
		}

		private void hb_5_MouseHover(object sender, System.EventArgs e)
		{
			SetContextHelp2(CH2_REPORT);
		}

		private void hb_6_MouseHover(object sender, System.EventArgs e)
		{
			SetContextHelp2(CH2_GETTING_STARTED);
		}

		private void hb_7_MouseHover(object sender, System.EventArgs e)
		{
			SetContextHelp2(CH2_EQUIPMENT);
		}

		private void settingsPage_MouseHover(object sender, System.EventArgs e)
		{
			SetContextHelp2(CH2_DEFAULT);
		}

		private void p_help_MouseHover(object sender, System.EventArgs e)
		{
			SetContextHelp2(CH2_DEFAULT);
		}

		private void b_about_Click(object sender, System.EventArgs e)
		{
			AboutForm aboutForm=new AboutForm();
			aboutForm.ShowDialog(this);
		}

		private void b_userManual_Click(object sender, System.EventArgs e)
		{
			BrowseTo("http://www.vendor.example/manual");
		}

		private void b_recommend_Click(object sender, System.EventArgs e)
		{
			BrowseTo("http://www.vendor.example/recommend");
		}

		#endregion

		#region Options

		/// <summary>
		/// Clicking the label flips the checkbox as a click on the box would, which raises its
		/// CheckedChanged.
		/// </summary>
		private void l_manageAudioDev_Click(object sender, System.EventArgs e)
		{
			cb_manageAudio.Checked=!cb_manageAudio.Checked;
		}

		#endregion

		#region Skype

		private void skype_OldVersion()
		{
			Log.WriteLine("Skype Event: old version");
			MessageBox.Show(this,"Your version of Skype is too old for zenvalio. Please install the latest version of Skype and re-run zenvalio.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			// forceQuit is set before Close so it is already set while the form closes.
			forceQuit=true;
			Close();
		}

		#endregion

		#region Updates

		private void b_updateNow_Click(object sender, System.EventArgs e)
		{
			// A manual check also reports when there is no update or the server can't be reached.
			// The worker thread keeps the form responsive during the web call.
			showNoUpdate=true;
			Thread t=new Thread(new ThreadStart(CheckForUpdateThread));
			t.Name="checkForUpdate";
			t.Start();
		}

		/// <summary>
		/// Called through BeginInvoke from the update thread, so it runs on the form's thread and
		/// may show dialogs and close the form.
		/// </summary>
		private void ShowUpdate(ZenvaLio.webservice.Update update)
		{
			string text="A new version of zenvalio ("+update.Version+") is available. "+update.Message;
			if(update.UpdateType==(int)UpdateType.MANDATORY)
			{
				// A mandatory update is always installed: the download opens and zenvalio closes.
				MessageBox.Show(this,text+"\r\nThis update is required; zenvalio will now close.","zenvalio update",MessageBoxButtons.OK,MessageBoxIcon.Information);
				BrowseTo(update.URL);
				forceQuit=true;
				Close();
				return;
			}
			if(MessageBox.Show(this,text+"\r\nDownload it now?","zenvalio update",MessageBoxButtons.YesNo,MessageBoxIcon.Information)==DialogResult.Yes)
				BrowseTo(update.URL);
		}

		/// <summary>
		/// Asks the licence service for a newer version; with showNoUpdate set the user is also told
		/// when there is none.
		/// </summary>
		private void CheckForUpdateThread()
		{
			string message="You have the latest version of zenvalio.";
			try
			{
				// The service proxy is built on first use and kept in the field for later checks.
				if(service==null)
					service=new ZenvaLio.webservice.ZenvaLioService();
				ZenvaLio.webservice.CheckForNewVersionRequest request=new ZenvaLio.webservice.CheckForNewVersionRequest();
				request.SessionKey=nextKey;
				request.ClientVersion=ClientVersion;
				request.OS=(int)OS.WINDOWS;
				ZenvaLio.webservice.CheckForNewVersionResponse resp=service.CheckForNewVersion(request);
				_Debug("CheckForUpdateThread",resp);

				// Any answer, even a non-OK status, counts as an update check, but a call that
				// throws does not. Controls are touched only through BeginInvoke because this runs
				// on the worker thread.
				lastUpdate=DateTime.Now;
				BeginInvoke(new MethodDelegate(UpdateLastUpdate));

				// A non-OK status shows the service's own message. Only a strictly newer version
				// reaches ShowUpdate, and the return then skips the no-update message.
				if(resp.Status!=(int)Status.OK)
					message=resp.Message;
				else if(resp.Update!=null && VersionCompare(resp.Update.Version,ClientVersion)>0)
				{
					BeginInvoke(new UpdateDelegate(ShowUpdate),new object[]{resp.Update});
					return;
				}
			}
			catch(Exception e)
			{
				Log.WriteLine("CheckForUpdateThread Exception:"+e.ToString());
				message="Could not reach the update server. Please check your internet connection.";
			}
			// Automatic checks, with showNoUpdate false, stay silent unless an update is found.
			if(showNoUpdate)
				BeginInvoke(new StringDelegate(ShowMessage),new object[]{message});
		}

		#endregion
	}
}
