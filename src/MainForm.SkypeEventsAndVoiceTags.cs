/*
 * Handles events from a Skype connection and runs a voice-tag feature on a Bluetooth headset. The
 * feature records a spoken name for each contact, plays it back, and matches a spoken name against
 * the stored tags to place a call. Skype events keep the in-memory contact list and the per-user
 * profile directory in step, and connection changes start or stop the web-service login thread.
 * Each audio activity here first asks bt.AudioManager for audio under a request id and only begins
 * work when its callback reports audio started. Local activities use the negated state as the id
 * and calls use the call id; release uses the same id. Recording and playback are chained through
 * the recordFinished and playFinished completion delegates, so identification runs as: readiness
 * test, bell, record, compare, play the matched tag, then a BeforeCall thread.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.Resources;
using System.Threading;
using System.Reflection;

namespace ZenvaLio
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		
		#region Event Handlers
	
		// Skype Event Handlers	
	
		#region Connection/disconnection

		private void skype_Connected(string user_id)
		{
			skype.ManageAudio=manageSkypeAudio;

			// turn off balloon pending authorization tip
			balloonTimer.Stop();

			Log.WriteLine("Skype Event: connected");

			SetSkypeStatusText("Skype: connected");

			SetContextHelp(CH_DEFAULT);

			skypeID=user_id;
			profileDir=profilesDir+"\\"+skypeID;

			string oldProfileDir=oldProfilesDir+"\\"+skypeID;
			// A profile found under the old profiles location is copied into the new one and then
			// deleted; any exception is only logged and connecting continues.
			if (Directory.Exists(oldProfileDir)==true)
			{
				try 
				{
					// copy all tags to new location 
					copyDirectory(new DirectoryInfo(oldProfileDir),new DirectoryInfo(profileDir),true);
	 
					// delete old
					DirectoryInfo di = new DirectoryInfo(oldProfileDir); 
					di.Delete(true);
					
			   }
				catch(Exception fe)
				{
					Log.WriteLine("Exception while moving profile dir: "+fe.ToString());
				}
			}


			// Runs after profileDir is set and any old profile has been moved, so the profile
			// loads from the new location.
			LoadProfile();

			skype.SwitchToDefault();

			// begin server interaction
			// login to web service

			if (loginThread!=null)
			{
				loginThread.Abort();
				loginThread=null;
			}
			loginThread=new Thread(new ThreadStart(LoginToWebService));
			loginThread.Name="loginWS";
			loginThread.Start();
		}

		private void skype_Disconnected()
		{
			// if update/login thread is on the way ask it to abort at once
			if (updateThread!=null)
			{
				// Sets the event for the worker and then joins it, so this handler blocks until
				// the update thread has ended.
				e_finishUpdate.Set(); // signal thread
				if (updateThread!=null)
					updateThread.Join();
				updateThread=null;
			}

			if (loginThread!=null)
			{
				e_finishLogin.Set(); // signal thread
				if (loginThread!=null)
					loginThread.Join();
				loginThread=null;
			}

			// The reset value is shown on screen through UpdateLicenseType, which is posted to the
			// UI thread with BeginInvoke.
			licenseType=-1; // -1:unlicensed, 0:trial, 1:full
			BeginInvoke(new MethodDelegate(UpdateLicenseType));

			
			balloonTimer.Stop();

			SetContextHelp(CH_SKYPEDISCONNECTED);


			Log.WriteLine("Skype Event: disconnected");

			// Saved before the contact list is cleared below.
			SaveProfile();

			SetSkypeStatusText("Skype: disconnected");

			// contacts stays null until the first contacts event, so a disconnect before that
			// skips the clear.
			if (contacts!=null)
			{
				contacts.Clear();
			}
			UpdateContactList();

			StopBT();

			BeginInvoke(new MethodDelegate(ClearLicenseLabel));

		}

		#endregion

		#region Contacts list management

		private void skype_Contacts(SkypeContactList contacts)
		{
			Log.WriteLine("Skype Event: contacts");
			// The list object itself is taken over, and its ProfileDir is pointed at the current
			// user's profile.
			this.contacts=contacts;

			this.contacts.ProfileDir=profileDir;


			UpdateContactList();
		}

		private void skype_ContactFocused(string contact_id)
		{
			Log.WriteLine("Skype Event: contact focused "+contact_id);

		}

		private void skype_ContactAdded(SkypeContact newContact)
		{
			Log.WriteLine("Skype Event: contact added "+newContact.ToString(true));

			// check for SkypeOut tag move
			if (newContact.OnlineStatus=="SKYPEOUT")
			{
				if ((DateTime.Now-skypeOutDeletionTime).TotalSeconds<2.0)
				{
					if (skypeOutTag!="")
					{
						// checked for saved out tags, if exists move them (wav and cep)

						string newt=profileDir+"\\"+newContact.ID;

												
							File.Move(skypeOutTag+".wav",newt+".wav");
							File.Move(skypeOutTag+".cep",newt+".cep");

						skypeOutTag="";
					}
				}
			}
			
			// Added only when no contact with this ID exists yet, so repeated events do not create
			// duplicates.
			if (contacts[newContact.ID]==null)
			{
				contacts.Add(newContact);
				UpdateContactList();
			}
		}



		private void skype_ContactRemoved(string user_id)
		{
			Log.WriteLine("Skype Event: contact removed");

			// An unknown ID is only logged; nothing is removed.
			if (contacts[user_id]==null)
			{
				Log.WriteLine("Contact removal: contact not found");
				return;
			}

			if (contacts[user_id].VoiceTag)
			{
				

				// if earloer there is a skypOut tag saved, delete it
				if (skypeOutTag!="")
				{
					// delete the old one!
					try
					{
						File.Delete(skypeOutTag+".wav");
						File.Delete(skypeOutTag+".cep");
					}
					catch
					{
					}
					skypeOutTag="";
				}

				string tag=profileDir+"\\"+contacts[user_id].ID;

				// A SkypeOut contact's files are kept and their path and time recorded for a
				// possible re-add; any other contact's tag files are deleted.
				if (contacts[user_id].OnlineStatus=="SKYPEOUT")
				{
					skypeOutTag=tag;
					skypeOutDeletionTime=DateTime.Now;

				}
				else
				{
					try
					{
						File.Delete(tag+".wav");
						File.Delete(tag+".cep");
					}
					catch
					{


					}
				}

			}

			contacts.Remove(user_id);
			UpdateContactList();
		}



		private void skype_UserStatusChanged(string user_id, string status)
		{
			Log.WriteLine("Skype Event: user status changed "+user_id+" status: "+status);


			// Ignored until the list is loaded or when the contact is unknown; the same guard
			// opens each of the user-change handlers below.
			if (contacts==null || contacts[user_id]==null)
				return;

			contacts[user_id].OnlineStatus=status;
			UpdateContactList();
		}


		private void skype_UserDisplayNameChanged(string user_id, string displayName)
		{
			Log.WriteLine("Skype Event: user display name changed "+user_id+" new name: "+displayName);

			if (contacts==null || contacts[user_id]==null)
				return;
			
			contacts[user_id].Displayname=displayName;
			UpdateContactList();
		}

		private void skype_UserCallForwardingChanged(string user_id, bool state)
		{
			Log.WriteLine("Skype Event: user call forwarding changed "+user_id+" state:"+state);

			if (contacts==null || contacts[user_id]==null)
				return;
			
			contacts[user_id].CallForwardingActive=state;
			UpdateContactList();
		}
		private void skype_UserVoiceMailChanged(string user_id, bool state)
		{
			Log.WriteLine("Skype Event: user voice mail changed "+user_id+" state:"+state);

			if (contacts==null || contacts[user_id]==null)
				return;
			
			contacts[user_id].VoiceMail=state;
			UpdateContactList();
		}


		private void skype_UserBuddyStatusChanged(string user_id, int status)
		{

			
			Log.WriteLine("Skype Event: user buddy status changed "+user_id+" status:"+status);


			if (contacts==null || contacts[user_id]==null)
				return;

			// Status 3 is taken as SkypeOut. Any other status on a tagged contact gets the same
			// treatment as a removal: a SkypeOut contact's files are parked, and other contacts
			// lose their files and their VoiceTag flag.
			if (status!=3) // !SKYPEOUT
			{
				if (contacts[user_id].VoiceTag)
				{
					// if earloer there is a skypOut tag saved, delete it
					if (skypeOutTag!="")
					{
						// delete the old one!
						try
						{
							File.Delete(skypeOutTag+".wav");
							File.Delete(skypeOutTag+".cep");
						}
						catch
						{

						}
						skypeOutTag="";
					}

					string tag=profileDir+"\\"+contacts[user_id].ID;
					// delete wav and cep files for this contact

					if (contacts[user_id].OnlineStatus=="SKYPEOUT")
					{
						skypeOutTag=tag;
						skypeOutDeletionTime=DateTime.Now;
					}
					else
					{
						try
						{
							
							File.Delete(tag+".wav");					
							File.Delete(tag+".cep");
						}
						catch
						{
												
						}
						contacts[user_id].VoiceTag=false;
					}
				}
			}
			else // SKYPEOUT
			{
				// Moving into status 3 within 2 seconds of a parking hands the parked files to
				// this contact, using the same window as skype_ContactAdded.
				if (contacts[user_id].OnlineStatus=="SKYPEOUT")
				{
					if ((DateTime.Now-skypeOutDeletionTime).TotalSeconds<2.0)
					{
						if (skypeOutTag!="")
						{
							// checked for saved out tags, if exists move them (wav and cep)

							string tag=profileDir+"\\"+contacts[user_id].ID;

							File.Move(skypeOutTag+".wav",tag+".wav");
							File.Move(skypeOutTag+".cep",tag+".cep");

							skypeOutTag="";


						}
					}
				}
				
			}

			// Stored after the tag handling, so the handling above runs before the new buddy
			// status is recorded.
			contacts[user_id].BuddyStatus=status;
			UpdateContactList();
		}

		private void skype_UserBlockedChanged(string user_id, bool state)
		{
			Log.WriteLine("Skype Event: user blocked status changed "+user_id+" status:"+state);

			if (contacts==null || contacts[user_id]==null)
				return;

			contacts[user_id].Blocked=state;
			
			UpdateContactList();
		}

		#endregion

		private void BusyFinish()
		{
			// Stops the headset's audio and routes Skype audio back to its default device.
			bt.StopAudio();
			skype.SwitchToDefault();
		}


		#region Call handling

		private void skype_CallDuration(int minutes, int seconds)
		{

		}
    
		private void skype_IncomingCall(int call_id, string partner)
		{
			
			if (bt==null)
				return;

			// Calls are not handled when there is no headset or it is off or busy.
			if (bt.State==BluetoothState.Off || bt.State==BluetoothState.Busy)
				return; // plugged but turnned off ?

			// An incoming call cancels any recording or playback in progress. The audio request is
			// released under the negated state value before the ringing request is made.
			if (state==States.Identifying || state==States.Tagging)
			{
				StopRecord(true);
				bt.AudioManager.Release(-state);
				SetState(States.Idle);
			}

			if (state==States.Playing)
			{
				StopPlay(true);
				bt.AudioManager.Release(-state);
				SetState(States.Idle);
			}

			// prepare ringing tag
			ringingtag="";
			alternatetag="";
			alternateStatus=false;

			// A contact with a voice tag rings with its own recording, alternating with the
			// built-in ring resource; other callers hear only the built-in ring.
			SkypeContact sc=contacts[partner];
			if (sc!=null && sc.VoiceTag)
			{
				ringingtag=profileDir+"\\"+sc.ID+".wav";
				alternatetag="ZenvaLio.Audio.ring.wav";
			}
			else
			{
				ringingtag="ZenvaLio.Audio.ring.wav";
				alternatetag="";
			}
		
			// Ringing starts only when the audio manager grants the ringing request, reported as audio
			// started in RingingAudioEvents.
			bt.AudioManager.Request(-States.Ringing,new AudioDelegate(RingingAudioEvents));
		}

		private void RingingTagStop()
		{
			// Acts as the completion delegate of every ringing playback and restarts playback with
			// itself, so ringing loops until ringingtag is cleared and StopPlay(true) skips this
			// callback. alternateStatus starts false, so a tagged caller hears name, name, ring,
			// name, ring and so on.
			if (ringingtag!="")
			{
				string tag="";
				if (alternatetag!="")
				{
					if (alternateStatus==true)
						tag=alternatetag;
					else
						tag=ringingtag;
					alternateStatus=!alternateStatus;
				}
				else
					tag=ringingtag;

				StartPlay(new MethodDelegate(RingingTagStop),tag);
			}
		}

		private void StartRinging()
		{
			// The first playback always uses ringingtag; the alternation starts from the first
			// completion.
			SetState(States.Ringing);
			StartPlay(new MethodDelegate(RingingTagStop),ringingtag);
		}

		private void StopRinging()
		{
			StopPlay(true);
			SetState(States.Idle);
		}

		private void RingingAudioEvents(int requestID, int evCode)
		{
			if (evCode==AudioManager.EV_AUDIO_STARTED)
			{
				// Both actions are posted to the UI thread because the audio events may arrive
				// from elsewhere.
				BeginInvoke(new MethodDelegate(StartRinging));
			}
			if (evCode==AudioManager.EV_AUDIO_STOPPED)
			{
				BeginInvoke(new MethodDelegate(StopRinging));
			}
		}
		
		private void skype_OutgoingCall(int call_id, string partner)
		{
			
			if (bt==null)
				return;

			if (bt.State==BluetoothState.Off || bt.State==BluetoothState.Busy)
				return; // plugged but turnned off ?

			// An outgoing call requests audio under its call id; CallAudioEvents moves Skype audio
			// to the headset once the request is granted.
			OutgoingCallsCounterInc();
    
			SetState(States.CallingOutgoing);

			bt.AudioManager.Request(call_id,new AudioDelegate(CallAudioEvents));
		}

		void skype_CallStarted(int call_id)
		{
			// An answered call ends any ringing first and releases the ringing request, so the
			// call's own request can then take the audio.
			if (ringingtag!="")
			{
				StopPlay(true);
				ringingtag="";
				bt.AudioManager.Release(-States.Ringing);
			}
			
			IncomingCallsCounterInc();
    
			SetState(States.CallingIncoming);

			bt.AudioManager.Request(call_id,new AudioDelegate(CallAudioEvents));
		}

		private void CallAudioEvents(int requestID, int evCode)
		{
			// The call's audio request uses the call id as its request id. Audio started routes Skype
			// to the headset; audio stopped routes it back and ends that call.
			if (evCode==AudioManager.EV_AUDIO_STARTED)
			{

				skype.SwitchToBluetooth();
			}

			if (evCode==AudioManager.EV_AUDIO_STOPPED)
			{
				skype.SwitchToDefault();
				// requestID is the call id here, so losing the audio ends that Skype call.
				skype.FinishCall(requestID.ToString());
			}
		}

		private void skype_CallFinished(int call_id)
		{

			if (bt==null)
				return;

			if (bt.AudioManager==null)
				return;

			// A call that ends while still ringing stops the ringing loop and releases the ringing
			// request.
			if (ringingtag!="")
			{
				StopPlay(true);
				ringingtag="";
				bt.AudioManager.Release(-States.Ringing);
			}
			
			bt.AudioManager.Release(call_id);

			// The form returns to Idle only when no other call is active.
			if (skype.CallManager.ActiveCount==0)
				SetState(States.Idle);
			
		}
	

		#endregion

		#region Misc. event handlers

		private void skype_Refused()
		{
			Log.WriteLine("Skype Event: refused");
			MessageBox.Show(this,"You have configured Skype to deny zenvalio access. To correct this, please open Skype and go to 'tools/options/Privacy/Manage other programs' access to Skype and change setting for zenvalio to 'Allow this program to use Skype'.","Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			// forceQuit is set before Close so the form closes.
			forceQuit=true;
			Close();
		}

		private void skype_PendingAuthorization()
		{
			Log.WriteLine("Skype Event: pending authorization");

			// The reminder balloon is armed only while not attached; skype_Authorized and
			// skype_Connected stop the timer again.
			if (skype.Attached==false)
				balloonTimer.Start();
		}

		private void skype_Authorized()
		{
			Log.WriteLine("Skype Event: authorized");

			// turn off balloon pending authorization tip
			balloonTimer.Stop();
		}

		private void skype_Connecting()
		{
			// Same teardown as a disconnect, except the headset is stopped first and the contact
			// list is left in place.
			StopBT();

			
			if (updateThread!=null)
			{
				e_finishUpdate.Set(); // signal thread
				if (updateThread!=null)
					updateThread.Join();
				updateThread=null;
			}

			if (loginThread!=null)
			{
				e_finishLogin.Set(); // signal thread
				if (loginThread!=null)
					loginThread.Join();
				loginThread=null;
			}

			licenseType=-1; // -1:unlicensed, 0:trial, 1:full
			BeginInvoke(new MethodDelegate(UpdateLicenseType));


			SaveProfile();

			Log.WriteLine("Skype Event: connecting");

			SetSkypeStatusText("Skype: connecting");
	
			SetContextHelp(CH_CONNECTING);


			BeginInvoke(new MethodDelegate(ClearLicenseLabel));

			
		}



		private void balloonTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// The timer stops itself, so the reminder shows once for each start.
			balloonTimer.Stop();
			ZenvaLioX.NotifyIcon ni=new ZenvaLioX.NotifyIcon();
			ni.ShowBalloon(1,"zenvalio","Please select 'allow this program to use skype' when prompted.",10*1000);


		}
		#endregion

		#endregion

        
		void LogActiveCalls(string message)
		{
		}

		void AddCall(string call_id)
		{
		}

		void CloseActiveCalls() // close calls from list
		{
		}

		void RemoveCall(string call_id)
		{
		}


		/// <summary>
		/// Opens the headset input, blocks on ev_stopTestRecord until TestAudioCaptured has seen
		/// two blocks, and returns the energy of the last one. The device index comes from matching
		/// the headset's device name, as explained below.
		/// </summary>
		private  double TestRecord()
		{
			// get audio device index
			StringList names=Win32.GetAudioInDevices();

			// The device index is found by matching the headset's audio device name. IndexOf
			// returns -1 if there is no match.
			int id=names.IndexOf(skype.BluetoothAudioDevice);

			WaveFormat waveFormat=new WaveFormat(Configuration.SamplingRate,Configuration.BitsPerSample,1);

			// Bytes per block, for example 0.1 s at 8000 Hz with 16-bit samples gives 0.1 * 8000 *
			// 2 = 1600 bytes.
			int audioBufferSize=(int)(Configuration.BlockDuration*Configuration.SamplingRate*(Configuration.BitsPerSample/8));

			ev_stopTestRecord.Reset();
			test_blockCounter=0;
			audioRecorder=new WaveInRecorder(id,waveFormat,audioBufferSize,5,new BufferDoneEventHandler(TestAudioCaptured));
			ev_stopTestRecord.WaitOne();
			audioRecorder.Dispose();
			audioRecorder=null;

			return test_energy;
		}

		private void TestAudioCaptured(IntPtr data, int size)
		{
			if (recordBuffer==null || recordBuffer.Length<size)
				recordBuffer=new byte[size];

			AudioBlock block;

			if (Configuration.BitsPerSample ==8)
				block=new AudioBlock8(size);
			else
				block=new AudioBlock16(size);

			block.Marshal(data);
			// Overwritten on every block, so TestRecord returns the energy of the second block.
			test_energy=block.Energy;

			Log.WriteLine("Test energy="+test_energy+" size="+size);

			test_blockCounter++;

			if (test_blockCounter==2)
				ev_stopTestRecord.Set();

		}


		private bool WaitForRecord()
		{
			// Repeats the test up to 50 times with a 200 ms pause until a block's energy reaches
			// 100. Failure therefore takes at least 50 tests plus 10 s of sleep. RecordTag and
			// IdentifyTag run on the UI thread, so this wait blocks it.
			double e=0.0;

			int reps=0;
			
			do 
			{
				DateTime dt1=DateTime.Now;

				e=TestRecord();

				DateTime dt2=DateTime.Now;
				TimeSpan ts=dt2-dt1;

				Log.WriteLine("test duration(ms)="+ts.TotalMilliseconds);

				Thread.Sleep(200);

				reps++;

			}
            while (e<100.0 && reps<50);

			// After a successful test, a further 500 ms passes before returning true.
			if (e>=100.0)
				Thread.Sleep(500);

			return e>=100.0;
		}



		void DebugOutput(string text)
		{
			Log.WriteLine(text);
		}

		void TextOutput(string text)
		{
			tw.WriteLine(text);
		}
	
		private void StartRecord(MethodDelegate OnRecordFinished)
		{
			recordFinished=OnRecordFinished;
			try
			{

				// The level bar uses a natural-log scale: ln(128) is about 4.85, so 8-bit gives 5;
				// ln(32768) is about 10.4, so 16-bit gives 11.
				if (Configuration.BitsPerSample ==8)
					pb_level.Maximum=(int)Math.Log(128)+1;
				else
					pb_level.Maximum=(int)Math.Log(32768)+1;



				// get audio device index
				StringList names=Win32.GetAudioInDevices();

				int id=names.IndexOf(skype.BluetoothAudioDevice);

				audioRecording=new AudioRecording(Configuration.SamplingRate,Configuration.BitsPerSample);

				WaveFormat waveFormat=new WaveFormat(Configuration.SamplingRate,Configuration.BitsPerSample,1);

				int audioBufferSize=(int)(Configuration.BlockDuration*Configuration.SamplingRate*(Configuration.BitsPerSample/8));

				// The silence and length limits are converted from seconds to whole blocks. For
				// example, with 1 s of silence, a 5 s maximum and 1600-byte blocks at 8000 Hz
				// 16-bit: 16000/1600 = 10 silent blocks and 80000/1600 = 50 blocks.
				threshold_silence_count=(int) (Configuration.SilenceDuration*Configuration.SamplingRate*(Configuration.BitsPerSample/8));
				threshold_silence_count/=audioBufferSize;

				
				max_block_count=(int) (Configuration.MaxDuration*Configuration.SamplingRate*(Configuration.BitsPerSample/8));
				max_block_count/=audioBufferSize;

				silent_block_count=0;

				audioRecorder=new WaveInRecorder(id,waveFormat,audioBufferSize,Configuration.AudioBufferCount,new BufferDoneEventHandler(AudioCaptured));

				max_energy=0.0;
				block_count=0;
				silent_block_count=0;
			}
			catch(Exception e)
			{
				// show a modal dialog with error
				ShowErrorInfo info=new ShowErrorInfo();
				
				info.Title="Error";
				info.Caption="An error occured while recording. Please try again. If the problem persists, try to re-start the application.";
				info.Context="Start Recording Error";
				info.Description=e.ToString();
	
				ShowErrorForm dlg=new ShowErrorForm(info);
				dlg.ShowDialog();
				// After the error dialog, the current audio request is released and the state
				// returns to Idle.
				WaitRecordErrorStop();
				
			}
		}

		private void StopRecord(bool abort)
		{
			try
			{
				try
				{
					if (audioRecorder!=null)
					{
						audioRecorder.Dispose();
						audioRecorder=null;


						// Noise removal uses 70% of the silence threshold, for example 7 blocks
						// when the threshold is 10, and runs only when a recorder was open.
						audioRecording.RemoveNoise((int) (threshold_silence_count*0.7f),true);

					}
				}
				catch(Exception se)
				{
					ShowErrorInfo info=new ShowErrorInfo();
				
					info.Title="Error";
					info.Caption="An error occured while recording. Please try again. If the problem persists, try to re-start the application.";
					info.Context="Stop Recording Error";
					info.Description=se.ToString();
	
					ShowErrorForm dlg=new ShowErrorForm(info);
					dlg.ShowDialog();
				}

			}
			finally
			{
				audioRecorder=null;
			}

			SetAudioLevel(0);

			// abort true, used when audio is taken away or a call arrives, skips the completion
			// step; an error shown above still lets a normal stop run it.
			if (recordFinished!=null && abort==false)
				recordFinished();
		}

		private void AudioCaptured(IntPtr data, int size)
		{
			if (recordBuffer==null || recordBuffer.Length<size)
				recordBuffer=new byte[size];
		
			AudioBlock block;

			if (Configuration.BitsPerSample ==8)
				block=new AudioBlock8(size);
			else
				block=new AudioBlock16(size);
			
			block.Marshal(data);
			
			audioRecording.Add(block);
			block_count++;

			double energy=block.Energy;
			if (energy>max_energy)
				max_energy=energy;
			
			// A block counts as silent when its energy is below 1% of the loudest block so far.
			// For example, with a peak of 50000, energy 400 gives r = 0.008 and counts as silent,
			// while 600 gives 0.012 and resets the run.
			double test_energy=Math.Pow(10.0,-5.0)*max_energy;
			double test_zcr=Math.Pow(10.0,-2.0);
			
			double r=energy/max_energy;
			Log.WriteLine("energy="+energy);
			if (r<test_zcr || energy<test_energy)
			{
				silent_block_count++;
			}
			else
				silent_block_count=0;

			int maxvalue=block.MaxValue;
			Log.WriteLine(maxvalue.ToString());

			BeginInvoke(new IntDelegate(SetAudioLevel),new object[]{block.MaxValue});

			// Equality tests fire once, when the silent run reaches the threshold or the block
			// count reaches the maximum. The stop is posted with abort false, so recordFinished
			// runs on the UI thread.
			if (silent_block_count==threshold_silence_count || block_count==max_block_count)
				BeginInvoke(new StopDelegate(StopRecord),new object[]{false});
		}


		private  void StartPlay(MethodDelegate OnPlayFinished, string filename)
		{
			playFinished=OnPlayFinished;
			
			/* skip wav heder information
			 * 1-4	"RIFF"
			 * 5-8	file length (this length less 8)
			 * 9-12	"WAVE"
			 * 13-16	"fmt "
			 * 17-20	length of format data as listed above
			 * 21-22	type of format (1=PCM)
			 * 23-24	number of channels
			 * 25-28	sample rate
			 * 29-32	(Sample Rate * BitsPerSample * Channels) / 8
			 * 33-34	(BitsPerSample * Channels) / 8 
			 * 35-36    bits per sample
			 * 37-40	"data"
			 * 41-44    size of data section
			 * 45 .. 	data 
			 */

			// read file

            if (filename.StartsWith("ZenvaLio.Audio.")) // resource
			{
				// Names with the ZenvaLio.Audio. prefix are sounds embedded in the assembly;
				// anything else is opened as a file path. stream and reader are fields shared with
				// AudioBufferFiller and StopPlay.
				Assembly asm=this.GetType().Assembly;

				stream = asm.GetManifestResourceStream(filename);
			}
			else // file
			{
				stream=new FileStream(filename,System.IO.FileMode.Open,System.IO.FileAccess.Read);
			}
			
			reader = new System.IO.BinaryReader(stream);

			// If the header cannot be read, playback ends at once: the file is closed and
			// playFinished runs.
			if (!AudioRecording.ReadWAVHeader(reader,out play_srate,out play_bps,out play_scount))
			{
				StopPlay(false);
				return;
			}


			if (play_bps ==8)
				pb_level.Maximum=(int)Math.Log(128)+1;
			else
				pb_level.Maximum=(int)Math.Log(32768)+1;

			// get audio device index
			StringList names=Win32.GetAudioOutDevices();

			int id=names.IndexOf(skype.BluetoothAudioDevice);

			Log.WriteLine("Playback formats");
			Win32.OutputAudioFormats(Win32.GetAudioOutFormats(id),new TextDelegate(DebugOutput));

			// The end of playback is set by this timer, and playTimer_Tick calls StopPlay(false).
			// For example, 16000 samples at 8000 Hz and 16 bits give 2 * 500 + 500 = 1500 ms.
			playTimer.Interval=((play_scount/play_srate)*(8000/play_bps))+500;

			playTimer.Start();

			WaveFormat waveFormat=new WaveFormat(play_srate,play_bps,1);

			// Same block size rule as recording, but with the file's rate and sample size.
			int audioBufferSize=(int)(Configuration.BlockDuration*play_srate*(play_bps/8));

			
			audioPlayer=new WaveOutPlayer(id,waveFormat,audioBufferSize,Configuration.AudioBufferCount,false,new BufferFillEventHandler(AudioBufferFiller));
			
			playing=true;

		}

		private void AudioBufferFiller(IntPtr data, int size)
		{

			if (playBuffer==null || playBuffer.Length<size)
				playBuffer=new byte[size];

			// Once StopPlay has cleared reader, the device buffer is left unfilled.
			if (reader==null)
				return;

			AudioBlock block;

			if (play_bps ==8)
				block=new AudioBlock8(reader,size);
			else
				block=new AudioBlock16(reader,size);

			block.CopyTo(ref playBuffer);

			
			// fill the rest with space

			if (block.Size<size)
			{
				// A short last block is padded to the full size: byte 127 for 8-bit samples and 0
				// for 16-bit ones.
				for (int i=block.Size;i<size;i++)
				{
					if (play_bps ==8)
						playBuffer[i]=127;
					else
						playBuffer[i]=0;
				}
			}
				
			// transfer buffer to output device
			Marshal.Copy(playBuffer, 0, data, size);

			// monitor buffer 

			BeginInvoke(new IntDelegate(SetAudioLevel),new object[]{block.MaxValue});

		}
			
		private void StopPlay(bool abort)
		{
			try
			{
				// Disposal errors are swallowed; the finally block still stops the timer and
				// closes the player, reader and stream every time.
				if (audioPlayer!=null)
					audioPlayer.Dispose();
			}
			catch
			{
				
			}
			finally
			{
			if (playBuffer!=null)
					playBuffer=null;

				playTimer.Stop();

				audioPlayer=null;
				playing=false;

				if (reader!=null)
				{
					reader.Close();
					reader=null;
				}
				if (stream!=null)
				{
					stream.Close();
					stream=null;
				}

				audioPlayer=null;
				SetAudioLevel(0);
			}

			// Only a normal end runs playFinished, which is how bell, tag, ringing and error
			// sounds chain to their next step; abort true ends such a chain.
			if (playFinished!=null && abort==false)
                playFinished();
						
		}

		private void playTimer_Tick(object sender, System.EventArgs e)
		{
			StopPlay(false);
		}


		private void RecordTagFinished()
		{
			// The tagging audio is released before the files are written and checked.
			bt.AudioManager.Release(-States.Tagging); 

			SkypeContact s=contacts[selected_id];

			
			// copy wav file to profile for the given tag

			if (Directory.Exists(profileDir)==false)
			{
				Directory.CreateDirectory(profileDir);
			}

			string tag=profileDir+"\\"+s.ID;

			// The tag is stored under the contact's ID. When the result is 0, the code expects a
			// .cep file beside the .wav.
			audioRecording.Write(tag+".wav",true);

			int result=Bluetooth.Create(tag+".wav",Configuration.SilenceDuration);

			Log.WriteLine("RecordTagFinished::Bluetooth.Create result="+result);

			long fileSize=0;
			if (result==0)
			{
				FileStream f=new FileStream(tag+".cep",System.IO.FileMode.Open,FileAccess.Read);
				fileSize=f.Length;
				f.Close();
			}

			// A tag is accepted only when the result is 0 and the .cep holds at least 1024 bytes;
			// otherwise both files are deleted and VoiceTag is left unchanged.
			if (result!=0 || fileSize<1024)
			{
				Log.WriteLine("RecordTag::Bluetooth.Create result="+result);
				SetContextHelp(CH_INVALIDVOICETAG);
				MessageBox.Show(this,"Could not extract a viable voice tag, please try again. See help box for tips on how to set voice tags.","Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning);

				// remove tag files

				try
				{
					File.Delete(tag+".wav");
					File.Delete(tag+".cep");
				}
				catch
				{
				}
				
			}	
			else
			{
				// record ok
				s.VoiceTag=true;
				SetContextHelp(CH_DEFAULT);
			}

			// update contact status

			UpdateContactStatus(selected_index);
			SetTagButtons(true);
			SetState(States.Idle);
		}


		private void BellFinished()
		{
			// play bell has finished, start record
			StartRecord(new MethodDelegate(RecordTagFinished));
		}

		private void RecordTag()
		{

			// Runs on the UI thread after the tagging request was granted.
			SetState(States.Tagging);

			//wait until buffers are ready (voice can be discarded)
			if (WaitForRecord()==false)
			{
				// The warning box is posted, and the error sound's completion releases the current
				// request and returns to Idle.
				BeginInvoke(new MethodDelegate(WaitRecordError));

				StartPlay(new MethodDelegate(WaitRecordErrorStop),"ZenvaLio.Audio.error.wav");
				return;
			}

			// play bell
			StartPlay(new MethodDelegate(BellFinished),"ZenvaLio.Audio.bell.wav");
		}

		private void b_controlRecord_Click(object sender, System.EventArgs e)
		{
			if (bt==null)
				return;

			if (bt.State==BluetoothState.Off)
				return;

			// Ignored in every busy state, so only one audio activity is started at a time.
			if (state==States.Tagging || state==States.Playing || state==States.Identifying || state==States.Checking 
				|| state==States.CallingOutgoing || state==States.CallingIncoming || state==States.Calling || state==States.FinishingCall
				|| state==States.Ringing)
			{
				// ignore button
				return;
			}

			if (lv_contacts.SelectedIndices.Count==0)
			{
                MessageBox.Show(this,"To set a voice tag, first select one contact from the list on the left. See help box for tips on how to set voice tags.","Error");
				return;
			}

			// Recording starts only after the tagging request is granted, through
			// RecordTagAudioEvents. Because the grant arrives later, selected_id is set below before it
			// is used.
			bt.AudioManager.Request(-States.Tagging,new AudioDelegate(RecordTagAudioEvents));

			selected_index=lv_contacts.SelectedIndices[0];

			selected_id=(string) lv_contacts.Items[selected_index].Tag;
			if (selected_id=="")
			{
				return;
			}
		}

	
		/// <summary>
		/// Audio started means the audio was granted and audio stopped means it was taken away. Work
		/// is posted to the UI thread because these events may arrive from elsewhere.
		/// </summary>
		private void RecordTagAudioEvents(int requestID, int evCode)
		{
			if (evCode==AudioManager.EV_AUDIO_STARTED)
			{
				SetContextHelp(CH_RECORD);
				BeginInvoke(new MethodDelegate(RecordTag));
			}

			if (evCode==AudioManager.EV_AUDIO_STOPPED)
			{
				// Audio taken away stops the recording without running RecordTagFinished.
				BeginInvoke(new BoolDelegate(StopRecord),new object[]{true});
			}
		}

		private void PlayTagFinished()
		{
			SetContextHelp(CH_DEFAULT);
			// Releases the playing request and re-enables tag removal that PlayTag disabled.
			bt.AudioManager.Release(-States.Playing);
			b_removetag.Enabled=true;
			SetState(States.Idle);
		}

		private void PlayTag()
		{
			b_removetag.Enabled=false;
			SetState(States.Playing);
			// play wav file
			string s=profileDir+"\\"+selected_id+".wav";
		
			StartPlay(new MethodDelegate(PlayTagFinished),s);
		}
	

		private void b_playback_Click(object sender, System.EventArgs e)
		{
			if (bt==null)
				return;

			if (bt.State==BluetoothState.Off)
				return;


			if (state==States.Tagging || state==States.Playing || state==States.Identifying || state==States.Checking 
				|| state==States.CallingOutgoing || state==States.CallingIncoming || state==States.Calling || state==States.FinishingCall
				|| state==States.Ringing)
			{
				// ignore button
				return;
			}


			if (lv_contacts.SelectedIndices.Count==0)
			{
                MessageBox.Show(this,"To set a voice tag, first select one contact from the list on the left. See help box for tips on how to set voice tags.","Error");
				return;
			}

			selected_index=lv_contacts.SelectedIndices[0];

			selected_id=(string) lv_contacts.Items[selected_index].Tag;
			if (selected_id=="")
				return;

			string tag=profileDir+"\\"+selected_id+".wav";

			// Playback audio is requested only when the contact has a stored .wav.
			if (!File.Exists(tag))
				return;



			bt.AudioManager.Request(-States.Playing,new AudioDelegate(PlayTagAudioEvents));
		}

		private void PlayTagAudioEvents(int requestID, int evCode)
		{
			if (evCode==AudioManager.EV_AUDIO_STARTED)
			{
				SetContextHelp(CH_PLAY);
				BeginInvoke(new MethodDelegate(PlayTag));
			}

			if (evCode==AudioManager.EV_AUDIO_STOPPED)
			{
				// Audio taken away ends playback without running PlayTagFinished.
				BeginInvoke(new BoolDelegate(StopPlay),new object[]{true});
			}
		}

		// remove tag
		private void b_removetag_Click(object sender, System.EventArgs e)
		{
			if (lv_contacts.SelectedIndices.Count==0)
			{
				MessageBox.Show(this,"To set a voice tag, first select one contact from the list on the left. See help box for tips on how to set voice tags.","Error");
				return;
			}

			// Removal is refused only while a tag is playing or being recorded.
			if (state==States.Playing || state==States.Tagging)
				return;

			SetContextHelp(CH_REMOVETAG);

			int si=lv_contacts.SelectedIndices[0];
			string selected_id=(string) lv_contacts.Items[si].Tag;

			if (selected_id=="")
				return;

			SkypeContact sc=contacts[selected_id];

			// delete wav and cep files
			if (File.Exists(profileDir+"\\"+sc.ID+".wav"))
				File.Delete(profileDir+"\\"+sc.ID+".wav");
			
			// Each file is deleted only if it exists, and the flag is cleared either way.
			if (File.Exists(profileDir+"\\"+sc.ID+".cep"))
				File.Delete(profileDir+"\\"+sc.ID+".cep");

			sc.VoiceTag=false;


			UpdateContactStatus(si);
			SetTagButtons(false);
		}
		private void Identify()
		{
			bt.AudioManager.Request(-States.Identifying,new AudioDelegate(IdentifyAudioEvents));
		}

		private void WaitRecordError()
		{
			MessageBox.Show(this,"Recording device is not ready, please try again.","Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
		}
		private void WaitRecordErrorStop()
		{
			// Releases the request under the current state, Tagging or Identifying, whichever one
			// failed.
			bt.AudioManager.Release(-state); 
			SetState(States.Idle);
		}

		private void BeforeCall()
		{
			// Runs on its own thread. It releases the identifying audio and waits 2 s, then calls
			// only if the state is still Calling, so a state change in the meantime cancels the
			// call.
			bt.AudioManager.Release(-States.Identifying);
			SetState(States.Calling);
			
			Thread.Sleep(2000);
			if (state==States.Calling)
			{
				
				// Without a valid license the call is dropped, the state returns to Idle and the
				// headset audio stops.
				if (licenseOK==false)
				{
					SetState(States.Idle);
					bt.StopAudio();
					return;
				}
				
				if (skype!=null)
				{
					skype.SwitchToBluetooth();
					// make call after a few seconds

					SetState(States.CallingOutgoing);

					// Calls the contact picked by IdentifyTagFinished through selected_index.
					skype.CallUser(contacts[selected_index].ID);
				}

			}
		}

		private void MatchedTagFinished()
		{
			// BeforeCall runs on a new thread so its 2-second wait does not hold up the thread
			// that finished playback.
			Thread t=new Thread(new ThreadStart(BeforeCall));
			t.Name="BeforeCall";
			t.Start();
		}

		private void NoTagFinished()
		{
			// Releases the identifying request after the error sound has played.
			bt.AudioManager.Release(-States.Identifying); 

			SetState(States.Idle);
		}

		private void IdentifyTagFinished()
		{
			// evaluate and write temp file
			string tempf=baseDir+"\\id.wav";
			// The spoken name goes to a fixed temporary id.wav in baseDir, and its .cep is
			// compared below.
			audioRecording.Write(tempf,true);

			// create cep file for temp
			int result=Bluetooth.Create(tempf,Configuration.SilenceDuration);

			if (result!=0)
			{
				Log.WriteLine("IdentifyTagFinished::Bluetooth.Create result="+result);
				StartPlay(new MethodDelegate(NoTagFinished),"ZenvaLio.Audio.error.wav");
				SetContextHelp(CH_NOMATCH);
				return;
			}	
			// compare ceps with tags in profile dir

			tempf=baseDir+"\\id.cep";

			float best_distance=99999f;
			int best=-1;

			int voicetagscount=0;

			for (int i=0;i<contacts.Count;i++)
			{
				// Only unblocked, tagged contacts whose buddy status is neither Removed nor
				// Blocked are compared. They are counted even when their .cep is missing.
				if (contacts[i].Blocked==false && contacts[i].VoiceTag && contacts[i].BuddyStatus!=(int)BuddyStatus.Removed && contacts[i].BuddyStatus!=(int)BuddyStatus.Blocked)
				{
					string p=profileDir+"\\";
					p+=contacts[i].ID;
					p+=".cep";
					
					voicetagscount++;

					if (File.Exists(p))
					{
						float d=Bluetooth.Distance(tempf,p);

						if (d<best_distance)
						{
							best_distance=d;
							best=i;
						}
					}
				}
			}

			if (best!=-1)
				Log.WriteLine(contacts[best].ToString(false)+"("+best_distance+")");

			// best_distance starts at 99999, so no comparable tag means no match. For example,
			// distances 1.4 and 0.8 pick 0.8 and call; 1.2 and 1.5 play the error sound.
			if (best_distance<1.0)
			{
				selected_index=best;

				// play name tag
				string tag=profileDir+"\\"+contacts[selected_index].ID+".wav";

				SetState(States.Checking);

				StartPlay(new MethodDelegate(MatchedTagFinished),tag);
			} 
			else
			{
				StartPlay(new MethodDelegate(NoTagFinished),"ZenvaLio.Audio.error.wav");
				SetContextHelp(CH_NOMATCH);
			}

			// The closest contact is shown even when its distance was too large to accept.
			if (best!=-1)
				currentStatus.Text="Closest match: "+contacts[best].ToString(false)+"("+best_distance+")";

			// With no eligible tags, the no-voice-tag help replaces the page set above.
			if (voicetagscount==0)
				SetContextHelp(CH_NOVOICETAG);
		}

		private void IdentifyBellFinished()
		{
			// Records the spoken name once the bell has finished; IdentifyTagFinished then runs on
			// the recording's normal end.
			StartRecord(new MethodDelegate(IdentifyTagFinished));
		}

		private void IdentifyTag()
		{
			// Mirrors RecordTag: readiness test, then bell, then record, with the same error path.
			SetState(States.Identifying);
			//wait until buffers are ready (voice can be discarded)
			if (WaitForRecord()==false)
			{
				BeginInvoke(new MethodDelegate(WaitRecordError));

				StartPlay(new MethodDelegate(WaitRecordErrorStop),"ZenvaLio.Audio.error.wav");

				return;
			}

			// play bell
			StartPlay(new MethodDelegate(IdentifyBellFinished),"ZenvaLio.Audio.bell.wav");

		}
	}
}
