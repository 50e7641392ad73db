// Stand-in for the Android platform: Android.App of Mono.Android (activities, application, service,
// dialogs, toasts, popups, notifications, the activity manager). Lifecycle transitions are run by
// Android.Host.ActivityStack on the UI thread; toasts and notifications are printed as they show.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }

		public string Icon { get; set; }

		public string Theme { get; set; }

		public bool MainLauncher { get; set; }

		public bool NoHistory { get; set; }

		public ConfigChanges ConfigurationChanges { get; set; }

		/// <summary>The activity's Java class name, which Class.ForName finds it by.</summary>
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	public class Application : ContextWrapper
	{
		public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(ContextImpl.Instance)
		{
		}

		public static Context Context
		{
			get { return (Context)Platform.App ?? ContextImpl.Instance; }
		}

		public virtual void OnCreate()
		{
		}
	}

	public abstract class Service : ContextWrapper
	{
		protected Service() : base(ContextImpl.Instance)
		{
		}

		public abstract IBinder OnBind(Intent intent);

		/// <summary>Takes an intent sent by Context.StartService (onStartCommand).</summary>
		internal virtual void Start(Intent intent)
		{
		}
	}

	/// <summary>Handles its intents one at a time on a worker thread, and stops when none is left.</summary>
	public abstract class IntentService : Service
	{
		readonly Queue<Intent> intents = new Queue<Intent>();
		bool working;

		protected abstract void OnHandleIntent(Intent intent);

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		internal override void Start(Intent intent)
		{
			lock (intents)
			{
				intents.Enqueue(intent);
				if (working)
				{
					return;
				}
				working = true;
			}
			Background.Begin();
			new System.Threading.Thread(Work) { IsBackground = true, Name = "IntentService[" + GetType().Name + "]" }.Start();
		}

		void Work()
		{
			while (true)
			{
				Intent next;
				lock (intents)
				{
					if (intents.Count == 0)
					{
						working = false;
						Services.Stopped(this);
						break;
					}
					next = intents.Dequeue();
				}
				try
				{
					OnHandleIntent(next);
				}
				catch (Exception e)
				{
					Platform.Uncaught(e, System.Threading.Thread.CurrentThread.Name);
				}
			}
			Background.End();
		}
	}

	public class Activity : ContextWrapper
	{
		// Ordered so that "at least started" means visible.
		internal enum Life
		{
			None,
			Created,
			Stopped,
			Started,
			Resumed,
			Destroyed
		}

		readonly Window window;
		internal Life State;
		internal bool Finishing;
		internal Activity Caller;
		internal int RequestCode = -1;
		internal Android.Support.V4.App.Fragment CallerFragment;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal readonly List<Action> PendingResults = new List<Action>();

		public Activity() : base(ContextImpl.Instance)
		{
			window = new Window(this, () => State == Life.Started || State == Life.Resumed, true);
		}

		public Application Application
		{
			get { return Platform.App; }
		}

		public Intent Intent { get; internal set; }

		public Window Window
		{
			get { return window; }
		}

		public IWindowManager WindowManager
		{
			get { return WindowManagerImpl.Instance; }
		}

		public ScreenOrientation RequestedOrientation { get; set; }

		public View FindViewById(int id)
		{
			return window.DecorView.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public void SetContentView(int layoutResID)
		{
			window.SetContentView(layoutResID);
		}

		public void RunOnUiThread(Action action)
		{
			if (MainLooper.IsUiThread)
			{
				action();
			}
			else
			{
				MainLooper.Post(action);
			}
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			ActivityStack.Start(intent, this, requestCode, null);
		}

		public void SetResult(Result resultCode)
		{
			SetResult(resultCode, null);
		}

		public void SetResult(Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public void Finish()
		{
			if (!Finishing)
			{
				Finishing = true;
				ActivityStack.Finish(this);
			}
		}

		public void Recreate()
		{
			ActivityStack.Recreate(this);
		}

		/// <summary>
		/// Ignores nonRoot and always reports success, unlike Android, which returns false when the
		/// activity is not the task's root and nonRoot is false.
		/// </summary>
		public bool MoveTaskToBack(bool nonRoot)
		{
			ActivityStack.MoveTaskToBack();
			return true;
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnNewIntent(Intent intent)
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			return keyCode == Keycode.Back;
		}

		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back)
			{
				OnBackPressed();
				return true;
			}
			return false;
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual void OnLowMemory()
		{
		}

		public virtual Java.Lang.Object OnRetainNonConfigurationInstance()
		{
			return null;
		}

		internal virtual void MoveFragments(int state)
		{
		}

		internal virtual void SaveFragments()
		{
		}

		// The calls ActivityStack makes; each one is a separate entry from the (simulated) Java side.
		internal void PerformCreate(Bundle state)
		{
			State = Life.Created;
			Platform.Guard(() => OnCreate(state));
			Platform.Guard(() => MoveFragments(2));
		}

		internal void PerformStart(Bundle restoredState)
		{
			if (State == Life.Stopped)
			{
				Platform.Guard(OnRestart);
			}
			Platform.Guard(() => MoveFragments(3));
			Platform.Guard(OnStart);
			State = Life.Started;
			if (restoredState != null)
			{
				Platform.Guard(() => OnRestoreInstanceState(restoredState));
			}
		}

		internal void PerformResume()
		{
			foreach (var result in PendingResults.ToArray())
			{
				Platform.Guard(result);
			}
			PendingResults.Clear();
			State = Life.Resumed;
			Platform.Guard(OnResume);
			Platform.Guard(() => MoveFragments(4));
		}

		internal void PerformPause()
		{
			Platform.Guard(() => MoveFragments(3));
			Platform.Guard(OnPause);
			State = Life.Started;
		}

		internal Bundle PerformSaveState()
		{
			var bundle = new Bundle();
			Platform.Guard(() => OnSaveInstanceState(bundle));
			Platform.Guard(SaveFragments);
			return bundle;
		}

		internal void PerformStop()
		{
			Platform.Guard(() => MoveFragments(2));
			Platform.Guard(OnStop);
			State = Life.Stopped;
		}

		internal void PerformDestroy()
		{
			Platform.Guard(() => MoveFragments(0));
			Platform.Guard(OnDestroy);
			State = Life.Destroyed;
			WindowList.RemoveOwnedBy(this);
		}

		internal void DeliverResult(int requestCode, Android.Support.V4.App.Fragment fragment, Result resultCode, Intent data)
		{
			if (fragment != null)
			{
				fragment.OnActivityResult(requestCode, (int)resultCode, data);
			}
			else
			{
				OnActivityResult(requestCode, resultCode, data);
			}
		}

		/// <summary>The Back key going down and up.</summary>
		internal void DispatchBack()
		{
			Platform.Guard(() => OnKeyDown(Keycode.Back, new KeyEvent(true, Keycode.Back)));
			Platform.Guard(() => OnKeyUp(Keycode.Back, new KeyEvent(false, Keycode.Back)));
		}
	}

	public class ActivityManager : Java.Lang.Object
	{
		internal static readonly ActivityManager Instance = new ActivityManager();

		/// <summary>The app runs no services.</summary>
		public IList<RunningServiceInfo> GetRunningServices(int maxNum)
		{
			return new List<RunningServiceInfo>();
		}

		/// <summary>One task: the app's own while it is in front, else the home screen's.</summary>
		public IList<RunningTaskInfo> GetRunningTasks(int maxNum)
		{
			var top = ActivityStack.Foreground;
			var component = top != null ? new ComponentName(Platform.PackageName, top.GetType().FullName) : new ComponentName("com.android.launcher", "com.android.launcher2.Launcher");
			return new List<RunningTaskInfo> { new RunningTaskInfo(component) };
		}

		public IList<RunningAppProcessInfo> RunningAppProcesses
		{
			get { return new List<RunningAppProcessInfo> { new RunningAppProcessInfo(Platform.PackageName) }; }
		}

		public class RunningAppProcessInfo : Java.Lang.Object
		{
			internal RunningAppProcessInfo(string processName)
			{
				ProcessName = processName;
			}

			public string ProcessName { get; private set; }
		}

		public class RunningServiceInfo : Java.Lang.Object
		{
			internal RunningServiceInfo()
			{
			}

			public ComponentName Service { get; private set; }
		}

		public class RunningTaskInfo : Java.Lang.Object
		{
			internal RunningTaskInfo(ComponentName topActivity)
			{
				TopActivity = topActivity;
			}

			public ComponentName TopActivity { get; private set; }
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		CancelCurrent = 0x10000000
	}

	public sealed class PendingIntent : Java.Lang.Object
	{
		PendingIntent(Intent intent)
		{
			Intent = intent;
		}

		internal Intent Intent { get; private set; }

		/// <summary>
		/// Ignores context, requestCode and flags in this stub, so CancelCurrent cancels nothing;
		/// Android matches existing pending intents by request code and intent and honours the
		/// flags.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent(intent);
		}
	}

	[Flags]
	public enum NotificationFlags
	{
		AutoCancel = 16
	}

	public class Notification : Java.Lang.Object
	{
		/// <summary>
		/// The icon is dropped in this stub; Android keeps it as the notification's icon.
		/// </summary>
		public Notification(int icon, string tickerText)
		{
			TickerText = tickerText;
		}

		internal string TickerText { get; private set; }

		internal string Title { get; private set; }

		internal string Text { get; private set; }

		internal PendingIntent ContentIntent { get; private set; }

		public NotificationFlags Flags { get; set; }

		public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			Title = contentTitle;
			Text = contentText;
			ContentIntent = contentIntent;
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		internal static readonly NotificationManager Instance = new NotificationManager();
		internal static readonly Dictionary<int, Notification> Shown = new Dictionary<int, Notification>();

		public void Notify(int id, Notification notification)
		{
			lock (Shown)
			{
				Shown[id] = notification;
			}
			Platform.Print("NOTIFICATION " + id + ": " + notification.Title + " | " + (notification.Text ?? string.Empty).Replace("\n", "\\n"));
		}
	}

	public class Dialog : Java.Lang.Object
	{
		readonly Window window;

		/// <summary>
		/// The theme resource is ignored here; Android styles the dialog's window with it.
		/// </summary>
		public Dialog(Context context, int themeResId)
		{
			Owner = context as Activity;
			window = new Window(context, () => IsShowing, false);
		}

		internal Activity Owner { get; private set; }

		public Window Window
		{
			get { return window; }
		}

		public bool IsShowing { get; private set; }

		public event EventHandler DismissEvent;

		public void SetContentView(int layoutResID)
		{
			window.SetContentView(layoutResID);
		}

		public void SetContentView(View view)
		{
			window.SetContentView(view);
		}

		public View FindViewById(int id)
		{
			return window.DecorView.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public void Show()
		{
			IsShowing = true;
			WindowList.Show(this, Owner, window);
		}

		public void Hide()
		{
			IsShowing = false;
		}

		/// <summary>Removes the window; the dismiss event follows on the UI thread.</summary>
		public void Dismiss()
		{
			if (!WindowList.Remove(window))
			{
				return;
			}
			IsShowing = false;
			MainLooper.Post(() =>
			{
				if (DismissEvent != null)
				{
					DismissEvent(this, EventArgs.Empty);
				}
			});
		}

		public void Cancel()
		{
			Dismiss();
		}
	}

	public class AlertDialog : Dialog
	{
		AlertDialog(Context context) : base(context, 0)
		{
		}

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message, positive, negative;
			EventHandler<DialogClickEventArgs> onPositive, onNegative;

			public Builder(Context context)
			{
				this.context = context;
			}

			public Builder SetTitle(string title)
			{
				this.title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				this.message = message;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				positive = text;
				onPositive = handler;
				return this;
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				negative = text;
				onNegative = handler;
				return this;
			}

			/// <summary>A title, a message and the buttons (android ids title, message, button1, button2).</summary>
			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				var layout = new LinearLayout(context);
				if (title != null)
				{
					layout.AddView(new TextView(context) { Id = Android.Resource.Id.Title, Text = title });
				}
				if (message != null)
				{
					layout.AddView(new TextView(context) { Id = Android.Resource.Id.Message, Text = message });
				}
				AddButton(dialog, layout, Android.Resource.Id.Button1, positive, onPositive, -1);
				AddButton(dialog, layout, Android.Resource.Id.Button2, negative, onNegative, -2);
				dialog.SetContentView(layout);
				return dialog;
			}

			void AddButton(AlertDialog dialog, LinearLayout layout, int id, string text, EventHandler<DialogClickEventArgs> handler, int which)
			{
				if (text == null)
				{
					return;
				}
				var button = new Button(context) { Id = id, Text = text };
				button.Click += (sender, e) =>
				{
					if (handler != null)
					{
						handler(dialog, new DialogClickEventArgs(which));
					}
					dialog.Dismiss();
				};
				layout.AddView(button);
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}
}

namespace Android.Widget
{
	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}

	public class Toast : Java.Lang.Object
	{
		readonly string text;

		Toast(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// The duration is ignored in this stub; on Android it sets how long the toast stays on
		/// screen.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast(text);
		}

		public static Toast MakeText(Context context, int resId, ToastLength duration)
		{
			return new Toast(context.Resources.GetString(resId));
		}

		public void Show()
		{
			Platform.Print("TOAST: " + (text ?? string.Empty).Replace("\n", "\\n"));
		}
	}

	public class PopupWindow : Java.Lang.Object
	{
		readonly Window window;

		/// <summary>
		/// Ignores focusable here; on Android it decides whether the popup takes focus and key
		/// input.
		/// </summary>
		public PopupWindow(View contentView, int width, int height, bool focusable)
		{
			window = new Window(contentView.Context, () => IsShowing, false);
			window.SetContentView(contentView);
			window.SetLayout(width, height);
		}

		internal bool IsShowing { get; private set; }

		/// <summary>
		/// The offsets are ignored and nothing is placed below the anchor; Android positions the
		/// popup at the anchor's bottom-left, shifted by xoff and yoff.
		/// </summary>
		public void ShowAsDropDown(View anchor, int xoff, int yoff)
		{
			if (!IsShowing)
			{
				IsShowing = true;
				WindowList.Show(this, anchor.Context as Android.App.Activity, window);
			}
		}

		public void Dismiss()
		{
			IsShowing = false;
			WindowList.Remove(window);
		}
	}
}
