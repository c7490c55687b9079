/*
 * AudioManager shares one Bluetooth audio link among callers that have request IDs. Request and
 * Release keep a list of users, and callbacks from the link (AudioConnected and AudioDisconnected)
 * drive a small state machine. The link starts on the first request. After the last release it
 * stops only once a grace period passes without a new request. Each user's delegate gets started
 * and stopped events, and it is always called outside the lock.
 */
using System;
using System.Threading;
using System.Collections;

namespace ZenvaLio
{
	public class AudioUser
	{
		public int RequestID;
		public AudioDelegate Delegate;

		public AudioUser(int requestID, AudioDelegate d)
		{
			RequestID = requestID;
			Delegate = d;
		}
	}

	/// <summary>
	/// Summary description for AudioManager.
	/// </summary>
	public class AudioManager:IDisposable
	{
		public const int EV_AUDIO_STARTED = 1;
		public const int EV_AUDIO_STOPPED = 2;

		/// <summary>
		/// INIT means no link. START_REQUESTED waits for AudioConnected. AUDIO means the link is
		/// up. STOP_REQUESTED means a stop is pending. RESTART_AUDIO means a request arrived while
		/// a stop was pending.
		/// </summary>
		private const int S_INIT = 0;
		private const int S_START_REQUESTED = 1;
		private const int S_AUDIO = 2;
		private const int S_STOP_REQUESTED = 3;
		private const int S_RESTART_AUDIO = 4;

		
		
		private ArrayList users = new ArrayList();
		private int state;
		private Bluetooth bt;
		private Thread graceThread = null;
		private ManualResetEvent stopGraceThread = new ManualResetEvent(false);
		/// <summary>
		/// Given in seconds. The default of 10 gives a 10000 ms wait in GraceThread.
		/// </summary>
		public int GraceTime = 10;

		public AudioManager(Bluetooth bt)
		{
			state = S_INIT;
			this.bt = bt;
		}

		public void Request(int requestID, AudioDelegate d)
		{
			bool sendevent = false;

			lock(this)
			{
				Log.WriteLine("Audio.Request requestID="+requestID.ToString()+" users count="+users.Count.ToString());

				// Any request cancels a pending grace period, including a duplicate one.
				if (graceThread != null)
					stopGraceThread.Set();

				// A repeated ID is ignored and gets no started event.
				if (IndexOf(requestID)!=-1)
					return;

				users.Add(new AudioUser(requestID,d));

				if (state == S_INIT)
				{
					bt.StartAudio();
					state = S_START_REQUESTED;
				}

				if (state == S_AUDIO)
				{
					sendevent = true;
				}

				if (state == S_STOP_REQUESTED)
				{
					state = S_RESTART_AUDIO;
				}
			}

			if (sendevent)
				d(requestID,EV_AUDIO_STARTED);
		}

		public void Release(int requestID)
		{
			int index;

			lock(this)
			{
				index = IndexOf(requestID);
				if (index == -1)
					return;

				users.RemoveAt(index);

				Log.WriteLine("Audio.Release requestID="+requestID.ToString()+" users count="+users.Count.ToString());

				// If the last user leaves before the link is up, AudioConnected stops the link
				// right away instead of announcing it.
				if (users.Count == 0)
				{
					if (state == S_AUDIO)
					{
						stopGraceThread.Reset();
						graceThread = new Thread(new ThreadStart(GraceThread));
						graceThread.Start();
						return;
					}

					if (state == S_START_REQUESTED)
					{
						state = S_STOP_REQUESTED;
						return;
					}
				}
			}
		}

		public void AudioConnected()
		{
			lock (this)
			{
				// The stop request wins: no started event is sent, and the state stays
				// STOP_REQUESTED until AudioDisconnected returns it to INIT.
				if (state == S_STOP_REQUESTED)
				{
					bt.StopAudio();
					return;
				}

				state = S_AUDIO;	
			}

			BroadcastEvent(EV_AUDIO_STARTED);
		}

		public void AudioDisconnected()
		{
			bool sendevent = false;

			lock (this)
			{
				if (state == S_STOP_REQUESTED)
				{
					state = S_INIT;
					return;
				}

				if (state == S_AUDIO)
				{
					sendevent = true;
					state = S_INIT;
				}

				if (state == S_START_REQUESTED)
				{
					sendevent = true;
					state = S_INIT;
				}

				// A request came in while the stop was pending: its users stay and the link starts
				// again.
				if (state == S_RESTART_AUDIO)
				{
					bt.StartAudio();
					state = S_START_REQUESTED;
					return;
				}
			}

			if (sendevent)
				BroadcastEvent(EV_AUDIO_STOPPED);

			// After the link drops, every user is forgotten and has to call Request again.
			lock (this)
			{
				users.Clear();
			}
		}

		public int GetUserCount()
		{
			int state = 0;
			lock (this)
			{
				state = users.Count;
			}
			return state;
		}


		public void Dispose()
		{
			if (graceThread != null)
				stopGraceThread.Set();
		}
		
		private int IndexOf(int requestID)
		{
			for (int i=0;i<users.Count;i++)
			{
				AudioUser user = (AudioUser)users[i];
				if (user.RequestID == requestID)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// A copy of the list is iterated, so handlers can call Request or Release while the event
		/// is being sent.
		/// </summary>
		private void BroadcastEvent(int evCode)
		{
			ArrayList users;
			lock (this)
				users = (ArrayList)this.users.Clone();
			for (int i=0;i<users.Count;i++)
			{
				AudioUser user = (AudioUser)users[i];
				if (user.Delegate != null)
					user.Delegate(user.RequestID,evCode);
			}
		}

		private void GraceThread()
		{
			// WaitOne returns false on timeout, so only an uncancelled wait stops the audio. A
			// Request that cancels it as the wait ends is seen under the lock.
			if (!stopGraceThread.WaitOne(GraceTime*1000,false))
			{
				lock (this)
				{
					if (!stopGraceThread.WaitOne(0,false))
					{
						bt.StopAudio();
						// With STOP_REQUESTED set, the following AudioDisconnected returns to INIT
						// without a stopped event.
						state = S_STOP_REQUESTED;
					}
				}
			}

			graceThread = null;
			
		}

	}
}
