// Stand-in for the Android platform: the parts of the system Android runs behind the app (the activity
// stack, the window list, broadcast delivery, the app's type and resource-file lookup).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Android.Host
{
	/// <summary>The app's single task: launches, finishes, results and recreation, run on the UI thread.</summary>
	internal static class ActivityStack
	{
		static readonly List<Activity> stack = new List<Activity>();
		static bool inFront = true;

		/// <summary>The top activity while the task is in front, else null (the home screen shows).</summary>
		public static Activity Foreground
		{
			get
			{
				lock (stack)
				{
					return inFront && stack.Count > 0 ? stack[stack.Count - 1] : null;
				}
			}
		}

		/// <summary>
		/// Nothing here sets the FLAG_ACTIVITY_NEW_TASK or launch-mode rules Android applies: every
		/// started activity, including ExternalActivity for an intent without a component, is
		/// pushed onto this one stack.
		/// </summary>
		public static void Start(Intent intent, Activity caller, int requestCode, Android.Support.V4.App.Fragment fragment)
		{
			MainLooper.Post(() => Launch(intent, caller, requestCode, fragment));
		}

		public static void Finish(Activity activity)
		{
			// The activity argument goes unused: Settle removes whichever activities already carry
			// the Finishing flag. Android's activity manager finishes the activity it is given.
			MainLooper.Post(Settle);
		}

		public static void MoveTaskToBack()
		{
			MainLooper.Post(() =>
			{
				inFront = false;
				Settle();
			});
		}

		public static void Recreate(Activity activity)
		{
			MainLooper.Post(() => Relaunch(activity));
		}

		static void Launch(Intent intent, Activity caller, int requestCode, Android.Support.V4.App.Fragment fragment)
		{
			var type = intent.Component ?? typeof(ExternalActivity);
			inFront = true;
			if ((intent.Flags & ActivityFlags.ClearTop) != 0)
			{
				int existing = stack.FindLastIndex(a => a.GetType() == type && !a.Finishing);
				for (int i = existing; existing >= 0 && i < stack.Count; i++)
				{
					stack[i].Finishing = true;
				}
			}
			var previous = stack.LastOrDefault();
			if (previous != null && previous.State == Activity.Life.Resumed)
			{
				previous.PerformPause();
			}
			Activity next;
			try
			{
				next = (Activity)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Platform.Uncaught(e.InnerException, "main");
				Settle();
				return;
			}
			next.Intent = intent;
			if (requestCode >= 0)
			{
				next.Caller = caller;
				next.RequestCode = requestCode;
				next.CallerFragment = fragment;
			}
			lock (stack)
			{
				stack.Add(next);
			}
			next.PerformCreate(null);
			if (!next.Finishing)
			{
				next.PerformStart(null);
			}
			Settle();
		}

		/// <summary>Brings every activity to the state its place calls for: the top one resumed (results first),
		/// the ones under it stopped, finishing ones paused, removed and destroyed after the new top resumes.</summary>
		static void Settle()
		{
			for (bool again = true; again;)
			{
				again = false;
				var top = inFront ? stack.LastOrDefault(a => !a.Finishing) : null;
				foreach (var a in stack.ToList())
				{
					if (a != top && a.State == Activity.Life.Resumed)
					{
						a.PerformPause();
					}
				}
				var finishing = stack.Where(a => a.Finishing).ToList();
				foreach (var a in finishing)
				{
					lock (stack)
					{
						stack.Remove(a);
					}
					QueueResult(a);
				}
				if (top != null)
				{
					Resume(top);
				}
				foreach (var a in finishing)
				{
					if (a.State == Activity.Life.Started)
					{
						a.PerformStop();
					}
					a.PerformDestroy();
				}
				foreach (var a in stack.ToList())
				{
					if (a != top && a.State == Activity.Life.Started)
					{
						a.PerformSaveState();
						a.PerformStop();
						var attribute = (ActivityAttribute)Attribute.GetCustomAttribute(a.GetType(), typeof(ActivityAttribute));
						if (attribute != null && attribute.NoHistory)
						{
							a.Finishing = again = true;
						}
					}
				}
			}
		}

		static void Resume(Activity a)
		{
			if (a.State == Activity.Life.Resumed)
			{
				if (a.PendingResults.Count == 0)
				{
					return;
				}
				a.PerformPause();
			}
			if (a.State != Activity.Life.Started)
			{
				a.PerformStart(null);
			}
			a.PerformResume();
		}

		static void QueueResult(Activity a)
		{
			var caller = a.Caller;
			if (caller == null || caller.State == Activity.Life.Destroyed)
			{
				return;
			}
			int code = a.RequestCode;
			var fragment = a.CallerFragment;
			var result = a.ResultCode;
			var data = a.ResultData;
			caller.PendingResults.Add(() => caller.DeliverResult(code, fragment, result, data));
		}

		/// <summary>A new instance replaces the activity, getting the state the old one saved.</summary>
		static void Relaunch(Activity old)
		{
			if (!stack.Contains(old) || old.Finishing)
			{
				return;
			}
			if (old.State == Activity.Life.Resumed)
			{
				old.PerformPause();
			}
			var saved = old.PerformSaveState();
			if (old.State == Activity.Life.Started)
			{
				old.PerformStop();
			}
			old.PerformDestroy();
			var next = (Activity)Activator.CreateInstance(old.GetType(), true);
			next.Intent = old.Intent;
			next.Caller = old.Caller;
			next.RequestCode = old.RequestCode;
			next.CallerFragment = old.CallerFragment;
			next.PendingResults.AddRange(old.PendingResults);
			lock (stack)
			{
				stack[stack.IndexOf(old)] = next;
			}
			foreach (var a in stack.Where(a => a.Caller == old))
			{
				a.Caller = next;
			}
			next.PerformCreate(saved);
			next.PerformStart(saved);
			Settle();
		}
	}

	/// <summary>The app's running services, one instance a class, made when first started.</summary>
	internal static class Services
	{
		static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();

		public static void Start(Intent intent)
		{
			Service service;
			lock (running)
			{
				if (!running.TryGetValue(intent.Component, out service))
				{
					running[intent.Component] = service = (Service)Activator.CreateInstance(intent.Component, true);
				}
			}
			service.Start(intent);
		}

		public static void Stopped(Service service)
		{
			lock (running)
			{
				Service current;
				if (running.TryGetValue(service.GetType(), out current) && current == service)
				{
					running.Remove(service.GetType());
				}
			}
		}
	}

	/// <summary>What the app sees when it starts an activity of another app (browser, share sheet).</summary>
	internal sealed class ExternalActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			Platform.Print("START: " + Intent);
			Window.SetContentView(new TextView(this) { Text = Intent.ToString() });
		}
	}

	/// <summary>Dialogs and popups shown over activities, in the order they were shown.</summary>
	internal static class WindowList
	{
		internal sealed class Entry
		{
			public object Source;
			public Activity Owner;
			public Android.Views.Window Window;
		}

		static readonly List<Entry> entries = new List<Entry>();

		public static void Show(object source, Activity owner, Android.Views.Window window)
		{
			lock (entries)
			{
				if (!entries.Any(e => e.Window == window))
				{
					entries.Add(new Entry { Source = source, Owner = owner, Window = window });
				}
			}
		}

		public static bool Remove(Android.Views.Window window)
		{
			lock (entries)
			{
				return entries.RemoveAll(e => e.Window == window) > 0;
			}
		}

		public static void RemoveOwnedBy(Activity owner)
		{
			lock (entries)
			{
				entries.RemoveAll(e => e.Owner == owner);
			}
		}

		/// <summary>The windows on screen over the activity, topmost last.</summary>
		public static List<Entry> Over(Activity activity)
		{
			lock (entries)
			{
				return entries.Where(e => (e.Owner == null || e.Owner == activity) && e.Window.IsVisible).ToList();
			}
		}
	}

	/// <summary>System broadcasts: receivers registered at run time, and receivers the app declares
	/// ([BroadcastReceiver] with [IntentFilter], or a receiver element in its AndroidManifest.xml).</summary>
	internal static class Broadcasts
	{
		sealed class Registration
		{
			public BroadcastReceiver Receiver;
			public IntentFilter Filter;
			public Context Context;
		}

		static readonly List<Registration> registered = new List<Registration>();
		static List<KeyValuePair<Type, string[]>> declared;

		public static void Register(BroadcastReceiver receiver, IntentFilter filter, Context context)
		{
			lock (registered)
			{
				registered.Add(new Registration { Receiver = receiver, Filter = filter, Context = context });
			}
		}

		public static bool Unregister(BroadcastReceiver receiver)
		{
			lock (registered)
			{
				return registered.RemoveAll(r => r.Receiver == receiver) > 0;
			}
		}

		public static void Send(Intent intent)
		{
			List<Registration> matched;
			lock (registered)
			{
				matched = registered.Where(r => r.Filter.Matches(intent)).ToList();
			}
			foreach (var r in matched)
			{
				MainLooper.Post(() =>
				{
					bool still;
					lock (registered)
					{
						still = registered.Contains(r);
					}
					if (still)
					{
						r.Receiver.OnReceive(r.Context, intent);
					}
				});
			}
			// Declared receivers are matched on the intent's action alone. The filter's categories
			// and data are not checked, as Android's intent resolution would check them.
			foreach (var receiver in Declared().Where(d => d.Value.Contains(intent.Action)))
			{
				var type = receiver.Key;
				MainLooper.Post(() => ((BroadcastReceiver)Activator.CreateInstance(type, true)).OnReceive(Application.Context, intent));
			}
		}

		static List<KeyValuePair<Type, string[]>> Declared()
		{
			lock (registered)
			{
				if (declared == null)
				{
					declared = TypeLookup.AppTypes()
						.Where(t => Attribute.IsDefined(t, typeof(BroadcastReceiverAttribute)) && typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract)
						.Select(t => new KeyValuePair<Type, string[]>(t, t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().SelectMany(f => f.Actions).ToArray()))
						.ToList();
					foreach (var entry in Platform.ManifestReceivers)
					{
						var type = TypeLookup.Find(entry.Key);
						if (type != null)
						{
							declared.Add(new KeyValuePair<Type, string[]>(type, entry.Value));
						}
					}
				}
				return declared;
			}
		}
	}

	/// <summary>The app's types by Java name: the [Register] or [Activity] name, or the .NET full name in any case.</summary>
	internal static class TypeLookup
	{
		static readonly object gate = new object();
		static Dictionary<string, Type> byName;
		static List<Type> appTypes;

		public static List<Type> AppTypes()
		{
			Load();
			return appTypes;
		}

		public static Type Find(string javaName)
		{
			Load();
			Type type;
			return byName.TryGetValue(javaName, out type) || byName.TryGetValue(javaName.ToLowerInvariant(), out type) ? type : null;
		}

		static void Load()
		{
			lock (gate)
			{
				if (byName != null)
				{
					return;
				}
				byName = new Dictionary<string, Type>();
				appTypes = new List<Type>();
				var assemblies = new List<Assembly> { typeof(TypeLookup).Assembly };
				var root = Platform.ResourceClass != null ? Platform.ResourceClass.Assembly : Assembly.GetEntryAssembly();
				if (root != null)
				{
					Collect(root, assemblies);
				}
				foreach (var assembly in assemblies)
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types.Where(t => t != null).ToArray();
					}
					foreach (var type in types)
					{
						var register = (Android.Runtime.RegisterAttribute)Attribute.GetCustomAttribute(type, typeof(Android.Runtime.RegisterAttribute), false);
						if (register != null && !byName.ContainsKey(register.Name.Replace('/', '.')))
						{
							byName[register.Name.Replace('/', '.')] = type;
						}
						var activity = (ActivityAttribute)Attribute.GetCustomAttribute(type, typeof(ActivityAttribute), false);
						if (activity != null && activity.Name != null && !byName.ContainsKey(activity.Name))
						{
							byName[activity.Name] = type;
						}
						var fullName = (type.FullName ?? type.Name).ToLowerInvariant();
						if (!byName.ContainsKey(fullName))
						{
							byName[fullName] = type;
						}
						appTypes.Add(type);
					}
				}
			}
		}

		static void Collect(Assembly assembly, List<Assembly> found)
		{
			var name = assembly.GetName().Name;
			if (found.Contains(assembly) || name == "mscorlib" || name == "netstandard" || name.StartsWith("System") || name.StartsWith("Microsoft"))
			{
				return;
			}
			found.Add(assembly);
			foreach (var reference in assembly.GetReferencedAssemblies())
			{
				try
				{
					Collect(Assembly.Load(reference), found);
				}
				catch (Exception)
				{
				}
			}
		}
	}

	/// <summary>Files in the app's Resources folder: FOLDER/NAME.ext, FOLDER or a qualified FOLDER-xxx.</summary>
	internal static class ResourceFiles
	{
		public static IEnumerable<DirectoryInfo> Folders(string kind)
		{
			var root = new DirectoryInfo(Path.Combine(Platform.AppFolder ?? ".", "Resources"));
			if (!root.Exists)
			{
				return Enumerable.Empty<DirectoryInfo>();
			}
			// Folders are tried shortest name first, so the unqualified folder wins over any
			// FOLDER-xxx. Android instead picks the qualified folder that best matches the device
			// configuration.
			return root.GetDirectories().Where(d => d.Name == kind || d.Name.StartsWith(kind + "-")).OrderBy(d => d.Name.Length);
		}

		/// <summary>The file whose name before the first dot is NAME; the same case is preferred.</summary>
		public static FileInfo Find(string kind, string name)
		{
			FileInfo other = null;
			foreach (var dir in Folders(kind))
			{
				foreach (var file in dir.GetFiles())
				{
					var stem = file.Name.Split('.')[0];
					if (stem == name)
					{
						return file;
					}
					if (other == null && string.Equals(stem, name, StringComparison.OrdinalIgnoreCase))
					{
						other = file;
					}
				}
			}
			return other;
		}

		/// <summary>The id of @+id/NAME, @id/NAME or @android:id/NAME.</summary>
		public static int Id(string reference)
		{
			return Platform.IdFor(reference.Substring(reference.IndexOf('/') + 1), reference.StartsWith("@android:"), true);
		}

		/// <summary>The id of a reference like @layout/NAME.</summary>
		public static int Reference(string kind, string reference)
		{
			return Platform.ResourceId(kind, reference.Substring(reference.IndexOf('/') + 1));
		}
	}
}
