/*
 * Sets up and tears down the main window and keeps its settings. The constructor builds the
 * version label and the profile and ad folders, reads registry settings and initializes Skype;
 * Load connects Skype, and Closing stops recording, playback and calls and may cancel the close so
 * a stop sound can play. SetState sends status text to the UI thread and calls Close again once
 * the state returns to standby. Configure runs on a worker thread and posts the wizard to the UI
 * thread; RunWizard stores the result with SaveProfile. LoadProfile and SaveProfile share one
 * binary config layout, and Dispose saves the profile and registry values before releasing Skype
 * and Bluetooth.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Media;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Microsoft.Win32;
using AxWMPLib;
using ZenvaLio.webservice;
using ZenvaLio.Messages;
using ZenvaLio.ConfigurationWizard;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Fields

		#region Private State Control Fields

		/// <summary>
		/// Only SetState writes this, so every transition is logged and shown as status text.
		/// </summary>
		private int state = S_STANDBY;

		#endregion

		#region Profile Fields

		/// <summary>
		/// Starts as Application.UserAppDataPath; the constructor cuts off its last path segment
		/// before using it as the root for profiles, ads and skins.
		/// </summary>
		private string baseDir = Application.UserAppDataPath;
		/// <summary>
		/// Application base directory. It is the source of oldProfilesDir and of the path written
		/// to the autorun registry value.
		/// </summary>
		private string oldBaseDir = AppDomain.CurrentDomain.BaseDirectory;
		private ConfigurationWizard.Wizard wizard = null;
		private string profileDir = "";
		private bool configured = false;
		private string HeadsetAddress = "";
		private SkypeContactList contacts = null;
		private string licenseKey = "";

		#endregion

		#region Client Specific Fields

		private int adPlayIndex = 0;
		private bool licenseOK = false;
		private ZenvaLio.webservice.LicenseCollection licenses = null;
		private ZenvaLio.webservice.AdCollection ads = null;
		private string adDir = "";
		private int licenseType = 3;
		private ZenvaLio.webservice.License license = null;
		#endregion

		#region Skype specific Fields

		private Skype skype = null;

		#endregion

		#region Bluetooth specific Fields

		private Bluetooth bt = null;

		#endregion

		#region Member specific fields

		private bool bt_notstarted = false;
		private string skypeID="";
		/// <summary>
		/// Set by PlayCloseSound when a close is cancelled so a sound can finish.
		/// SetState(S_STANDBY) then calls Close again.
		/// </summary>
		private bool closingRequest=false;
		private bool settingsInitialized=false;
		private string ringingtag="";
		private string alternatetag="";
		private bool alternateStatus=false;
		private bool startup=false;
		private string skypeOutTag="";
		/// <summary>
		/// When true, MainForm_Closing only runs PlayCloseSound and skips stopping recording,
		/// playback and calls.
		/// </summary>
		private bool forceQuit=false;
		private StringList activeCalls=new StringList();
		/// <summary>
		/// Lets the stop sound play at most once, so the second Close after the sound is not
		/// cancelled again.
		/// </summary>
		private bool playedCloseSound=false;
		private Mutex ActiveCallListMutex=new Mutex();
		/// <summary>
		/// Set when InitializeComponent fails or Skype could not be created. Load then closes the
		/// form, Closing returns at once, and Dispose skips the registry save and Skype and
		/// Bluetooth teardown.
		/// </summary>
		private bool do_not_load = false;
		private MD5 md5 = new MD5CryptoServiceProvider();
		private bool doNothingOnDropDown = false;
		private bool askPairingShown = false;
		private byte[] soundBuffer = null;
		private int currentHelp = 0;
		private bool btUnavailableShown = false;
		private bool showNoUpdate = false;
		
		#endregion

		#region Configure Thread Specific Fields

		private Thread configureThread=null;

		#endregion

		#region Record Playback Specific Fields

		private Mutex UpdateDataMutex = new Mutex();
		private MethodDelegate recordFinished = null;
		private WaveInRecorder audioRecorder = null;
		private byte[] recordBuffer = null;
		private bool playing = false;
		private MethodDelegate playFinished = null;
		private WaveOutPlayer audioPlayer = null;
		private byte[] playBuffer = null;
		private Stream stream = null;
		private BinaryReader reader = null;
		private ManualResetEvent ev_stopTestRecord = new ManualResetEvent(false);

		#endregion

		#region Images

		private Image i_blu = null;
		private Image i_gold = null;

		#endregion

		#region Communication Info Fields

		private string refid = "";
		private bool manageSkypeAudio = true;
		private string ClientVersion = "";

		#endregion

		#region update member variables

		private ZenvaLio.webservice.ZenvaLioService service = null;
		/// <summary>
		/// Both events are set in Dispose, which releases anything waiting on them.
		/// </summary>
		private ManualResetEvent e_finishUpdate = new ManualResetEvent(false);
		private ManualResetEvent e_finishLogin = new ManualResetEvent(false);

		private int updateTime = 1000;
		private ZenvaLio.Messages.UpdateRequest updateData = new ZenvaLio.Messages.UpdateRequest();
		private Thread updateThread = null;
		private Thread loginThread = null;
		private bool automaticUpdates = true;
		/// <summary>
		/// Persisted as DateTime.Ticks under the LastUpdate registry value.
		/// </summary>
		private DateTime lastUpdate = DateTime.Now;

		#endregion

		#endregion

		#region Form Constructors&Destructors

		public MainForm(bool minimized)
		{
			try
			{
				// If this throws, the form marks itself do_not_load and closes; MainForm_Load sees
				// the same flag and closes again.
				InitializeComponent();
			}
			catch
			{
				MessageBox.Show(this,"You may not have a recent version of Windows Media Player installed on your computer. Please install a new version and try again.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				do_not_load=true;
				Close();
				return;
			}
			start_minimized=minimized;
			LoadIcons();
			// Uses i_white, so LoadIcons must run first.
			notifyIcon.Icon = i_white;
			Icon = i_white;
			
			//current version
			System.Reflection.Assembly assembly = GetType().Assembly;
			FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);
			ClientVersion = info.FileVersion;

			// chop off useless stuff that is used for installer building
			int index=ClientVersion.LastIndexOf('.');
			ClientVersion=ClientVersion.Remove(index, ClientVersion.Length - index);

			l_version.Text = "zenvalio version: " + ClientVersion;

			//generate profile directory
			int i=baseDir.Length-1;
			// Scans back to the last backslash, so Substring drops the final folder of
			// UserAppDataPath. That path has no trailing separator, so the else branches below
			// append "\\profiles" and "\\ads".
			for(;baseDir[i]!='\\';i--);

			baseDir=baseDir.Substring(0,i);

			if(baseDir.EndsWith("\\"))
				profilesDir=baseDir+"profiles";
			else
				profilesDir=baseDir+"\\profiles";

			if(oldBaseDir.EndsWith("\\"))
				oldProfilesDir=oldBaseDir+"profiles";
			else
				oldProfilesDir=oldBaseDir+"\\profiles";

			if(!Directory.Exists(profilesDir))
				Directory.CreateDirectory(profilesDir);

			if(baseDir.EndsWith("\\"))
				adDir=baseDir+"ads";
			else
				adDir=baseDir+"\\ads";

			if(!Directory.Exists(adDir))
				Directory.CreateDirectory(adDir);

			// Math.Log is the natural logarithm, so the maximum is (int)4.85+1 = 5 for 8-bit
			// samples and (int)10.40+1 = 11 otherwise.
			if(Configuration.BitsPerSample==8)
				pb_level.Maximum=(int)Math.Log(128)+1;
			else
				pb_level.Maximum=(int)Math.Log(32768)+1;

			// May change minimized through the ref argument, so the saved setting can decide
			// whether the window starts hidden.
			ReadConfigFromRegistry(ref minimized);

			if(minimized)
			{
				WindowState=FormWindowState.Minimized;
				Visible=false;
			}
			this.CreateImages();
			// If this leaves skype null, MainForm_Load closes the form.
			SkypeInitialize();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				//save the profile before destructing anything
				SaveProfile();

				if( components != null )
					components.Dispose();

				e_finishUpdate.Set();
				e_finishLogin.Set();

				if (loginThread != null)
					loginThread.Abort();
				// A form that failed to load has no Skype state worth saving, so it goes straight
				// to base disposal.
				if(do_not_load)
				{
					base.Dispose( disposing );
					return;
				}
				SaveConfigToRegistry();
				//whiff the skype tag if it is left behind
				if(skypeOutTag!="")
				{
					// Deletion errors are ignored so a locked or missing file cannot stop the rest
					// of the teardown.
					try
					{
						File.Delete(skypeOutTag + ".wav");
						File.Delete(skypeOutTag + ".cep");
					}
					catch
					{
					}
				}
				//disconnect skype first so it doesn't send any events when destructing
				skype.Disconnect();
				skype.Dispose();
				skype = null;
				Visible=false;

				i_green=null;
				i_red=null;
				i_yellow=null;
				i_white=null;

				// The log lines around the Bluetooth disposal mark where shutdown stops if that
				// call hangs.
				Log.WriteLine("bt.Dispose start");
				if(bt!=null)
				{
					bt.Dispose();
					bt=null;
				}
				Log.WriteLine("bt.Dispose stop");
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Trayicon functions

		/// <summary>
		/// BeginInvoke queues the update on the UI thread and returns at once, so worker threads
		/// and Skype callbacks can call this without blocking.
		/// </summary>
		void SetCurrentStatusText(string status)
		{
			StringDelegate del = new StringDelegate(SetCurrentStatusTextDelegate);
			Object[] args = { status };
			BeginInvoke(del, args);
		}

		private void SetCurrentStatusTextDelegate(string status)
		{
			// Locks the label itself, so any two status updates run one after the other.
			lock(currentStatus)
			{
				Log.WriteLine("SetCurrentStatus to "+status);
				currentStatus.Text = status;
			}
		}

		/// <summary>
		/// Maps a state to its constant name for log output; an unknown value gives an empty
		/// string.
		/// </summary>
		private string State2Str(int s)
		{
			switch(s)
			{
					case S_STANDBY:
						return "S_STANDBY";
					case S_RECORDTAG:
						return "S_RECORDTAG";
					case S_IDENTIFY:
						return "S_IDENTIFY";
					case S_PLAYTAG:
						return "S_PLAYTAG";
					case S_PLAYMATCH:
						return "S_PLAYMATCH";
					case S_INCOMING_CALL:
						return "S_INCOMING_CALL";
					case S_OUTGOING_CALL:
						return "S_OUTGOING_CALL";
					case S_RINGING:
						return "S_RINGING";
					case S_BEFORECALL:
						return "S_BEFORECALL";
					case S_PLAYIDENTIFIEDTAG:
						return "S_PLAYIDENTIFIEDTAG";
					default:
						return "";
			}
		}
		
		/// <summary>
		/// The old and new states are logged before state is overwritten. Entering S_STANDBY also
		/// finishes a pending close.
		/// </summary>
		private void SetState(int newState)
		{
			Log.WriteLine("SetState: "+State2Str(state)+"->"+State2Str(newState));
			state=newState;
			switch(state)
			{
					case S_STANDBY:
						SetCurrentStatusText("");
						//this is a good time to close the app
						if(closingRequest) Close();
						break;
					case S_RECORDTAG:
						SetCurrentStatusText("Recording tag");
						break;
					case S_IDENTIFY:
						SetCurrentStatusText("Identifying");
						break;
					case S_PLAYTAG:
						SetCurrentStatusText("Playing tag");
						break;
					case S_PLAYMATCH:
						SetCurrentStatusText("Playing matched tag");
						break;
					case S_INCOMING_CALL:
						SetCurrentStatusText("Incoming call");
						break;
					case S_OUTGOING_CALL:
						SetCurrentStatusText("Outgoing call");
						break;
					case S_RINGING:
						SetCurrentStatusText("Ringing");
						break;
					case S_BEFORECALL:
						SetCurrentStatusText("Waiting before outgoing call");
						break;
					case S_PLAYIDENTIFIEDTAG:
						SetCurrentStatusText("Playing identified tag");
						break;
			}
		}

		#endregion

		#region  Form Functions

		/// <summary>
		/// A normal close stops recording, playback and calls before PlayCloseSound, which may
		/// cancel the close until the stop sound has played.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(do_not_load)
				return;
			//if the wizard is still selected, quit
			if(wizard!=null)
			{
				wizard.Close();
				wizard=null;
			}
			// we always close immediately when the forceQuit flag is true. 
			if(forceQuit)
			{
				PlayCloseSound(e);
				return;
			}

			//normal recordings - reject
			//alternate state - fire alternate tag
			StopRecord(true);
			//stop play
			StopPlay(true);
			//stop calls - reject
			if(skype!=null)	skype.StopCalls();
			PlayCloseSound(e);
		}

		/// <summary>
		/// With sounds disabled, nothing is cancelled and the form closes at once. On the first
		/// close with no sound playing, the close is cancelled and the stop sound starts. On the
		/// next close playedCloseSound is true, so the form closes. While any sound plays, every
		/// close is cancelled.
		/// </summary>
		private void PlayCloseSound(System.ComponentModel.CancelEventArgs e)
		{
			if(cb_disableBBSounds.Checked)
				return;
			//if a sound is already playing, we don't make any wait. It will be decent.
			//otherwise, we play it and wait. The closingRequest flag will make the app close as soon as the sound stops.
			//This function is also used when the user selects the Quit as menu item. Unless cancelled, the app is closed.
			if(soundPlayer==null)
			{
				if(!playedCloseSound)
				{
					e.Cancel=true;
					closingRequest=true;
					playedCloseSound=true;
					PlayEventSound("zenvalio_stop.wav");
				}
			}
			else
			{
				//let the sound play, we'll close after 
				e.Cancel=true;
				closingRequest=true;
			}
		}
 
		/// <summary>
		/// Minimizing hides the window entirely and clears the contact selection. Geometry is
		/// recorded only in the normal state, so minimized or maximized sizes never overwrite the
		/// values used by MainForm_Activated and SaveConfigToRegistry.
		/// </summary>
		private void MainForm_SizeChanged(object sender, System.EventArgs e)
		{
			if(Visible && WindowState==FormWindowState.Minimized)
			{
				//remove selection from multicol
				if(lv_contacts.SelectedIndices.Count>0)
					lv_contacts.Items[lv_contacts.SelectedIndices[0]].Selected=false;
				Visible=false;
			}

			if(Visible && ShowInTaskbar && WindowState==FormWindowState.Normal)
			{
				m_left=Left;
				m_top=Top;
				m_width=Width;
				m_height=Height;
			}
		}

		/// <summary>
		/// Same geometry capture as in SizeChanged, so a resize in the normal state is remembered.
		/// </summary>
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			if(Visible && ShowInTaskbar && WindowState==FormWindowState.Normal)
			{
				m_left=Left;
				m_top=Top;
				m_width=Width;
				m_height=Height;
			}
		}

		/// <summary>
		/// Same capture for moves, keeping m_left and m_top current.
		/// </summary>
		private void MainForm_Move(object sender, System.EventArgs e)
		{
			if(Visible && ShowInTaskbar && WindowState==FormWindowState.Normal)
			{
				m_left=Left;
				m_top=Top;
				m_width=Width;
				m_height=Height;
			}
		}
		/// <summary>
		/// Closes at once if the constructor failed or Skype was not created. Otherwise it connects
		/// to Skype and plays the start sound unless sounds are disabled.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			if(do_not_load)
			{
				Close();
				return;
			}
			// reset the tooltip
			SetContextHelp(CH_INIT);
			//automatic skype connection
			if(skype==null)
			{
				do_not_load=true;
				Close();
				return;
			}
			skype.Connect();
			if(!cb_disableBBSounds.Checked)
				PlayEventSound("zenvalio_start.wav");
		}

		/// <summary>
		/// Bringing the hidden window back restores the last recorded normal geometry and reapplies
		/// the IncludeWnd and ExcludeWnd lists.
		/// </summary>
		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			if(!Visible || !ShowInTaskbar)
			{
				Left=m_left;
				Top=m_top;
				Width=m_width;
				Height=m_height;
				Visible=true;
				ShowInTaskbar=true;
				WindowState=FormWindowState.Normal;
				SkinIncludeExclude();
			}
		}

		/// <summary>
		/// Sizes a buffer from GetUserDataSize, fills it with GetUserData and decodes it as an
		/// image. Any exception, such as a missing entry or data that does not decode, yields null.
		/// </summary>
		private Image GetImageFromTheme(string name)
		{
			try
			{
				int size=sc.GetUserDataSize(name);
				byte[] data=new byte[size];
				sc.GetUserData(name,data,size);
				MemoryStream ms=new MemoryStream(data,0,size,false);
				return Image.FromStream(ms);
			}
			catch(Exception)
			{
				return null;
			}
		}

		#endregion

		#region Inter/Outgoing Handling Functions

		#endregion

		#region Registry Functions

		/// <summary>
		/// Writes window geometry, skin, sound and update settings under HKCU\Software\Zenvalio,
		/// creating the key first if it is missing. WindowState is stored as 1 for normal, 2 for
		/// maximized and 3 for minimized. Any failure is swallowed so Dispose can continue.
		/// </summary>
		private void SaveConfigToRegistry()
		{
			string skin_to_save = cb_skin.Text.ToUpper();
			int disable_sounds = cb_disableBBSounds.Checked ? 1 : 0;
			try
			{
				RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\Zenvalio",true);
				if(regKey == null)
				{
					Registry.CurrentUser.CreateSubKey("Software\\Zenvalio");
					regKey = Registry.CurrentUser.OpenSubKey("Software\\Zenvalio",true);
				}
				regKey.SetValue("Left",m_left);
				regKey.SetValue("Top",m_top);
				regKey.SetValue("Width",m_width);
				regKey.SetValue("Height",m_height);
				regKey.SetValue("Skin", skin_to_save);
				regKey.SetValue("DisableSounds",disable_sounds);
				regKey.SetValue("AutoUpdates",automaticUpdates?1:0);
				regKey.SetValue("LastUpdate",lastUpdate.Ticks);
				switch(WindowState)
				{
						case FormWindowState.Normal:
							regKey.SetValue("WindowState",1);
							break;
						case FormWindowState.Maximized:
							regKey.SetValue("WindowState",2);
							break;
						case FormWindowState.Minimized:
							regKey.SetValue("WindowState",3);
							break;
				}
				regKey.Close();
			}
			catch
			{
			}
		}		
		
		#endregion

		#region Skype Functions

		private void LoadIcons()
		{
			i_green	= LoadIcon("bb_green.ico");
			i_red	= LoadIcon("bb_red.ico");
			i_white	= LoadIcon("bb_white.ico");
			i_yellow	= LoadIcon("bb_yellow.ico");
		}
		private Icon LoadIcon(string name)
		{
			//Read in Resource icons
			System.Reflection.Assembly myAssembly = this.GetType().Assembly;
			// Icons are embedded resources under the ZenvaLio.Icons prefix; a wrong name gives a
			// null stream and the Icon constructor throws.
			Stream myStream = myAssembly.GetManifestResourceStream("ZenvaLio.Icons." + name);    
			Icon myPNG = new Icon(myStream);
			myStream.Close();
			return myPNG; 
		}

		/// <summary>
		/// Resource names are "ZenvaLio." plus the given name; a name that does not resolve gives a
		/// null stream, and Image.FromStream throws.
		/// </summary>
		private Image LoadImage(string image)
		{
			//Read in Resource images
			System.Reflection.Assembly myAssembly = this.GetType().Assembly;
			Stream myStream = myAssembly.GetManifestResourceStream("ZenvaLio." + image);
			Image myPNG = Image.FromStream(myStream);
			myStream.Close();
			return myPNG;
		}

		private void CreateImages()
		{
			// Builds one 35x16 composite for every pair of zenvalio and Skype images, stored
			// j-major. Only j==1 gets the overlay, placed at x=18, so the second block is the
			// voice-tag set.
			for(int j=0;j<zenvalioImages.Images.Count;j++)
				for(int i=0;i<skypeImages.Images.Count;i++)
				{
					// Each composite lands at index j*skypeImages.Images.Count+i, which is the
					// layout GetContactImageIndex relies on.
					Bitmap b=new Bitmap(35,16,System.Drawing.Imaging.PixelFormat.Format32bppArgb);
					Graphics g=Graphics.FromImage(b);
					g.DrawImage(skypeImages.Images[i],0,0);
					if(j==1)
						g.DrawImage(zenvalioImages.Images[j],18,0);
					images.Images.Add(b);
					g.Dispose();
				}
		}

		/// <summary>
		/// Returns the composite index from CreateImages. Checks run in order and later ones win:
		/// Blocked overrides every status except SKYPEOUT, and an unrecognized status keeps 8. For
		/// OFFLINE, call forwarding (2) beats voicemail (10). With 14 Skype images, an ONLINE
		/// contact with a voice tag maps to 1*14+11 = 25.
		/// </summary>
		private int GetContactImageIndex(SkypeContact contact)
		{
			int x=contact.VoiceTag?1:0;
			int y=8;
			if(contact.OnlineStatus=="OFFLINE")
			{
				y=8;
				if(contact.CallForwardingActive)
					y=2;
				else
					if (contact.VoiceMail) 
						y=10;
			}
			if(contact.OnlineStatus=="ONLINE")
				y=11;
			if(contact.OnlineStatus=="NA" || contact.OnlineStatus=="N/A")
				y=7;
			if(contact.OnlineStatus=="DND")
				y=3;
			if(contact.OnlineStatus=="AWAY")
				y=0;
			if(contact.Blocked)
				y=1;
			if(contact.OnlineStatus=="SKYPEOUT")
			{
				if(contact.Blocked)
					y=13;
				else
					y=I_SKYPEOUT;
			}
			return x*skypeImages.Images.Count+y;
		}

		#endregion

		#region Voice Tag and State Machine Handling Functions

		private void ConnectHeadset()
		{
			bt.ConnectHeadset(HeadsetAddress);
		}
		#endregion

		#region Configuration Wizard Utility Functions

		/// <summary>
		/// Aborts any running configure thread first, so only one Configure runs at a time.
		/// </summary>
		private void StartConfigureThread()
		{
			StopConfigureThread();
			configureThread=new Thread(new ThreadStart( Configure ));
			configureThread.Name="Configure";
			configureThread.Start();
		}

		/// <summary>
		/// Abort raises ThreadAbortException inside Configure, which logs it and ends.
		/// </summary>
		private void StopConfigureThread()
		{
			if(configureThread!=null)
			{
				configureThread.Abort();
				configureThread=null;
			}
		}

		/// <summary>
		/// Runs on the UI thread, posted by Configure. MainForm_Closing can set wizard to null
		/// while Run is in progress, so the check below is needed. An aborted or unchanged wizard
		/// returns before configured is set or the profile is saved. Otherwise the new device,
		/// headset and audio choice are saved, the headset is connected and the audio is switched.
		/// </summary>
		private void RunWizard()
		{
			wizard=new Wizard(bt);
			wizard.ManageAudio=manageSkypeAudio;
			wizard.Run(this);

			if(wizard!=null)
			{
				if(wizard.Aborted)
				{
					// we aborted the wizard, lets not save it's data
					wizard=null;
					return;
				}

				// nochange?
				if(skype.BluetoothAudioDevice==wizard.AudioDevice &&
					HeadsetAddress==wizard.Headset && manageSkypeAudio==wizard.ManageAudio)
				{
					wizard=null;
					return;
				}
				skype.BluetoothAudioDevice=wizard.AudioDevice;
				HeadsetAddress=wizard.Headset;
				manageSkypeAudio=wizard.ManageAudio;
				wizard=null;
			}

			configured=true;
			// save the scenario
			SaveProfile();
			if(HeadsetAddress!="")
			{
				Log.WriteLine("Configure::ConnectHeadset");
				bt.ConnectHeadset(HeadsetAddress);
			}
			skype.ManageAudio=manageSkypeAudio;
			skype.SwitchToDefault();
			configureThread=null;
		}

		/// <summary>
		/// Worker-thread body started by StartConfigureThread. It fills the headset list and stops
		/// if no Bluetooth adapter is present. On a first run with the Bluetooth stack started, it
		/// hands the wizard to the UI thread. In every other case it connects the saved headset and
		/// switches the audio itself.
		/// </summary>
		private void Configure()
		{
			Log.WriteLine("--Configure--");
			try // catch ThreadAbortException
			{
				// ensure we can connect bluetooth
				// start BT stack and get paired devices
				FillHeadsetCombo();

				// check if a Bluetooth adapter is available
				if(!bt.DeviceAvailable) return;

				// If this is our first run, we should configure the program first.
				// runnig the wizard this way will allow us to select the preferred
				// headset.
				if(!configured)
				{
					// default to autorun
					Invoke(new MethodDelegate(delegate { cb_autorun.Checked=true; }));

					if(!bt_notstarted)
					{
						// The window and the wizard need the UI thread, so they are posted with
						// BeginInvoke and this worker thread ends here.
						BeginInvoke(new EventHandler(nm_show_Click),new object[]{this,null});
						BeginInvoke(new MethodDelegate(RunWizard));
						return; // this will end this thread
					}
				}

				// skype profile has been loaded, so we can configure zenvalio now
				// connect to the preferred headset
				if(HeadsetAddress!="")
				{
					Log.WriteLine("Configure::ConnectHeadset");
					bt.ConnectHeadset(HeadsetAddress);
				}
				// switch the audio to bluetooth device if configured so
				skype.SwitchToDefault();
			}
			catch(ThreadAbortException)
			{
				Log.WriteLine("--Configure: aborted");
			}
			catch(Exception e)
			{
				Log.WriteLine("--configure Exception: "+e.ToString());
			}
			Log.WriteLine("--Configure: finish");
			configureThread=null;
		}

		#endregion

		#region Profile Utility Functions

		/// <summary>
		/// Does nothing until a Skype ID is known. configured becomes true only after every field
		/// has been read, so a missing, foreign, newer or truncated file leaves it false. A
		/// truncated file raises EndOfStreamException, an IOException, and is logged here. Other
		/// exceptions are not caught. A missing profile directory is created.
		/// </summary>
		private void LoadProfile()
		{
			Log.WriteLine("--LoadProfile--");
			if(skypeID=="")
				return;
			configured=false;
			FileStream fs=null;
			try
			{
				if(Directory.Exists(profileDir))
				{
					// read the config file if it exists
					if(File.Exists(profileDir + "\\config"))
					{
						fs=new FileStream(profileDir + "\\config",FileMode.Open, FileAccess.Read);
						BinaryReader reader=new BinaryReader(fs);

						// check the magic number
						if(reader.ReadInt32()!=ProfileMagic)
						{
							Log.WriteLine("LoadProfile: bad magic number in config file");
							reader.Close();
							fs.Close();
							return;
						}

						// check the version
						int ver=0;
						ver=reader.ReadInt32();
						// Versions 1 and 2 are accepted; version 1 has no trailing audio flag, so
						// manageSkypeAudio defaults to true.
						if(ver>2)
						{
							Log.WriteLine("LoadProfile: wrong config version");
							reader.Close();
							fs.Close();
							return;
						}

						// all is well, read the config data
						skype.BluetoothAudioDevice=reader.ReadString();
						HeadsetAddress=reader.ReadString();
						Log.WriteLine("LoadProfile::HeadsetAddress="+HeadsetAddress);
						licenseKey=reader.ReadString();

						cb_contactsort.SelectedIndex=reader.ReadInt32();
						cb_hideoffline.Checked=reader.ReadBoolean();
						cb_showID.Checked=reader.ReadBoolean();
						if(ver>=2)
							manageSkypeAudio=reader.ReadBoolean();
						else
							manageSkypeAudio=true;
							
						reader.Close();
						fs.Close();
						configured=true;
					}
					else 
					{
						Log.WriteLine("LoadProfile: config file does not exist");
					}
				}
				else
				{
					Log.WriteLine("LoadProfile: profile dir does not exist");
					Directory.CreateDirectory(profileDir);
				}
			}
			catch(IOException e)
			{
				Log.WriteLine("LoadProfile Exception:"+e.ToString());
				if(fs!=null)
					fs.Close();
			}
			skype.ManageAudio=manageSkypeAudio;
		}

		/// <summary>
		/// Overwrites the config file with version 2 data: magic number, version, audio device,
		/// headset address, license key, sort index, two view flags, then the audio flag.
		/// LoadProfile reads these in the same order, so the two must change together.
		/// </summary>
		private void SaveProfile()
		{
			if(skypeID == "" || skype == null || profileDir == "") // Skype not initialized.
				return;
			if(!Directory.Exists(profileDir))
				Directory.CreateDirectory(profileDir);

			FileStream		 fs=null;
			try
			{
				fs=new FileStream(profileDir + "\\config",FileMode.Create,FileAccess.Write);
				BinaryWriter	writer=new BinaryWriter(fs);
				writer.Write(ProfileMagic);
				int version=2;
				writer.Write(version);
				writer.Write(skype.BluetoothAudioDevice);
				writer.Write(HeadsetAddress);
				writer.Write(licenseKey);
				writer.Write(cb_contactsort.SelectedIndex);
				writer.Write(cb_hideoffline.Checked);
				writer.Write(cb_showID.Checked);
				writer.Write(manageSkypeAudio);
				writer.Flush();
				writer.Close();
				fs.Close();
			}
			catch(IOException e)
			{
				Log.WriteLine("SaveProfile Exception:"+e.ToString());
				if(fs!=null)
					fs.Close();
			}
		}

		#endregion

		#region Miscellanous Options

		/// <summary>
		/// While startup is true, changes to the checkbox leave the registry alone. Checking writes
		/// a "ZenvaLio" value with the "-min" argument under the machine-wide Run key; unchecking
		/// deletes it, and a missing value is not an error. On failure an error dialog is shown and
		/// the checkbox keeps its new state.
		/// </summary>
		private void cb_autorun_CheckedChanged(object sender, System.EventArgs e)
		{
			if(startup)
				return;
			try
			{
				if(cb_autorun.Checked)
				{
					RegistryKey key= Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true); 		
					if(key != null)
					{
						// oldBaseDir is the program's folder (the application base directory, with its
						// trailing separator), so the value names the program itself.
						key.SetValue("ZenvaLio", oldBaseDir+"ZenvaLio.exe -min");
						key.Close();
					}
					else
						throw new Exception("Could not open registry key");
				}
				else
				{
					RegistryKey key= Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true); 		
					key.DeleteValue("ZenvaLio", false);
					key.Close();
				}
			}
			catch(Exception exc)
			{
				ShowErrorInfo sei=new ShowErrorInfo();
				sei.Title="Error";
				sei.Caption="Could not write or access registry. Please make sure that you have administrator privileges.";
				sei.Context="Setting autorun";
				sei.Description=exc.ToString();
				ShowErrorForm frm=new ShowErrorForm(sei);
				frm.ShowDialog();
				return;
			}
		}

		/// <summary>
		/// SelectedIndex is -1 when the selection is cleared, and then no skin is applied.
		/// </summary>
		private void cb_skin_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cb_skin.SelectedIndex==-1)
				return;
			SetSkin(cb_skin.Items[cb_skin.SelectedIndex].ToString());
		}

		/// <summary>
		/// The built-in default entry always comes first. Each .skf file in baseDir follows, listed
		/// by name without extension.
		/// </summary>
		private void SearchSkins()
		{
			cb_skin.Items.Add("ZenvaLio.Skins.default");
			string[] files=Directory.GetFiles(baseDir,"*.skf");
			for(int i=0;i<files.Length;i++)
				cb_skin.Items.Add(Path.GetFileNameWithoutExtension(files[i]));
		}

		/// <summary>
		/// Passes each listed control's window handle to ExcludeWnd or IncludeWnd. Group boxes, the
		/// help and information panels and the hl_ controls are excluded. Buttons, combo boxes,
		/// checkboxes, the level bar, the license box and the hb_ controls are included. A new
		/// control has to be added here to be covered, and MainForm_Activated reruns this list each
		/// time the window is restored.
		/// </summary>
		private void SkinIncludeExclude()
		{
			sc.ExcludeWnd(gb_license.Handle.ToInt32(), true);
			sc.ExcludeWnd(gb_voicetag.Handle.ToInt32(), true);
			sc.ExcludeWnd(gb_help.Handle.ToInt32(), true);
			sc.ExcludeWnd(gb_update.Handle.ToInt32(), true);
			sc.ExcludeWnd(gb_userPreferences.Handle.ToInt32(), true);
			sc.ExcludeWnd(gb_applicationSettings.Handle.ToInt32(), true);

			sc.IncludeWnd(b_removetag.Handle.ToInt32(), true);
			sc.IncludeWnd(b_playback.Handle.ToInt32(), true);
			sc.IncludeWnd(b_controlRecord.Handle.ToInt32(), true);
			sc.IncludeWnd(pb_level.Handle.ToInt32(), true);
			sc.IncludeWnd(b_autoUpdateOn.Handle.ToInt32(), true);
			sc.IncludeWnd(b_autoUpdateOff.Handle.ToInt32(), true);
			sc.IncludeWnd(b_updateNow.Handle.ToInt32(), true);
			sc.IncludeWnd(b_recommend.Handle.ToInt32(), true);
			sc.IncludeWnd(b_buyNow.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_contactsort.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_skin.Handle.ToInt32(), true);
			sc.IncludeWnd(b_applySettings.Handle.ToInt32(), true);
			sc.IncludeWnd(b_pairingWizard.Handle.ToInt32(), true);
			sc.IncludeWnd(b_activate.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_audioDev.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_headset.Handle.ToInt32(), true);
			sc.IncludeWnd(tb_license.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_hideoffline.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_showID.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_disableBBSounds.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_autorun.Handle.ToInt32(), true);
			sc.IncludeWnd(cb_manageAudio.Handle.ToInt32(), true);
			sc.ExcludeWnd(p_help.Handle.ToInt32(), true);

			sc.ExcludeWnd(hl_1.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_3.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_4.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_5.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_6.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_7.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_8.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_10.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_11.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_12.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_13.Handle.ToInt32(), true);
			sc.ExcludeWnd(hl_14.Handle.ToInt32(), true);

			sc.IncludeWnd(hb_1.Handle.ToInt32(), true);
			sc.IncludeWnd(hb_3.Handle.ToInt32(), true);
			sc.IncludeWnd(hb_4.Handle.ToInt32(), true);
			sc.IncludeWnd(hb_5.Handle.ToInt32(), true);
			sc.IncludeWnd(hb_6.Handle.ToInt32(), true);
			sc.IncludeWnd(hb_7.Handle.ToInt32(), true);
			sc.IncludeWnd(b_about.Handle.ToInt32(), true);

			sc.ExcludeWnd(p_information.Handle.ToInt32(), true);
			sc.ExcludeWnd(l_information.Handle.ToInt32(), true);
		}

		#endregion
	}
}
