// Stand-in for the Android platform: not Android API, but the device's hook into the platform. The
// device program (stubs/Device) sets the app up, starts it, reads the screen and acts as the user.
// Every call may come from any thread; the work is done on the UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.Host
{
	public static class Platform
	{
		static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<string, Dictionary<string, int>> idsByName = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Dictionary<int, string>> namesById = new Dictionary<string, Dictionary<int, string>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, int> frameworkIds = new Dictionary<string, int>
		{
			{ "content", Android.Resource.Id.Content }, { "message", Android.Resource.Id.Message }, { "text1", Android.Resource.Id.Text1 },
			{ "title", Android.Resource.Id.Title }, { "button1", Android.Resource.Id.Button1 }, { "button2", Android.Resource.Id.Button2 }
		};
		static readonly Dictionary<string, int> generatedIds = new Dictionary<string, int>();
		static volatile Exception crash;

		/// <summary>The app's folder, holding Resources/, Assets/ and Properties/AndroidManifest.xml.</summary>
		public static string AppFolder { get; private set; }

		/// <summary>Assets served from other files, by asset name, as another build of the app would ship them.</summary>
		public static Dictionary<string, string> AssetFiles { get; } = new Dictionary<string, string>();

		/// <summary>The app's data folder: files/, shared_prefs/, sdcard/ (external storage) and log.txt.</summary>
		public static string DataFolder { get; private set; } = Path.Combine(Path.GetTempPath(), "android-data");

		/// <summary>The app's Resource class, whose nested classes name its ids, layouts, strings and drawables.</summary>
		public static Type ResourceClass { get; private set; }

		public static string DeviceId { get; set; } = "355458061234567";

		public static string SimSerialNumber { get; set; } = "89014103211118510720";

		public static string Serial { get; set; } = "HT4AJJT01234";

		/// <summary>Where toasts, notifications, started foreign activities and a crash are printed.</summary>
		public static TextWriter Out { get; set; } = Console.Out;

		/// <summary>Where exceptions reaching the platform are written.</summary>
		public static TextWriter Err { get; set; } = Console.Error;

		/// <summary>The exception that ended the app, or null while it runs.</summary>
		public static Exception Crash
		{
			get { return crash; }
		}

		/// <summary>Whether Wi-Fi is connected (see SetNetwork); mobile data is always off.</summary>
		public static bool NetworkOn { get; private set; } = true;

		internal static Application App { get; private set; }

		internal static string PackageName { get; private set; } = "app";

		internal static int ApplicationTheme { get; private set; }

		internal static List<KeyValuePair<string, string[]>> ManifestReceivers { get; } = new List<KeyValuePair<string, string[]>>();

		/// <summary>Sets the app up and starts the UI thread. Call once, before anything else.</summary>
		public static void Configure(string appFolder, string dataFolder, Type resourceClass)
		{
			AppFolder = Path.GetFullPath(appFolder);
			DataFolder = Directory.CreateDirectory(dataFolder).FullName;
			ResourceClass = resourceClass;
			foreach (var kind in resourceClass.GetNestedTypes())
			{
				var byName = idsByName[kind.Name] = new Dictionary<string, int>();
				var byId = namesById[kind.Name] = new Dictionary<int, string>();
				foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
				{
					int value = (int)field.GetRawConstantValue();
					byName[field.Name] = value;
					if (!byId.ContainsKey(value))
					{
						byId[value] = field.Name;
					}
				}
			}
			ReadManifest(Path.Combine(AppFolder, "Properties", "AndroidManifest.xml"));
			MainLooper.Start();
		}

		static void ReadManifest(string path)
		{
			if (!File.Exists(path))
			{
				return;
			}
			var manifest = XDocument.Load(path).Root;
			PackageName = (string)manifest.Attribute("package") ?? PackageName;
			var application = manifest.Element("application");
			if (application == null)
			{
				return;
			}
			var theme = (string)application.Attribute(AndroidNs + "theme");
			if (theme != null)
			{
				ApplicationTheme = ResourceFiles.Reference("Style", theme);
			}
			foreach (var receiver in application.Elements("receiver"))
			{
				var actions = receiver.Descendants("action").Select(a => (string)a.Attribute(AndroidNs + "name")).ToArray();
				ManifestReceivers.Add(new KeyValuePair<string, string[]>((string)receiver.Attribute(AndroidNs + "name"), actions));
			}
		}

		/// <summary>Creates the [Application] class and calls its OnCreate on the UI thread.</summary>
		public static Application CreateApplication(Type applicationType)
		{
			return MainLooper.Invoke(() =>
			{
				var ctor = applicationType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
				App = (Application)(ctor != null ? ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(applicationType, true));
				Guard(App.OnCreate);
				return App;
			});
		}

		/// <summary>Starts the intent's activity from outside the app (launcher, notification, adb),
		/// bringing the app's task to the front.</summary>
		public static void StartActivity(Intent intent)
		{
			ActivityStack.Start(intent, null, -1, null);
		}

		/// <summary>The types of the app and the assemblies it references (after Configure).</summary>
		public static List<Type> AppTypes
		{
			get { return TypeLookup.AppTypes(); }
		}

		/// <summary>Opens a notification the app has shown, as a tap on it does: its intent starts.</summary>
		public static void OpenNotification(int id)
		{
			Notification notification;
			lock (NotificationManager.Shown)
			{
				if (!NotificationManager.Shown.TryGetValue(id, out notification))
				{
					throw new InvalidOperationException("No notification " + id + ".");
				}
				if ((notification.Flags & NotificationFlags.AutoCancel) != 0)
				{
					NotificationManager.Shown.Remove(id);
				}
			}
			StartActivity(notification.ContentIntent.Intent);
		}

		/// <summary>The activity on screen, or null when the home screen shows.</summary>
		public static Activity ForegroundActivity
		{
			get { return ActivityStack.Foreground; }
		}

		/// <summary>Delivers a system broadcast to the app's receivers.</summary>
		public static void SendBroadcast(Intent intent)
		{
			Broadcasts.Send(intent);
		}

		/// <summary>Switches Wi-Fi on or off and broadcasts the connectivity change (and, when on, Wi-Fi scan results).</summary>
		public static void SetNetwork(bool on)
		{
			NetworkOn = on;
			Broadcasts.Send(new Intent().SetAction("android.net.conn.CONNECTIVITY_CHANGE").PutExtra("noConnectivity", !on));
			if (on)
			{
				Broadcasts.Send(new Intent().SetAction("android.net.wifi.SCAN_RESULTS"));
			}
		}

		/// <summary>Runs the function on the UI thread and returns its result.</summary>
		public static T Run<T>(Func<T> function)
		{
			return MainLooper.Invoke(function);
		}

		/// <summary>Nothing runs on the UI thread or falls due there within two seconds, no platform
		/// timer or AsyncTask is pending, and no thread-pool thread is busy. Ask from a thread of your own.</summary>
		public static bool IsIdle
		{
			get
			{
				int workers, ports, freeWorkers, freePorts;
				System.Threading.ThreadPool.GetMaxThreads(out workers, out ports);
				System.Threading.ThreadPool.GetAvailableThreads(out freeWorkers, out freePorts);
				return MainLooper.IsIdle(TimeSpan.FromSeconds(2)) && Background.Running == 0 && workers == freeWorkers && ports == freePorts;
			}
		}

		/// <summary>Waits until the platform has stayed idle for a moment (longer than the 100 ms pause of a
		/// polling worker thread, such as a download scheduler); false on timeout or crash.</summary>
		public static bool WaitForIdle(TimeSpan timeout)
		{
			var end = DateTime.UtcNow + timeout;
			for (int calm = 0; Crash == null && DateTime.UtcNow < end; System.Threading.Thread.Sleep(20))
			{
				calm = IsIdle ? calm + 1 : 0;
				if (calm == 10)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>The foreground activity's view tree, then each dialog or popup over it: one view a line
		/// with its type, #id name, "text" and state; list rows as [n], the current page of a pager only.</summary>
		public static string DescribeScreen()
		{
			return Run(() =>
			{
				var text = new StringBuilder();
				var activity = ActivityStack.Foreground;
				if (activity == null)
				{
					return "HOME" + Environment.NewLine;
				}
				var theme = ResourceName("Style", activity.ThemeResId);
				text.AppendLine("ACTIVITY " + activity.GetType().Name + (theme != null ? " (theme " + theme + ")" : string.Empty));
				Describe(activity.Window.Content, 0, text);
				foreach (var window in WindowList.Over(activity))
				{
					text.AppendLine(window.Source is PopupWindow ? "POPUP" : "DIALOG");
					Describe(window.Window.Content, 0, text);
				}
				return text.ToString();
			});
		}

		static void Describe(ViewGroup group, int depth, StringBuilder text)
		{
			var pager = group as ViewPager;
			if (pager != null)
			{
				var page = pager.CurrentPageView;
				if (page != null)
				{
					Describe(page, depth, text);
				}
				return;
			}
			foreach (var child in group.Children.ToList())
			{
				if (group is AdapterView)
				{
					text.Append(' ', depth * 2).AppendLine("[" + (((AdapterView)group).FirstPosition + group.IndexOfChild(child)) + "]");
				}
				Describe(child, depth + (group is AdapterView ? 1 : 0), text);
			}
		}

		static void Describe(View view, int depth, StringBuilder text)
		{
			if (view.Visibility == ViewStates.Gone)
			{
				return;
			}
			text.Append(' ', depth * 2).Append(view.GetType().Name);
			var id = IdName(view.Id);
			if (id != null)
			{
				text.Append(" #").Append(id);
			}
			var textView = view as TextView;
			if (textView != null && textView.Text.Length > 0)
			{
				text.Append(" \"").Append(textView.Text.Replace("\n", "\\n")).Append('"');
			}
			var compound = view as CompoundButton;
			if (compound != null && compound.Checked)
			{
				text.Append(" [checked]");
			}
			var progress = view as ProgressBar;
			if (progress != null)
			{
				text.Append(" [" + progress.Progress + "/" + progress.Max + "]");
			}
			var adapterView = view as AdapterView;
			if (adapterView != null)
			{
				var adapter = adapterView.CurrentAdapter;
				text.Append(" (" + (adapter == null ? 0 : adapter.Count) + " items)");
			}
			var web = view as WebView;
			if (web != null && web.Url != null)
			{
				text.Append(" <" + web.Url + ">");
			}
			if (!view.Enabled)
			{
				text.Append(" [disabled]");
			}
			if (view.Visibility == ViewStates.Invisible)
			{
				text.AppendLine(" [invisible]");
				return;
			}
			text.AppendLine();
			var group = view as ViewGroup;
			if (group != null)
			{
				Describe(group, depth + 1, text);
			}
		}

		/// <summary>Taps the view with this id: a Resource.Id name, or an android id such as android:button1
		/// (an alert dialog's positive button; android:button2 is the negative one).</summary>
		public static void Tap(string id)
		{
			Act(() =>
			{
				var view = FindShown(id);
				return () => TapView(view);
			});
		}

		/// <summary>Taps row N of a list, grid or gallery, scrolling it into view first.</summary>
		public static void TapItem(string listId, int position)
		{
			Act(() =>
			{
				var row = Row(listId, position);
				return () => TapView(row);
			});
		}

		/// <summary>Taps the view with this id inside row N of a list.</summary>
		public static void TapInRow(string listId, int position, string id)
		{
			Act(() =>
			{
				var view = Row(listId, position).FindViewById(IdFor(id, false, false));
				if (view == null || !view.IsShown)
				{
					throw new InvalidOperationException("No view #" + id + " shown in row " + position + " of #" + listId + ".");
				}
				return () => TapView(view);
			});
		}

		/// <summary>Types into a text field (focusing it first), or sets a seek bar's position.</summary>
		public static void TypeText(string id, string text)
		{
			Act(() =>
			{
				var view = FindShown(id);
				var seekBar = view as SeekBar;
				if (seekBar != null)
				{
					int progress = int.Parse(text);
					return () => seekBar.SetProgress(progress, true);
				}
				var field = view as TextView;
				if (field == null)
				{
					throw new InvalidOperationException("#" + id + " is a " + view.GetType().Name + ", not a text field.");
				}
				return () =>
				{
					field.TakeFocus();
					field.Text = text;
				};
			});
		}

		/// <summary>Swipes a pager to page N.</summary>
		public static void Swipe(string pagerId, int page)
		{
			Act(() =>
			{
				var view = FindShown(pagerId);
				// A binding's paged view (the PDF viewer stand-in) turns its own pages, 1 to DocPageCount.
				var turn = view.GetType().GetMethod("Swipe", new[] { typeof(int) });
				if (turn != null && !(view is ViewPager))
				{
					if (page < 1 || page > (int)view.GetType().GetProperty("DocPageCount").GetValue(view))
					{
						throw new InvalidOperationException("The document has no page " + page + ".");
					}
					return () => turn.Invoke(view, new object[] { page });
				}
				var pager = view as ViewPager;
				if (pager == null || pager.Adapter == null || page < 0 || page >= pager.Adapter.Count)
				{
					throw new InvalidOperationException("#" + pagerId + " is not a pager with a page " + page + ".");
				}
				return () => pager.Swipe(page);
			});
		}

		/// <summary>Presses Back: a dialog on top is cancelled, else the activity gets the key.</summary>
		public static void PressBack()
		{
			Act(() =>
			{
				var activity = ActivityStack.Foreground;
				if (activity == null)
				{
					throw new InvalidOperationException("The home screen shows.");
				}
				var dialog = WindowList.Over(activity).Select(w => w.Source).OfType<Dialog>().LastOrDefault();
				return dialog != null ? (Action)dialog.Cancel : activity.DispatchBack;
			});
		}

		/// <summary>Looks up on the UI thread (host errors go back to the caller), then acts as the
		/// (simulated) Java side calling into the app, so the app's exceptions reach its handlers.</summary>
		static void Act(Func<Action> prepare)
		{
			Run(() =>
			{
				var action = prepare();
				Guard(action);
				return true;
			});
		}

		/// <summary>The touch goes to the view and, while no view takes it, on to its parents.</summary>
		static void TapView(View view)
		{
			View from = null;
			for (var v = view; v != null && !v.DispatchTap(from); v = v.ParentGroup)
			{
				from = v;
			}
		}

		static View Row(string listId, int position)
		{
			var list = FindShown(listId) as AdapterView;
			var adapter = list == null ? null : list.CurrentAdapter;
			if (adapter == null || position < 0 || position >= adapter.Count)
			{
				throw new InvalidOperationException("#" + listId + " is not a list with a row " + position + ".");
			}
			list.ShowPosition(position);
			list.LayoutRows();
			return list.GetChildAt(position - list.FirstPosition);
		}

		/// <summary>The first view with the id that is on screen, looking at the topmost window first.</summary>
		static View FindShown(string idName)
		{
			int id = IdFor(idName, false, false);
			var activity = ActivityStack.Foreground;
			if (activity == null)
			{
				throw new InvalidOperationException("The home screen shows.");
			}
			var windows = WindowList.Over(activity).Select(w => w.Window).Reverse().Concat(new[] { activity.Window });
			var view = windows.Select(w => FindShown(w.Content, id)).FirstOrDefault(v => v != null);
			if (view == null)
			{
				throw new InvalidOperationException("No view #" + idName + " on screen.");
			}
			return view;
		}

		static View FindShown(View view, int id)
		{
			if (view.Id == id && view.IsShown)
			{
				return view;
			}
			var pager = view as ViewPager;
			var children = pager != null ? new[] { pager.CurrentPageView }.Where(v => v != null) : view is ViewGroup ? ((ViewGroup)view).Children.ToList() : Enumerable.Empty<View>();
			return children.Select(c => FindShown(c, id)).FirstOrDefault(v => v != null);
		}

		internal static void Print(string line)
		{
			lock (Out)
			{
				Out.WriteLine(line);
				Out.Flush();
			}
		}

		/// <summary>Runs app code as a call from the Java side: an exception goes to the app's handlers.</summary>
		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Uncaught(e, "main");
			}
		}

		/// <summary>As Mono.Android does: the app's UnhandledExceptionRaiser may mark the exception handled;
		/// otherwise the default uncaught-exception handler is told and the app has crashed.</summary>
		internal static void Uncaught(Exception e, string thread)
		{
			while (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			bool handled;
			try
			{
				handled = AndroidEnvironment.Raise(e);
			}
			catch (Exception raised)
			{
				handled = false;
				e = raised;
			}
			if (handled)
			{
				Err.WriteLine("W/AndroidRuntime: " + thread + ": exception handled by the app: " + e);
				return;
			}
			var handler = Java.Lang.Thread.DefaultUncaughtExceptionHandler;
			try
			{
				if (handler != null)
				{
					handler.UncaughtException(Java.Lang.Thread.Main, Java.Lang.Throwable.From(e));
				}
			}
			catch (Exception)
			{
			}
			crash = e;
			Print("FATAL EXCEPTION: " + thread + ": " + e.GetType().FullName + ": " + e.Message);
			Err.WriteLine(e);
		}

		internal static string ResourceName(string kind, int id)
		{
			Dictionary<int, string> names;
			string name;
			return namesById.TryGetValue(kind, out names) && names.TryGetValue(id, out name) ? name : null;
		}

		/// <summary>The id of a resource by name (dots read as underscores, as aapt names them), 0 if none.</summary>
		internal static int ResourceId(string kind, string name)
		{
			Dictionary<string, int> ids;
			if (!idsByName.TryGetValue(kind, out ids))
			{
				return 0;
			}
			name = name.Replace('.', '_');
			int id;
			if (ids.TryGetValue(name, out id))
			{
				return id;
			}
			return ids.Where(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
		}

		/// <summary>A view id by name: the app's Resource.Id, an android id (framework set or an
		/// "android:" prefix), one given out to a layout id the Resource class lacks (when create is set),
		/// or a number (an id the app set in code, shown so where it has no name).</summary>
		internal static int IdFor(string name, bool framework, bool create)
		{
			if (name.StartsWith("android:"))
			{
				name = name.Substring(8);
				framework = true;
			}
			int id;
			if (!framework && (id = ResourceId("Id", name)) != 0 || framework && frameworkIds.TryGetValue(name, out id) || !framework && int.TryParse(name, out id))
			{
				return id;
			}
			lock (generatedIds)
			{
				if (generatedIds.TryGetValue(name, out id))
				{
					return id;
				}
				if (create)
				{
					return generatedIds[name] = 0x7e000001 + generatedIds.Count;
				}
			}
			throw new InvalidOperationException("Unknown id " + name + ".");
		}

		static string IdName(int id)
		{
			return ResourceName("Id", id)
				?? frameworkIds.Where(p => p.Value == id).Select(p => "android:" + p.Key).FirstOrDefault()
				?? generatedIds.Where(p => p.Value == id).Select(p => p.Key).FirstOrDefault()
				?? (id > 0 ? id.ToString() : null);
		}
	}
}
