namespace ZenvaLio
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Timers;
	using Microsoft.Win32;
	using System.Security.Cryptography;
	using AxWMPLib;
	


	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Designer-generated layout; controls start disabled or hidden until runtime code enables
		/// them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.helpLabel = new System.Windows.Forms.Label();
			this.pb_level = new System.Windows.Forms.ProgressBar();
			this.b_controlRecord = new System.Windows.Forms.Button();
			this.b_playback = new System.Windows.Forms.Button();
			this.b_removetag = new System.Windows.Forms.Button();
			this.lv_contacts = new System.Windows.Forms.ListView();
			this.contactHeader = new System.Windows.Forms.ColumnHeader();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.notifyMenu = new System.Windows.Forms.ContextMenu();
			this.nm_show = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.nm_close = new System.Windows.Forms.MenuItem();
			this.playTimer = new System.Windows.Forms.Timer(this.components);
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.identifyTimer = new System.Windows.Forms.Timer(this.components);
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.skypeStatus = new System.Windows.Forms.StatusBarPanel();
			this.bluetoothStatus = new System.Windows.Forms.StatusBarPanel();
			this.currentStatus = new System.Windows.Forms.StatusBarPanel();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.zenvaLioPage = new System.Windows.Forms.TabPage();
			this.gb_update = new System.Windows.Forms.Panel();
			this.b_recommend = new System.Windows.Forms.Button();
			this.b_updateNow = new System.Windows.Forms.Button();
			this.b_autoUpdateOff = new System.Windows.Forms.Button();
			this.b_autoUpdateOn = new System.Windows.Forms.Button();
			this.l_lastUpdate = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.l_version = new System.Windows.Forms.Label();
			this.gb_license = new System.Windows.Forms.Panel();
			this.b_buyNow = new System.Windows.Forms.Button();
			this.l_license = new System.Windows.Forms.Label();
			this.i_license = new System.Windows.Forms.PictureBox();
			this.label7 = new System.Windows.Forms.Label();
			this.i_information = new System.Windows.Forms.PictureBox();
			this.i_voiceTags = new System.Windows.Forms.PictureBox();
			this.label8 = new System.Windows.Forms.Label();
			this.l_voiceTags = new System.Windows.Forms.Label();
			this.gb_help = new System.Windows.Forms.Panel();
			this.gb_voicetag = new System.Windows.Forms.Panel();
			this.label6 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.i_contactList = new System.Windows.Forms.PictureBox();
			this.axWindowsMediaPlayer = new AxWMPLib.AxWindowsMediaPlayer();
			this.userPrefPage = new System.Windows.Forms.TabPage();
			this.label13 = new System.Windows.Forms.Label();
			this.i_applicationSettings = new System.Windows.Forms.PictureBox();
			this.gb_applicationSettings = new System.Windows.Forms.Panel();
			this.cb_manageAudio = new System.Windows.Forms.CheckBox();
			this.l_manageAudioDev = new System.Windows.Forms.Label();
			this.i_exclamation = new System.Windows.Forms.PictureBox();
			this.l_autorun = new System.Windows.Forms.Label();
			this.b_pairingWizard = new System.Windows.Forms.Button();
			this.cb_autorun = new System.Windows.Forms.CheckBox();
			this.b_activate = new System.Windows.Forms.Button();
			this.b_applySettings = new System.Windows.Forms.Button();
			this.tb_license = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cb_audioDev = new System.Windows.Forms.ComboBox();
			this.cb_headset = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.i_userPreferences = new System.Windows.Forms.PictureBox();
			this.gb_userPreferences = new System.Windows.Forms.Panel();
			this.l_disableBBSounds = new System.Windows.Forms.Label();
			this.l_showID = new System.Windows.Forms.Label();
			this.l_hideoffline = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.cb_disableBBSounds = new System.Windows.Forms.CheckBox();
			this.cb_showID = new System.Windows.Forms.CheckBox();
			this.cb_skin = new System.Windows.Forms.ComboBox();
			this.l_skin = new System.Windows.Forms.Label();
			this.cb_hideoffline = new System.Windows.Forms.CheckBox();
			this.cb_contactsort = new System.Windows.Forms.ComboBox();
			this.settingsPage = new System.Windows.Forms.TabPage();
			this.b_userManual = new System.Windows.Forms.Button();
			this.p_information = new System.Windows.Forms.Panel();
			this.l_information = new System.Windows.Forms.Label();
			this.p_help = new System.Windows.Forms.Panel();
			this.hb_7 = new System.Windows.Forms.Button();
			this.hb_6 = new System.Windows.Forms.Button();
			this.hb_5 = new System.Windows.Forms.Button();
			this.hb_4 = new System.Windows.Forms.Button();
			this.hb_3 = new System.Windows.Forms.Button();
			this.hb_1 = new System.Windows.Forms.Button();
			this.hl_14 = new System.Windows.Forms.Label();
			this.hl_13 = new System.Windows.Forms.Label();
			this.hl_12 = new System.Windows.Forms.Label();
			this.hl_11 = new System.Windows.Forms.Label();
			this.hl_10 = new System.Windows.Forms.Label();
			this.hl_8 = new System.Windows.Forms.Label();
			this.hl_7 = new System.Windows.Forms.Label();
			this.hl_6 = new System.Windows.Forms.Label();
			this.hl_5 = new System.Windows.Forms.Label();
			this.hl_4 = new System.Windows.Forms.Label();
			this.hl_3 = new System.Windows.Forms.Label();
			this.hl_1 = new System.Windows.Forms.Label();
			this.b_about = new System.Windows.Forms.Button();
			this.label14 = new System.Windows.Forms.Label();
			this.i_information2 = new System.Windows.Forms.PictureBox();
			this.label9 = new System.Windows.Forms.Label();
			this.i_help = new System.Windows.Forms.PictureBox();
			this.tabImages = new System.Windows.Forms.ImageList(this.components);
			this.skypeImages = new System.Windows.Forms.ImageList(this.components);
			this.zenvalioImages = new System.Windows.Forms.ImageList(this.components);
			this.soundTimer = new System.Windows.Forms.Timer(this.components);
			this.balloonTimer = new System.Timers.Timer();
			this.i_zenvalio = new System.Windows.Forms.PictureBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.skypeStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bluetoothStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.currentStatus)).BeginInit();
			this.tabControl.SuspendLayout();
			this.zenvaLioPage.SuspendLayout();
			this.gb_update.SuspendLayout();
			this.gb_license.SuspendLayout();
			this.gb_help.SuspendLayout();
			this.gb_voicetag.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer)).BeginInit();
			this.userPrefPage.SuspendLayout();
			this.gb_applicationSettings.SuspendLayout();
			this.gb_userPreferences.SuspendLayout();
			this.settingsPage.SuspendLayout();
			this.p_information.SuspendLayout();
			this.p_help.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.balloonTimer)).BeginInit();
			this.SuspendLayout();
			// 
			// helpLabel
			// 
			this.helpLabel.BackColor = System.Drawing.Color.Transparent;
			this.helpLabel.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.helpLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.helpLabel.Location = new System.Drawing.Point(16, 16);
			this.helpLabel.Name = "helpLabel";
			this.helpLabel.Size = new System.Drawing.Size(136, 208);
			this.helpLabel.TabIndex = 27;
			// 
			// pb_level
			// 
			this.pb_level.Location = new System.Drawing.Point(8, 48);
			this.pb_level.Maximum = 128;
			this.pb_level.Name = "pb_level";
			this.pb_level.Size = new System.Drawing.Size(208, 23);
			this.pb_level.TabIndex = 18;
			// 
			// b_controlRecord
			// 
			this.b_controlRecord.BackColor = System.Drawing.SystemColors.Control;
			this.b_controlRecord.Enabled = false;
			this.b_controlRecord.Image = ((System.Drawing.Image)(resources.GetObject("b_controlRecord.Image")));
			this.b_controlRecord.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.b_controlRecord.Location = new System.Drawing.Point(8, 88);
			this.b_controlRecord.Name = "b_controlRecord";
			this.b_controlRecord.Size = new System.Drawing.Size(64, 28);
			this.b_controlRecord.TabIndex = 19;
			this.b_controlRecord.Text = "Record";
			this.b_controlRecord.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.b_controlRecord.Click += new System.EventHandler(this.b_controlRecord_Click);
			this.b_controlRecord.MouseHover += new System.EventHandler(this.b_controlRecord_MouseHover);
			// 
			// b_playback
			// 
			this.b_playback.BackColor = System.Drawing.SystemColors.Control;
			this.b_playback.Enabled = false;
			this.b_playback.Image = ((System.Drawing.Image)(resources.GetObject("b_playback.Image")));
			this.b_playback.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.b_playback.Location = new System.Drawing.Point(80, 88);
			this.b_playback.Name = "b_playback";
			this.b_playback.Size = new System.Drawing.Size(56, 28);
			this.b_playback.TabIndex = 20;
			this.b_playback.Text = "Play";
			this.b_playback.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.b_playback.Click += new System.EventHandler(this.b_playback_Click);
			this.b_playback.MouseHover += new System.EventHandler(this.b_playback_MouseHover);
			// 
			// b_removetag
			// 
			this.b_removetag.BackColor = System.Drawing.SystemColors.Control;
			this.b_removetag.Enabled = false;
			this.b_removetag.Image = ((System.Drawing.Image)(resources.GetObject("b_removetag.Image")));
			this.b_removetag.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.b_removetag.Location = new System.Drawing.Point(144, 88);
			this.b_removetag.Name = "b_removetag";
			this.b_removetag.Size = new System.Drawing.Size(72, 28);
			this.b_removetag.TabIndex = 23;
			this.b_removetag.Text = "Remove";
			this.b_removetag.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.b_removetag.Click += new System.EventHandler(this.b_removetag_Click);
			// 
			// lv_contacts
			// 
			this.lv_contacts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lv_contacts.BackColor = System.Drawing.Color.White;
			this.lv_contacts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {																				this.contactHeader});
			this.lv_contacts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lv_contacts.ForeColor = System.Drawing.Color.Indigo;
			this.lv_contacts.FullRowSelect = true;
			this.lv_contacts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lv_contacts.HideSelection = false;
			this.lv_contacts.Location = new System.Drawing.Point(16, 48);
			this.lv_contacts.MultiSelect = false;
			this.lv_contacts.Name = "lv_contacts";
			this.lv_contacts.Size = new System.Drawing.Size(336, 333);
			this.lv_contacts.SmallImageList = this.images;
			this.lv_contacts.TabIndex = 27;
			this.lv_contacts.View = System.Windows.Forms.View.Details;
			this.lv_contacts.Resize += new System.EventHandler(this.lv_contacts_Resize);
			this.lv_contacts.DoubleClick += new System.EventHandler(this.lv_contacts_DoubleClick);
			this.lv_contacts.MouseHover += new System.EventHandler(this.lv_contacts_MouseHover);
			this.lv_contacts.SelectedIndexChanged += new System.EventHandler(this.lv_contacts_SelectedIndexChanged);
			// 
			// contactHeader
			// 
			this.contactHeader.Text = "Contact ID";
			this.contactHeader.Width = 250;
			// 
			// images
			// 
			this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.images.ImageSize = new System.Drawing.Size(35, 16);
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// notifyMenu
			// 
			this.notifyMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.nm_show,
																					   this.menuItem2,
																					   this.nm_close});
			// 
			// nm_show
			// 
			this.nm_show.Index = 0;
			this.nm_show.Text = "Show";
			this.nm_show.Click += new System.EventHandler(this.nm_show_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// nm_close
			// 
			this.nm_close.Index = 2;
			this.nm_close.Text = "Exit";
			this.nm_close.Click += new System.EventHandler(this.nm_close_Click);
			// 
			// playTimer
			// 
			this.playTimer.Tick += new System.EventHandler(this.playTimer_Tick);
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenu = this.notifyMenu;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "zenvalio";
			this.notifyIcon.Visible = true;
			this.notifyIcon.DoubleClick += new System.EventHandler(this.nm_show_Click);
			// 
			// identifyTimer
			// 
			this.identifyTimer.Interval = 3500;
			// 
			// statusBar
			// 
			this.statusBar.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.statusBar.Location = new System.Drawing.Point(0, 449);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.skypeStatus,
																						  this.bluetoothStatus,
																						  this.currentStatus});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(792, 22);
			this.statusBar.TabIndex = 30;
			// 
			// skypeStatus
			// 
			this.skypeStatus.Width = 125;
			// 
			// bluetoothStatus
			// 
			this.bluetoothStatus.Width = 150;
			// 
			// currentStatus
			// 
			this.currentStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.currentStatus.Width = 501;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.zenvaLioPage);
			this.tabControl.Controls.Add(this.userPrefPage);
			this.tabControl.Controls.Add(this.settingsPage);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Font = new System.Drawing.Font("Trebuchet MS", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tabControl.ImageList = this.tabImages;
			this.tabControl.ItemSize = new System.Drawing.Size(120, 48);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(792, 449);
			this.tabControl.TabIndex = 31;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// zenvaLioPage
			// 
			this.zenvaLioPage.Controls.Add(this.gb_update);
			this.zenvaLioPage.Controls.Add(this.gb_license);
			this.zenvaLioPage.Controls.Add(this.i_information);
			this.zenvaLioPage.Controls.Add(this.i_voiceTags);
			this.zenvaLioPage.Controls.Add(this.label8);
			this.zenvaLioPage.Controls.Add(this.l_voiceTags);
			this.zenvaLioPage.Controls.Add(this.gb_help);
			this.zenvaLioPage.Controls.Add(this.gb_voicetag);
			this.zenvaLioPage.Controls.Add(this.label1);
			this.zenvaLioPage.Controls.Add(this.i_contactList);
			this.zenvaLioPage.Controls.Add(this.axWindowsMediaPlayer);
			this.zenvaLioPage.Controls.Add(this.lv_contacts);
			this.zenvaLioPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.zenvaLioPage.ImageIndex = 0;
			this.zenvaLioPage.Location = new System.Drawing.Point(4, 52);
			this.zenvaLioPage.Name = "zenvaLioPage";
			this.zenvaLioPage.Size = new System.Drawing.Size(784, 393);
			this.zenvaLioPage.TabIndex = 0;
			this.zenvaLioPage.Text = "Contacts";
			// 
			// gb_update
			// 
			this.gb_update.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gb_update.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.gb_update.Controls.Add(this.b_recommend);
			this.gb_update.Controls.Add(this.b_updateNow);
			this.gb_update.Controls.Add(this.b_autoUpdateOff);
			this.gb_update.Controls.Add(this.b_autoUpdateOn);
			this.gb_update.Controls.Add(this.l_lastUpdate);
			this.gb_update.Controls.Add(this.label11);
			this.gb_update.Controls.Add(this.label10);
			this.gb_update.Controls.Add(this.l_version);
			this.gb_update.Location = new System.Drawing.Point(368, 296);
			this.gb_update.Name = "gb_update";
			this.gb_update.Size = new System.Drawing.Size(400, 89);
			this.gb_update.TabIndex = 40;
			// 
			// b_recommend
			// 
			this.b_recommend.Location = new System.Drawing.Point(232, 56);
			this.b_recommend.Name = "b_recommend";
			this.b_recommend.Size = new System.Drawing.Size(160, 23);
			this.b_recommend.TabIndex = 42;
			this.b_recommend.Text = "Recommend to a friend";
			this.b_recommend.Click += new System.EventHandler(this.b_recommend_Click);
			// 
			// b_updateNow
			// 
			this.b_updateNow.Location = new System.Drawing.Point(232, 32);
			this.b_updateNow.Name = "b_updateNow";
			this.b_updateNow.TabIndex = 5;
			this.b_updateNow.TabStop = false;
			this.b_updateNow.Text = "Update now!";
			this.b_updateNow.Click += new System.EventHandler(this.b_updateNow_Click);
			// 
			// b_autoUpdateOff
			// 
			this.b_autoUpdateOff.Enabled = false;
			this.b_autoUpdateOff.Location = new System.Drawing.Point(160, 32);
			this.b_autoUpdateOff.Name = "b_autoUpdateOff";
			this.b_autoUpdateOff.Size = new System.Drawing.Size(32, 23);
			this.b_autoUpdateOff.TabIndex = 4;
			this.b_autoUpdateOff.TabStop = false;
			this.b_autoUpdateOff.Text = "Off";
			this.b_autoUpdateOff.Click += new System.EventHandler(this.b_autoUpdateOff_Click);
			// 
			// b_autoUpdateOn
			// 
			this.b_autoUpdateOn.Location = new System.Drawing.Point(120, 32);
			this.b_autoUpdateOn.Name = "b_autoUpdateOn";
			this.b_autoUpdateOn.Size = new System.Drawing.Size(32, 23);
			this.b_autoUpdateOn.TabIndex = 3;
			this.b_autoUpdateOn.TabStop = false;
			this.b_autoUpdateOn.Text = "On";
			this.b_autoUpdateOn.Click += new System.EventHandler(this.b_autoUpdateOn_Click);
			// 
			// l_lastUpdate
			// 
			this.l_lastUpdate.BackColor = System.Drawing.Color.Transparent;
			this.l_lastUpdate.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_lastUpdate.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_lastUpdate.Location = new System.Drawing.Point(160, 8);
			this.l_lastUpdate.Name = "l_lastUpdate";
			this.l_lastUpdate.Size = new System.Drawing.Size(232, 23);
			this.l_lastUpdate.TabIndex = 2;
			this.l_lastUpdate.Text = "N/A";
			// 
			// label11
			// 
			this.label11.BackColor = System.Drawing.Color.Transparent;
			this.label11.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label11.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label11.Location = new System.Drawing.Point(8, 32);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(104, 23);
			this.label11.TabIndex = 1;
			this.label11.Text = "Automatic update:";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.Color.Transparent;
			this.label10.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label10.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label10.Location = new System.Drawing.Point(8, 8);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(144, 23);
			this.label10.TabIndex = 0;
			this.label10.Text = "Last check for updates on:";
			// 
			// l_version
			// 
			this.l_version.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.l_version.BackColor = System.Drawing.Color.Transparent;
			this.l_version.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_version.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_version.Location = new System.Drawing.Point(8, 56);
			this.l_version.Name = "l_version";
			this.l_version.Size = new System.Drawing.Size(232, 23);
			this.l_version.TabIndex = 41;
			this.l_version.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gb_license
			// 
			this.gb_license.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gb_license.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.gb_license.Controls.Add(this.b_buyNow);
			this.gb_license.Controls.Add(this.l_license);
			this.gb_license.Controls.Add(this.i_license);
			this.gb_license.Controls.Add(this.label7);
			this.gb_license.Location = new System.Drawing.Point(368, 203);
			this.gb_license.Name = "gb_license";
			this.gb_license.Size = new System.Drawing.Size(226, 81);
			this.gb_license.TabIndex = 39;
			// 
			// b_buyNow
			// 
			this.b_buyNow.Location = new System.Drawing.Point(112, 52);
			this.b_buyNow.Name = "b_buyNow";
			this.b_buyNow.TabIndex = 2;
			this.b_buyNow.Text = "Buy Now";
			this.b_buyNow.Click += new System.EventHandler(this.b_activate_Click);
			// 
			// l_license
			// 
			this.l_license.BackColor = System.Drawing.Color.Transparent;
			this.l_license.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_license.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_license.Location = new System.Drawing.Point(8, 32);
			this.l_license.Name = "l_license";
			this.l_license.Size = new System.Drawing.Size(208, 32);
			this.l_license.TabIndex = 4;
			// 
			// i_license
			// 
			this.i_license.BackColor = System.Drawing.Color.Transparent;
			this.i_license.Location = new System.Drawing.Point(104, 8);
			this.i_license.Name = "i_license";
			this.i_license.Size = new System.Drawing.Size(48, 16);
			this.i_license.TabIndex = 3;
			this.i_license.TabStop = false;
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label7.Location = new System.Drawing.Point(8, 8);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(88, 23);
			this.label7.TabIndex = 0;
			this.label7.Text = "License type:";
			// 
			// i_information
			// 
			this.i_information.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.i_information.BackColor = System.Drawing.Color.Tomato;
			this.i_information.Location = new System.Drawing.Point(656, 20);
			this.i_information.Name = "i_information";
			this.i_information.Size = new System.Drawing.Size(18, 18);
			this.i_information.TabIndex = 38;
			this.i_information.TabStop = false;
			// 
			// i_voiceTags
			// 
			this.i_voiceTags.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.i_voiceTags.BackColor = System.Drawing.Color.Tomato;
			this.i_voiceTags.Location = new System.Drawing.Point(376, 20);
			this.i_voiceTags.Name = "i_voiceTags";
			this.i_voiceTags.Size = new System.Drawing.Size(23, 23);
			this.i_voiceTags.TabIndex = 37;
			this.i_voiceTags.TabStop = false;
			// 
			// label8
			// 
			this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label8.Location = new System.Drawing.Point(680, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(80, 23);
			this.label8.TabIndex = 36;
			this.label8.Text = "Information";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// l_voiceTags
			// 
			this.l_voiceTags.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.l_voiceTags.BackColor = System.Drawing.Color.Transparent;
			this.l_voiceTags.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.l_voiceTags.Location = new System.Drawing.Point(408, 16);
			this.l_voiceTags.Name = "l_voiceTags";
			this.l_voiceTags.Size = new System.Drawing.Size(128, 23);
			this.l_voiceTags.TabIndex = 35;
			this.l_voiceTags.Text = "Manage Voice Tags";
			this.l_voiceTags.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gb_help
			// 
			this.gb_help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gb_help.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.gb_help.Controls.Add(this.helpLabel);
			this.gb_help.Location = new System.Drawing.Point(605, 48);
			this.gb_help.Name = "gb_help";
			this.gb_help.Size = new System.Drawing.Size(163, 236);
			this.gb_help.TabIndex = 34;
			// 
			// gb_voicetag
			// 
			this.gb_voicetag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gb_voicetag.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.gb_voicetag.Controls.Add(this.label6);
			this.gb_voicetag.Controls.Add(this.b_removetag);
			this.gb_voicetag.Controls.Add(this.pb_level);
			this.gb_voicetag.Controls.Add(this.b_controlRecord);
			this.gb_voicetag.Controls.Add(this.b_playback);
			this.gb_voicetag.Location = new System.Drawing.Point(368, 48);
			this.gb_voicetag.Name = "gb_voicetag";
			this.gb_voicetag.Size = new System.Drawing.Size(225, 143);
			this.gb_voicetag.TabIndex = 33;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label6.Location = new System.Drawing.Point(8, 16);
			this.label6.Name = "label6";
			this.label6.TabIndex = 24;
			this.label6.Text = "Voice volume:";
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(48, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 26);
			this.label1.TabIndex = 32;
			this.label1.Text = "Your Contact List";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// i_contactList
			// 
			this.i_contactList.BackColor = System.Drawing.Color.Tomato;
			this.i_contactList.Location = new System.Drawing.Point(24, 16);
			this.i_contactList.Name = "i_contactList";
			this.i_contactList.Size = new System.Drawing.Size(18, 26);
			this.i_contactList.TabIndex = 31;
			this.i_contactList.TabStop = false;
			// 
			// axWindowsMediaPlayer
			// 
			this.axWindowsMediaPlayer.ContainingControl = this;
			this.axWindowsMediaPlayer.Enabled = true;
			this.axWindowsMediaPlayer.Location = new System.Drawing.Point(24, 232);
			this.axWindowsMediaPlayer.Name = "axWindowsMediaPlayer";
			this.axWindowsMediaPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer.OcxState")));
			this.axWindowsMediaPlayer.Size = new System.Drawing.Size(144, 32);
			this.axWindowsMediaPlayer.TabIndex = 30;
			this.axWindowsMediaPlayer.Visible = false;
			// 
			// userPrefPage
			// 
			this.userPrefPage.Controls.Add(this.label13);
			this.userPrefPage.Controls.Add(this.i_applicationSettings);
			this.userPrefPage.Controls.Add(this.gb_applicationSettings);
			this.userPrefPage.Controls.Add(this.label12);
			this.userPrefPage.Controls.Add(this.i_userPreferences);
			this.userPrefPage.Controls.Add(this.gb_userPreferences);
			this.userPrefPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.userPrefPage.ImageIndex = 1;
			this.userPrefPage.Location = new System.Drawing.Point(4, 52);
			this.userPrefPage.Name = "userPrefPage";
			this.userPrefPage.Size = new System.Drawing.Size(784, 393);
			this.userPrefPage.TabIndex = 2;
			this.userPrefPage.Text = "Options";
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label13.Location = new System.Drawing.Point(304, 16);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(136, 23);
			this.label13.TabIndex = 12;
			this.label13.Text = "Application settings";
			// 
			// i_applicationSettings
			// 
			this.i_applicationSettings.BackColor = System.Drawing.Color.Tomato;
			this.i_applicationSettings.Location = new System.Drawing.Point(272, 15);
			this.i_applicationSettings.Name = "i_applicationSettings";
			this.i_applicationSettings.Size = new System.Drawing.Size(24, 20);
			this.i_applicationSettings.TabIndex = 11;
			this.i_applicationSettings.TabStop = false;
			// 
			// gb_applicationSettings
			// 
			this.gb_applicationSettings.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.gb_applicationSettings.Controls.Add(this.cb_manageAudio);
			this.gb_applicationSettings.Controls.Add(this.l_manageAudioDev);
			this.gb_applicationSettings.Controls.Add(this.i_exclamation);
			this.gb_applicationSettings.Controls.Add(this.l_autorun);
			this.gb_applicationSettings.Controls.Add(this.b_pairingWizard);
			this.gb_applicationSettings.Controls.Add(this.cb_autorun);
			this.gb_applicationSettings.Controls.Add(this.b_activate);
			this.gb_applicationSettings.Controls.Add(this.b_applySettings);
			this.gb_applicationSettings.Controls.Add(this.tb_license);
			this.gb_applicationSettings.Controls.Add(this.label4);
			this.gb_applicationSettings.Controls.Add(this.label2);
			this.gb_applicationSettings.Controls.Add(this.cb_audioDev);
			this.gb_applicationSettings.Controls.Add(this.cb_headset);
			this.gb_applicationSettings.Controls.Add(this.label3);
			this.gb_applicationSettings.Location = new System.Drawing.Point(264, 48);
			this.gb_applicationSettings.Name = "gb_applicationSettings";
			this.gb_applicationSettings.Size = new System.Drawing.Size(467, 224);
			this.gb_applicationSettings.TabIndex = 10;
			// 
			// cb_manageAudio
			// 
			this.cb_manageAudio.Location = new System.Drawing.Point(376, 88);
			this.cb_manageAudio.Name = "cb_manageAudio";
			this.cb_manageAudio.Size = new System.Drawing.Size(13, 13);
			this.cb_manageAudio.TabIndex = 57;
			this.cb_manageAudio.CheckedChanged += new System.EventHandler(this.cb_manageAudio_CheckedChanged);
			// 
			// l_manageAudioDev
			// 
			this.l_manageAudioDev.BackColor = System.Drawing.Color.Transparent;
			this.l_manageAudioDev.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
			this.l_manageAudioDev.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_manageAudioDev.Location = new System.Drawing.Point(8, 88);
			this.l_manageAudioDev.Name = "l_manageAudioDev";
			this.l_manageAudioDev.Size = new System.Drawing.Size(368, 24);
			this.l_manageAudioDev.TabIndex = 56;
			this.l_manageAudioDev.Text = "Allow zenvalio to manage your skype audio devices (recommended):";
			this.l_manageAudioDev.Click += new System.EventHandler(this.l_manageAudioDev_Click);
			// 
			// i_exclamation
			// 
			this.i_exclamation.Image = ((System.Drawing.Image)(resources.GetObject("i_exclamation.Image")));
			this.i_exclamation.Location = new System.Drawing.Point(328, 112);
			this.i_exclamation.Name = "i_exclamation";
			this.i_exclamation.Size = new System.Drawing.Size(24, 25);
			this.i_exclamation.TabIndex = 55;
			this.i_exclamation.TabStop = false;
			this.toolTip.SetToolTip(this.i_exclamation, "Settings not applied");
			this.i_exclamation.Visible = false;
			// 
			// l_autorun
			// 
			this.l_autorun.BackColor = System.Drawing.Color.Transparent;
			this.l_autorun.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_autorun.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_autorun.Location = new System.Drawing.Point(8, 144);
			this.l_autorun.Name = "l_autorun";
			this.l_autorun.Size = new System.Drawing.Size(200, 23);
			this.l_autorun.TabIndex = 54;
			this.l_autorun.Text = "Start zenvalio when Windows starts:";
			this.l_autorun.Click += new System.EventHandler(this.l_autorun_Click);
			// 
			// b_pairingWizard
			// 
			this.b_pairingWizard.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_pairingWizard.Location = new System.Drawing.Point(360, 24);
			this.b_pairingWizard.Name = "b_pairingWizard";
			this.b_pairingWizard.Size = new System.Drawing.Size(96, 23);
			this.b_pairingWizard.TabIndex = 53;
			this.b_pairingWizard.Text = "Pairing Wizard";
			this.b_pairingWizard.Click += new System.EventHandler(this.b_pairingWizard_Click);
			// 
			// cb_autorun
			// 
			this.cb_autorun.BackColor = System.Drawing.Color.Transparent;
			this.cb_autorun.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cb_autorun.Checked = true;
			this.cb_autorun.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cb_autorun.Location = new System.Drawing.Point(208, 144);
			this.cb_autorun.Name = "cb_autorun";
			this.cb_autorun.Size = new System.Drawing.Size(13, 13);
			this.cb_autorun.TabIndex = 52;
			this.cb_autorun.CheckedChanged += new System.EventHandler(this.cb_autorun_CheckedChanged);
			// 
			// b_activate
			// 
			this.b_activate.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_activate.Location = new System.Drawing.Point(400, 184);
			this.b_activate.Name = "b_activate";
			this.b_activate.Size = new System.Drawing.Size(56, 24);
			this.b_activate.TabIndex = 51;
			this.b_activate.Text = "Buy";
			this.b_activate.Visible = false;
			this.b_activate.Click += new System.EventHandler(this.b_activate_Click);
			// 
			// b_applySettings
			// 
			this.b_applySettings.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_applySettings.Location = new System.Drawing.Point(360, 112);
			this.b_applySettings.Name = "b_applySettings";
			this.b_applySettings.Size = new System.Drawing.Size(96, 23);
			this.b_applySettings.TabIndex = 50;
			this.b_applySettings.Text = "Apply Settings";
			this.b_applySettings.Click += new System.EventHandler(this.b_applySettings_Click);
			// 
			// tb_license
			// 
			this.tb_license.Enabled = false;
			this.tb_license.Location = new System.Drawing.Point(152, 184);
			this.tb_license.Name = "tb_license";
			this.tb_license.Size = new System.Drawing.Size(240, 20);
			this.tb_license.TabIndex = 49;
			this.tb_license.Text = "";
			this.tb_license.Visible = false;
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label4.Location = new System.Drawing.Point(8, 184);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(136, 20);
			this.label4.TabIndex = 48;
			this.label4.Text = "Enter license:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label4.Visible = false;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label2.Location = new System.Drawing.Point(8, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 21);
			this.label2.TabIndex = 45;
			this.label2.Text = "Headset:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cb_audioDev
			// 
			this.cb_audioDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_audioDev.Location = new System.Drawing.Point(152, 56);
			this.cb_audioDev.Name = "cb_audioDev";
			this.cb_audioDev.Size = new System.Drawing.Size(304, 21);
			this.cb_audioDev.TabIndex = 46;
			this.cb_audioDev.DropDown += new System.EventHandler(this.cb_audioDev_DropDown);
			this.cb_audioDev.SelectedIndexChanged += new System.EventHandler(this.cb_audioDev_SelectedIndexChanged);
			// 
			// cb_headset
			// 
			this.cb_headset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_headset.Location = new System.Drawing.Point(152, 24);
			this.cb_headset.Name = "cb_headset";
			this.cb_headset.Size = new System.Drawing.Size(200, 21);
			this.cb_headset.TabIndex = 47;
			this.cb_headset.DropDown += new System.EventHandler(this.cb_headset_DropDown);
			this.cb_headset.SelectedIndexChanged += new System.EventHandler(this.cb_headset_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label3.Location = new System.Drawing.Point(8, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(136, 23);
			this.label3.TabIndex = 44;
			this.label3.Text = "Bluetooth audio device:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label12
			// 
			this.label12.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label12.Location = new System.Drawing.Point(48, 16);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(160, 23);
			this.label12.TabIndex = 9;
			this.label12.Text = "User Preferences";
			// 
			// i_userPreferences
			// 
			this.i_userPreferences.BackColor = System.Drawing.Color.Tomato;
			this.i_userPreferences.Location = new System.Drawing.Point(16, 16);
			this.i_userPreferences.Name = "i_userPreferences";
			this.i_userPreferences.Size = new System.Drawing.Size(20, 20);
			this.i_userPreferences.TabIndex = 8;
			this.i_userPreferences.TabStop = false;
			// 
			// gb_userPreferences
			// 
			this.gb_userPreferences.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.gb_userPreferences.Controls.Add(this.l_disableBBSounds);
			this.gb_userPreferences.Controls.Add(this.l_showID);
			this.gb_userPreferences.Controls.Add(this.l_hideoffline);
			this.gb_userPreferences.Controls.Add(this.label5);
			this.gb_userPreferences.Controls.Add(this.cb_disableBBSounds);
			this.gb_userPreferences.Controls.Add(this.cb_showID);
			this.gb_userPreferences.Controls.Add(this.cb_skin);
			this.gb_userPreferences.Controls.Add(this.l_skin);
			this.gb_userPreferences.Controls.Add(this.cb_hideoffline);
			this.gb_userPreferences.Controls.Add(this.cb_contactsort);
			this.gb_userPreferences.Location = new System.Drawing.Point(16, 48);
			this.gb_userPreferences.Name = "gb_userPreferences";
			this.gb_userPreferences.Size = new System.Drawing.Size(234, 224);
			this.gb_userPreferences.TabIndex = 7;
			// 
			// l_disableBBSounds
			// 
			this.l_disableBBSounds.BackColor = System.Drawing.Color.Transparent;
			this.l_disableBBSounds.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_disableBBSounds.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_disableBBSounds.Location = new System.Drawing.Point(8, 120);
			this.l_disableBBSounds.Name = "l_disableBBSounds";
			this.l_disableBBSounds.Size = new System.Drawing.Size(168, 23);
			this.l_disableBBSounds.TabIndex = 9;
			this.l_disableBBSounds.Text = "Disable zenvalio sound events:";
			this.l_disableBBSounds.Click += new System.EventHandler(this.l_disableBBSounds_Click);
			// 
			// l_showID
			// 
			this.l_showID.BackColor = System.Drawing.Color.Transparent;
			this.l_showID.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_showID.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_showID.Location = new System.Drawing.Point(8, 88);
			this.l_showID.Name = "l_showID";
			this.l_showID.Size = new System.Drawing.Size(168, 23);
			this.l_showID.TabIndex = 8;
			this.l_showID.Text = "Show contact skype ID:";
			this.l_showID.Click += new System.EventHandler(this.l_showID_Click);
			// 
			// l_hideoffline
			// 
			this.l_hideoffline.BackColor = System.Drawing.Color.Transparent;
			this.l_hideoffline.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_hideoffline.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_hideoffline.Location = new System.Drawing.Point(8, 56);
			this.l_hideoffline.Name = "l_hideoffline";
			this.l_hideoffline.Size = new System.Drawing.Size(168, 23);
			this.l_hideoffline.TabIndex = 7;
			this.l_hideoffline.Text = "Hide offline users:";
			this.l_hideoffline.Click += new System.EventHandler(this.l_hideoffline_Click);
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label5.Location = new System.Drawing.Point(8, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 23);
			this.label5.TabIndex = 0;
			this.label5.Text = "Sort contacts by:";
			// 
			// cb_disableBBSounds
			// 
			this.cb_disableBBSounds.BackColor = System.Drawing.Color.Transparent;
			this.cb_disableBBSounds.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cb_disableBBSounds.Location = new System.Drawing.Point(176, 120);
			this.cb_disableBBSounds.Name = "cb_disableBBSounds";
			this.cb_disableBBSounds.Size = new System.Drawing.Size(13, 13);
			this.cb_disableBBSounds.TabIndex = 6;
			// 
			// cb_showID
			// 
			this.cb_showID.BackColor = System.Drawing.Color.Transparent;
			this.cb_showID.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cb_showID.Location = new System.Drawing.Point(176, 88);
			this.cb_showID.Name = "cb_showID";
			this.cb_showID.Size = new System.Drawing.Size(13, 13);
			this.cb_showID.TabIndex = 5;
			this.cb_showID.CheckedChanged += new System.EventHandler(this.cb_showID_CheckedChanged);
			// 
			// cb_skin
			// 
			this.cb_skin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_skin.Location = new System.Drawing.Point(112, 152);
			this.cb_skin.Name = "cb_skin";
			this.cb_skin.Size = new System.Drawing.Size(112, 21);
			this.cb_skin.TabIndex = 4;
			this.cb_skin.Visible = false;
			this.cb_skin.SelectedIndexChanged += new System.EventHandler(this.cb_skin_SelectedIndexChanged);
			// 
			// l_skin
			// 
			this.l_skin.BackColor = System.Drawing.Color.Transparent;
			this.l_skin.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_skin.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_skin.Location = new System.Drawing.Point(8, 152);
			this.l_skin.Name = "l_skin";
			this.l_skin.Size = new System.Drawing.Size(72, 24);
			this.l_skin.TabIndex = 3;
			this.l_skin.Text = "Skin:";
			this.l_skin.Visible = false;
			// 
			// cb_hideoffline
			// 
			this.cb_hideoffline.BackColor = System.Drawing.Color.Transparent;
			this.cb_hideoffline.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cb_hideoffline.Location = new System.Drawing.Point(176, 56);
			this.cb_hideoffline.Name = "cb_hideoffline";
			this.cb_hideoffline.Size = new System.Drawing.Size(13, 13);
			this.cb_hideoffline.TabIndex = 2;
			this.cb_hideoffline.CheckedChanged += new System.EventHandler(this.cb_hideoffline_CheckedChanged);
			// 
			// cb_contactsort
			// 
			this.cb_contactsort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_contactsort.Items.AddRange(new object[] {
																"Status",
																"Name"});
			this.cb_contactsort.Location = new System.Drawing.Point(112, 24);
			this.cb_contactsort.Name = "cb_contactsort";
			this.cb_contactsort.Size = new System.Drawing.Size(112, 21);
			this.cb_contactsort.TabIndex = 1;
			this.cb_contactsort.SelectedIndexChanged += new System.EventHandler(this.cb_contactsort_SelectedIndexChanged);
			// 
			// settingsPage
			// 
			this.settingsPage.Controls.Add(this.b_userManual);
			this.settingsPage.Controls.Add(this.p_information);
			this.settingsPage.Controls.Add(this.p_help);
			this.settingsPage.Controls.Add(this.label14);
			this.settingsPage.Controls.Add(this.i_information2);
			this.settingsPage.Controls.Add(this.label9);
			this.settingsPage.Controls.Add(this.i_help);
			this.settingsPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.settingsPage.ImageIndex = 2;
			this.settingsPage.Location = new System.Drawing.Point(4, 52);
			this.settingsPage.Name = "settingsPage";
			this.settingsPage.Size = new System.Drawing.Size(784, 393);
			this.settingsPage.TabIndex = 1;
			this.settingsPage.Text = "Help / FAQ";
			this.settingsPage.MouseHover += new System.EventHandler(this.settingsPage_MouseHover);
			// 
			// b_userManual
			// 
			this.b_userManual.Location = new System.Drawing.Point(632, 280);
			this.b_userManual.Name = "b_userManual";
			this.b_userManual.Size = new System.Drawing.Size(112, 23);
			this.b_userManual.TabIndex = 6;
			this.b_userManual.Text = "User Manual";
			this.b_userManual.Click += new System.EventHandler(this.b_userManual_Click);
			// 
			// p_information
			// 
			this.p_information.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.p_information.Controls.Add(this.l_information);
			this.p_information.Location = new System.Drawing.Point(496, 48);
			this.p_information.Name = "p_information";
			this.p_information.Size = new System.Drawing.Size(247, 225);
			this.p_information.TabIndex = 5;
			// 
			// l_information
			// 
			this.l_information.BackColor = System.Drawing.Color.Transparent;
			this.l_information.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_information.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.l_information.Location = new System.Drawing.Point(8, 16);
			this.l_information.Name = "l_information";
			this.l_information.Size = new System.Drawing.Size(216, 128);
			this.l_information.TabIndex = 0;
			this.l_information.Text = "To contact us or to report a problem, use the panel on the left.";
			// 
			// p_help
			// 
			this.p_help.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.p_help.Controls.Add(this.hb_7);
			this.p_help.Controls.Add(this.hb_6);
			this.p_help.Controls.Add(this.hb_5);
			this.p_help.Controls.Add(this.hb_4);
			this.p_help.Controls.Add(this.hb_3);
			this.p_help.Controls.Add(this.hb_1);
			this.p_help.Controls.Add(this.hl_14);
			this.p_help.Controls.Add(this.hl_13);
			this.p_help.Controls.Add(this.hl_12);
			this.p_help.Controls.Add(this.hl_11);
			this.p_help.Controls.Add(this.hl_10);
			this.p_help.Controls.Add(this.hl_8);
			this.p_help.Controls.Add(this.hl_7);
			this.p_help.Controls.Add(this.hl_6);
			this.p_help.Controls.Add(this.hl_5);
			this.p_help.Controls.Add(this.hl_4);
			this.p_help.Controls.Add(this.hl_3);
			this.p_help.Controls.Add(this.hl_1);
			this.p_help.Controls.Add(this.b_about);
			this.p_help.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.p_help.Location = new System.Drawing.Point(16, 48);
			this.p_help.Name = "p_help";
			this.p_help.Size = new System.Drawing.Size(460, 293);
			this.p_help.TabIndex = 4;
			this.p_help.MouseHover += new System.EventHandler(this.p_help_MouseHover);
			// 
			// hb_7
			// 
			this.hb_7.Location = new System.Drawing.Point(328, 216);
			this.hb_7.Name = "hb_7";
			this.hb_7.Size = new System.Drawing.Size(120, 23);
			this.hb_7.TabIndex = 20;
			this.hb_7.Text = "Click here";
			this.hb_7.Click += new System.EventHandler(this.hb_7_Click);
			this.hb_7.MouseHover += new System.EventHandler(this.hb_7_MouseHover);
			// 
			// hb_6
			// 
			this.hb_6.Location = new System.Drawing.Point(328, 176);
			this.hb_6.Name = "hb_6";
			this.hb_6.Size = new System.Drawing.Size(120, 23);
			this.hb_6.TabIndex = 19;
			this.hb_6.Text = "Connection Wizard";
			this.hb_6.Click += new System.EventHandler(this.hb_6_Click);
			this.hb_6.MouseHover += new System.EventHandler(this.hb_6_MouseHover);
			// 
			// hb_5
			// 
			this.hb_5.Location = new System.Drawing.Point(328, 136);
			this.hb_5.Name = "hb_5";
			this.hb_5.Size = new System.Drawing.Size(120, 23);
			this.hb_5.TabIndex = 18;
			this.hb_5.Text = "Send Us Your Report";
			this.hb_5.Click += new System.EventHandler(this.hb_5_Click);
			this.hb_5.MouseHover += new System.EventHandler(this.hb_5_MouseHover);
			// 
			// hb_4
			// 
			this.hb_4.Location = new System.Drawing.Point(328, 96);
			this.hb_4.Name = "hb_4";
			this.hb_4.Size = new System.Drawing.Size(120, 23);
			this.hb_4.TabIndex = 17;
			this.hb_4.Text = "Join Forum";
			this.hb_4.Click += new System.EventHandler(this.hb_4_Click);
			this.hb_4.MouseHover += new System.EventHandler(this.hb_4_MouseHover);
			// 
			// hb_3
			// 
			this.hb_3.Location = new System.Drawing.Point(328, 56);
			this.hb_3.Name = "hb_3";
			this.hb_3.Size = new System.Drawing.Size(120, 23);
			this.hb_3.TabIndex = 16;
			this.hb_3.Text = "Helpdesk";
			this.hb_3.Click += new System.EventHandler(this.hb_3_Click);
			this.hb_3.MouseHover += new System.EventHandler(this.hb_3_MouseHover);
			// 
			// hb_1
			// 
			this.hb_1.Location = new System.Drawing.Point(328, 16);
			this.hb_1.Name = "hb_1";
			this.hb_1.Size = new System.Drawing.Size(120, 23);
			this.hb_1.TabIndex = 15;
			this.hb_1.Text = "Online Help";
			this.hb_1.Click += new System.EventHandler(this.hb_1_Click);
			this.hb_1.MouseHover += new System.EventHandler(this.hb_1_MouseHover);
			// 
			// hl_14
			// 
			this.hl_14.BackColor = System.Drawing.Color.Transparent;
			this.hl_14.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_14.Location = new System.Drawing.Point(72, 216);
			this.hl_14.Name = "hl_14";
			this.hl_14.Size = new System.Drawing.Size(232, 32);
			this.hl_14.TabIndex = 13;
			this.hl_14.Text = "for recommended bluetooth equipment";
			// 
			// hl_13
			// 
			this.hl_13.BackColor = System.Drawing.Color.Transparent;
			this.hl_13.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_13.Location = new System.Drawing.Point(64, 176);
			this.hl_13.Name = "hl_13";
			this.hl_13.Size = new System.Drawing.Size(264, 32);
			this.hl_13.TabIndex = 12;
			this.hl_13.Text = "Pair your headset, configure audio devices";
			// 
			// hl_12
			// 
			this.hl_12.BackColor = System.Drawing.Color.Transparent;
			this.hl_12.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_12.Location = new System.Drawing.Point(72, 136);
			this.hl_12.Name = "hl_12";
			this.hl_12.Size = new System.Drawing.Size(248, 32);
			this.hl_12.TabIndex = 11;
			this.hl_12.Text = "can\'t find an answer to your question/problem?";
			// 
			// hl_11
			// 
			this.hl_11.BackColor = System.Drawing.Color.Transparent;
			this.hl_11.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_11.Location = new System.Drawing.Point(56, 96);
			this.hl_11.Name = "hl_11";
			this.hl_11.Size = new System.Drawing.Size(272, 32);
			this.hl_11.TabIndex = 10;
			this.hl_11.Text = "interact with other zenvalio users, share your knowledge and learn from others";
			// 
			// hl_10
			// 
			this.hl_10.BackColor = System.Drawing.Color.Transparent;
			this.hl_10.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_10.Location = new System.Drawing.Point(72, 56);
			this.hl_10.Name = "hl_10";
			this.hl_10.Size = new System.Drawing.Size(184, 32);
			this.hl_10.TabIndex = 9;
			this.hl_10.Text = "24/7 technical support via email (Gold users only)";
			// 
			// hl_8
			// 
			this.hl_8.BackColor = System.Drawing.Color.Transparent;
			this.hl_8.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_8.Location = new System.Drawing.Point(56, 16);
			this.hl_8.Name = "hl_8";
			this.hl_8.Size = new System.Drawing.Size(264, 32);
			this.hl_8.TabIndex = 7;
			this.hl_8.Text = "access our constantly updated knowledgebase, find answers to frequently asked que" +
				"stions";
			// 
			// hl_7
			// 
			this.hl_7.BackColor = System.Drawing.Color.Transparent;
			this.hl_7.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.hl_7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_7.Location = new System.Drawing.Point(8, 216);
			this.hl_7.Name = "hl_7";
			this.hl_7.Size = new System.Drawing.Size(64, 32);
			this.hl_7.TabIndex = 6;
			this.hl_7.Text = "Bluetooth - equipment";
			// 
			// hl_6
			// 
			this.hl_6.BackColor = System.Drawing.Color.Transparent;
			this.hl_6.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.hl_6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_6.Location = new System.Drawing.Point(8, 176);
			this.hl_6.Name = "hl_6";
			this.hl_6.Size = new System.Drawing.Size(56, 32);
			this.hl_6.TabIndex = 5;
			this.hl_6.Text = "Getting - started";
			// 
			// hl_5
			// 
			this.hl_5.BackColor = System.Drawing.Color.Transparent;
			this.hl_5.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.hl_5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_5.Location = new System.Drawing.Point(8, 136);
			this.hl_5.Name = "hl_5";
			this.hl_5.Size = new System.Drawing.Size(62, 32);
			this.hl_5.TabIndex = 4;
			this.hl_5.Text = "Report a - problem";
			// 
			// hl_4
			// 
			this.hl_4.BackColor = System.Drawing.Color.Transparent;
			this.hl_4.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.hl_4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_4.Location = new System.Drawing.Point(8, 96);
			this.hl_4.Name = "hl_4";
			this.hl_4.Size = new System.Drawing.Size(48, 23);
			this.hl_4.TabIndex = 3;
			this.hl_4.Text = "Forum -";
			// 
			// hl_3
			// 
			this.hl_3.BackColor = System.Drawing.Color.Transparent;
			this.hl_3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.hl_3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_3.Location = new System.Drawing.Point(8, 56);
			this.hl_3.Name = "hl_3";
			this.hl_3.Size = new System.Drawing.Size(64, 23);
			this.hl_3.TabIndex = 2;
			this.hl_3.Text = "Helpdesk -";
			// 
			// hl_1
			// 
			this.hl_1.BackColor = System.Drawing.Color.Transparent;
			this.hl_1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.hl_1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.hl_1.Location = new System.Drawing.Point(8, 16);
			this.hl_1.Name = "hl_1";
			this.hl_1.Size = new System.Drawing.Size(48, 32);
			this.hl_1.TabIndex = 0;
			this.hl_1.Text = "Help && - FAQ";
			// 
			// b_about
			// 
			this.b_about.Location = new System.Drawing.Point(328, 256);
			this.b_about.Name = "b_about";
			this.b_about.Size = new System.Drawing.Size(120, 23);
			this.b_about.TabIndex = 6;
			this.b_about.Text = "About zenvalio";
			this.b_about.Click += new System.EventHandler(this.b_about_Click);
			// 
			// label14
			// 
			this.label14.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label14.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(15)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label14.Location = new System.Drawing.Point(520, 24);
			this.label14.Name = "label14";
			this.label14.TabIndex = 3;
			this.label14.Text = "Information";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// i_information2
			// 
			this.i_information2.BackColor = System.Drawing.Color.Tomato;
			this.i_information2.Location = new System.Drawing.Point(496, 26);
			this.i_information2.Name = "i_information2";
			this.i_information2.Size = new System.Drawing.Size(18, 18);
			this.i_information2.TabIndex = 2;
			this.i_information2.TabStop = false;
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label9.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(15)), ((System.Byte)(82)), ((System.Byte)(153)));
			this.label9.Location = new System.Drawing.Point(56, 24);
			this.label9.Name = "label9";
			this.label9.TabIndex = 1;
			this.label9.Text = "Help / FAQ";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// i_help
			// 
			this.i_help.BackColor = System.Drawing.Color.Tomato;
			this.i_help.Location = new System.Drawing.Point(24, 24);
			this.i_help.Name = "i_help";
			this.i_help.Size = new System.Drawing.Size(21, 23);
			this.i_help.TabIndex = 0;
			this.i_help.TabStop = false;
			// 
			// tabImages
			// 
			this.tabImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.tabImages.ImageSize = new System.Drawing.Size(30, 29);
			this.tabImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tabImages.ImageStream")));
			this.tabImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// skypeImages
			// 
			this.skypeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.skypeImages.ImageSize = new System.Drawing.Size(16, 16);
			this.skypeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("skypeImages.ImageStream")));
			this.skypeImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// zenvalioImages
			// 
			this.zenvalioImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.zenvalioImages.ImageSize = new System.Drawing.Size(16, 16);
			this.zenvalioImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("zenvalioImages.ImageStream")));
			this.zenvalioImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// soundTimer
			// 
			this.soundTimer.Tick += new System.EventHandler(this.soundTimer_Tick);
			// 
			// balloonTimer
			// 
			this.balloonTimer.Interval = 20000;
			this.balloonTimer.SynchronizingObject = this;
			this.balloonTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.balloonTimer_Elapsed);
			// 
			// i_zenvalio
			// 
			this.i_zenvalio.BackColor = System.Drawing.Color.Tomato;
			this.i_zenvalio.Location = new System.Drawing.Point(416, -1);
			this.i_zenvalio.Name = "i_zenvalio";
			this.i_zenvalio.Size = new System.Drawing.Size(165, 47);
			this.i_zenvalio.TabIndex = 32;
			this.i_zenvalio.TabStop = false;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 471);
			this.Controls.Add(this.i_zenvalio);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.statusBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(800, 500);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "zenvalio";
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
			this.Move += new System.EventHandler(this.MainForm_Move);
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.skypeStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bluetoothStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.currentStatus)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.zenvaLioPage.ResumeLayout(false);
			this.gb_update.ResumeLayout(false);
			this.gb_license.ResumeLayout(false);
			this.gb_help.ResumeLayout(false);
			this.gb_voicetag.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer)).EndInit();
			this.userPrefPage.ResumeLayout(false);
			this.gb_applicationSettings.ResumeLayout(false);
			this.gb_userPreferences.ResumeLayout(false);
			this.settingsPage.ResumeLayout(false);
			this.p_information.ResumeLayout(false);
			this.p_help.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.balloonTimer)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
