/*
 * Runs the application's single entry point and declares the form's fields and integer code sets.
 * `Main` checks for a running copy and for Skype, turns on log options, and sets up the skinning
 * library. It then builds the form, with an optional start-minimized flag, and runs it. Skin
 * teardown happens after the form closes, and any exception is logged and shown in an error
 * dialog. The log is closed on both the normal and error paths, but not on the two early returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.IO;
using System.Web.Services;
using Microsoft.Win32;



namespace ZenvaLio
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Public state codes run from 1 to 10 with no gaps and no zero value.
        /// </summary>
        public const int S_STANDBY = 1;
        public const int S_RECORDTAG = 2;
        public const int S_IDENTIFY = 3;
        public const int S_PLAYTAG = 4;
        public const int S_PLAYMATCH = 5;
        public const int S_INCOMING_CALL = 6;
        public const int S_OUTGOING_CALL = 7;
        public const int S_RINGING = 8;
        public const int S_BEFORECALL = 9;
        public const int S_PLAYIDENTIFIEDTAG = 10;

        /// <summary>
        /// These codes run contiguously from 0 to 14, giving fifteen distinct values with no gaps.
        /// </summary>
        public const int I_AWAY = 0;
        public const int I_BLOCKED = 1;
        public const int I_CALLSFORWARDED = 2;
        public const int I_DND = 3;
        public const int I_MOBILEAWAY = 4;
        public const int I_MOBILENA = 5;
        public const int I_MOBILEON = 6;
        public const int I_NA = 7;
        public const int I_OFFLINE = 8;
        public const int I_OFFLINESKYPEOUT = 9;
        public const int I_VOICEMAIL = 10;
        public const int I_ONLINE = 11;
        public const int I_SKYPEME = 12;
        public const int I_SKYPEOUTBLOCKED = 13;
        public const int I_SKYPEOUT = 14;

        private const int ProfileMagic = 17426;

        /// <summary>
        /// Private codes run contiguously from 0 to 13, with 0 as the default entry.
        /// </summary>
        private const int CH_DEFAULT = 0;
        private const int CH_INVALIDVOICETAG = 1;
        private const int CH_NOMATCH = 2;
        private const int CH_BTDISCONNECTED = 3;
        private const int CH_HSINIT = 4;
        private const int CH_SKYPEDISCONNECTED = 5;
        private const int CH_NOVOICETAG = 6;
        private const int CH_CONNECTING = 7;
        private const int CH_INIT = 8;
        private const int CH_RECORD = 9;
        private const int CH_PLAY = 10;
        private const int CH_REMOVETAG = 11;
        private const int CH_HSCONNECTED = 12;
        private const int CH_HSAUDIO = 13;

        /// <summary>
        /// A second private set runs from 0 to 7, again with 0 as the default entry.
        /// </summary>
        private const int CH2_DEFAULT = 0;
        private const int CH2_HELP = 1;
        private const int CH2_FAQ = 2;
        private const int CH2_HELPDESK = 3;
        private const int CH2_FORUM = 4;
        private const int CH2_REPORT = 5;
        private const int CH2_GETTING_STARTED = 6;
        private const int CH2_EQUIPMENT = 7;

		private System.Windows.Forms.ProgressBar pb_level;
		private System.Windows.Forms.Button b_controlRecord;
		private System.Windows.Forms.Button b_playback;
		private System.Windows.Forms.Button b_removetag;
		private System.Windows.Forms.ListView lv_contacts;
        private System.Windows.Forms.ContextMenu notifyMenu;
        private System.Windows.Forms.MenuItem nm_show;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem nm_close;
        private System.Windows.Forms.Timer playTimer;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ImageList images;
        private System.Windows.Forms.Timer identifyTimer;
        public static DMSoft.SkinCrafter sc;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.StatusBarPanel skypeStatus;
        private System.Windows.Forms.StatusBarPanel bluetoothStatus;
        private System.Windows.Forms.StatusBarPanel currentStatus;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage zenvaLioPage;
        private System.Windows.Forms.TabPage settingsPage;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage userPrefPage;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cb_contactsort;
        private System.Windows.Forms.CheckBox cb_hideoffline;
        private System.Windows.Forms.ComboBox cb_skin;
        private System.Windows.Forms.CheckBox cb_showID;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer;
        private System.Windows.Forms.ImageList skypeImages;
        private System.Windows.Forms.ImageList zenvalioImages;
        private System.Windows.Forms.ColumnHeader contactHeader;
        private System.Windows.Forms.Label l_skin;
        private System.Windows.Forms.Timer soundTimer;
        private System.Windows.Forms.CheckBox cb_disableBBSounds;
        private bool start_minimized;
        private DateTime skypeOutDeletionTime;
        private System.Timers.Timer balloonTimer;
        private Label helpLabel;
        private PictureBox i_contactList;
        private Label label1;
        private Panel gb_voicetag;
        private Label label6;
        private Panel gb_help;
        private Label l_voiceTags;
        private Label label8;
        private PictureBox i_voiceTags;
        private PictureBox i_information;
        private Panel gb_license;
        private Panel gb_update;
        private Label label7;
        private Button b_buyNow;
        private PictureBox i_license;
        private Label l_license;
        private Label label10;
        private Label label11;
        private Label l_lastUpdate;
        private Button b_autoUpdateOn;
        private Button b_autoUpdateOff;
        private Button b_updateNow;
        private PictureBox i_zenvalio;
        private ImageList tabImages;
        private Label label12;
        private Panel gb_userPreferences;
        private PictureBox i_userPreferences;
        private Panel gb_applicationSettings;
        private PictureBox i_applicationSettings;
        private Label label13;
        private Button b_pairingWizard;
        private CheckBox cb_autorun;
        private Button b_activate;
        private Button b_applySettings;
        private TextBox tb_license;
        private Label label4;
        private Label label2;
        private ComboBox cb_audioDev;
        private ComboBox cb_headset;
        private Label label3;
        private Label l_disableBBSounds;
        private Label l_showID;
        private Label l_hideoffline;
        private Label l_autorun;
        private PictureBox i_help;
        private Label label9;
        private PictureBox i_information2;
        private Label label14;
        private string profilesDir;
        private string oldProfilesDir;
        private int selected_index;
        private string selected_id;
        private Panel p_help;
        private Panel p_information;
        private Label hl_6;
        private Label hl_5;
        private Label hl_4;
        private Label hl_3;
        private Label hl_1;
        private Label hl_7;
        private Label hl_8;
        private Label hl_10;
        private Label hl_11;
        private Label hl_12;
        private Label hl_13;
        private Label hl_14;
        private Button hb_1;
        private Button hb_3;
        private Button hb_4;
        private Button hb_5;
        private Button hb_6;
        private Button hb_7;
        private Label l_information;
        private Label l_version;
        private Button b_recommend;
        private PictureBox i_exclamation;
        private ToolTip toolTip;
        private Button b_about;
        private Label l_manageAudioDev;
        private CheckBox cb_manageAudio;
        private Button b_userManual;
        private int m_left;
        private int m_top;
        private int m_width;
        private int m_height;

        private Icon i_green;
        private Icon i_red;
        private Icon i_white;
        private Icon i_yellow;

        private int nextKey;
        private double max_energy;
        private int block_count;
        private int silent_block_count;
        private AudioRecording audioRecording;
        private int threshold_silence_count;
        private int max_block_count;
        private int play_srate;
        private int play_bps;
        private int play_scount;

        private DateTime now;
        private double test_energy;
        private int test_blockCounter;
        private TextWriter tw;
        private bool cb_dropped;
        private Stream audioStream;
        private BinaryReader audioReader;
        private int s_rate;
        private int s_bps;
        private int s_count;
        private int s_channels;
        private WaveOutPlayer soundPlayer;

            /// <summary>
            /// Windows Forms needs a single-threaded apartment to host ActiveX controls such as the
            /// media player field, and to use clipboard and drag-and-drop.
            /// </summary>
            [STAThread]
		static void Main(string[] args)
		{
            // A thread's name can be set only once, so it is set first, before anything else can
            // touch it.
            Thread.CurrentThread.Name = "mainThread";

            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            string processName = currentProcess.ProcessName;
            // The returned array includes this process, so a length above 1 means at least one
            // other process shares the executable name. For example, with one copy already open
            // the array holds 2 entries and this copy quits. Any unrelated process with the same
            // name counts too.
            System.Diagnostics.Process[] a_currentProcesses = System.Diagnostics.Process.GetProcessesByName(processName);
            if (a_currentProcesses.Length > 1)
            {
                // No message loop is running yet, so the `return` is what ends this instance,
                // before logging or skinning is set up.
                Application.ExitThread();
                return;
            }

            // The check comes before any skin or log setup, so there is nothing to tear down when
            // it fails and `Main` returns.
            if (!Skype.Installed())
            {
                MessageBox.Show("Skype must be installed on your computer for zenvalio to function properly. Please install Skype and re-run zenvalio.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Log formatting options are set before the first write, so every later line,
            // including the error path's, carries thread info and a timestamp.
            Log.ShowThreadInfo(true);
            Log.ShowTimeStamp(true);
            // The form is declared outside the try so the catch can dispose it. If the constructor
            // itself throws, the variable is still null and disposal is skipped.
            MainForm mainForm = null;
            try
            {
                // The skin library is initialized in a fixed order: static init, then instance
                // creation, then licence setup, then decoration. The teardown after the form
                // closes reverses this, removing decoration first and terminating the library
                // last.
                DMSoft.SkinCrafter.Init();
                sc = new DMSoft.SkinCrafter();
                sc.InitLicenKeys("Example Licensee", "Example Licensee", "licensee@example.com", "SKINCRAFTER_LICENSE_KEY");
				sc.InitDecoration(true);
				
				// Visual styles must be enabled before any control is created, or the controls
				// keep the classic look.
				Application.EnableVisualStyles();
				// Processes window messages already queued before the main form is built.
				Application.DoEvents();

                // The flag is true only with exactly one argument equal to -min in any letter
                // case. For example, "-MIN" gives true, while "-min x" is two arguments and gives
                // false.
                mainForm = new MainForm(args.Length == 1 && args[0].ToLower() == "-min");
				// This blocks on the form's message loop until the form closes.
				Application.Run(mainForm);

				// Skin teardown is reached only when the loop returns normally; on an exception it
				// is skipped.
				sc.DeInitDecoration();
				DMSoft.SkinCrafter.Terminate();
            }
            catch (Exception e)
            {
                Log.WriteLine("[App Error] " + e.ToString());
                if (mainForm != null)
                    mainForm.Dispose();
                // `ShowDialog` runs its own modal message loop, so the error form can still be
                // shown after `Application.Run` has ended or failed.
                ShowErrorInfo errorInfo = new ShowErrorInfo();
                errorInfo.Title = "Error";
                errorInfo.Caption = "zenvalio encountered an error and must shut down. Please restart zenvalio and if the error persists, please contact Zenvalio Technologies.";
                errorInfo.Context = "MainForm";
                errorInfo.Description = e.ToString();
                ShowErrorForm errorForm = new ShowErrorForm(errorInfo);
                errorForm.ShowDialog();
            }
            // Both the normal path and the catch path reach this line; the two early returns above
            // do not.
            Log.Close();
		}
	}
}
