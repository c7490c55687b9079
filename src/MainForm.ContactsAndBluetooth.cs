/*
 * Runs the main form's contact list, its Bluetooth headset and audio-device settings, its event
 * sounds and its context help. Contacts are ranked by status and then by name, and rebuilt into
 * the list view with a blank row at the end; each row carries the contact ID in its Tag, which
 * selection and calling read back. Bluetooth events update the status bar, the tray and window
 * icons and the help text through BeginInvoke. The headset search runs on a worker thread and
 * fills its combo through Invoke. Settings take effect only through the apply button, and a
 * warning icon marks changes not yet applied.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Web.Services;
using System.Web.Services.Protocols;

using AxWMPLib;

namespace ZenvaLio
{
    public partial class MainForm : System . Windows . Forms . Form
    {

        #region IdentifyAudioEvents

        /// <summary>
        /// Maps audio-manager event codes to form actions; codes other than started and stopped do
        /// nothing.
        /// </summary>
        private void IdentifyAudioEvents ( int requestID , int evCode )
        {
            // Called off the UI thread, so the work is marshalled with BeginInvoke. Started audio
            // starts identification; stopped audio stops recording.
            if ( evCode == AudioManager . EV_AUDIO_STARTED )
                BeginInvoke ( new MethodDelegate ( IdentifyTag ) , null );
            if ( evCode == AudioManager . EV_AUDIO_STOPPED )
                BeginInvoke ( new BoolDelegate ( StopRecord ) , new object [ ] { true } );
        }

        #endregion

        #region SetTagButtons

        /// <summary>
        /// Playback and removal are only offered for a contact that already has a voice tag.
        /// </summary>
        private void SetTagButtons ( bool hasVoiceTag )
        {
            b_playback . Enabled = hasVoiceTag;
            b_removetag . Enabled = hasVoiceTag;
        }

        #endregion

        #region MainForm_lv_contacts_SelectedIndexChanged

        private void lv_contacts_SelectedIndexChanged ( object sender , System . EventArgs e )
        {
            // Resets the help text only while a Bluetooth device is present, so the disconnected
            // message is not overwritten.
            if ( bt != null && bt . State != BluetoothState . NotPresent )
                SetContextHelp ( CH_DEFAULT );

            // With nothing selected, recording is disabled and the group box returns to its
            // generic title.
            if ( lv_contacts . SelectedIndices . Count == 0 )
            {
                b_controlRecord . Enabled = false;
                gb_voicetag . Text = "Manage Voice Tag";
                return;
            }
            int i = lv_contacts . SelectedIndices [ 0 ];
            string sid = ( string ) lv_contacts . Items [ i ] . Tag;
            // The trailing blank row added by UpdateContactList has an empty Tag. It is deselected
            // unless it is row 0, where it is the only row in the list.
            if ( sid == "" ) //for the last blank line
            {
                if (i > 0)
                    lv_contacts . Items [ i ] . Selected = false;
                return;
            }
            // The Tag holds the contact ID, and IndexOf turns it into the position in the contacts
            // collection that the lines below read.
            i = contacts . IndexOf ( sid );
            // maybe the called is different after recording played
            if ( ! playing )
            {
                // While a recording plays, the tag buttons are left as they are, so the playback
                // controls stay stable until it ends.
                SetTagButtons ( contacts [ i ] . VoiceTag );
                b_controlRecord . Enabled = true;
            }
            gb_voicetag . Text = "Voice Tag for " + contacts [ i ] . ToString ( false );
        }

        #endregion

        // contact sorting
        #region MainForm_CompareStatus

        private bool OtherStatus ( string s )
        {
            // True for any status string other than the three named ones, so statuses such as away
            // or busy count as online when ranked.
            return s != "ONLINE" && s != "SKYPEOUT" && s != "OFFLINE";
        }


        /// <summary>
        /// Gives each contact a rank and returns -1, 0 or 1 by rank. Rank 1 is ONLINE or any other
        /// non-listed status; rank 2 is SKYPEOUT, or OFFLINE with call forwarding; rank 3 is
        /// OFFLINE without forwarding. Every status lands in one of the three ranks. Example: c1
        /// OFFLINE with forwarding (2) against c2 "AWAY" (1) returns 1, so c1 sorts after c2.
        /// </summary>
        private int CompareStatus ( SkypeContact c1 , SkypeContact c2 )
        {

            int stat1 = 0;
            int stat2 = 0;

            // first compare contact list status
            if ( c1 . OnlineStatus == "ONLINE" || OtherStatus ( c1 . OnlineStatus ) )
                stat1 = 1;
            // Rank 2 is only tried when rank 1 did not apply, so an online contact with forwarding
            // stays at rank 1.
            if ( stat1 == 0 )
            {
                if ( c1 . OnlineStatus == "SKYPEOUT" || c1 . CallForwardingActive )
                    stat1 = 2;
            }
            // Checked last. An OFFLINE contact with forwarding already took rank 2 above, so only
            // plain offline contacts reach rank 3.
            if ( stat1 == 0 && c1 . OnlineStatus == "OFFLINE" && ! c1 . CallForwardingActive )
                stat1 = 3;

            if ( c2 . OnlineStatus == "ONLINE" || OtherStatus ( c2 . OnlineStatus ) )
                stat2 = 1;
            if ( stat2 == 0 )
            {
                if ( c2 . OnlineStatus == "SKYPEOUT" || c2 . CallForwardingActive )
                    stat2 = 2;
            }
            if ( stat2 == 0 && c2 . OnlineStatus == "OFFLINE" && ! c2 . CallForwardingActive )
                stat2 = 3;

            if ( stat1 < stat2 )
                return - 1;
            else if ( stat1 > stat2 )
                return 1;

            return 0;
        }


        #endregion


        #region Image

        /// <summary>
        /// Sort index 1 orders by display name alone, ignoring case. Any other index orders by
        /// status rank first and breaks ties by display name.
        /// </summary>
        private int CompareContacts ( SkypeContact c1 , SkypeContact c2 )
        {
            if ( cb_contactsort . SelectedIndex == 1 )
                return string . Compare  ( c1 . ToString ( false ) , c2 . ToString ( false ) , true );
            else
            {
                int d = CompareStatus ( c1 , c2 );
                // Equal ranks fall back to a case-insensitive comparison of names, so contacts
                // within one status group are alphabetical.
                if ( d == 0 ) // same status -> compare names
                    return string . Compare  ( c1 . ToString ( false ) , c2 . ToString ( false ) , true );
                else
                    return d;
            }
        }

        /// <summary>
        /// Sorts the contacts collection in place by exchange: each position i is compared against
        /// every later position j, and the two are swapped when CompareContacts returns 1. The cost
        /// is quadratic in the contact count, and each call reorders the shared collection itself,
        /// not a copy.
        /// </summary>
        private void SortContacts ( )
        {
            for ( int i = 0 ; i < contacts . Count - 1 ; ++ i )
                for ( int j = i + 1 ; j < contacts . Count ; ++ j )
                    if ( CompareContacts ( contacts [ i ] , contacts [ j ] ) == 1 )
                    {
                        SkypeContact c = contacts [ i ];
                        contacts [ i ] = contacts [ j ];
                        contacts [ j ] = c;
                    }
        }


        private void UpdateContactList ( )
        {
            // Remembers the selected contact ID before the items are cleared, so the same contact
            // can be selected again after the rebuild.
            string sid = "";
            if ( lv_contacts . Items . Count > 0 && lv_contacts . SelectedIndices . Count > 0 )
                sid = ( string ) lv_contacts . Items [ lv_contacts . SelectedIndices [ 0 ] ] . Tag;
            // BeginUpdate and EndUpdate bracket the whole clear-and-refill, so the list repaints
            // once.
            lv_contacts . BeginUpdate ( );
            lv_contacts . Items . Clear ( );
            int itemToSelect = - 1;
            if ( contacts != null )
            {
                // Sorting happens on every rebuild, so changes to the sort combo or to contact
                // statuses show up in the new order.
                SortContacts ( );
                for ( int i = 0 ; i < contacts . Count ; ++ i )
                {
                    // When offline contacts are hidden, an OFFLINE contact still shows if call
                    // forwarding is active.
                    if ( ! cb_hideoffline . Checked || contacts [ i ] . OnlineStatus != "OFFLINE" || contacts [ i ] . CallForwardingActive )
                    {
                        // Non-Skype contacts and blocked contacts are never listed.
                        if ( contacts [ i ] . BuddyStatus != SkypeBuddyStatus.NonSkypeContact && contacts [ i ] . BuddyStatus != SkypeBuddyStatus.BlockedContactOrSpammer )
                        {
                            ListViewItem item = new ListViewItem  ( contacts [ i ] . ToString ( cb_showID . Checked ) );
                            item . ImageIndex = GetContactImageIndex ( contacts [ i ] );
                            item . Tag = contacts [ i ] . ID;
                            // Items.Count before the Add equals the index the new item will get.
                            if ( contacts [ i ] . ID == sid )
                                itemToSelect = lv_contacts . Items . Count;
                            lv_contacts . Items . Add ( item );
                        }
                    }
                }
                // The blank trailing row is appended only when contacts exist. The selection and
                // double-click handlers recognise it by its empty Tag.
                ListViewItem item1 = new ListViewItem( "" );
                item1 . Tag = "";
                lv_contacts . Items . Add ( item1 );
            }
            // If the previous contact was filtered out this time, no row is selected.
            if ( itemToSelect != - 1 )
            {
                lv_contacts . Items [ itemToSelect ] . Selected = true;
                lv_contacts . EnsureVisible ( itemToSelect );
            }
            lv_contacts . EndUpdate ( );
        }

        /// <summary>
        /// Updates only the icon of one row, looking the contact up by the ID in that row's Tag. It
        /// does not reorder or refilter the list.
        /// </summary>
        private void UpdateContactStatus ( int index )
        {
            SkypeContact c = contacts [ ( string ) lv_contacts . Items [ index ] . Tag ];
            lv_contacts . Items [ index ] . ImageIndex = GetContactImageIndex ( c );
        }

        #endregion


        /// <summary>
        /// Sorting, the offline filter and ID display are all applied during the rebuild, so each
        /// of these handlers simply rebuilds the list.
        /// </summary>
        private void cb_contactsort_SelectedIndexChanged ( object sender , System . EventArgs e )
        {
            UpdateContactList ( );
        }

        private void cb_hideoffline_CheckedChanged ( object sender , System . EventArgs e )
        {
            UpdateContactList ( );
        }

        private void cb_showID_CheckedChanged ( object sender , System . EventArgs e )
        {
            UpdateContactList ( );
        }

        private void lv_contacts_Resize ( object sender , System . EventArgs e )
        {
            // Keeps the single column header 22 narrower than the list view.
            contactHeader . Width = lv_contacts . Width - 22;
        }

        #region Miscellaneous
        #region MainForm_lv_contacts_DoubleClick

        private void lv_contacts_DoubleClick ( object sender , System . EventArgs e )
        {
            // Calling needs a Bluetooth device, and is refused in any recording, playing,
            // identifying, ringing or call state.
            if ( bt == null || bt . State == BluetoothState . NotPresent )
                return;
            if ( state == S_RECORDTAG || state == S_PLAYTAG || state == S_IDENTIFY || state == S_INCOMING_CALL || state == S_OUTGOING_CALL || state == S_RINGING || state == S_BEFORECALL || state == S_PLAYIDENTIFIEDTAG || state == S_PLAYMATCH )
                return;

            if ( lv_contacts . SelectedIndices . Count == 0 )
                return;
            int i = lv_contacts . SelectedIndices [ 0 ];
            string userid = ( string ) lv_contacts . Items [ i ] . Tag;
            if ( userid == "" ) //for the last blank line
                return ;
            // The Tag of a contact row is the user ID passed to the call.
            skype . CallUser ( userid );
        }

        #endregion

        #region SetAudioLevel

        /// <summary>
        /// Shows the truncated natural logarithm of the magnitude, so the bar moves on a log scale;
        /// zero maps to 0. Example: val = 1000 gives ln ≈ 6.9, truncated to 6; val = -1 gives 0. A
        /// result outside the progress bar's range is dropped, and the bar keeps its previous
        /// value.
        /// </summary>
        private void SetAudioLevel ( int val )
        {
            int l;
            if ( val == 0 )
                l = 0;
            else
                l = ( int ) Math . Log ( ( double ) Math . Abs ( val ) );
            if ( l < pb_level . Minimum || l > pb_level . Maximum )
                return;
            pb_level . Value = l;
        }

        #endregion

        #endregion







        #region NotifyMenu
        #region nm_show_Click

        private void nm_show_Click ( object sender , System . EventArgs e )
        {
            // The window is restored to its saved position and size only when it is hidden or out
            // of the taskbar; otherwise it is just brought to the front.
            if ( ! Visible || ! ShowInTaskbar )
            {
                this . Left = m_left;
                this . Top = m_top;
                this . Width = m_width;
                this . Height = m_height;
                this . Visible = true;
                this . ShowInTaskbar = true;
                this . WindowState = FormWindowState . Normal;
                // Called after the window becomes visible again.
                SkinIncludeExclude ( );
            }
            else
                Activate ( );
        }

        #endregion
        #region nm_close_Click

        private void nm_close_Click ( object sender , System . EventArgs e )
        {
            Close ( );
        }

        #endregion

        #endregion

        #region MainForm_headset

        private void cb_headset_DropDown ( object sender , System . EventArgs e )
        {
            // Set by EnableHeadsetCombo while it reopens the drop-down itself, so that reopening
            // does not start a second search.
            if ( doNothingOnDropDown )
                return;

            // The headset search blocks, so it runs on its own thread to keep the UI responsive.
            Thread t = new Thread ( new ThreadStart ( FillHeadsetCombo ) );
            t . Name = "cb_headset_DropDown";
            t . Start ( );
        }

        private void cb_audioDev_DropDown ( object sender , System . EventArgs e )
        {
            FillAudioDevicesCombo ( );
        }


        private void SetSelected ( int index )
        {
            cb_headset . SelectedIndex = index;
        }

        /// <summary>
        /// Records whether the drop-down was open before replacing the items with a placeholder, so
        /// EnableHeadsetCombo can reopen it afterwards. Apply is disabled while the search runs.
        /// </summary>
        private void DisableHeadsetCombo ( )
        {
            cb_dropped = cb_headset . DroppedDown;
            cb_headset . Items . Clear ( );
            cb_headset . Items . Add ( "searching ..." );
            cb_headset . SelectedIndex = 0;
            cb_headset . Enabled = false;
            b_applySettings . Enabled = false;
        }

        private void EnableHeadsetCombo ( )
        {
            cb_headset . Enabled = true;
            b_applySettings . Enabled = true;
            // The drop-down is reopened only if it was open before the search and the settings tab
            // is still showing.
            if ( cb_dropped && tabControl . SelectedTab == userPrefPage )
            {
                doNothingOnDropDown = true;
                cb_headset . DroppedDown = true;
                doNothingOnDropDown = false;
            }
        }

        /// <summary>
        /// Runs on a worker thread. The first Invoke reads the current selection and disables the
        /// combo on the UI thread. SearchHeadsets then runs on the worker, and the second Invoke
        /// rebuilds the list. Invoke is synchronous, so id is written before the search starts and
        /// read after it ends.
        /// </summary>
        private void FillHeadsetCombo ( )
        {
            if ( bt == null )
                return;
            string id = "";
            // The search runs on this worker thread; the combo is filled on the UI thread.
            Invoke ( new MethodDelegate ( delegate
            {
                // Item 0 is the placeholder, so combo item n stands for bt.Headsets[n - 1].
                if ( cb_headset . SelectedIndex != - 1 && cb_headset . SelectedIndex != 0 )
                    id = bt . Headsets [ cb_headset . SelectedIndex - 1 ] . Address;
                DisableHeadsetCombo ( );
            } ) );
            // Runs outside Invoke, so the UI stays responsive during the search.
            bt . SearchHeadsets ( );
            Invoke ( new MethodDelegate ( delegate
            {
                cb_headset . Items . Clear ( );
                cb_headset . Items . Add ( "[select headset]" );
                //already disposed ... don't know how
                if ( bt == null )
                    return;
                for ( int i = 0 ; i < bt . Headsets . Count ; ++ i )
                {
                    // Headsets without a name are listed by address only; named ones as name
                    // followed by the address in brackets.
                    string s = "";
                    if ( bt . Headsets [ i ] . Name == "" )
                        s = bt . Headsets [ i ] . Address;
                    else
                        s = bt . Headsets [ i ] . Name + "(" + bt . Headsets [ i ] . Address + ")";
                    cb_headset . Items . Add ( s );
                    // A headset the user picked before the refresh takes priority. Only when none
                    // was picked is the configured HeadsetAddress preselected.
                    if ( id != "" )
                    {
                        if ( bt . Headsets [ i ] . Address == id )
                            cb_headset . SelectedIndex = i + 1;
                    }
                    else
                    {
                        if ( bt . Headsets [ i ] . Address == HeadsetAddress )
                            cb_headset . SelectedIndex = i + 1;
                    }
                }
                // If no headset matched, the placeholder is selected, so the index is never left
                // at -1.
                if ( cb_headset . SelectedIndex == - 1 )
                    cb_headset . SelectedIndex = 0;
                cb_headset . Update ( );
                EnableHeadsetCombo ( );
                // The pairing prompt appears at most once per session, because askPairingShown is
                // never reset here. It needs an available device, no paired headsets and the
                // settings tab in view.
                if ( bt . Headsets . Count == 0 && bt . DeviceAvailable && tabControl . SelectedTab == userPrefPage && ! askPairingShown )
                {
                    askPairingShown = true;
                    // The dialog is bracketed by AddAdditionalThread and DeleteAdditionalThread
                    // while the search thread waits on it.
                    sc . AddAdditionalThread ( );
                    if ( MessageBox . Show ( this , "No paired headset found. Would you like to run pairing wizard now?" , "No headset" , MessageBoxButtons.YesNo , MessageBoxIcon.Warning ) == DialogResult . Yes )
                        Bluetooth . BTPairingWizard ( );
                    sc . DeleteAdditionalThread ( );
                }
            } ) );
        }

        /// <summary>
        /// Chooses which input device to preselect. The current combo selection wins over the saved
        /// device in skype.BluetoothAudioDevice. Item 0 is the Windows default, so device i becomes
        /// item i + 1.
        /// </summary>
        private void FillAudioDevicesCombo ( )
        {
            StringList d = Win32 . GetAudioInDevices ( );
            string name = "";
            // An empty saved device stands for the Windows default, as written by
            // b_applySettings_Click.
            if ( skype . BluetoothAudioDevice != "" )
                name = skype . BluetoothAudioDevice;
            // keep name if previously selected
            if ( cb_audioDev . SelectedIndex != - 1 )
                name = cb_audioDev . Items [ cb_audioDev . SelectedIndex ] . ToString ( );
            cb_audioDev . Items . Clear ( );
            cb_audioDev . Items . Add ( "Windows Default Device" );
            // The default entry is matched by its display text, since it is not in the device
            // list.
            if ( name == "Windows Default Device" )
                cb_audioDev . SelectedIndex = 0;
            if ( d != null )
            {
                for ( int i = 0 ; i < d . Count ; i++ )
                {
                    cb_audioDev . Items . Add ( d [ i ] );
                    if ( name != "" )
                    {
                        if ( d [ i ] == name )
                            cb_audioDev . SelectedIndex = i + 1;
                    }
                    else // user did not set any device yet
                    {
                        // With nothing saved, the first device that bt.TestAudioDeviceName accepts
                        // is selected and saved at once. The saved value is then non-empty, so
                        // later devices are matched only by equal name.
                        if ( skype . BluetoothAudioDevice == "" && bt != null && bt . TestAudioDeviceName ( d [ i ] ) )
                        {
                            cb_audioDev . SelectedIndex = i + 1;
                            skype . BluetoothAudioDevice = d [ i ];
                        }
                        if ( d [ i ] == skype . BluetoothAudioDevice )
                            cb_audioDev . SelectedIndex = i + 1;
                    }
                }
            }
            // in fact, it means that there is no audio input device available !
            if ( cb_audioDev . SelectedIndex == - 1 )
            {
                // Reached only when no device name matched and the default entry was not chosen.
                // Item 0 is then selected, so the combo always ends with a selection.
                MessageBox . Show ( this , "Your Bluetooth stack installation may not be complete. Please check the bluetooth icon in the system tray and ensure configuration has been completed." , "Info" , MessageBoxButtons . OK , MessageBoxIcon . Information );
                cb_audioDev . SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs the first time the settings tab is shown. The audio combo is filled synchronously
        /// and the headset search on a new thread.
        /// </summary>
        private void InitializeSettings ( )
        {
            if ( bt == null )
                return;
            FillAudioDevicesCombo ( );

            Thread t = new Thread ( new ThreadStart ( FillHeadsetCombo ) );
            t . Name = "InitializeSettings";
            t . Start ( );
            // Set before settingsInitialized becomes true, so cb_manageAudio_CheckedChanged does
            // not show the warning icon for this programmatic change.
            cb_manageAudio . Checked = manageSkypeAudio;

            settingsInitialized = true;
        }

        private void tabControl_SelectedIndexChanged ( object sender , System . EventArgs e )
        {
            // Initialization is lazy and one-time, tied to the first visit of the user preferences
            // page.
            if ( tabControl . SelectedTab == userPrefPage && ! settingsInitialized )
                InitializeSettings ( );
            if ( tabControl . SelectedTab == settingsPage )
                SetContextHelp2 ( CH2_DEFAULT );
        }


        private void b_applySettings_Click ( object sender , System . EventArgs e )
        {
            Log . WriteLine ( "button [apply settings] pressed" );

            if ( skype == null || bt == null )
                return;

            // The audio settings and the profile are saved before the headset check below, so they
            // are applied even if no headset is chosen.
            manageSkypeAudio = cb_manageAudio . Checked;
            i_exclamation . Visible = false;
            // Item 0, the Windows default, is stored as an empty device name.
            if ( cb_audioDev . SelectedIndex == 0 )
                skype . BluetoothAudioDevice = "";
            else
                skype . BluetoothAudioDevice = cb_audioDev . Text;
            // During an active call the audio is switched to Bluetooth at once; otherwise it goes
            // back to the default.
            if ( skype . CallManager . ActiveCount > 0 )
                skype . SwitchToBluetooth ( );
            else
                skype . SwitchToDefault ( );
            SaveProfile ( );

            if ( cb_headset . SelectedIndex == 0 || cb_headset . SelectedIndex == - 1 )
            {
                MessageBox . Show ( this , "Please select a headset. If no headset is present, please check that the bluetooth dongle and stack are available and pair your headset using the pairing wizard." , "Warning" , MessageBoxButtons . OK , MessageBoxIcon . Warning );
                return;
            }

            skype . ManageAudio = manageSkypeAudio;
            if ( cb_headset . SelectedIndex != - 1 )
            {
                string id = bt . Headsets [ cb_headset . SelectedIndex - 1 ] . Address;
                // Reconnects only when a different headset was chosen. The configure thread is
                // stopped and the old link dropped first, with a 1500 ms pause before connecting
                // to the new address.
                if ( id != HeadsetAddress )
                {
                    StopConfigureThread ( );
                    bt . Disconnect ( );
                    Thread . Sleep ( 1500 );
                    HeadsetAddress = id;
                    if ( HeadsetAddress != "" )
                    {
                        Log . WriteLine ( "ApplySettings::ConnectHeadset" );
                        bt . ConnectHeadset ( HeadsetAddress );
                    }
                }
            }
        }

        #endregion

        #region MainForm_WebSite
        private void b_pairingWizard_Click ( object sender , System . EventArgs e )
        {
            Bluetooth . BTPairingWizard ( );
        }

        private void b_info_Click ( object sender , System . EventArgs e )
        {
            BrowseTo ( "http://www.vendor.example/faq" );
        }

        #endregion



        #region some sender_Click methods

        private void l_hideoffline_Click ( object sender , System . EventArgs e )
        {
            cb_hideoffline . Checked = ! cb_hideoffline . Checked;
        }

        private void l_showID_Click ( object sender , System . EventArgs e )
        {
            cb_showID . Checked = ! cb_showID . Checked;
        }

        private void l_disableBBSounds_Click ( object sender , System . EventArgs e )
        {
            cb_disableBBSounds . Checked = ! cb_disableBBSounds . Checked;
        }

        private void l_autorun_Click ( object sender , System . EventArgs e )
        {
            cb_autorun . Checked = ! cb_autorun . Checked;
        }
        #endregion

        #region MainForm_SelectedIndexChanged
        private void cb_audioDev_SelectedIndexChanged ( object sender , System . EventArgs e )
        {
            string s = "";
            if ( cb_audioDev . SelectedIndex == 0 )
                s = "";
            else
                s = cb_audioDev . Text;
            // The warning icon marks a device choice that differs from the applied one.
            // b_applySettings_Click hides it again.
            if ( s != skype . BluetoothAudioDevice )
                i_exclamation . Visible = true;
        }

        private void cb_headset_SelectedIndexChanged ( object sender , System . EventArgs e )
        {
            // The placeholder and an empty selection never count as a change.
            if ( cb_headset . SelectedIndex == 0 || cb_headset . SelectedIndex == - 1 )
                return;
            string id = bt . Headsets [ cb_headset . SelectedIndex - 1 ] . Address;
            if ( id != HeadsetAddress )
                i_exclamation . Visible = true;
        }

        private void cb_manageAudio_CheckedChanged ( object sender , System . EventArgs e )
        {
            // Ignores the change made while the settings page is being initialized, so only the
            // user's own toggles show the warning.
            if ( ! settingsInitialized ) return;
            i_exclamation . Visible = true;
        }
        #endregion

        #region Audio

        #region PlayEventSound

        /// <summary>
        /// Plays an embedded WAV event sound. Does nothing if there is no output device, the
        /// resource is missing, or the header cannot be read. The stream, reader and format fields
        /// set here are shared with SoundBufferFiller and released by StopEventSound.
        /// </summary>
        private void PlayEventSound ( string name )
        {
            StringList devices = Win32 . GetAudioOutDevices ( );
            if ( devices == null || devices . Count == 0 )
                return;

            Assembly assembly = this . GetType ( ) . Assembly;
            // The sound is an embedded resource named ZenvaLio.Audio. plus name. A missing
            // resource returns null.
            audioStream = assembly . GetManifestResourceStream ( @"ZenvaLio.Audio." + name );
            if ( audioStream == null )
                return;
            audioReader = new BinaryReader ( audioStream );
            if ( ! AudioRecording . ReadWAVHeader ( audioReader , out s_rate , out s_bps , out s_count , out s_channels ) )
                return;
            // The timer is set from the header's integer values and later stops the sound.
            // Example: s_count 32000, s_rate 8000, 1 channel, 16 bits gives 32000 / 8000 = 4,
            // times 8000 / 16 = 500, which is 2000, plus 500 = 2500. The first division truncates.
            soundTimer . Interval = s_count / ( s_rate * s_channels ) * ( 8000 / s_bps ) + 500;
            soundTimer . Start ( );

            WaveFormat waveFormat = new WaveFormat ( s_rate , s_bps , s_channels );

            // The player pulls data by calling SoundBufferFiller each time it needs a buffer.
            soundPlayer = new WaveOutPlayer ( - 1 , waveFormat , 2048 , 15 , false , new BufferFillEventHandler ( SoundBufferFiller ) );
        }

        /// <summary>
        /// Called by the wave player for each buffer. It reads up to size bytes from the shared
        /// reader into a reused buffer that only grows, then copies exactly size bytes to the
        /// unmanaged pointer.
        /// </summary>
        private void SoundBufferFiller ( IntPtr data , int size )
        {
            if ( soundBuffer == null || soundBuffer . Length < size )
                soundBuffer = new byte[ size ];
            if ( audioReader == null )
                return;

            AudioBlock block;
            // The block type follows the sample width taken from the WAV header: 8-bit data gets
            // AudioBlock8, and any other width AudioBlock16.
            if ( s_bps == 8 )
                block = new AudioBlock8 ( audioReader , size );
            else
                block = new AudioBlock16 ( audioReader , size );
            block . CopyTo ( ref soundBuffer );

            // A short final block is padded with silence up to the requested size, so the player
            // always receives a full buffer.
            if ( block . Size < size )
            {
                for ( int i = block . Size; i < size; ++ i )
                {
                    if ( s_bps == 8 )
                    {
                        // Padding for 8-bit data uses 127; 16-bit data is padded with zero bytes.
                        soundBuffer[i] = (127);
                    }
                    else
                    {
                        soundBuffer[i] = ( 0 );
                    }
                }
            }
            Marshal.Copy ( soundBuffer , 0 , data , size );
        }

        #endregion

        #region StopEventSound

        /// <summary>
        /// Stops and releases the event sound. Exceptions from Dispose are swallowed, and the
        /// finally block still stops the timer and closes the reader and stream.
        /// </summary>
        private void StopEventSound ( )
        {
            if ( soundPlayer == null )
                return;
            try
            {
                soundPlayer . Dispose ( );
            }
            catch { }
            finally
            {
                soundTimer . Stop ( );
                audioReader . Close ( );
                audioStream . Close ( );
                soundPlayer = null;
                soundPlayer = null;
            }
            // A close requested while a sound was playing is carried out here, once the sound has
            // been released.
            if ( closingRequest )
                Close ( );
        }

        #endregion

        #region soundTimer_Tick

        private void soundTimer_Tick ( object sender , System . EventArgs e )
        {
            StopEventSound ( );
        }

        #endregion

        #endregion

        #region GetContextString

        /// <summary>
        /// Reads a whole embedded text resource named ZenvaLio.ContextHelp. plus the file name, and
        /// closes the reader and stream before returning.
        /// </summary>
        private string GetContextString ( string filename )
        {
            Assembly assembly = this . GetType ( ) . Assembly;
            Stream stream = assembly . GetManifestResourceStream ( @"ZenvaLio.ContextHelp." + filename );
            StreamReader sr = new StreamReader ( stream );
            string s = sr . ReadToEnd ( );
            sr . Close ( );
            stream . Close ( );
            return s;
        }

        #endregion

        #region Context methods
        /// <summary>
        /// Chooses the help text for a code and posts it to the label with BeginInvoke, so
        /// Bluetooth event threads can call it. Unknown codes get the default text.
        /// </summary>
        private void SetContextHelp ( int what )
        {
            // While the Skype-offline message is shown, the Bluetooth messages do not replace it.
            if (currentHelp == CH_SKYPEDISCONNECTED)
                if (what == CH_BTDISCONNECTED || what == CH_HSINIT) return;

            // Stored before the text is chosen, so the offline guard above sees the latest code on
            // the next call.
            currentHelp = what;
            string contextString = "To set a voice tag, select one contact from the list on the left and press the record button.";
            switch (what)
            {
                case CH_DEFAULT:
                    contextString = "To set a voice tag, select one contact from the list on the left and press the record button.";
                    break;
                case CH_INVALIDVOICETAG:
                    contextString = "Watch voice tag strength indicator in top right corner and make sure it moves to indicate that sound is being recorded. Make sure the correct Bluetooth audio device and headset are set under 'Application settings'.";
                    break;
                case CH_NOMATCH:
                    contextString = "Speak clearly. Avoid  voice calling when there is significant background noise. Make sure different tags actually do sound different. Make sure you have set a voice tag for the person you wish to call.";
                    break;
                case CH_BTDISCONNECTED:
                    contextString = "Please activate Bluetooth on your computer by inserting your dongle and/or right-clicking on the Bluetooth symbol in the system tray and 'Enable bluetooth Radio'";
                    break;
                case CH_HSINIT:
                    contextString = "Please make sure your Bluetooth headset is turned on, within range of your computer and paired with your computer. To pair your headset, go to 'Application settings' and open the 'Pairing Wizard'. For instructions on how to put your headset in pairing mode, see manufacturer's instructions.";
                    break;
                case CH_SKYPEDISCONNECTED:
                    contextString = "You have signed off from Skype or closed the Skype application. Please restart Skype and/or sign in.";
                    break;
                case CH_NOVOICETAG:
                    contextString = "You do not have any voice tag defined. To take advantage of the full power of zenvalio you must define first some voice tags for your contacts.";
                    break;
                case CH_CONNECTING:
                    contextString = "Skype is connecting to the server. If Skype fails to connect, please check your internet connection or firewall.";
                    break;
                case CH_INIT:
                    contextString = "Skype application is not open or you are not logged on skype. Please turn on Skype and/or log in to skype account.";
                    break;
                case CH_RECORD:
                    contextString = "Speak clearly after the tone and ensure the new voice tag is different from other voice tags recorded. Minimize backround sounds. For best results, record voice tags with the same headset you intend to use for calling.";
                    break;
                case CH_PLAY:
                    contextString = "You can listen to your defined voice tags. If you want to record a new voice tag for a contact, please press the \"Remove\" button and then the \"Record\" button. ";
                    break;
                case CH_REMOVETAG:
                    contextString = "You have removed the voice tag for this contact. In order to record a new voice tag please select the contact froom the Contacts list, click the \"Record\" button and speak the name of the contact clearly.";
                    break;
                case CH_HSCONNECTED:
                    contextString = "Your Bluetooth headset is connected. Now, you can make and receive calls without being tied to your computer ";
                    break;
                case CH_HSAUDIO:
                    contextString = "You can now use the headset for voice tag recording or calls.";
                    break;
            }
            StringDelegate sdelegate = new StringDelegate(SetContextHelp);
            BeginInvoke(sdelegate, new object[] { contextString });
        }

        private void SetContextHelp ( string message )
        {
            helpLabel . Text = message;
        }

        /// <summary>
        /// Same pattern as SetContextHelp for the support page label. It keeps no current code and
        /// has no guard, so any code replaces the text.
        /// </summary>
        private void SetContextHelp2 ( int what )
        {
            string contextString = "To contact us or to report a problem, use the panel on the left.";
            switch ( what )
            {
                case CH2_DEFAULT:
                    contextString = "To contact us or to report a problem, use the panel on the left.";
                    break;
                case CH2_HELP:
                    contextString = "The complete knowledgebase relating to zenvalio is only a button press away.";
                    break;
                case CH2_FAQ:
                    contextString = "We have extracted the most frequently asked questions in this list. Press the FAQ button for access.";
                    break;
                case CH2_HELPDESK:
                    contextString = "As an extra service to our Gold users, we provide a 24/7 helpdesk managed by our Customer Support team. We guarantee we will respond to all queries from Gold users within maximum 48 hours.";
                    break;
                case CH2_FORUM:
                    contextString = "Learn from other users. Pass on your own tips.  Share your ideas for future improvements. Join the discussion on the forum.";
                    break;
                case CH2_REPORT:
                    contextString = "If you have exhausted all other sources but still have a problem, send us a brief description of the issue by following this link and our experts will investigate.";
                    break;
                case CH2_GETTING_STARTED:
                    contextString = "Use the connection wizard to configure your settings correctly.";
                    break;
                case CH2_EQUIPMENT:
                    contextString = "See the latest headsets and Bluetooth adaptors recommended for use with zenvalio.";
                    break;
            }
            StringDelegate sdelegate = new StringDelegate ( SetContextHelp2 );
            BeginInvoke ( sdelegate , new object [ ] { contextString } );
        }

        private void SetContextHelp2 ( string message )
        {
            l_information . Text = message;
        }

        #endregion

        #region b_controlrecord_MouseHover

        private void b_controlRecord_MouseHover ( object sender , System . EventArgs e )
        {
            SetContextHelp ( CH_RECORD );
        }
        #endregion

        #region b_playback_MouseHover

        private void b_playback_MouseHover ( object sender , System . EventArgs e )
        {
            SetContextHelp ( CH_PLAY );
        }
        #endregion

        #region lv_contacts_MouseHover

        private void lv_contacts_MouseHover ( object sender , System . EventArgs e )
        {
            SetContextHelp ( CH_DEFAULT );
        }
        #endregion


        #region Bluetooth methods

        /// <summary>
        /// Creates the Bluetooth object and subscribes the handlers below. If the constructor
        /// throws a BluetoothException, an error dialog is shown, the form is closed and bt stays
        /// null.
        /// </summary>
        private void BtInitialize ( )
        {
            Log.WriteLine("--BtInitialize--");
            try
            {
                bt = new Bluetooth();
            }
            catch (BluetoothException e)
            {
                ShowErrorInfo sei = new ShowErrorInfo();
                sei.Title = "Error";
                sei.Caption = "A serious error has occured while initializing Bluetooth. Please restart the application. For more details, please consult the FAQ list";
                sei.Context = "BtInitialize";
                sei.Description = e.ToString();
                ShowErrorForm sef = new ShowErrorForm(sei);
                sef.ShowDialog();

                Close();
                return;
            }

            bt.OnBTAvailable += new StateHandler(bt_OnBTAvailable);
            bt.OnBTUnavailable += new StateHandler(bt_OnBTUnavailable);
            bt.OnHeadsetConnected += new BluetoothEventHandler(bt_OnHeadsetConnected);
            bt.OnHeadsetDisconnected += new BluetoothEventHandler(bt_OnHeadsetDisconnected);
            bt.OnAudioConnected += new BluetoothEventHandler(bt_OnAudioConnected);
            bt.OnAudioDisconnected += new BluetoothEventHandler(bt_OnAudioDisconnected);
            bt.OnHeadsetError += new BluetoothEventHandler(bt_OnHeadsetError);
            bt.OnButtonPressed += new BluetoothEventHandler(bt_OnButtonPressed);
            bt.OnReject += new BluetoothEventHandler(bt_OnReject);
            bluetoothStatus.Text = "HeadSet: disconnected";
            // The icon fields are checked because they may not have been loaded.
            if (i_yellow != null)
            {
                notifyIcon.Icon = i_yellow;
                Icon = i_yellow;
            }

            Log.WriteLine("--BtInitialize:finish--");
        }

        /// <summary>
        /// Creates the Bluetooth object on first use, then starts the configure thread.
        /// </summary>
        private void StartBT ( )
        {
            if ( bt == null )
                BtInitialize ( );
            StartConfigureThread ( );
        }

        /// <summary>
        /// The configure thread is stopped before the device is disconnected and disposed, and bt
        /// is set to null so that later null checks skip Bluetooth work.
        /// </summary>
        private void StopBT ( )
        {
            StopConfigureThread ( );
            if ( bt != null )
            {
                bt . Disconnect ( );
                bt . Dispose ( );
                bt = null;
            }
        }

        private void SetBTStatusTextDelegate ( string text )
        {
            bluetoothStatus . Text = text;
            statusBar . Update ( );
        }


        /// <summary>
        /// Lets Bluetooth event handlers set the status text from any thread by posting the update
        /// to the UI thread.
        /// </summary>
        private void SetBTStatusText ( string text )
        {
            BeginInvoke ( new StringDelegate(SetBTStatusTextDelegate), new  object[] { text } );
        }

        private void bt_OnBTAvailable ( bool state )
        {
            SetContextHelp(CH_DEFAULT);
            Log.WriteLine( "BT-> Stack connected" );
            SetBTStatusText( "BT Device Connected" );
            bt_notstarted = false;
            notifyIcon.Icon = i_yellow;
            Icon = i_yellow;
            // The configure thread is started again whenever the stack becomes available.
            StartConfigureThread ( );
        }

        private void bt_OnBTUnavailable ( bool state )
        {
            // Configuration and calls stop in every case. When state is true, the handler returns
            // before touching icons, status or messages.
            StopConfigureThread ( );
            if ( skype != null )
                skype . StopCalls ( );
            if ( state ) return;

            notifyIcon.Icon = i_red;
            Icon = i_red;
            Log.WriteLine( "BT-> Stack disconnected" );
            SetBTStatusText("BT Device Disconnected");
            SetContextHelp(CH_BTDISCONNECTED);
            // While the warning box is open, further unavailable events skip it, so only one box
            // shows at a time.
            if (btUnavailableShown)
                return;
            btUnavailableShown = true;
            MessageBox.Show(this, "Your Bluetooth device (dongle) or Bluetooth stack application is not available. Please ensure dongle is correctly inserted in the USB port and/or start the Bluetooth stack application.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            btUnavailableShown = false;
        }

        private void bt_OnHeadsetConnected ( )
        {
            Log . WriteLine ( "BT-> Headset: Standby" );
            SetBTStatusText ( "HeadSet: connected" );
            SetContextHelp(CH_HSCONNECTED);
            // The audio is switched to default after the state is set, and the green icon shows
            // only if loaded.
            SetState(S_STANDBY);
            if ( skype != null )
                skype.SwitchToDefault ( );
            if ( i_green != null )
            {
                notifyIcon.Icon = i_green;
                Icon = i_green;
            }
        }

        private void bt_OnHeadsetDisconnected ( )
        {
            // Active calls are stopped and the audio returns to default when the headset drops;
            // the icon goes back to yellow.
            SetContextHelp ( CH_HSINIT );
            if ( skype != null )
                skype . StopCalls ( );
            Log.WriteLine( "BT-> Headset: Init" );
            SetBTStatusText("HeadSet: disconnected");
            if ( skype != null )
                skype . SwitchToDefault ( );
            if ( i_yellow != null )
            {
                notifyIcon.Icon = i_yellow;
                Icon = i_yellow;
            }
        }

        private void bt_OnAudioConnected ( )
        {
            Log . WriteLine ( "BT-> Headset: Audio" );
            SetBTStatusText ( "Headset: audio" );
        }

        private void bt_OnAudioDisconnected ( )
        {
            Log . WriteLine ( "BT-> Headset: Standby" );
            SetBTStatusText ( "HeadSet: connected" );
            // Losing the audio link ends any call and returns to standby with default audio,
            // leaving the headset connected.
            if ( skype != null )
                skype . StopCalls ( );
            SetState ( S_STANDBY );
            if ( skype != null )
                skype . SwitchToDefault ( );
            if ( i_green != null )
            {
                notifyIcon.Icon = i_green;
                Icon = i_green;
            }
        }

        private void bt_OnHeadsetError ( )
        {
            // The repair dialog is modal, so it is posted to the UI thread and not shown from the
            // event thread.
            BeginInvoke ( new MethodDelegate ( ShowRepairForm ) , null );
        }

        private void ShowRepairForm ( )
        {
            RepairForm repairForm = new RepairForm();
            repairForm . ShowDialog ( );
        }

        /// <summary>
        /// The blocks below are plain ifs checked one after another against the current state. A
        /// block that changes state, such as Identify or SetState, decides which later blocks still
        /// run in the same press.
        /// </summary>
        private void bt_OnButtonPressed ( )
        {
            Log.WriteLine( "BT-> Button Pressed" );

            if ( state == S_STANDBY )
            {
                // In standby, identification starts only if nothing else holds the audio manager.
                if ( bt . AudioManager . GetUserCount ( ) > 0 )
                {
                    return; // just a bug and user should repress the button
                }

                Identify ( );
            }

            // Playing the identified tag: the press stops playback and returns to idle.
            if ( state == S_PLAYIDENTIFIEDTAG )
            {
                // Playback stops and the form returns to standby before the audio is released.
                StopPlay ( true );
                SetState ( S_STANDBY );
                bt.AudioManager.Release(-S_IDENTIFY);
            }

            // In a call, incoming or outgoing
            if ( state == S_INCOMING_CALL || state == S_OUTGOING_CALL )
            {
                // Any active voice mail is stopped before the calls end.
                if ( skype . VoiceMailID != "" )
                    skype . StopVoiceMail ( );
                skype . StopCalls ( ); // even if intercepting call ...
            }

            // Ringing: the ringing tag stops, the audio link returns to Bluetooth, and the call is
            // accepted only with a valid license.
            if ( state == S_RINGING )
            {
                // A ringing tag that is playing is stopped and cleared, and the audio moves back
                // to Bluetooth before the call is answered.
                if ( ringingtag != "" )
                {
                    StopPlay ( true );
                    ringingtag = "";
                    bt.AudioManager.Release(-S_RINGING);
                    skype.SwitchToBluetooth();
                }
                // Without a valid license the press only silences the ringing tag; the call is not
                // accepted.
                if ( ! licenseOK ) return;
                SetState ( S_INCOMING_CALL );
                IncomingCallsCounterInc ( );
                skype . AcceptCall ( );
            }

            // Before the call: the press releases the audio and returns to idle.
            if ( state == S_BEFORECALL )
            {
                // The audio is released before the state returns to standby.
                bt.AudioManager.Release(-S_IDENTIFY);
                SetState(S_STANDBY);
            }
        }

        private void bt_OnReject ( )
        {
        }

        #endregion

        #region Updates

        /// <summary>
        /// Only the button for the opposite action is enabled, so the two buttons always show the
        /// current setting.
        /// </summary>
        private void SetAutomaticUpdates ( bool state )
        {
            automaticUpdates = state;
            b_autoUpdateOn . Enabled = ! state;
            b_autoUpdateOff . Enabled = state;
        }

        private void UpdateLastUpdate ( )
        {
            // Shows the stored last-update time as a long date followed by a long time.
            l_lastUpdate . Text = lastUpdate . ToLongDateString ( ) + " " + lastUpdate . ToLongTimeString ( );
        }

        private void b_autoUpdateOn_Click ( object sender , System . EventArgs e )
        {
            SetAutomaticUpdates(true);
        }

        private void b_autoUpdateOff_Click ( object sender , System . EventArgs e )
        {
            SetAutomaticUpdates(false);
        }

        /// <summary>
        /// Shows a modal box titled Info with a warning icon, owned by this form.
        /// </summary>
        private void ShowMessage ( string message )
        {
            MessageBox . Show ( this , message , "Info" , MessageBoxButtons . OK , MessageBoxIcon . Warning );
        }

        #endregion
    }
}
