// Stand-in for the Android platform: Android.Views (views, view groups, windows, input events),
// Android.Views.Animations and Android.Views.InputMethods of Mono.Android. Views keep their state and
// listeners; nothing is drawn, and sizes follow the layout parameters (see View.Size).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public interface IViewParent : IJavaObject
	{
	}

	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	public enum DrawingCacheQuality
	{
		Auto = 0,
		Low = 0x80000,
		High = 0x100000
	}

	public enum FocusSearchDirection
	{
		Down = 130
	}

	[Flags]
	public enum GravityFlags
	{
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17
	}

	public enum WindowFeatures
	{
		NoTitle = 1
	}

	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 0x80,
		Fullscreen = 0x400
	}

	public enum Keycode
	{
		Back = 4
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1
	}

	public enum MetaState
	{
		None = 0
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		readonly float x, y;

		internal MotionEvent(MotionEventActions action, float x, float y)
		{
			Action = action;
			this.x = x;
			this.y = y;
		}

		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaState metaState)
		{
			// The down time, event time and meta state are dropped, so the event carries none of
			// them; Android keeps all three on the obtained event.
			return new MotionEvent(action, x, y);
		}

		public MotionEventActions Action { get; private set; }

		public MotionEventActions ActionMasked
		{
			get { return Action; }
		}

		public float GetX()
		{
			return x;
		}

		public float GetY()
		{
			return y;
		}
	}

	public sealed class KeyEvent : Java.Lang.Object
	{
		internal KeyEvent(bool down, Keycode keyCode)
		{
			Down = down;
			KeyCode = keyCode;
		}

		internal bool Down { get; private set; }

		internal Keycode KeyCode { get; private set; }
	}

	public sealed class ViewPropertyAnimator : Java.Lang.Object
	{
		internal ViewPropertyAnimator()
		{
		}
	}

	public class View : Java.Lang.Object
	{
		readonly int[] padding = new int[4];
		Dictionary<int, Java.Lang.Object> keyedTags;
		IOnClickListener clickListener;
		EventHandler click;
		IOnTouchListener touchListener;
		EventHandler<TouchEventArgs> touch;
		IOnLongClickListener longClickListener;
		float x, y;
		int measuredWidth, measuredHeight;
		internal ViewGroup ParentGroup;

		public View(Context context)
		{
			Context = context;
			Id = -1;
			Enabled = true;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
		}

		protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Context = Android.App.Application.Context;
			Id = -1;
			Enabled = true;
		}

		public Context Context { get; private set; }

		public int Id { get; set; }

		public Java.Lang.Object Tag { get; set; }

		public ViewStates Visibility { get; set; }

		public bool Enabled { get; set; }

		public bool Clickable { get; set; }

		public bool LongClickable { get; set; }

		public bool Selected { get; set; }

		public Drawable Background { get; private set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public bool DrawingCacheEnabled { get; set; }

		public DrawingCacheQuality DrawingCacheQuality { get; set; }

		public IViewParent Parent
		{
			get { return ParentGroup; }
		}

		public View RootView
		{
			get
			{
				var v = this;
				while (v.ParentGroup != null)
				{
					v = v.ParentGroup;
				}
				return v;
			}
		}

		internal Window AttachedWindow
		{
			get
			{
				var decor = RootView as DecorView;
				return decor == null ? null : decor.Window;
			}
		}

		public IBinder WindowToken
		{
			get { return AttachedWindow == null ? null : AttachedWindow.Token; }
		}

		/// <summary>Visible itself and all its ancestors, in a window that is on screen.</summary>
		public bool IsShown
		{
			get
			{
				for (var v = this; v != null; v = v.ParentGroup)
				{
					if (v.Visibility != ViewStates.Visible)
					{
						return false;
					}
				}
				return AttachedWindow != null && AttachedWindow.IsVisible;
			}
		}

		public int PaddingTop
		{
			get { return padding[1]; }
		}

		public int PaddingBottom
		{
			get { return padding[3]; }
		}

		public int Width
		{
			get { return Size(true); }
		}

		public int Height
		{
			get { return Size(false); }
		}

		public int MeasuredWidth
		{
			get { return measuredWidth; }
		}

		public int MeasuredHeight
		{
			get { return measuredHeight; }
		}

		/// <summary>No layout pass runs: a fixed size is itself, match_parent is the parent's size
		/// (the screen for a window), wrap_content is the size of the content.</summary>
		int Size(bool horizontal)
		{
			if (Visibility == ViewStates.Gone)
			{
				return 0;
			}
			int spec = LayoutParameters == null ? ViewGroup.LayoutParams.WrapContent : horizontal ? LayoutParameters.Width : LayoutParameters.Height;
			if (spec >= 0)
			{
				return spec;
			}
			if (spec == ViewGroup.LayoutParams.MatchParent)
			{
				var screen = DisplayMetrics.Device();
				return ParentGroup != null ? ParentGroup.Size(horizontal) : horizontal ? screen.WidthPixels : screen.HeightPixels;
			}
			return ContentSize(horizontal);
		}

		internal int SizeIfFixed(bool horizontal)
		{
			var lp = LayoutParameters;
			return lp != null && (horizontal ? lp.Width : lp.Height) == ViewGroup.LayoutParams.MatchParent ? 0 : Size(horizontal);
		}

		internal virtual int ContentSize(bool horizontal)
		{
			return 0;
		}

		public event EventHandler Click
		{
			add
			{
				if (!(clickListener is ClickDispatcher))
				{
					clickListener = new ClickDispatcher(this);
				}
				click += value;
				Clickable = true;
			}
			remove
			{
				click -= value;
			}
		}

		public event EventHandler<TouchEventArgs> Touch
		{
			add
			{
				if (!(touchListener is TouchDispatcher))
				{
					touchListener = new TouchDispatcher(this);
				}
				touch += value;
			}
			remove
			{
				touch -= value;
			}
		}

		public event EventHandler<FocusChangeEventArgs> FocusChange;

		public void SetOnClickListener(IOnClickListener l)
		{
			clickListener = l;
			if (l != null)
			{
				Clickable = true;
			}
		}

		public void SetOnTouchListener(IOnTouchListener l)
		{
			touchListener = l;
		}

		public void SetOnLongClickListener(IOnLongClickListener l)
		{
			longClickListener = l;
			if (l != null)
			{
				LongClickable = true;
			}
		}

		/// <summary>A finger down and up at the middle of the view. True when this view took the touch;
		/// otherwise it goes on to the parent, as Android does.</summary>
		internal bool DispatchTap(View fromChild)
		{
			if (!Enabled)
			{
				return Clickable;
			}
			float cx = Width / 2f, cy = Height / 2f;
			if (touchListener != null && touchListener.OnTouch(this, new MotionEvent(MotionEventActions.Down, cx, cy)))
			{
				touchListener.OnTouch(this, new MotionEvent(MotionEventActions.Up, cx, cy));
				return true;
			}
			if (!TakesTap(fromChild))
			{
				return false;
			}
			if (touchListener == null || !touchListener.OnTouch(this, new MotionEvent(MotionEventActions.Up, cx, cy)))
			{
				OnTap(fromChild);
			}
			return true;
		}

		internal virtual bool TakesTap(View fromChild)
		{
			return Clickable;
		}

		internal virtual void OnTap(View fromChild)
		{
			PerformClick();
		}

		internal virtual void PerformClick()
		{
			if (clickListener != null)
			{
				clickListener.OnClick(this);
			}
		}

		public bool RequestFocus(FocusSearchDirection direction)
		{
			// Focus moves here even to a view that is not focusable, not shown or in no window,
			// and true is returned every time; Android returns false when the view cannot take
			// focus.
			TakeFocus();
			return true;
		}

		internal void TakeFocus()
		{
			var window = AttachedWindow;
			if (window == null || window.Focused == this)
			{
				return;
			}
			var old = window.Focused;
			window.Focused = this;
			if (old != null && old.FocusChange != null)
			{
				old.FocusChange(old, new FocusChangeEventArgs(false));
			}
			if (FocusChange != null)
			{
				FocusChange(this, new FocusChangeEventArgs(true));
			}
		}

		public View FindViewById(int id)
		{
			return id == -1 ? null : FindById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		internal virtual View FindById(int id)
		{
			return Id == id ? this : null;
		}

		public View FindViewWithTag(Java.Lang.Object tag)
		{
			return tag == null ? null : FindByTag(tag);
		}

		internal virtual View FindByTag(Java.Lang.Object tag)
		{
			return tag.Equals(Tag) ? this : null;
		}

		/// <summary>Keeps the state of the views with an id, as saveHierarchyState does (an edit field's text).</summary>
		internal virtual void SaveHierarchyState(Dictionary<int, object> state)
		{
		}

		internal virtual void RestoreHierarchyState(Dictionary<int, object> state)
		{
		}

		public Java.Lang.Object GetTag(int key)
		{
			Java.Lang.Object value = null;
			if (keyedTags != null)
			{
				keyedTags.TryGetValue(key, out value);
			}
			return value;
		}

		/// <summary>
		/// Any int works as a key in this stub; Android throws IllegalArgumentException unless the
		/// key is an application resource id.
		/// </summary>
		public void SetTag(int key, Java.Lang.Object tag)
		{
			(keyedTags ?? (keyedTags = new Dictionary<int, Java.Lang.Object>()))[key] = tag;
		}

		public float GetX()
		{
			return x;
		}

		public float GetY()
		{
			return y;
		}

		public void SetX(float x)
		{
			this.x = x;
		}

		public void SetY(float y)
		{
			this.y = y;
		}

		/// <summary>The offsets of this view and its ancestors, below the status bar.</summary>
		public void GetLocationOnScreen(int[] location)
		{
			// The status bar is counted as a fixed 25 dp, and only the X and Y set on each view
			// add up, with no layout positions or margins; on Android the result comes from the
			// laid-out window.
			float left = 0, top = StatusBarHeight;
			for (var v = this; v != null; v = v.ParentGroup)
			{
				left += v.x;
				top += v.y;
			}
			location[0] = (int)left;
			location[1] = (int)top;
		}

		static int StatusBarHeight
		{
			get { return DisplayMetrics.Pixels(25); }
		}

		public void GetWindowVisibleDisplayFrame(Rect outRect)
		{
			// Only Top is written, and Left, Right and Bottom keep whatever the caller put there;
			// Android fills all four edges of the visible frame.
			outRect.Top = StatusBarHeight;
		}

		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// Both measure specs are ignored, so an AT_MOST or EXACTLY limit does not bound the
			// result; Android's measure fits the size to them.
			measuredWidth = Width;
			measuredHeight = Height;
		}

		public virtual void RequestLayout()
		{
		}

		public void SetPadding(int left, int top, int right, int bottom)
		{
			padding[0] = left;
			padding[1] = top;
			padding[2] = right;
			padding[3] = bottom;
		}

		public void SetBackgroundColor(Color color)
		{
			Background = new ColorDrawable(color);
		}

		public void SetBackgroundDrawable(Drawable d)
		{
			Background = d;
		}

		public void SetBackgroundResource(int resid)
		{
			Background = resid == 0 ? null : Context.Resources.GetDrawable(resid);
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			MainLooper.Post(action, delayMillis);
			return true;
		}

		public void StartAnimation(Animations.Animation animation)
		{
			animation.Start();
		}

		public ViewPropertyAnimator Animate()
		{
			// A new animator with no members comes back on every call; Android returns the one
			// animator that belongs to the view.
			return new ViewPropertyAnimator();
		}

		public void BringToFront()
		{
			if (ParentGroup != null)
			{
				ParentGroup.MoveToFront(this);
			}
		}

		public virtual void DispatchSetSelected(bool selected)
		{
		}

		public void DestroyDrawingCache()
		{
		}

		public void RefreshDrawableState()
		{
		}

		public void SetWillNotCacheDrawing(bool willNotCacheDrawing)
		{
		}

		public void SetWillNotDraw(bool willNotDraw)
		{
		}

		public interface IOnClickListener : IJavaObject
		{
			void OnClick(View v);
		}

		public interface IOnLongClickListener : IJavaObject
		{
			bool OnLongClick(View v);
		}

		public interface IOnTouchListener : IJavaObject
		{
			bool OnTouch(View v, MotionEvent e);
		}

		public class TouchEventArgs : EventArgs
		{
			internal TouchEventArgs(MotionEvent e)
			{
				Event = e;
				Handled = true;
			}

			public MotionEvent Event { get; private set; }

			public bool Handled { get; set; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			internal FocusChangeEventArgs(bool hasFocus)
			{
				HasFocus = hasFocus;
			}

			public bool HasFocus { get; private set; }
		}

		sealed class ClickDispatcher : Java.Lang.Object, IOnClickListener
		{
			readonly View owner;

			public ClickDispatcher(View owner)
			{
				this.owner = owner;
			}

			public void OnClick(View v)
			{
				if (owner.click != null)
				{
					owner.click(v, EventArgs.Empty);
				}
			}
		}

		sealed class TouchDispatcher : Java.Lang.Object, IOnTouchListener
		{
			readonly View owner;

			public TouchDispatcher(View owner)
			{
				this.owner = owner;
			}

			public bool OnTouch(View v, MotionEvent e)
			{
				var args = new TouchEventArgs(e);
				if (owner.touch != null)
				{
					owner.touch(v, args);
				}
				return args.Handled;
			}
		}
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int ChildCount
		{
			get { return children.Count; }
		}

		internal List<View> Children
		{
			get { return children; }
		}

		public View GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public int IndexOfChild(View child)
		{
			return children.IndexOf(child);
		}

		public void AddView(View child)
		{
			if (child.ParentGroup != null)
			{
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			}
			if (child.LayoutParameters == null)
			{
				child.LayoutParameters = GenerateDefaultLayoutParams();
			}
			children.Add(child);
			child.ParentGroup = this;
		}

		internal void RemoveView(View child)
		{
			if (children.Remove(child))
			{
				child.ParentGroup = null;
			}
		}

		public void RemoveAllViews()
		{
			foreach (var child in children)
			{
				child.ParentGroup = null;
			}
			children.Clear();
		}

		internal void MoveToFront(View child)
		{
			if (children.Remove(child))
			{
				children.Add(child);
			}
		}

		public void ClearDisappearingChildren()
		{
		}

		public override void DispatchSetSelected(bool selected)
		{
			foreach (var child in children)
			{
				// Only the flag of each direct child is set; on Android a child group's
				// setSelected passes the state down to its own children, which here keep theirs.
				child.Selected = selected;
			}
		}

		internal virtual LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		/// <summary>The parameters a child inflated into this group gets.</summary>
		internal virtual LayoutParams GenerateLayoutParams(int width, int height)
		{
			return new MarginLayoutParams(width, height);
		}

		internal override int ContentSize(bool horizontal)
		{
			// The group's padding is not added to the largest child size; Android's frame layout
			// counts its padding in a wrap_content size.
			int size = 0;
			foreach (var child in children)
			{
				size = Math.Max(size, child.SizeIfFixed(horizontal));
			}
			return size;
		}

		internal override View FindById(int id)
		{
			if (Id == id)
			{
				return this;
			}
			foreach (var child in children)
			{
				var found = child.FindById(id);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		internal override View FindByTag(Java.Lang.Object tag)
		{
			if (tag.Equals(Tag))
			{
				return this;
			}
			foreach (var child in children)
			{
				var found = child.FindByTag(tag);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		internal override void SaveHierarchyState(Dictionary<int, object> state)
		{
			foreach (var child in children)
			{
				child.SaveHierarchyState(state);
			}
		}

		internal override void RestoreHierarchyState(Dictionary<int, object> state)
		{
			foreach (var child in children)
			{
				child.RestoreHierarchyState(state);
			}
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }

			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}

			internal int LeftMargin, RightMargin, BottomMargin;

			public int TopMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left;
				TopMargin = top;
				RightMargin = right;
				BottomMargin = bottom;
			}
		}
	}

	/// <summary>The root of a window: holds the content frame the content view goes into.</summary>
	internal sealed class DecorView : Android.Widget.FrameLayout
	{
		internal readonly Window Window;

		public DecorView(Context context, Window window) : base(context)
		{
			Window = window;
		}
	}

	public class Window : Java.Lang.Object
	{
		readonly Context context;
		readonly Func<bool> visible;
		readonly DecorView decor;
		readonly Android.Widget.FrameLayout content;
		internal readonly Binder Token = new Binder();
		internal View Focused;
		internal WindowManagerFlags Flags;

		internal Window(Context context, Func<bool> visible, bool fullScreen)
		{
			this.context = context;
			this.visible = visible;
			decor = new DecorView(context, this);
			if (fullScreen)
			{
				decor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			}
			content = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
			content.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			decor.AddView(content);
		}

		internal bool IsVisible
		{
			get { return visible(); }
		}

		internal ViewGroup Content
		{
			get { return content; }
		}

		public View DecorView
		{
			get { return decor; }
		}

		public void SetContentView(int layoutResID)
		{
			content.RemoveAllViews();
			new LayoutInflater(context).Inflate(layoutResID, content, true);
		}

		internal void SetContentView(View view)
		{
			content.RemoveAllViews();
			// A view that still has a parent is taken off it here; on Android, adding such a view
			// as content throws IllegalStateException.
			if (view.ParentGroup != null)
			{
				view.ParentGroup.RemoveView(view);
			}
			content.AddView(view);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)decor.FindViewById(id);
		}

		public void AddFlags(WindowManagerFlags flags)
		{
			Flags |= flags;
		}

		public void ClearFlags(WindowManagerFlags flags)
		{
			Flags &= ~flags;
		}

		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
		{
			Flags = (Flags & ~mask) | (flags & mask);
		}

		public bool RequestFeature(WindowFeatures featureId)
		{
			// Every feature is granted at any time; Android throws when a feature is requested
			// after content has been added.
			return true;
		}

		public void SetBackgroundDrawable(Drawable drawable)
		{
			decor.SetBackgroundDrawable(drawable);
		}

		public void SetFormat(Format format)
		{
		}

		public void SetLayout(int width, int height)
		{
			decor.LayoutParameters = new ViewGroup.LayoutParams(width, height);
		}
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		internal static readonly WindowManagerImpl Instance = new WindowManagerImpl();

		public Display DefaultDisplay
		{
			get { return Display.Instance; }
		}
	}

	public class Display : Java.Lang.Object
	{
		internal static readonly Display Instance = new Display();

		public int Width
		{
			get { return DisplayMetrics.Device().WidthPixels; }
		}

		public int Height
		{
			get { return DisplayMetrics.Device().HeightPixels; }
		}

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.SetToDevice();
		}
	}
}

namespace Android.Views.Animations
{
	/// <summary>Jumps to its end state once its duration has passed on the UI thread.</summary>
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }

		public bool FillAfter { get; set; }

		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
		{
		}

		internal void Start()
		{
			MainLooper.Post(() =>
			{
				ApplyTransformation(1f, new Transformation());
				if (AnimationEnd != null)
				{
					AnimationEnd(this, new AnimationEndEventArgs(this));
				}
			}, Duration);
		}

		public interface IAnimationListener : IJavaObject
		{
			void OnAnimationEnd(Animation animation);

			void OnAnimationRepeat(Animation animation);

			void OnAnimationStart(Animation animation);
		}

		public class AnimationEndEventArgs : EventArgs
		{
			internal AnimationEndEventArgs(Animation animation)
			{
				Animation = animation;
			}

			public Animation Animation { get; private set; }
		}
	}

	public class AlphaAnimation : Animation
	{
		/// <summary>
		/// The alpha range is dropped, so this animation only waits out Duration and then raises
		/// its end event.
		/// </summary>
		public AlphaAnimation(float fromAlpha, float toAlpha)
		{
		}
	}

	public class TranslateAnimation : Animation
	{
		public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
		{
		}
	}

	public class Transformation : Java.Lang.Object
	{
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0
	}

	/// <summary>No soft keyboard is ever shown here, so there is never one to hide.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		internal static readonly InputMethodManager Instance = new InputMethodManager();

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			return false;
		}
	}
}
