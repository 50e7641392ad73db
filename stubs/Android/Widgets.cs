// Stand-in for the Android platform: the widgets of Android.Widget (other than adapter views) and
// Android.Webkit of Mono.Android. Each keeps the state the app sets and reads; a WebView fetches its
// page on a background thread and reports the result to its WebViewClient on the UI thread.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum LayoutRules
	{
		LeftOf = 0,
		Below = 3,
		AlignParentLeft = 9,
		AlignParentTop = 10,
		AlignParentRight = 11,
		AlignParentBottom = 12,
		CenterHorizontal = 14,
		CenterVertical = 15
	}

	public class TextView : View
	{
		string text = string.Empty;

		public TextView(Context context) : base(context)
		{
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value ?? string.Empty;
				if (AfterTextChanged != null)
				{
					AfterTextChanged(this, new AfterTextChangedEventArgs());
				}
			}
		}

		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

		public GravityFlags Gravity { get; set; }

		public float TextSize { get; set; }

		public Typeface Typeface { get; set; }

		internal Color TextColor { get; private set; }

		public void SetText(Java.Lang.ICharSequence text, BufferType type)
		{
			Text = text == null ? null : text.ToString();
		}

		public void SetText(string text, BufferType type)
		{
			Text = text;
		}

		public void SetTextColor(Color color)
		{
			TextColor = color;
		}

		public void SetWidth(int pixels)
		{
			// Android's setWidth sets the text view's minimum and maximum width and leaves the
			// layout parameters alone; here the width goes into new plain layout parameters, which
			// drop any margins the old ones held.
			LayoutParameters = new ViewGroup.LayoutParams(pixels, LayoutParameters == null ? ViewGroup.LayoutParams.WrapContent : LayoutParameters.Height);
		}

		public sealed class BufferType : Java.Lang.Object
		{
			BufferType()
			{
			}

			public static BufferType Normal { get; } = new BufferType();

			public static BufferType Spannable { get; } = new BufferType();
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
		}

		internal override void SaveHierarchyState(Dictionary<int, object> state)
		{
			if (Id != -1)
			{
				state[Id] = Text;
			}
		}

		internal override void RestoreHierarchyState(Dictionary<int, object> state)
		{
			object text;
			if (Id != -1 && state.TryGetValue(Id, out text))
			{
				Text = (string)text;
			}
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}
	}

	public class CompoundButton : Button
	{
		public CompoundButton(Context context) : base(context)
		{
		}

		public bool Checked { get; set; }

		internal override bool TakesTap(View fromChild)
		{
			return true;
		}

		internal override void PerformClick()
		{
			Toggle();
			base.PerformClick();
		}

		internal virtual void Toggle()
		{
			Checked = !Checked;
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context)
		{
		}
	}

	public class ToggleButton : CompoundButton
	{
		public ToggleButton(Context context) : base(context)
		{
		}
	}

	/// <summary>Inside a RadioGroup, a tap checks this button and unchecks the others.</summary>
	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context)
		{
		}

		internal override void Toggle()
		{
			var group = Parent as RadioGroup;
			if (group != null)
			{
				group.Check(Id);
			}
			else
			{
				Checked = true;
			}
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public Drawable Drawable { get; private set; }

		internal ScaleType Scale { get; private set; }

		internal override int ContentSize(bool horizontal)
		{
			return Drawable == null ? 0 : Math.Max(0, horizontal ? Drawable.IntrinsicWidth : Drawable.IntrinsicHeight);
		}

		public void SetImageDrawable(Drawable drawable)
		{
			Drawable = drawable;
		}

		public void SetImageBitmap(Bitmap bm)
		{
			Drawable = bm == null ? null : new BitmapDrawable(bm.Source, bm.Width, bm.Height);
		}

		public void SetImageResource(int resId)
		{
			Drawable = resId == 0 ? null : Context.Resources.GetDrawable(resId);
		}

		public void SetImageURI(Android.Net.Uri uri)
		{
			var path = uri == null ? null : uri.ToString();
			Drawable = path == null ? null : Drawable.CreateFromPath(path.StartsWith("file://") ? new System.Uri(path).LocalPath : path);
		}

		public void SetScaleType(ScaleType scaleType)
		{
			Scale = scaleType;
		}

		public sealed class ScaleType : Java.Lang.Object
		{
			ScaleType()
			{
			}

			public static ScaleType FitCenter { get; } = new ScaleType();

			public static ScaleType FitXy { get; } = new ScaleType();
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context)
		{
			Clickable = true;
		}
	}

	public class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context) : base(context)
		{
			Max = 100;
		}

		/// <summary>
		/// Setting Max leaves a larger Progress as it is; Android's setMax lowers the progress to
		/// the new maximum.
		/// </summary>
		public int Max { get; set; }

		public int Progress
		{
			get { return progress; }
			set { SetProgress(value, false); }
		}

		internal void SetProgress(int value, bool fromUser)
		{
			value = Math.Max(0, Math.Min(Max, value));
			if (value != progress)
			{
				progress = value;
				OnProgressChanged(fromUser);
			}
		}

		internal virtual void OnProgressChanged(bool fromUser)
		{
		}
	}

	public class SeekBar : ProgressBar
	{
		public SeekBar(Context context) : base(context)
		{
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		internal override void OnProgressChanged(bool fromUser)
		{
			if (ProgressChanged != null)
			{
				ProgressChanged(this, new ProgressChangedEventArgs(this, Progress, fromUser));
			}
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			internal ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				SeekBar = seekBar;
				Progress = progress;
				FromUser = fromUser;
			}

			public SeekBar SeekBar { get; private set; }

			public int Progress { get; private set; }

			public bool FromUser { get; private set; }
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}

		internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height)
		{
			return new LayoutParams(width, height);
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}
		}
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context)
		{
		}

		public int CheckedRadioButtonId
		{
			get
			{
				foreach (var child in Children)
				{
					var radio = child as RadioButton;
					if (radio != null && radio.Checked)
					{
						return radio.Id;
					}
				}
				return -1;
			}
		}

		public void Check(int id)
		{
			foreach (var child in Children)
			{
				var radio = child as RadioButton;
				if (radio != null)
				{
					radio.Checked = radio.Id == id;
				}
			}
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}

		internal GravityFlags HorizontalGravity { get; private set; }

		public void SetHorizontalGravity(GravityFlags horizontalGravity)
		{
			HorizontalGravity = horizontalGravity;
		}

		internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height)
		{
			return new LayoutParams(width, height);
		}

		public new class LayoutParams : MarginLayoutParams
		{
			readonly int[] rules = new int[22];

			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public void AddRule(LayoutRules verb)
			{
				rules[(int)verb] = -1;
			}

			public void AddRule(LayoutRules verb, int anchor)
			{
				rules[(int)verb] = anchor;
			}
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context)
		{
		}
	}

	/// <summary>Shows today's date until the user changes it.</summary>
	public class DatePicker : FrameLayout
	{
		public DatePicker(Context context) : base(context)
		{
			var today = DateTime.Today;
			Year = today.Year;
			Month = today.Month - 1;
			DayOfMonth = today.Day;
		}

		public int Year { get; private set; }

		/// <summary>Zero-based, as on Android.</summary>
		public int Month { get; private set; }

		public int DayOfMonth { get; private set; }
	}

	public class MediaController : FrameLayout
	{
		public MediaController(Context context) : base(context)
		{
		}
	}

	/// <summary>Playing takes a second; then the completion event is raised.</summary>
	public class VideoView : View
	{
		public VideoView(Context context) : base(context)
		{
		}

		internal string VideoPath { get; private set; }

		internal bool IsPlaying { get; private set; }

		public event EventHandler Completion;

		public void SetMediaController(MediaController controller)
		{
		}

		public void SetVideoPath(string path)
		{
			VideoPath = path;
		}

		public void Start()
		{
			IsPlaying = true;
			MainLooper.Post(() =>
			{
				IsPlaying = false;
				if (Completion != null)
				{
					Completion(this, EventArgs.Empty);
				}
			}, 1000);
		}
	}
}

namespace Android.Webkit
{
	public enum ClientError
	{
		FileNotFound = -14,
		Connect = -6,
		HostLookup = -2,
		Unknown = -1
	}

	public class WebSettings : Java.Lang.Object
	{
		internal WebSettings()
		{
		}

		public bool BuiltInZoomControls { get; set; }

		public bool DisplayZoomControls { get; set; }

		public bool JavaScriptEnabled { get; set; }

		public bool UseWideViewPort { get; set; }

		public void SetSupportZoom(bool support)
		{
		}
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageFinished(WebView view, string url)
		{
		}

		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
		{
		}

		public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			return false;
		}
	}

	public class WebChromeClient : Java.Lang.Object
	{
	}

	/// <summary>Loads pages (http only with network, file, about:blank) without rendering them; javascript: URLs are not run.</summary>
	public class WebView : ViewGroup
	{
		WebViewClient client = new WebViewClient();

		public WebView(Context context) : base(context)
		{
			Settings = new WebSettings();
		}

		public WebView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
		{
			Settings = new WebSettings();
		}

		public WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Settings = new WebSettings();
		}

		public WebSettings Settings { get; private set; }

		internal string Url { get; private set; }

		internal string PageText { get; private set; }

		internal override bool TakesTap(View fromChild)
		{
			return true;
		}

		internal override void OnTap(View fromChild)
		{
		}

		public void SetWebViewClient(WebViewClient client)
		{
			this.client = client ?? new WebViewClient();
		}

		public void SetWebChromeClient(WebChromeClient client)
		{
		}

		public void LoadUrl(string url)
		{
			if (url.StartsWith("javascript:"))
			{
				return;
			}
			Url = url;
			Android.Host.Background.Begin();
			Task.Run(() =>
			{
				string text = null, error = null;
				var code = ClientError.Unknown;
				try
				{
					if (url == "about:blank")
					{
						text = string.Empty;
					}
					else if (url.StartsWith("file://"))
					{
						code = ClientError.FileNotFound;
						text = System.IO.File.ReadAllText(new System.Uri(url).LocalPath);
					}
					else if (!Platform.NetworkOn)
					{
						// Without a connection Android's WebView fails the page as a host lookup error.
						code = ClientError.HostLookup;
						error = "net::ERR_INTERNET_DISCONNECTED";
					}
					else
					{
						code = ClientError.Connect;
						using (var web = new WebClient())
						{
							text = web.DownloadString(url);
						}
					}
				}
				catch (Exception e)
				{
					var status = e is WebException ? ((WebException)e).Status : WebExceptionStatus.UnknownError;
					if (status == WebExceptionStatus.NameResolutionFailure)
					{
						code = ClientError.HostLookup;
					}
					error = status == WebExceptionStatus.ProtocolError ? null : e.Message;
				}
				MainLooper.Post(() => Loaded(url, text, error, code));
				Android.Host.Background.End();
			});
		}

		/// <summary>As on Android: an HTTP error status still finishes the page; a network error is reported first.</summary>
		void Loaded(string url, string text, string error, ClientError code)
		{
			if (Url != url)
			{
				return;
			}
			PageText = text;
			if (error != null)
			{
				client.OnReceivedError(this, code, error, url);
			}
			client.OnPageFinished(this, url);
		}
	}
}
