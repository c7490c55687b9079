/*
 * Handles skinning, license login and periodic license updates with a web service, ad selection
 * and download, and Skype event wiring for the main form. LoginToWebService runs on its own thread
 * and logs in. It stores the licenses, the ads and a session key, loads persisted counters with
 * ReadUpdateData, and then starts UpdateThread. UpdateThread calls UpdateLicense every updateTime
 * seconds to report call counts and played ads. Each successful response supplies the session key
 * for the next request through nextKey, so requests form a chain. The counters in updateData are
 * guarded by UpdateDataMutex and persisted with the ad rotation index, and worker threads reach
 * the UI only through BeginInvoke.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Threading;
using System.Net;
using System.Text;
using Microsoft.Win32;
using ZenvaLio.webservice;
using ZenvaLio.Messages;

namespace ZenvaLio
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Skin

		/// <summary>
		/// Names starting with "ZenvaLio.Skins." are embedded resources; any other name is read
		/// from baseDir as name plus ".skf". After the skin is applied, images the skin defines by
		/// name replace the form's images.
		/// </summary>
		private void SetSkin( string skin )
		{
			if ( ! skin.StartsWith("ZenvaLio.Skins.") ) 
			{
				// This load sits outside the try block, so a missing or bad external skin file
				// throws to the caller instead of being swallowed below.
				string fileName = baseDir + "\\" + skin + ".skf";
				sc.LoadSkinFromFile( fileName );
			}

			try // try to set the skin else remain with the current skin
			{
				if ( skin.StartsWith("ZenvaLio.Skins.") ) 
				{
					// LoadSkinFromFile is given a path, so the embedded resource is first copied
					// to "skin.skf" in the working directory and loaded from there.
					Assembly assembly = this.GetType().Assembly;
					Stream manifestStream = assembly.GetManifestResourceStream(skin + ".skf");

					FileStream fs = new FileStream( "skin.skf", FileMode.Create, FileAccess.Write );
					BinaryReader br = new BinaryReader(manifestStream);
					BinaryWriter bw = new BinaryWriter(fs);
					byte[] b = new byte[1024];
					int i;

					// Copies in 1024-byte chunks until Read returns 0 at the end of the resource
					// stream; only the i bytes actually read are written.
					while ( (i=br.Read(b,0,1024)) > 0 )
					{
						bw.Write(b,0,i);
					}

					bw.Flush();
					bw.Close();
					br.Close();
					fs.Close();

					manifestStream.Close();

					sc.LoadSkinFromFile("skin.skf");
				}

				// Applies whichever skin was loaded, external or embedded, before the individual
				// image overrides below.
				sc.ApplySkin();
				sc.UpdateControl(0);

				// some images were not configured in the Skin Crafter app
				// so we read and set them manually here

				Image image;

				//
				// main form images
				image = GetImageFromTheme("i_contactList");
				// GetImageFromTheme yields null when the skin lacks the image; each control then
				// keeps the image it already has.
				if ( image!= null )
				{ 
					this.i_contactList.Image = image;
				}

				image = GetImageFromTheme("i_voiceTags");
				if ( image != null )
				{ 
					this.i_voiceTags.Image = image;
				}

				image = GetImageFromTheme("i_information");
				if ( image != null ) 
				{
					this.i_information.Image = image;
					i_information2.Image = image;

				}

				image = GetImageFromTheme("i_zenvalio");
				if ( image != null ) 
				{ 
					i_zenvalio.Image = image; 
				}

				image = GetImageFromTheme("p_voiceTags");
				if ( image != null ) 
				{ 
					this.gb_voicetag.BackgroundImage = image;
				}

				image = GetImageFromTheme("p_information");
				if ( image != null )
				{ 
					this.gb_help.BackgroundImage = image;
				}


				image = GetImageFromTheme("p_license");
				if ( image != null )
				{ 
					this.gb_license.BackgroundImage = image;
				}

				image = GetImageFromTheme("p_update2");
				if ( image != null )
				{ 
					this.gb_update.BackgroundImage = image;
				}

				#region options

				image = GetImageFromTheme("i_blu");
				if ( image != null ) 
				{ 
					// i_blu and i_gold are images kept in fields rather than control images;
					// UpdateLicenseType shows one of them later, depending on the license type.
					i_blu = image; 
				}

				image = GetImageFromTheme("i_gold");
				if ( image != null ) 
				{ 
					i_gold = image; 
				}

				image = GetImageFromTheme("i_userPreferences");
				if ( image != null ) 
				{ 
					i_userPreferences.Image = image; 
				}

				image = GetImageFromTheme("p_userPreferences");
				if ( image != null ) 
				{ 
					gb_userPreferences.BackgroundImage = image; 
				}

				image = GetImageFromTheme("i_applicationSettings");
				if ( image != null ) 
				{ 
					i_applicationSettings.Image = image; 
				}

				image = GetImageFromTheme("p_applicationSettings");
				if ( image != null ) 
				{ 
					gb_applicationSettings.BackgroundImage = image; 
				}

				image = GetImageFromTheme("i_help");
				if ( image != null ) 
				{ 
					i_help.Image = image; 
				}

				image = GetImageFromTheme("p_help");
				if ( image != null ) 
				{ 
					p_help.BackgroundImage = image; 
				}

				#endregion

				#region About

				image = GetImageFromTheme("p_information2");
				if ( image != null ) 
				{ 
					p_information.BackgroundImage = image; 
				}

				#endregion

				// Runs after every override so that include/exclude handling sees the final
				// images.
				SkinIncludeExclude();

				if ( skin.StartsWith("ZenvaLio.Skins.") ) 
				{
					// Removes the temporary copy once the embedded skin has been applied.
					File.Delete("skin.skf");
				}
			}
			catch
			{
			}
		}

		#endregion

		#region License

		private void ClearLicenseLabel()
		{
			l_license.Text = "";
		}

		/// <summary>
		/// Turns licenseType and license into the license label text, badge image and buy button.
		/// Type 1 shows days and calls left and keeps the buy button. Type 3 shows activation date
		/// and call counts and hides the buy button. A null license leaves the text empty.
		/// </summary>
		private void UpdateLicenseType()
		{
			if ( licenseType == 1 ) // BLU
			{
				StringBuilder builder = new StringBuilder();
				if ( license != null ) 
				{
					builder.AppendFormat("You have {0} days or {1} calls left of your Blu license.",license.DaysTillExpiration,license.RemainingCallsCount); 
				}

				this.l_license.Text = builder.ToString();

				// When the badge image is missing, control falls through to the bottom, which
				// hides the badge and shows the buy button, although the label text was already
				// set.
				if ( i_blu != null )
				{
					i_license.Size = i_blu.Size;
					i_license.Image = i_blu;
					i_license.Visible = true;
					b_buyNow.Visible = true;
					return;
				}
			}

			if ( licenseType == 3 ) // GOLD
			{
				StringBuilder builder = new StringBuilder();
				if ( license != null ) 
				{
					builder.AppendFormat("Activated since: {0}\r\nOutgoing/Incoming calls: {1}/{2}",
						license.ActivatedSince.ToShortDateString(),
						license.OutgoingCallsCount,
						license.IncomingCallsCount); 
				}

				l_license.Text = builder.ToString();

				if ( i_gold != null )
				{
					i_license.Size = i_gold.Size;
					i_license.Image = i_gold;
					i_license.Visible = true;
					b_buyNow.Visible = false;
					return;
				}
			}

			// Reached for any other licenseType; l_license.Text is not changed on this path.
			i_license.Visible = false;
			b_buyNow.Visible = true;
		}

		#endregion

		#region Update Data Methods

		// this method is called when an incoming call is answered
		private void IncomingCallsCounterInc()
		{
			// The same mutex is held by UpdateThread around UpdateLicense, so an increment cannot
			// land between sending the counts and resetting them.
			this.UpdateDataMutex.WaitOne();
			updateData.IncomingCallCount++;
			// Persists right away so the count survives a restart until the next successful update
			// reports it.
			WriteUpdateData();
			UpdateDataMutex.ReleaseMutex();
		}

		// this method is called when an outgoing call is answered
		private void OutgoingCallsCounterInc()
		{
			this.UpdateDataMutex.WaitOne();
			updateData.OutgoingCallCount++;
			WriteUpdateData();
			UpdateDataMutex.ReleaseMutex();
		}


		/// <summary>
		/// Log overloads for each request/response type; session keys are always written as "***",
		/// and the license key only as "***" or empty.
		/// </summary>
		private void _Debug( string title, ZenvaLio.webservice.LoginRequest req )
		{
			Log.WriteLine(title + "::LoginRequest");
			Log.WriteLine("LoginRequest::ClientVersion=" + req.ClientVersion);
			Log.WriteLine("LoginRequest::LicenseKey=" + (req.LicenseKey == null ? "" : "***"));
			Log.WriteLine("LoginRequest::MessengerType=" + req.MessengerType);
			Log.WriteLine("LoginRequest::OS=" + req.OS);
			Log.WriteLine("LoginRequest::SessionKey=***");
			Log.WriteLine("LoginRequest::UserAccount=" + req.UserAccount);
		}

		private void _Debug( string title, ZenvaLio.webservice.LoginResponse resp )
		{
			Log.WriteLine(title + "::LoginResponse");
			Log.WriteLine("LoginResponse::NextSessionKey=***");
			Log.WriteLine("LoginResponse::Message=" + resp.Message);
			Log.WriteLine("LoginResponse::Status=" + resp.Status);

			// Ads, licenses, settings and update details are only logged for status 1.
			if ( resp.Status == 1 )
			{
				Log.WriteLine("LoginResponse::UserMessage" + resp.UserMessage);

				// PRINT ADS
				if ( resp.Ads != null )
				{
					Log.WriteLine("LoginResponse::Ads.Count=" + resp.Ads.Count);
				}

				// PRINT LICENSES
				Log.WriteLine("LoginResponse::Licenses.Count=" + resp.Licenses.Count);

				Log.WriteLine("LoginResponse::Settings.SessionValidationTime=" + resp.Settings.SessionValidationTime);

				if ( resp.Update != null )
				{
					Log.WriteLine("LoginResponse::Update.Version=" + resp.Update.Version);
					Log.WriteLine("LoginResponse::Update.Message=" + resp.Update.Message);
					Log.WriteLine("LoginResponse::Update.URL=" + resp.Update.URL);
				}
			}
		}

		public void _Debug( string title, ZenvaLio.webservice.UpdateRequest req )
		{
			Log.WriteLine(title + "::UpdateRequest");

			Log.WriteLine("UpdateRequest::IncomingCallCount=" + req.IncomingCallCount);
			Log.WriteLine("UpdateRequest::OutgoingCallCount=" + req.OutgoingCallCount);
			Log.WriteLine("UpdateRequest::SessionKey=***");

			Log.WriteLine("UpdateRequest::AdsPlayed.Count=" + req.AdsPlayed.Count);
			Log.WriteLine("UpdateRequest::MessengerType=" + req.MessengerType);
			Log.WriteLine("UpdateRequest::UserAccount=" + req.UserAccount);
		}

		public void _Debug( string title, ZenvaLio.webservice.Response resp )
		{
			Log.WriteLine(title + "::Response");

			Log.WriteLine("Response::Status=" + resp.Status);
			Log.WriteLine("Response::NextSessionKey=***");
			Log.WriteLine("Response::Message=" + resp.Message);
		}


		// this method persists the adPlayIndex variable and the
		// UpdateRequest structure in a file inside the data directory
		private void WriteUpdateData()
		{
			Log.WriteLine("LICENSE::WriteUpdateData");

			// With no profile directory nothing is written, and the counters exist only in memory.
			if ( profileDir == "" )
			{
				Log.WriteLine("WriteUpdateData::Empty profileDir -> do nothing");
				return;
			}

			// File layout is an Int32 adPlayIndex followed by the BinaryFormatter-serialized
			// updateData; ReadUpdateData reads the two parts in the same order.
			FileStream fs = new FileStream( profileDir + "\\zenvalio.dat", FileMode.Create, FileAccess.Write );
			BinaryFormatter formatter = new BinaryFormatter();
			BinaryWriter bw = new BinaryWriter(fs);

			try
			{
				// Flushing the writer before Serialize puts the integer on the stream ahead of the
				// object bytes.
				bw.Write(adPlayIndex);
				bw.Flush();

				formatter.Serialize( fs, updateData );
			}
			catch ( SerializationException )
			{
				throw;
			}
			finally
			{
				bw.Close();
				fs.Close();	
			}
		}


		// this method reads the adPlayIndex variable and the updateData
		// structure from the file
		private void ReadUpdateData()
		{
			// Restores adPlayIndex and updateData from zenvalio.dat. A missing file gives fresh
			// zeroed counters for the current account, and an empty profileDir leaves both fields
			// unchanged.
			Log.Write("LICENSE::ReadUpdateData");

			if ( profileDir == "" )
			{
				Log.WriteLine("ReadUpdateData::Empty profileDir -> do nothing");
				return;
			}

			if (File.Exists(profileDir + "\\zenvalio.dat"))
			{
				FileStream fs = new FileStream( profileDir + "\\zenvalio.dat", FileMode.Open );

				try
				{
					BinaryFormatter formatter = new BinaryFormatter();
					BinaryReader br = new BinaryReader(fs);

					// The leading Int32 must be read first so the stream is positioned at the
					// serialized object.
					adPlayIndex = br.ReadInt32();
					updateData = (ZenvaLio.Messages.UpdateRequest)formatter.Deserialize(fs);

					// A file saved without an account gets the current skypeID filled in.
					if ( updateData.UserAccount == null ) updateData.UserAccount = skypeID;

					if ( updateData.IncomingCallCount == 0 )
						updateData.IncomingCallCount = 0;

					if ( updateData.OutgoingCallCount == 0 )
						updateData.OutgoingCallCount = 0;

					if ( updateData.AdsPlayed == null )
						updateData.AdsPlayed = new ZenvaLio.Messages.AdPlayCollection();
				}
				catch ( SerializationException )
				{
					// Only SerializationException leads to reset defaults; other failures, such as
					// a file too short for ReadInt32, propagate after the stream is closed.
					updateData = new ZenvaLio.Messages.UpdateRequest();
					updateData.MessengerType = (int)MessengerType.SKYPE;
					updateData.UserAccount = skypeID;
					updateData.IncomingCallCount = 0;
					updateData.OutgoingCallCount = 0;
					updateData.AdsPlayed = new ZenvaLio.Messages.AdPlayCollection();
				}
				finally
				{
					fs.Close();
				}
			}
			else
			{
				updateData = new ZenvaLio.Messages.UpdateRequest();
				updateData.MessengerType = (int)MessengerType.SKYPE;
				updateData.UserAccount = skypeID;
				updateData.IncomingCallCount = 0;
				updateData.OutgoingCallCount = 0;
				updateData.AdsPlayed = new ZenvaLio.Messages.AdPlayCollection();
			}
		}


		/// <summary>
		/// Stops active calls and disposes bt, then starts a fresh login on a new "loginWS" thread.
		/// UpdateThread posts this to the UI thread after repeated network failures.
		/// </summary>
		private void Relogin()
		{
			if ( skype != null )
			{
				// stop all calls
				skype.StopCalls();
			}

			if ( bt != null )
			{
				// stop zenvalio thread
				bt.Dispose();
				bt = null;
			}

			// start loginthread
			Thread t = new Thread(new ThreadStart(LoginToWebService));
			t.Name = "loginWS";
			t.Start();
		}

		/// <summary>
		/// Compares dotted numeric versions part by part and returns -1, 0 or 1. For example,
		/// "1.2.10" vs "1.2.9" returns 1 at the third part. Strings with different part counts
		/// throw, and a non-numeric part makes int.Parse throw.
		/// </summary>
		private int VersionCompare( string ver1, string ver2 )
		{
			const string separator = ".";
			char[]splitter = separator.ToCharArray();

			string[] v1 = ver1.Split(splitter);
			string[] v2 = ver2.Split(splitter);

			if ( v1.Length != v2.Length ) 
			{
				throw new Exception("Incomparable versions");
			}

			for ( int i = 0; i < v1.Length; ++i )
			{
				int version1 = int.Parse(v1[i]);
				int version2 = int.Parse(v2[i]);

				if ( version1 < version2 )
				{
					return -1;
				}
				else if ( version1 > version2 )
				{
					return 1;
				}
			}

			return 0;
		}

		/// <summary>
		/// Shows the error dialog modally and closes the main form once it is dismissed.
		/// </summary>
		private void CommError( ShowErrorInfo info )
		{
			ShowErrorForm errorForm = new ShowErrorForm(info);
			errorForm.ShowDialog();
			this.Close();
		}

		/// <summary>
		/// Sends the accumulated counters and played ads with the current session key. Must be
		/// called with UpdateDataMutex held, as UpdateThread does. On OK the counters are cleared
		/// and persisted, nextKey advances and the licenses refresh. Otherwise licenseOK is cleared
		/// and an error is posted to the UI.
		/// </summary>
		private void UpdateLicense()
		{
			ZenvaLio.webservice.UpdateRequest req = new ZenvaLio.webservice.UpdateRequest();
			req.MessengerType = (int)MessengerType.SKYPE;
			req.UserAccount = skypeID;
			req.IncomingCallCount = updateData.IncomingCallCount;
			req.OutgoingCallCount = updateData.OutgoingCallCount;
			// The message classes and the web service proxy classes are distinct types, so each
			// played ad is copied field by field; Items stays unset when the count is 0.
			req.AdsPlayed = new ZenvaLio.webservice.AdPlayCollection();
			req.AdsPlayed.Count = updateData.AdsPlayed.Count;

			if ( req.AdsPlayed.Count > 0 )
				req.AdsPlayed.Items = new ZenvaLio.webservice.AdRunTime[req.AdsPlayed.Count];

			for ( int i = 0; i < req.AdsPlayed.Count; ++i )
			{
				req.AdsPlayed.Items[i] = new ZenvaLio.webservice.AdRunTime();
				req.AdsPlayed.Items[i].ID = updateData.AdsPlayed.Items[i].ID;
				req.AdsPlayed.Items[i].Hour = updateData.AdsPlayed.Items[i].Hour;
				req.AdsPlayed.Items[i].Min = updateData.AdsPlayed.Items[i].Min;
			}

			req.SessionKey = nextKey;

			Log.WriteLine("LICENSE::UpdateThread service.Update");
			_Debug("UpdateThread",req);

			ZenvaLio.webservice.UpdateResponse resp = service.Update(req);

			_Debug("UpdateThread",resp);

			if ( resp.Status == (int)Status.OK )
			{
				// Counters restart from zero only after the server accepted them, so a failed call
				// leaves them for the next attempt.
				updateData.IncomingCallCount = 0;
				updateData.OutgoingCallCount = 0;
				updateData.AdsPlayed = new ZenvaLio.Messages.AdPlayCollection();
				WriteUpdateData();

				nextKey = resp.NextSessionKey;
				licenses = resp.Licenses;

				// Licences update

				Log.WriteLine("Licenses----");

				for ( int i = 0; i < resp.Licenses.Count; ++i )
				{
					StringBuilder logBuilder = new StringBuilder();

					logBuilder.AppendFormat("{0}:{1} ",i+1,licenses.Items[i].Type);
					logBuilder.AppendFormat("ActivatedSince:{0};",licenses.Items[i].ActivatedSince.ToShortDateString());
					logBuilder.AppendFormat("DaysTillExpiration:{0};",licenses.Items[i].DaysTillExpiration);
					logBuilder.AppendFormat("IncomingCallsCount:{0};",licenses.Items[i].IncomingCallsCount);
					logBuilder.AppendFormat("OutgoingCallsCount:{0};",licenses.Items[i].OutgoingCallsCount);
					logBuilder.AppendFormat("RemainingCallsCount:{0};",licenses.Items[i].RemainingCallsCount);

					Log.WriteLine(logBuilder.ToString());

					// When several licenses are for Skype, the last one in the list wins, since
					// each match overwrites licenseType and license.
					if ( resp.Licenses.Items[i].MessengerType == (int)MessengerType.SKYPE )
					{
						licenseType = resp.Licenses.Items[i].Type;
						license = resp.Licenses.Items[i];
					}
				}

				// UpdateLicenseType touches controls, so it runs on the UI thread via BeginInvoke.
				this.BeginInvoke(new MethodDelegate(this.UpdateLicenseType));
			}
			else // error updating license
			{
				// The form closes once the user dismisses the message; licenseOK false then makes
				// UpdateThread exit.
				this.BeginInvoke( new StringDelegate(this.UpdateError) , new object[]{resp.Message});
				licenseOK = false;
			}
		}

		private void UpdateError( string message )
		{
			MessageBox.Show(this,message,"Info",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			Close();
		}

		/// <summary>
		/// Background loop for license updates. Each cycle makes up to 5 attempts of UpdateLicense
		/// and then waits updateTime seconds on e_finishUpdate. For example, 300 gives a 300000 ms
		/// wait. Signalling that event ends the loop; updateThread is set to null on every exit
		/// path.
		/// </summary>
		private void UpdateThread()
		{
			Log.WriteLine("LICENSE::UpdateThread Start");

			do
			{
				bool ok = false;

				// The break after the try leaves the loop after the first success; only
				// WebException reaches continue for another attempt.
				for ( int i = 0; i < 5; ++i )
				{
					try
					{
						try
						{
							// The finally below releases the mutex on every path, including the
							// early return when the license was rejected.
							this.UpdateDataMutex.WaitOne();
							UpdateLicense();
							Log.WriteLine("Before Collect Total Memory: " + GC.GetTotalMemory(false));
							GC.Collect();
							Log.WriteLine("After Collect Total Memory: " + GC.GetTotalMemory(false));

							if ( ! licenseOK ) 
							{
								updateThread = null;
								return;
							}
						}
						finally
						{
							UpdateDataMutex.ReleaseMutex();
						}

						ok = true;
						SetCurrentStatusText("Successful license update");
					}
					catch ( WebException )
					{
						// there is a problem in the network, let's wait some time and try again
						SetCurrentStatusText("Error while updating license, trying again");
						// Waits 15 seconds between network retries, but returns at once if
						// e_finishUpdate is signalled meanwhile.
						if ( this.e_finishUpdate.WaitOne(15000,false) )
						{
							updateThread = null;
							return;
						}
						continue;
					}
					catch ( Exception e )
					{
						Log.WriteLine("UpdateThread Exception:" + e);
						ShowErrorInfo info = new ShowErrorInfo();

						info.Title = "Communication error";
						info.Caption = "Error while communicating with license server. Please check your internet connection.";
						info.Context = "MainForm.UpdateThread";
						info.Description = e.ToString();

						// Any non-network error is final: the error dialog closes the form, and
						// e_finishUpdate is set so other waiters on it are released too.
						this.BeginInvoke(new ErrorDelegate(this.CommError), new object[]{info});

						licenseOK = false;
						e_finishUpdate.Set();
						updateThread = null;
						return;
					}

					break;
				} // for

				// Five network failures in a row fall back to a full relogin instead of further
				// update attempts.
				if ( ! ok )
				{
					this.BeginInvoke(new MethodDelegate(this.Relogin));
					updateThread = null;
					return;
				}
			}
			while ( !e_finishUpdate.WaitOne(updateTime * 1000, false) );

			Log.WriteLine("LICENSE::UpdateThread Stop");
			updateThread = null;
		}


		private void LoginError( string message )
		{
			MessageBox.Show(this,message,"Login Error", MessageBoxButtons.OK, MessageBoxIcon.Information );
			this.Close();
		}

		#region Proxy

		private bool proxyErrorShown = false;

		/// <summary>
		/// Shows the proxy warning at most once per form instance, since proxyErrorShown is never
		/// reset here.
		/// </summary>
		private void ProxyError()
		{
			if ( proxyErrorShown == true ) return;

			proxyErrorShown = true;

			MessageBox.Show(this,"Invalid proxy server. Please check your proxy settings in the internet options.","zenvalio Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		#endregion

		/// <summary>
		/// Login thread body. It repeats Login every 15 seconds on network errors until it
		/// succeeds, e_finishLogin is signalled or the thread is aborted. A rejected status or any
		/// other exception shows an error and ends the thread.
		/// </summary>
		private void LoginToWebService() 
		{
			SetCurrentStatusText("Connecting to license server ...");

			bool retryLogin = true;

			while ( retryLogin )
			{
				try
				{
					service = new ZenvaLioService();

					ZenvaLio.webservice.LoginRequest request;
					ZenvaLio.webservice.LoginResponse resp;

					// preparing request
					request = new ZenvaLio.webservice.LoginRequest();
					request.MessengerType = (int)MessengerType.SKYPE;
					request.OS = (int)OS.WINDOWS;
					request.UserAccount = skypeID;

					// A non-empty refid is sent appended to the account, separated by one space.
					if ( refid != "" )
						request.UserAccount = request.UserAccount + " " + refid;

					request.ClientVersion = ClientVersion;

					// An empty key field is sent as null rather than as an empty string.
					if ( licenseKey == "" ) 
						request.LicenseKey = null;
					else
						request.LicenseKey = licenseKey;

					_Debug("LoginToWebService",request);
					resp = service.Login(request);
					_Debug("LoginToWebService",resp);

					if ( resp.Status != (int)Status.OK ) 
					{
						this.BeginInvoke(new StringDelegate(this.LoginError) , new object[] { resp.Message });
						return;
					}

					// getting things from LoginResponse
					updateTime = resp.Settings.SessionValidationTime;

					if ( resp.UserMessage != null && resp.UserMessage.Trim() != "" )
					{
						MessageBox.Show(this,resp.UserMessage,"zenvalio system message",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
					
					licenses = resp.Licenses;

					Log.WriteLine("Licenses----");

					// Same license scan as in UpdateLicense; the last Skype license in the list
					// sets licenseType and license.
					for ( int i = 0; i < resp.Licenses.Count; ++i )
					{
						StringBuilder logBuilder = new StringBuilder();

						logBuilder.AppendFormat("{0}:{1} ",i+1,licenses.Items[i].Type);
						logBuilder.AppendFormat("ActivatedSince:{0};",licenses.Items[i].ActivatedSince.ToShortDateString());
						logBuilder.AppendFormat("DaysTillExpiration:{0};",licenses.Items[i].DaysTillExpiration);
						logBuilder.AppendFormat("IncomingCallsCount:{0};",licenses.Items[i].IncomingCallsCount);
						logBuilder.AppendFormat("OutgoingCallsCount:{0};",licenses.Items[i].OutgoingCallsCount);
						logBuilder.AppendFormat("RemainingCallsCount:{0};",licenses.Items[i].RemainingCallsCount);

						Log.WriteLine(logBuilder.ToString());

						if ( resp.Licenses.Items[i].MessengerType == (int)MessengerType.SKYPE )
						{
							licenseType = resp.Licenses.Items[i].Type;
							license = resp.Licenses.Items[i];
						}
					}

					this.BeginInvoke(new MethodDelegate(UpdateLicenseType));
					Log.WriteLine("---------");

					ads = resp.Ads;
					// Downloads missing or changed ad files before the update thread and StartBT
					// run.
					VerifyAds();

					licenseOK = true;
					nextKey = resp.NextSessionKey;
			
					// nextKey is set and the counters are loaded before UpdateThread starts, since
					// its first UpdateLicense reads both.
					ReadUpdateData();

					updateThread = new Thread( new ThreadStart(this.UpdateThread) );
					updateThread.Name = "updateThread";
					updateThread.Start();

					retryLogin = false;

					SetCurrentStatusText("LICENSE OK");

					if ( resp.Update != null ) 
					{
						// With automatic updates on, the check time is recorded. ShowUpdate is
						// posted for any type other than OPTIONAL, so with automatic updates on an
						// optional update is only recorded and not shown.
						if ( automaticUpdates || resp.Update.UpdateType == (int)UpdateType.MANDATORY)
						{
							if ( automaticUpdates )
							{
								lastUpdate = DateTime.Now;
								BeginInvoke(new MethodDelegate(UpdateLastUpdate));
							}

							// If the update is mandatory we always perform the update
							if ( resp.Update.UpdateType != (int)UpdateType.OPTIONAL)
								this.BeginInvoke(new UpdateDelegate(this.ShowUpdate), new object[]{resp.Update});
						}
					}
					else
					{
						// No update in the login response triggers a separate check, with
						// showNoUpdate false so that no "no update" notice is expected.
						showNoUpdate = false;
						CheckForUpdateThread();
					}

					this.BeginInvoke(new MethodDelegate(this.StartBT));

				}
				catch ( WebException ep )
				{
					Log.WriteLine("LoginWebException:" + ep);

					// Proxy problems are recognised by substrings of the exception text; the retry
					// continues either way.
					if ( ep.ToString().IndexOf("The proxy name could not be resolved") != -1 ||
						 ep.ToString().IndexOf("Unable to connect to the remote server") != -1 ) 
					{
						ProxyError();
					}


					SetCurrentStatusText("Retrying to connect to license server ...");
				}
				catch ( ThreadAbortException )
				{
					// An aborted thread leaves the loop without a message; loginThread is then
					// cleared below.
					break;
				}
				catch ( Exception ep )
				{
					ShowErrorInfo info = new ShowErrorInfo();

					info.Title = "Communication error";
					info.Caption = "Error while communicating with license server. Please check your internet connection.";
					info.Context = "MainForm.LoginToWebService";
					info.Description = ep.ToString();

					this.BeginInvoke(new ErrorDelegate(this.CommError), new object[]{info});

					Log.WriteLine("Error while communicating with license server:" + ep);
					return;
				}
				// wait x seconds

				if ( retryLogin )
				{
					// A signalled e_finishLogin stops the retries early.
					if ( e_finishLogin.WaitOne(15000,false) ) 
					{
						break;
					}
				}
			} // while retrylogin

			loginThread = null;
		}

		/// <summary>
		/// Fetches one ad and writes its bytes to adDir under the numeric id, replacing any
		/// existing file. A non-OK status leaves the old file and nextKey unchanged.
		/// </summary>
		private void DownloadAD( int id )
		{
			Log.WriteLine("LICENSE::DownloadAD id=" + id);
			ZenvaLio.webservice.ADRequest req = new ZenvaLio.webservice.ADRequest();
			req.SessionKey = nextKey;
			req.ID = id;

			ZenvaLio.webservice.ADResponse resp = service.GetAD(req);

			if ( resp.Status != (int)Status.OK ) 
				return;

			nextKey = resp.NextSessionKey;

			string fileName = adDir + "\\" + id;
			FileStream fs = new FileStream( fileName, FileMode.Create, FileAccess.Write );
			BinaryWriter bw = new BinaryWriter(fs);

			bw.Write(resp.Data);
			bw.Flush();
			bw.Close();
			fs.Close();
		}

		/// <summary>
		/// Ensures adDir exists, then compares each listed ad's local file hash with the server
		/// checksum and downloads the ad when it differs or the file is absent. Each download
		/// advances nextKey.
		/// </summary>
		private void VerifyAds()
		{
			if ( ! Directory.Exists(adDir) )
			{
				Directory.CreateDirectory(adDir);
			}

			if ( ads == null ) return;

			for ( int i = 0; i < ads.Count; ++i )
			{
				ZenvaLio.webservice.Ad ad = ads.Items[i];
				string fileName = adDir + "\\" + ad.ID;


				if ( File.Exists(fileName) )
				{
					FileStream fs = new FileStream( fileName , FileMode.Open, FileAccess.Read );
					BinaryReader br = new BinaryReader(fs);

					byte[] file = br.ReadBytes((int)fs.Length);

					fs.Close();

					// The byte loop stops at the first difference, and any single differing byte
					// triggers a download.
					Byte[] checkSum = md5.ComputeHash(file);

					bool performCheck = false;

					for ( int j = 0; j < checkSum.Length; ++ j )
					{
						if ( checkSum[j] != ad.CheckSum[j] ) 
						{
							performCheck = true;
							break;
						}
					}

					if ( performCheck )
					{
						DownloadAD(ad.ID);
					}
				}
				else
				{
					DownloadAD(ad.ID);
				}
			}
		}

		#region Ad's

		/// <summary>
		/// Parses "H:M" as that time on the date of the now field. For example, "9:30" gives today
		/// at 09:30:00. Any parse failure returns now itself, which then passes both range checks
		/// in GetAdPriority.
		/// </summary>
		private DateTime GetTime( string str ) 
		{
			string[] times;
			int h, m;

			try
			{
				// The limit of 2 splits only at the first colon.
				times = str.Split(new char[]{':'},2);

				h = Int32.Parse(times[0]);
				m = Int32.Parse(times[1]);

				return new DateTime(now.Year,now.Month,now.Day,h,m,0);
			}
			catch
			{
				return now;
			}
		}

		/// <summary>
		/// Returns the priority of the first interval whose start and end, both inclusive, contain
		/// now, or -1 when none does. GetNextAd must set now beforehand.
		/// </summary>
		private int GetAdPriority( ZenvaLio.webservice.Ad ad )
		{
			ZenvaLio.webservice.Interval interval = null;

			for ( int i = 0; i < ad.Intervals.Count; ++i )
			{
				if ( GetTime(ad.Intervals.Items[i].StartTime) <= now &&
					GetTime(ad.Intervals.Items[i].EndTime) >= now )
				{
					interval = ad.Intervals.Items[i];
					break;
				}
			}

			if ( interval == null )
				return -1;

			return interval.Priority;
		}

		/// <summary>
		/// Picks the next ad among those due now. Due ads are ordered by descending priority, and
		/// adPlayIndex steps round-robin through that order and is persisted after each pick.
		/// </summary>
		private int GetNextAd()
		{
			now = DateTime.Now;

			IntList ids = new IntList();
			IntList priorities = new IntList();

			for ( int i = 0; i < ads.Count; ++i )
			{
				int p = GetAdPriority(ads.Items[i]);
				if ( p != -1 )
				{
					ids.Add(ads.Items[i].ID);
					priorities.Add(p);
				}
			}

			// sort priorities and ids
			for ( int i = 0; i < ids.Count-1; ++i )
			{
				// The exchange sort moves ids together with their priorities so the two lists stay
				// aligned.
				for ( int j = i+1; j < ids.Count; ++j )
				{
					if ( priorities[i] < priorities[j] )
					{
						int temp;

						temp = ids[i];
						ids[i] = ids[j];
						ids[j] = temp;

						temp = priorities[i];
						priorities[i] = priorities[j];
						priorities[j] = temp;
					}
				}
			}

			// No ad is due now: -1, as GetAdPriority gives for an ad outside its intervals.
			if ( ids.Count == 0 )
				return -1;

			// Wraps past the end. For example, with three due ads sorted as [7,3,5] and
			// adPlayIndex 3, it resets to 0, returns 7 and leaves the index at 1.
			if ( adPlayIndex >= ids.Count )
				adPlayIndex = 0;


			int id = ids[adPlayIndex];
			adPlayIndex++;

			// Saves the advanced index so the rotation continues after a restart.
			WriteUpdateData();

			return id;
		}

		#endregion

		#endregion

		#region Events

		private void tb_license_TextChanged(object sender, System.EventArgs e)
		{
			// The key is stored on every edit and sent at the next login.
			licenseKey = this.tb_license.Text;
		}

		private void b_activate_Click(object sender, System.EventArgs e)
		{
			BrowseTo("http://www.vendor.example/shop.php");
		}

		#endregion

		#region Skype Initialization

		/// <summary>
		/// Creates the Skype wrapper and subscribes every handler; Relogin checks skype for null,
		/// so nothing is stopped before this has run.
		/// </summary>
		private void SkypeInitialize()
		{
			skype = new Skype();
			skype.Connected += new SkypeConnectedHandler(skype_Connected);
			skype.Disconnected += new SkypeEventHandler(skype_Disconnected);

			skype.Contacts += new SkypeContactsHandler(skype_Contacts);
			skype.ContactFocused += new SkypeContactFocusedHandler(skype_ContactFocused);
			skype.CallDuration += new SkypeCallDurationHandler(skype_CallDuration);

			skype.IncomingCall += new SkypeCallHandler( skype_IncomingCall );
			skype.OutgoingCall += new SkypeCallHandler( skype_OutgoingCall );
			skype.CallStarted += new IntDelegate( skype_CallStarted );
			skype.CallFinished += new IntDelegate( skype_CallFinished );
			skype.Refused += new SkypeEventHandler( skype_Refused );

			skype.ContactAdded += new SkypeContactHandler( skype_ContactAdded );

			skype.UserStatusChanged += new SkypeUserStatusHandler( skype_UserStatusChanged );
			skype.UserDisplayNameChanged += new SkypeUserStatusHandler( skype_UserDisplayNameChanged );
			skype.UserCallForwardingChanged += new SkypeUserToggleHandler( skype_UserCallForwardingChanged );
			skype.UserVoiceMailChanged += new SkypeUserToggleHandler( skype_UserVoiceMailChanged );
			skype.UserBuddyStatusChanged += new SkypeUserBuddyHandler( skype_UserBuddyStatusChanged );

			skype.PendingAuthorization += new SkypeEventHandler( skype_PendingAuthorization );
			skype.Authorized += new SkypeEventHandler( skype_Authorized ); 
			
			skype.Connecting += new SkypeEventHandler( skype_Connecting ); 
			skype.UserBlockedChanged += new SkypeUserToggleHandler( skype_UserBlockedChanged ); 
			skype.OldVersion += new SkypeEventHandler(skype_OldVersion); 

			this.skypeStatus.Text = "Skype: disconnected";
		}

		private void SetSkypeStatusTextDelegate( string text )
		{
			this.skypeStatus.Text = text;
		}

		private void SetSkypeStatusText( string text )
		{
			// Safe to call from worker threads: the text change is queued to the UI thread and the
			// call returns without waiting.
			this.BeginInvoke( new StringDelegate(this.SetSkypeStatusTextDelegate), new object[] { text } );
		}

		#endregion

		#region Miscellanous


		/// <summary>
		/// Copies every file from srcPath into destPath, creating destPath first and overwriting
		/// existing files; with recursive set, each subdirectory is copied into a same-named
		/// subdirectory.
		/// </summary>
		public void copyDirectory(DirectoryInfo srcPath, DirectoryInfo destPath, bool recursive)
		{
			if (!destPath.Exists)
			{
				destPath.Create();
			}

			foreach (FileInfo f in srcPath.GetFiles())
			{ 
				f.CopyTo(Path.Combine(destPath.FullName, f.Name),true);
				
			}

			if (recursive == true)
			{
				foreach (DirectoryInfo  srcSubDir in srcPath.GetDirectories())
				{
					copyDirectory(srcSubDir, new DirectoryInfo(Path.Combine(destPath.FullName, srcSubDir.Name)),recursive);
				}
			}
		}

		#endregion
	}
}
