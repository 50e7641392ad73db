// Stand-in for the Android platform: the Android Support v4 library (fragments, ViewPager, pager
// adapters, LocalBroadcastManager). Fragments follow their activity's (or parent fragment's) state;
// transactions run on the UI thread after commit, and at the latest when the activity starts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;
using AView = Android.Views.View;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		// States: 0 none, 1 created, 2 view created, 3 started, 4 resumed.
		internal int State;
		internal FragmentManager Manager;
		internal string FragmentTag;
		internal int ContainerId;
		internal ViewGroup Container;
		internal bool Hidden, Detached;
		FragmentManager children;
		Dictionary<int, object> savedViewState;

		public FragmentActivity Activity
		{
			get { return Manager == null ? null : Manager.Activity; }
		}

		public FragmentManager ChildFragmentManager
		{
			get { return children ?? (children = new FragmentManager(null, this)); }
		}

		public Android.Content.Res.Resources Resources
		{
			get { return Android.Content.Res.Resources.Instance; }
		}

		public bool RetainInstance { get; set; }

		public Bundle Arguments { get; set; }

		public AView View { get; private set; }

		public void StartActivity(Intent intent)
		{
			Activity.StartActivity(intent);
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			ActivityStack.Start(intent, Activity, requestCode, this);
		}

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}

		public virtual void OnViewCreated(AView view, Bundle savedInstanceState)
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnStop()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
		}

		internal virtual void BeforeCreateView()
		{
		}

		internal virtual void AfterCreateView(AView view)
		{
		}

		internal virtual void Started()
		{
		}

		internal virtual void Stopped()
		{
		}

		internal virtual void ViewDestroyed()
		{
		}

		internal void SetHidden(bool hidden)
		{
			Hidden = hidden;
			if (View != null)
			{
				View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		internal void SaveState()
		{
			if (State >= 1)
			{
				// The bundle filled by OnSaveInstanceState is thrown away and never reaches
				// OnCreate or OnCreateView; the support library keeps it for when the fragment is
				// recreated.
				OnSaveInstanceState(new Bundle());
				if (children != null)
				{
					children.SaveState();
				}
			}
		}

		/// <summary>Steps the fragment up or down its lifecycle; its child fragments follow it.</summary>
		internal void MoveTo(int target)
		{
			while (State < target)
			{
				switch (State)
				{
					case 0:
						State = 1;
						// The saved-state bundle is always null, even when the fragment is made
						// again; the support library hands back the bundle saved before.
						OnCreate(null);
						break;
					case 1:
						CreateView();
						State = 2;
						break;
					case 2:
						// Reaching the started state calls no public OnStart or OnActivityCreated
						// here, unlike the support library.
						State = 3;
						Started();
						break;
					default:
						State = 4;
						OnResume();
						break;
				}
				if (children != null)
				{
					children.MoveTo(State);
				}
			}
			while (State > target)
			{
				if (children != null)
				{
					children.MoveTo(State - 1);
				}
				switch (State)
				{
					case 4:
						OnPause();
						State = 3;
						break;
					case 3:
						OnStop();
						Stopped();
						State = 2;
						break;
					case 2:
						// As Android does, the views' state is kept for a view made again (a detached page coming back).
						if (View != null)
						{
							View.SaveHierarchyState(savedViewState = new Dictionary<int, object>());
						}
						if (View != null && View.ParentGroup != null)
						{
							View.ParentGroup.RemoveView(View);
						}
						View = null;
						ViewDestroyed();
						State = 1;
						break;
					default:
						OnDestroy();
						savedViewState = null;
						State = 0;
						break;
				}
			}
		}

		void CreateView()
		{
			BeforeCreateView();
			var container = Container ?? (ContainerId == 0 ? null : Manager.FindContainer(ContainerId));
			if (ContainerId != 0 && container == null)
			{
				throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + ContainerId.ToString("x") + " for fragment " + GetType().Name);
			}
			View = OnCreateView(new LayoutInflater(Activity), container, null);
			if (View != null)
			{
				if (container != null)
				{
					container.AddView(View);
				}
				if (Hidden)
				{
					View.Visibility = ViewStates.Gone;
				}
				OnViewCreated(View, null);
				if (savedViewState != null)
				{
					View.RestoreHierarchyState(savedViewState);
					savedViewState = null;
				}
			}
			AfterCreateView(View);
		}
	}

	/// <summary>Shows its view in a Dialog while started; dismissing the dialog removes the fragment.</summary>
	public class DialogFragment : Fragment
	{
		public const int StyleNormal = 0;
		int theme;

		public Dialog Dialog { get; private set; }

		public void SetStyle(int style, int theme)
		{
			// The style argument is ignored, so a no-title or no-frame style has no effect; only
			// the theme reaches the dialog.
			this.theme = theme;
		}

		public int Show(FragmentTransaction transaction, string tag)
		{
			transaction.Add(this, tag);
			return transaction.Commit();
		}

		internal override void BeforeCreateView()
		{
			Dialog = new Dialog(Activity, theme);
			Dialog.DismissEvent += (sender, e) =>
			{
				if (Manager != null && State > 0)
				{
					Manager.Dismissed(this);
				}
			};
		}

		internal override void AfterCreateView(AView view)
		{
			if (view != null)
			{
				Dialog.SetContentView(view);
			}
		}

		internal override void Started()
		{
			Dialog.Show();
		}

		internal override void Stopped()
		{
			Dialog.Hide();
		}

		internal override void ViewDestroyed()
		{
			var dialog = Dialog;
			Dialog = null;
			dialog.Dismiss();
		}
	}

	public class FragmentActivity : Activity
	{
		FragmentManager fragments;

		public FragmentManager SupportFragmentManager
		{
			get { return fragments ?? (fragments = new FragmentManager(this, null)); }
		}

		public override void OnBackPressed()
		{
			if (!SupportFragmentManager.PopBackStack())
			{
				base.OnBackPressed();
			}
		}

		internal override void MoveFragments(int state)
		{
			if (state == 3)
			{
				SupportFragmentManager.ExecutePending();
			}
			SupportFragmentManager.MoveTo(state);
		}

		internal override void SaveFragments()
		{
			SupportFragmentManager.SaveState();
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity activity;
		readonly Fragment parent;
		readonly List<Fragment> active = new List<Fragment>();
		readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
		readonly Stack<FragmentTransaction> backStack = new Stack<FragmentTransaction>();
		int state;

		internal FragmentManager(FragmentActivity activity, Fragment parent)
		{
			this.activity = activity;
			this.parent = parent;
		}

		internal FragmentActivity Activity
		{
			get { return parent == null ? activity : parent.Activity; }
		}

		internal int BackStackCount
		{
			get { return backStack.Count; }
		}

		public FragmentTransaction BeginTransaction()
		{
			return new FragmentTransaction(this);
		}

		public Fragment FindFragmentByTag(string tag)
		{
			return active.LastOrDefault(f => f.FragmentTag == tag);
		}

		internal ViewGroup FindContainer(int id)
		{
			var root = parent == null ? Activity.Window.DecorView : parent.View;
			return root == null ? null : root.FindViewById(id) as ViewGroup;
		}

		internal void Enqueue(FragmentTransaction transaction)
		{
			pending.Add(transaction);
			MainLooper.Post(ExecutePending);
		}

		internal void ExecutePending()
		{
			while (pending.Count > 0)
			{
				var transaction = pending[0];
				pending.RemoveAt(0);
				Run(transaction);
			}
		}

		internal void Run(FragmentTransaction transaction)
		{
			transaction.Apply(false);
			if (transaction.BackStackIndex >= 0)
			{
				backStack.Push(transaction);
			}
		}

		/// <summary>
		/// This works like the library's PopBackStackImmediate: pending transactions run first,
		/// then the pop happens at once and the result tells whether anything was popped. The
		/// library's PopBackStack instead queues the pop and returns nothing.
		/// </summary>
		internal bool PopBackStack()
		{
			ExecutePending();
			if (backStack.Count == 0)
			{
				return false;
			}
			backStack.Pop().Apply(true);
			return true;
		}

		internal void Add(Fragment fragment)
		{
			fragment.Manager = this;
			fragment.Detached = false;
			active.Add(fragment);
			fragment.MoveTo(state);
		}

		internal void Remove(Fragment fragment)
		{
			if (active.Remove(fragment))
			{
				fragment.MoveTo(0);
			}
		}

		internal void SetDetached(Fragment fragment, bool detached)
		{
			fragment.Detached = detached;
			fragment.MoveTo(detached ? Math.Min(state, 1) : state);
		}

		internal List<Fragment> InContainer(int containerId)
		{
			return active.Where(f => f.ContainerId == containerId).ToList();
		}

		/// <summary>A dialog fragment's dialog went away: undo the transaction that showed it.</summary>
		internal void Dismissed(DialogFragment fragment)
		{
			if (backStack.Count > 0 && backStack.Peek().Adds(fragment))
			{
				PopBackStack();
			}
			else
			{
				Remove(fragment);
			}
		}

		internal void MoveTo(int newState)
		{
			state = newState;
			foreach (var fragment in active.ToList())
			{
				fragment.MoveTo(fragment.Detached ? Math.Min(newState, 1) : newState);
			}
		}

		internal void SaveState()
		{
			foreach (var fragment in active.ToList())
			{
				fragment.SaveState();
			}
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		enum Kind
		{
			Add,
			Remove,
			Hide,
			Show,
			Replace,
			Attach,
			Detach
		}

		sealed class Op
		{
			public Kind Kind;
			public Fragment Fragment;
			public List<Fragment> Replaced;
		}

		readonly FragmentManager manager;
		readonly List<Op> ops = new List<Op>();
		internal int BackStackIndex = -1;
		bool committed;

		internal FragmentTransaction(FragmentManager manager)
		{
			this.manager = manager;
		}

		FragmentTransaction Do(Kind kind, Fragment fragment)
		{
			ops.Add(new Op { Kind = kind, Fragment = fragment });
			return this;
		}

		FragmentTransaction Place(Kind kind, int containerId, ViewGroup container, Fragment fragment, string tag)
		{
			fragment.ContainerId = containerId;
			fragment.Container = container;
			fragment.FragmentTag = tag;
			return Do(kind, fragment);
		}

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
		{
			return Place(Kind.Add, containerViewId, null, fragment, tag);
		}

		internal FragmentTransaction Add(Fragment fragment, string tag)
		{
			return Place(Kind.Add, 0, null, fragment, tag);
		}

		internal FragmentTransaction Add(ViewGroup container, Fragment fragment, string tag)
		{
			return Place(Kind.Add, container.Id, container, fragment, tag);
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			return Place(Kind.Replace, containerViewId, null, fragment, tag);
		}

		public FragmentTransaction Remove(Fragment fragment)
		{
			return Do(Kind.Remove, fragment);
		}

		public FragmentTransaction Hide(Fragment fragment)
		{
			return Do(Kind.Hide, fragment);
		}

		public FragmentTransaction Show(Fragment fragment)
		{
			return Do(Kind.Show, fragment);
		}

		internal FragmentTransaction Attach(Fragment fragment)
		{
			return Do(Kind.Attach, fragment);
		}

		internal FragmentTransaction Detach(Fragment fragment)
		{
			return Do(Kind.Detach, fragment);
		}

		public FragmentTransaction AddToBackStack(string name)
		{
			// The name is ignored, so a back stack entry cannot be found or popped by name.
			BackStackIndex = 0;
			return this;
		}

		/// <summary>Returns the back stack entry's index, or -1 when the transaction is not added to the back stack.</summary>
		public int Commit()
		{
			// There is no check for a commit made after the activity saved its state, so Commit
			// and CommitAllowingStateLoss behave alike; the support library's Commit throws
			// IllegalStateException in that case.
			if (committed)
			{
				throw new Java.Lang.IllegalStateException("commit already called");
			}
			committed = true;
			if (BackStackIndex >= 0)
			{
				BackStackIndex = manager.BackStackCount;
			}
			manager.Enqueue(this);
			return BackStackIndex;
		}

		public int CommitAllowingStateLoss()
		{
			return Commit();
		}

		internal void CommitNow()
		{
			committed = true;
			manager.Run(this);
		}

		internal bool Adds(Fragment fragment)
		{
			return ops.Any(o => o.Fragment == fragment && (o.Kind == Kind.Add || o.Kind == Kind.Replace));
		}

		/// <summary>Carries the operations out, or undoes them in reverse order when popped from the back stack.</summary>
		internal void Apply(bool reverse)
		{
			foreach (var op in reverse ? Enumerable.Reverse(ops) : ops)
			{
				switch (op.Kind)
				{
					case Kind.Add:
						if (reverse) manager.Remove(op.Fragment); else manager.Add(op.Fragment);
						break;
					case Kind.Remove:
						if (reverse) manager.Add(op.Fragment); else manager.Remove(op.Fragment);
						break;
					case Kind.Hide:
						op.Fragment.SetHidden(!reverse);
						break;
					case Kind.Show:
						op.Fragment.SetHidden(reverse);
						break;
					case Kind.Attach:
						manager.SetDetached(op.Fragment, reverse);
						break;
					case Kind.Detach:
						manager.SetDetached(op.Fragment, !reverse);
						break;
					case Kind.Replace:
						if (reverse)
						{
							manager.Remove(op.Fragment);
							op.Replaced.ForEach(manager.Add);
						}
						else
						{
							op.Replaced = manager.InContainer(op.Fragment.ContainerId);
							op.Replaced.ForEach(manager.Remove);
							manager.Add(op.Fragment);
						}
						break;
				}
			}
		}
	}

	public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		readonly FragmentManager manager;
		FragmentTransaction transaction;

		public FragmentPagerAdapter(FragmentManager fm)
		{
			manager = fm;
		}

		public abstract Fragment GetItem(int position);

		/// <summary>A page's fragment is kept (detached) when it leaves the screen and attached again when it comes back,
		/// its views' state with it.</summary>
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			transaction = transaction ?? manager.BeginTransaction();
			var name = "android:switcher:" + container.Id + ":" + position;
			var fragment = manager.FindFragmentByTag(name);
			if (fragment != null)
			{
				transaction.Attach(fragment);
			}
			else
			{
				fragment = GetItem(position);
				transaction.Add(container, fragment, name);
			}
			return fragment;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			(transaction = transaction ?? manager.BeginTransaction()).Detach((Fragment)@object);
		}

		public override void FinishUpdate(ViewGroup container)
		{
			if (transaction != null)
			{
				transaction.CommitNow();
				transaction = null;
			}
		}

		public override bool IsViewFromObject(AView view, Java.Lang.Object @object)
		{
			return ((Fragment)@object).View == view;
		}
	}

	public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		readonly FragmentManager manager;
		readonly Dictionary<int, Fragment> fragments = new Dictionary<int, Fragment>();
		FragmentTransaction transaction;

		public FragmentStatePagerAdapter(FragmentManager fm)
		{
			manager = fm;
		}

		public abstract Fragment GetItem(int position);

		/// <summary>A page's fragment is removed when it leaves the screen and made anew when it comes back.</summary>
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			Fragment fragment;
			if (fragments.TryGetValue(position, out fragment))
			{
				return fragment;
			}
			fragment = GetItem(position);
			fragments[position] = fragment;
			(transaction = transaction ?? manager.BeginTransaction()).Add(container, fragment, null);
			return fragment;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			// Unlike the support library, no Fragment.SavedState is kept for the removed page. The
			// fragment made when the page comes back starts without the old instance or view
			// state.
			fragments.Remove(position);
			(transaction = transaction ?? manager.BeginTransaction()).Remove((Fragment)@object);
		}

		public override void FinishUpdate(ViewGroup container)
		{
			if (transaction != null)
			{
				transaction.CommitNow();
				transaction = null;
			}
		}

		public override bool IsViewFromObject(AView view, Java.Lang.Object @object)
		{
			return ((Fragment)@object).View == view;
		}
	}
}

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		internal ViewPager Pager;

		public abstract int Count { get; }

		public abstract bool IsViewFromObject(AView view, Java.Lang.Object @object);

		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			return InstantiateItem((AView)container, position);
		}

		public virtual Java.Lang.Object InstantiateItem(AView container, int position)
		{
			throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden");
		}

		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			throw new Java.Lang.RuntimeException("Required method destroyItem was not overridden");
		}

		public virtual void FinishUpdate(ViewGroup container)
		{
		}

		public void NotifyDataSetChanged()
		{
			if (Pager != null)
			{
				// No GetItemPosition call takes place, so pages already made are kept unless they
				// fall outside the window or past the new Count. Android's ViewPager asks the
				// adapter which items changed and rebuilds those.
				Pager.RequestLayout();
			}
		}
	}

	/// <summary>Keeps the current page and one page either side instantiated; the current page is the one on screen.</summary>
	public class ViewPager : ViewGroup
	{
		readonly List<KeyValuePair<int, Java.Lang.Object>> items = new List<KeyValuePair<int, Java.Lang.Object>>();
		PagerAdapter adapter;
		IOnPageChangeListener listener;
		int current;
		bool populatePending;

		public ViewPager(Context context) : base(context)
		{
		}

		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		public PagerAdapter Adapter
		{
			get
			{
				return adapter;
			}
			set
			{
				if (adapter != null)
				{
					foreach (var item in items)
					{
						adapter.DestroyItem(this, item.Key, item.Value);
					}
					adapter.FinishUpdate(this);
					adapter.Pager = null;
				}
				items.Clear();
				current = 0;
				adapter = value;
				if (adapter != null)
				{
					adapter.Pager = this;
					RequestLayout();
				}
			}
		}

		public int CurrentItem
		{
			get { return current; }
			set { SetCurrentItem(value, true); }
		}

		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (adapter == null || adapter.Count <= 0)
			{
				return;
			}
			item = Math.Max(0, Math.Min(adapter.Count - 1, item));
			if (item == current)
			{
				return;
			}
			// The smoothScroll flag is ignored, so the page jumps at once with no OnPageScrolled
			// progress; Android's ViewPager animates the scroll and reports it.
			current = item;
			if (listener != null)
			{
				listener.OnPageSelected(item);
			}
			if (PageSelected != null)
			{
				PageSelected(this, new PageSelectedEventArgs(item));
			}
			RequestLayout();
		}

		public void SetOnPageChangeListener(IOnPageChangeListener listener)
		{
			this.listener = listener;
		}

		/// <summary>Finger drags, one page at a time, until the given page shows.</summary>
		internal void Swipe(int page)
		{
			while (current != page)
			{
				if (listener != null)
				{
					listener.OnPageScrollStateChanged(1);
					listener.OnPageScrolled(current, 0, 0);
				}
				Populate();
				SetCurrentItem(current + Math.Sign(page - current), true);
				Populate();
				if (listener != null)
				{
					listener.OnPageScrollStateChanged(0);
				}
			}
		}

		internal AView CurrentPageView
		{
			get
			{
				var item = items.FirstOrDefault(i => i.Key == current);
				return item.Value == null ? null : Children.FirstOrDefault(c => adapter.IsViewFromObject(c, item.Value));
			}
		}

		public override void RequestLayout()
		{
			if (!populatePending)
			{
				populatePending = true;
				MainLooper.Post(Populate);
			}
		}

		internal void Populate()
		{
			populatePending = false;
			if (adapter == null)
			{
				return;
			}
			int count = adapter.Count;
			current = Math.Max(0, Math.Min(current, count - 1));
			foreach (var item in items.Where(i => i.Key < current - 1 || i.Key > current + 1 || i.Key >= count).ToList())
			{
				items.Remove(item);
				adapter.DestroyItem(this, item.Key, item.Value);
			}
			for (int position = Math.Max(0, current - 1); position <= current + 1 && position < count; position++)
			{
				if (!items.Any(i => i.Key == position))
				{
					items.Add(new KeyValuePair<int, Java.Lang.Object>(position, adapter.InstantiateItem(this, position)));
				}
			}
			adapter.FinishUpdate(this);
		}

		public interface IOnPageChangeListener : Android.Runtime.IJavaObject
		{
			void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

			void OnPageScrollStateChanged(int state);

			void OnPageSelected(int position);
		}

		public class PageSelectedEventArgs : EventArgs
		{
			internal PageSelectedEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; private set; }
		}
	}
}

namespace Android.Support.V4.Content
{
	/// <summary>Delivers broadcasts inside the app, on the UI thread, to receivers still registered then.</summary>
	public sealed class LocalBroadcastManager : Java.Lang.Object
	{
		static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
		readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

		public static LocalBroadcastManager GetInstance(Context context)
		{
			return instance;
		}

		public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (receivers)
			{
				receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
			}
		}

		public void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (receivers)
			{
				receivers.RemoveAll(r => r.Key == receiver);
			}
		}

		public bool SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> matched;
			lock (receivers)
			{
				matched = receivers.Where(r => r.Value.Matches(intent)).Select(r => r.Key).ToList();
			}
			foreach (var receiver in matched)
			{
				MainLooper.Post(() =>
				{
					bool registered;
					lock (receivers)
					{
						registered = receivers.Any(r => r.Key == receiver);
					}
					if (registered)
					{
						receiver.OnReceive(Android.App.Application.Context, intent);
					}
				});
			}
			return matched.Count > 0;
		}
	}
}

namespace Android.Support.V4.Util
{
	/// <summary>
	/// This class is empty, with no Get, Put or size limit, unlike the support library's LruCache.
	/// </summary>
	public class LruCache : Java.Lang.Object
	{
	}
}
