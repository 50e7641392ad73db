// Stand-in for the Android platform: Android.OS, Android.Net, Android.Telephony, Android.Accounts,
// Android.Text and Android.Database of Mono.Android, plus one harmless type in each namespace the
// app imports without using anything from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Host;
using Java.Lang;

namespace Android.OS
{
	public interface IBinder : Android.Runtime.IJavaObject
	{
	}

	/// <summary>The token naming one window.</summary>
	internal sealed class Binder : Java.Lang.Object, IBinder
	{
	}

	public sealed class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> map = new Dictionary<string, object>();

		internal void Put(string key, object value)
		{
			lock (map)
			{
				map[key] = value;
			}
		}

		internal object GetValue(string key)
		{
			lock (map)
			{
				object value;
				map.TryGetValue(key, out value);
				return value;
			}
		}

		public Java.Lang.Object Get(string key)
		{
			return JavaValue.From(GetValue(key));
		}

		public ICollection<string> KeySet()
		{
			lock (map)
			{
				return map.Keys.ToList();
			}
		}

		public bool GetBoolean(string key)
		{
			return GetBoolean(key, false);
		}

		public bool GetBoolean(string key, bool defaultValue)
		{
			var value = GetValue(key);
			return value is bool ? (bool)value : defaultValue;
		}

		public int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public int GetInt(string key, int defaultValue)
		{
			var value = GetValue(key);
			return value is int ? (int)value : defaultValue;
		}

		public long GetLong(string key, long defaultValue)
		{
			var value = GetValue(key);
			return value is long ? (long)value : defaultValue;
		}

		public string GetString(string key)
		{
			return GetValue(key) as string;
		}

		public void PutBoolean(string key, bool value)
		{
			Put(key, value);
		}

		public void PutInt(string key, int value)
		{
			Put(key, value);
		}

		public void PutLong(string key, long value)
		{
			Put(key, value);
		}

		public override string ToString()
		{
			lock (map)
			{
				return "Bundle[{" + string.Join(", ", map.Select(p => p.Key + "=" + p.Value)) + "}]";
			}
		}
	}

	/// <summary>Posts to the main thread's queue.</summary>
	public class Handler : Java.Lang.Object
	{
		public bool PostDelayed(Action action, long delayMillis)
		{
			MainLooper.Post(action, delayMillis);
			return true;
		}
	}

	/// <summary>Runs tasks one after another on a background thread, as Android's serial executor does.</summary>
	public abstract class AsyncTask : Java.Lang.Object
	{
		static readonly object serial = new object();
		static Task last = Task.FromResult(0);

		protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms);

		internal void ExecuteOnSerialExecutor(Java.Lang.Object[] native_parms)
		{
			Background.Begin();
			lock (serial)
			{
				last = last.ContinueWith(t =>
				{
					try
					{
						DoInBackground(native_parms);
					}
					catch (System.Exception e)
					{
						Platform.Uncaught(e, "AsyncTask");
					}
					finally
					{
						Background.End();
					}
				}, TaskScheduler.Default);
			}
		}
	}

	public abstract class AsyncTask<TParams, TProgress, TResult> : AsyncTask
	{
		protected abstract TResult RunInBackground(params TParams[] @params);

		protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms)
		{
			return JavaValue.From(RunInBackground(native_parms.Select(p => JavaValue.To<TParams>(p)).ToArray()));
		}

		public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
		{
			ExecuteOnSerialExecutor(@params.Select(p => JavaValue.From(p)).ToArray());
			return this;
		}
	}

	public static class Build
	{
		public static string Serial
		{
			get { return Platform.Serial; }
		}

		public static class VERSION
		{
			public static string Sdk
			{
				get { return "19"; }
			}
		}
	}

	/// <summary>External storage is the folder "sdcard" in the data folder; it is always mounted.</summary>
	public static class Environment
	{
		public const string MediaMounted = "mounted";

		public static Java.IO.File ExternalStorageDirectory
		{
			get { return new Java.IO.File(Directory.CreateDirectory(Path.Combine(Platform.DataFolder, "sdcard")).FullName); }
		}

		public static string ExternalStorageState
		{
			get { return MediaMounted; }
		}
	}
}

namespace Android.Net
{
	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1
	}

	/// <summary>A snapshot of one network: Wi-Fi follows the host's network switch, mobile data is off.</summary>
	public class NetworkInfo : Java.Lang.Object
	{
		readonly ConnectivityType type;
		readonly bool connected;

		internal NetworkInfo(ConnectivityType type)
		{
			this.type = type;
			connected = type == ConnectivityType.Wifi && Platform.NetworkOn;
		}

		public string TypeName
		{
			get { return type == ConnectivityType.Wifi ? "WIFI" : "MOBILE"; }
		}

		public bool IsAvailable
		{
			get { return connected; }
		}

		public bool IsConnected
		{
			get { return connected; }
		}

		public bool IsConnectedOrConnecting
		{
			get { return connected; }
		}
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		internal static readonly ConnectivityManager Instance = new ConnectivityManager();

		public NetworkInfo ActiveNetworkInfo
		{
			get { return Platform.NetworkOn ? new NetworkInfo(ConnectivityType.Wifi) : null; }
		}

		public NetworkInfo[] GetAllNetworkInfo()
		{
			return new[] { new NetworkInfo(ConnectivityType.Mobile), new NetworkInfo(ConnectivityType.Wifi) };
		}

		public NetworkInfo GetNetworkInfo(ConnectivityType networkType)
		{
			return new NetworkInfo(networkType);
		}
	}

	public class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri(string text)
		{
			this.text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return text;
		}
	}
}

namespace Android.Net.Http
{
	// Imported by SplashScreen, which uses nothing from it.
	public class AndroidHttpClient : Java.Lang.Object
	{
	}
}

namespace Android.Telephony
{
	public enum PhoneType
	{
		None = 0,
		Gsm = 1
	}

	/// <summary>A GSM phone whose ids are the ones the host was given.</summary>
	public class TelephonyManager : Java.Lang.Object
	{
		internal static readonly TelephonyManager Instance = new TelephonyManager();

		public string DeviceId
		{
			get { return Platform.DeviceId; }
		}

		public string SimSerialNumber
		{
			get { return Platform.SimSerialNumber; }
		}

		public PhoneType PhoneType
		{
			get { return PhoneType.Gsm; }
		}
	}
}

namespace Android.Accounts
{
	public class Account : Java.Lang.Object
	{
		internal Account(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>No accounts are set up on this device.</summary>
	public class AccountManager : Java.Lang.Object
	{
		static readonly AccountManager instance = new AccountManager();

		public static AccountManager Get(Android.Content.Context context)
		{
			return instance;
		}

		public Account[] GetAccountsByType(string type)
		{
			return new Account[0];
		}
	}
}

namespace Android.Text
{
	public interface ISpanned : ICharSequence
	{
	}

	internal sealed class SpannedString : Java.Lang.Object, ISpanned
	{
		readonly string text;

		public SpannedString(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class Html
	{
		/// <summary>Keeps the text of the markup: tags dropped, line breaks kept, entities decoded.</summary>
		public static ISpanned FromHtml(string source)
		{
			var text = System.Text.RegularExpressions.Regex.Replace(source, @"<br\s*/?>|</p>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			text = System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", string.Empty);
			return new SpannedString(System.Net.WebUtility.HtmlDecode(text));
		}
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		internal AfterTextChangedEventArgs()
		{
		}
	}
}

namespace Android.Text.Method
{
	// Imported by Login, which uses nothing from it.
	public class PasswordTransformationMethod : Java.Lang.Object
	{
	}
}

namespace Android.Database
{
	/// <summary>Told when an adapter's data changes.</summary>
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged()
		{
		}

		public virtual void OnInvalidated()
		{
		}
	}
}

namespace Android.Hardware
{
	// Imported by BookmarksListAdapter, which uses nothing from it.
	public class SensorManager : Java.Lang.Object
	{
	}
}

namespace Android.Media
{
	// Imported by LoginReg, which uses nothing from it.
	public class AudioManager : Java.Lang.Object
	{
	}
}

namespace Android.Media.Effects
{
	// Imported by HomeScreen, which uses nothing from it.
	public class EffectContext : Java.Lang.Object
	{
	}
}

namespace Android.Provider
{
	// Imported by Registration and PublicationDetail, which use nothing from it.
	public class MediaStore : Java.Lang.Object
	{
	}
}
