/*
 * These are serializable message classes for client-server exchanges. Every request carries a
 * session key. Every response carries a status, a message and a next session key. Login, update,
 * new-version and ad messages extend those bases with licenses, ads, settings, update details,
 * call counts and played-ad records. Fields that take enum values are declared as int, so the
 * nested enums only name the numbers.
 */
using System;

namespace ZenvaLio.Messages
{
	/// <summary>
	/// Summary description for Requests.
	/// </summary>
	[Serializable]
	public class Request
	{
		public int SessionKey;	
	}

	[Serializable]
	public class Response
	{
		public int NextSessionKey;
		/// <summary>
		/// This holds a StatusValues number. An unset field is 0, which reads as FAILED.
		/// </summary>
		public int Status;
		public string Message;

		public enum StatusValues
		{
			OK=1,
			FAILED=0
		}
	}

	[Serializable]
	public class LoginRequest:Request
	{
		/// <summary>
		/// MessengerType and OS hold numbers from the nested MessengerTypes and OSValues enums.
		/// </summary>
		public int MessengerType;
		public string UserAccount;
		public string LicenseKey;
		public string ClientVersion;
		public int OS;

		public enum MessengerTypes
		{
			Skype=1,
			Yahoo=2,
			LiveMessenger=3
		}

		public enum OSValues
		{
			Windows=1,
			Mac=2,
			Linux=3	
		}
	}

	[Serializable]
	public class LoginResponse:Response
	{
		public LicenseCollection Licenses;
		public AdCollection Ads;
		public Settings Settings;
		public Update Update;
		/// <summary>
		/// UserMessage is separate from the Message inherited from Response.
		/// </summary>
		public string UserMessage;
	}

	[Serializable]
	public class Settings
	{
		public int SessionValidationTime;
	}

	[Serializable]
	public class Update
	{
		public string Version;
		/// <summary>
		/// This holds an UpdateTypes number, where 0 means no update is available.
		/// </summary>
		public int UpdateType;
		public string URL;
		public string Message;

		public enum UpdateTypes
		{
			NoUpdateAvailable=0,
			SecurityRelease=1,
			BugfixRelease=2,
			FeatureRelease=3
		}
	}

	[Serializable]
	public class UpdateRequest:Request
	{
		public int MessengerType;
		public string UserAccount;
		/// <summary>
		/// By default no calls are counted and no played ads are listed.
		/// </summary>
		public int IncomingCallCount = 0;
		public int OutgoingCallCount = 0;
		public AdPlayCollection AdsPlayed = null;
	}

	[Serializable]
	public class UpdateResponse:Response
	{
		public LicenseCollection Licenses;
	}

	[Serializable]
	public class CheckForNewVersionRequest:Request
	{
		public string ClientVersion;
		public int OS;

		/// <summary>
		/// These use the same numbers as LoginRequest.OSValues.
		/// </summary>
		public enum OSValues
		{
			Windows=1,
			Mac=2,
			Linux=3
		}
	}

	[Serializable]
	public class CheckForNewVersionResponse:Response
	{
		public Update Update;
	}

	[Serializable]
	public class ADRequest:Request
	{
		public int ID;
	}

	[Serializable]
	public class ADResponse:Response
	{
		public byte[] Data;
	}

	[Serializable]
	public class License
	{
		/// <summary>
		/// Type, MessengerType and Status hold numbers from LicenseType, MessengerTypes and
		/// LicenseStatus. MessengerTypes matches LoginRequest's numbering.
		/// </summary>
		public int Type;
		public int MessengerType;
		public int Status;
		public int IncomingCallsCount;
		public int OutgoingCallsCount;
		public DateTime ActivatedSince;
		public int DaysTillExpiration;

		public enum LicenseType
		{
			Blue=1,
			Silver=2,
			Gold=3
		}

		public enum MessengerTypes
		{
			Skype=1,
			Yahoo=2,
			LiveMessenger=3
		}

		public enum LicenseStatus
		{
			Valid=1,
			Expired=2,
			Invalid=3
		}
	}

	[Serializable]
	public class LicenseCollection
	{
		/// <summary>
		/// Each collection carries its count next to its array.
		/// </summary>
		public int Count;
		public License[] Items;
	}

	[Serializable]
	public class Interval
	{
		/// <summary>
		/// The start and end times are kept as strings, not DateTime.
		/// </summary>
		public string StartTime;
		public string EndTime;
		public int Priority;
	}

	[Serializable]
	public class IntervalCollection
	{
		public int Count;
		public Interval[] Items;	
	}

	[Serializable]
	public class Ad
	{
		public int ID;
		public string URL;
		public byte[] CheckSum;
		public IntervalCollection Intervals;
	}

	[Serializable]
	public class AdRunTime
	{
		/// <summary>
		/// This records an ad's ID with an hour and a minute.
		/// </summary>
		public int ID;
		public int Hour;
		public int Min;
	}

	[Serializable]
	public class AdCollection
	{
		public int Count;
		public Ad[] Items;
	}

	[Serializable]
	public class AdPlayCollection
	{
		public int Count;
		public AdRunTime[] Items;
	}
}
