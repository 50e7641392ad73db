// Stand-in for the Android platform: Android.Content, Android.Content.PM and Android.Preferences of
// Mono.Android. Contexts share one process-wide state kept by Android.Host.Platform (data folder,
// resources, broadcasts, activity stack); shared preferences are XML files in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";
		public const string NotificationService = "notification";
		public const string TelephonyService = "phone";
		public const string WindowService = "window";

		internal int ThemeResId;

		public Context ApplicationContext
		{
			get { return (Context)Platform.App ?? ContextImpl.Instance; }
		}

		public AssetManager Assets
		{
			get { return AssetManager.Instance; }
		}

		public Java.IO.File FilesDir
		{
			get { return new Java.IO.File(Directory.CreateDirectory(Path.Combine(Platform.DataFolder, "files")).FullName); }
		}

		public PackageManager PackageManager
		{
			get { return PackageManager.Instance; }
		}

		public string PackageName
		{
			get { return Platform.PackageName; }
		}

		public Resources Resources
		{
			get { return Resources.Instance; }
		}

		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			// The mode argument is ignored in this stub: every file is opened the same way and
			// shared by name, whereas Android honours the file creation mode it is given.
			return SharedPreferences.Open(name);
		}

		public string GetString(int resId)
		{
			return Resources.GetString(resId);
		}

		public Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case ActivityService: return ActivityManager.Instance;
				case ConnectivityService: return Android.Net.ConnectivityManager.Instance;
				case InputMethodService: return Android.Views.InputMethods.InputMethodManager.Instance;
				case LayoutInflaterService: return new LayoutInflater(this);
				case NotificationService: return NotificationManager.Instance;
				case TelephonyService: return Android.Telephony.TelephonyManager.Instance;
				case WindowService: return WindowManagerImpl.Instance;
				default: return null;
			}
		}

		public void SetTheme(int resid)
		{
			ThemeResId = resid;
		}

		public void StartActivity(Intent intent)
		{
			ActivityStack.Start(intent, this as Activity, -1, null);
		}

		public void StartActivity(Type type)
		{
			StartActivity(new Intent(this, type));
		}

		public ComponentName StartService(Intent service)
		{
			MainLooper.Post(() => Services.Start(service));
			return new ComponentName(PackageName, service.Component.FullName);
		}

		/// <summary>Sticky broadcasts do not exist here, so the result is always null.</summary>
		public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			Broadcasts.Register(receiver, filter, this);
			return null;
		}

		public void UnregisterReceiver(BroadcastReceiver receiver)
		{
			if (!Broadcasts.Unregister(receiver))
			{
				throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
			}
		}
	}

	/// <summary>The plain context that activities, services and the application wrap.</summary>
	internal sealed class ContextImpl : Context
	{
		public static readonly ContextImpl Instance = new ContextImpl();
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper(Context @base)
		{
			BaseContext = @base;
		}

		public Context BaseContext { get; private set; }
	}

	public enum FileCreationMode
	{
		Private = 0
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTop = 0x4000000
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		internal Type Component;
		internal Android.Net.Uri Data;
		internal string MimeType;
		internal ActivityFlags Flags;
		Bundle extras;

		public Intent()
		{
		}

		public Intent(Context packageContext, Java.Lang.Class cls)
		{
			Component = cls.Type;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; private set; }

		/// <summary>Null while no extra has been put, as on Android.</summary>
		public Bundle Extras
		{
			get { return extras; }
		}

		public static Intent CreateChooser(Intent target, string title)
		{
			return new Intent().SetAction("android.intent.action.CHOOSER").Put("android.intent.extra.INTENT", target).PutExtra("android.intent.extra.TITLE", title);
		}

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		public Intent SetType(string type)
		{
			MimeType = type;
			return this;
		}

		public Intent SetClass(Context packageContext, Type type)
		{
			Component = type;
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		internal Intent Put(string name, object value)
		{
			(extras ?? (extras = new Bundle())).Put(name, value);
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			return Put(name, value);
		}

		public Intent PutExtra(string name, int value)
		{
			return Put(name, value);
		}

		public Intent PutExtra(string name, bool value)
		{
			return Put(name, value);
		}

		public Intent PutExtra(string name, string[] value)
		{
			return Put(name, value);
		}

		public string GetStringExtra(string name)
		{
			return extras == null ? null : extras.GetString(name);
		}

		public int GetIntExtra(string name, int defaultValue)
		{
			return extras == null ? defaultValue : extras.GetInt(name, defaultValue);
		}

		public bool GetBooleanExtra(string name, bool defaultValue)
		{
			return extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
		}

		public string[] GetStringArrayExtra(string name)
		{
			return extras == null ? null : extras.GetValue(name) as string[];
		}

		public override string ToString()
		{
			var parts = new List<string>();
			if (Action != null) parts.Add("act=" + Action);
			if (Data != null) parts.Add("dat=" + Data);
			if (MimeType != null) parts.Add("typ=" + MimeType);
			if (Component != null) parts.Add("cmp=" + Component.FullName);
			if (extras != null) parts.Add("extras=" + extras);
			return "Intent { " + string.Join(" ", parts) + " }";
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string>();

		public IntentFilter()
		{
		}

		public IntentFilter(string action)
		{
			actions.Add(action);
		}

		public void AddAction(string action)
		{
			actions.Add(action);
		}

		internal bool Matches(Intent intent)
		{
			// Only the action is compared here, unlike Android's IntentFilter, which also matches
			// categories, data schemes and MIME types.
			return actions.Contains(intent.Action);
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls)
		{
			// The class name is dropped in this stub, unlike Android's ComponentName, which keeps
			// it and returns it from ClassName.
			PackageName = pkg;
		}

		public string PackageName { get; private set; }
	}

	public class DialogClickEventArgs : EventArgs
	{
		internal DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; private set; }

		public string[] Categories { get; set; }
	}

	public interface ISharedPreferences : Android.Runtime.IJavaObject
	{
		ISharedPreferencesEditor Edit();

		bool GetBoolean(string key, bool defValue);

		string GetString(string key, string defValue);
	}

	public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
	{
		ISharedPreferencesEditor Clear();

		ISharedPreferencesEditor PutBoolean(string key, bool value);

		ISharedPreferencesEditor PutString(string key, string value);

		bool Commit();

		void Apply();
	}

	/// <summary>One preferences file, data/shared_prefs/NAME.xml, in Android's own map format.</summary>
	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly string path;

		SharedPreferences(string path)
		{
			this.path = path;
			if (File.Exists(path))
			{
				foreach (var e in XDocument.Load(path).Root.Elements())
				{
					var key = (string)e.Attribute("name");
					// Only boolean and string entries are understood in this stub: any other
					// element, such as Android's int, long, float or set, is read back as its text
					// content, which for Android's value-attribute elements is an empty string.
					values[key] = e.Name.LocalName == "boolean" ? (object)((string)e.Attribute("value") == "true") : e.Value;
				}
			}
		}

		public static SharedPreferences Open(string name)
		{
			lock (open)
			{
				SharedPreferences prefs;
				if (!open.TryGetValue(name, out prefs))
				{
					var dir = Directory.CreateDirectory(Path.Combine(Platform.DataFolder, "shared_prefs"));
					open[name] = prefs = new SharedPreferences(Path.Combine(dir.FullName, name + ".xml"));
				}
				return prefs;
			}
		}

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		public bool GetBoolean(string key, bool defValue)
		{
			lock (values)
			{
				object v;
				return values.TryGetValue(key, out v) && v is bool ? (bool)v : defValue;
			}
		}

		public string GetString(string key, string defValue)
		{
			lock (values)
			{
				object v;
				return values.TryGetValue(key, out v) && v is string ? (string)v : defValue;
			}
		}

		void Write(bool clear, Dictionary<string, object> changes)
		{
			lock (values)
			{
				if (clear)
				{
					values.Clear();
				}
				foreach (var change in changes)
				{
					values[change.Key] = change.Value;
				}
				var map = new XElement("map", values.Select(v => v.Value is bool
					? new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", (bool)v.Value ? "true" : "false"))
					: new XElement("string", new XAttribute("name", v.Key), v.Value)));
				new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(path);
			}
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();
			bool clear;

			public Editor(SharedPreferences prefs)
			{
				this.prefs = prefs;
			}

			public ISharedPreferencesEditor Clear()
			{
				clear = true;
				return this;
			}

			public ISharedPreferencesEditor PutBoolean(string key, bool value)
			{
				changes[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutString(string key, string value)
			{
				changes[key] = value;
				return this;
			}

			public bool Commit()
			{
				prefs.Write(clear, changes);
				clear = false;
				changes.Clear();
				// Always true in this stub; a failed save throws out of Write, whereas Android's
				// commit returns false when the write fails.
				return true;
			}

			public void Apply()
			{
				// The file is written before this returns, unlike Android's apply, which updates
				// memory at once and writes to disk in the background.
				Commit();
			}
		}
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Keyboard = 0x10,
		KeyboardHidden = 0x20,
		Orientation = 0x80,
		ScreenSize = 0x400
	}

	[Flags]
	public enum PackageInfoFlags
	{
		MetaData = 0x80,
		Gids = 0x100
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Portrait = 1
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		internal ApplicationInfo(int theme)
		{
			Theme = theme;
		}

		public int Theme { get; private set; }
	}

	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();

		/// <summary>Only this app's package is installed; its theme is the manifest's application theme.</summary>
		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName != Platform.PackageName)
			{
				// Android throws PackageManager.NameNotFoundException here; this stub throws a
				// plain Java.Lang.Exception whose message starts with that name.
				throw new Java.Lang.Exception("NameNotFoundException: " + packageName);
			}
			return new ApplicationInfo(Platform.ApplicationTheme);
		}
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context)
		{
			return context.GetSharedPreferences(context.PackageName + "_preferences", Android.Content.FileCreationMode.Private);
		}
	}
}
