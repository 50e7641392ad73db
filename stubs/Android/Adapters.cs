// Stand-in for the Android platform: adapters and adapter views of Android.Widget in Mono.Android.
// An adapter view lays its rows out on the UI thread after its adapter is set or its data changes,
// asking the adapter for the views of the rows on screen (up to VisibleRows from the first position).
using System;
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
	public interface IAdapter : IJavaObject
	{
		int Count { get; }

		Java.Lang.Object GetItem(int position);

		long GetItemId(int position);

		View GetView(int position, View convertView, ViewGroup parent);

		void RegisterDataSetObserver(DataSetObserver observer);

		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
	}

	public interface ISpinnerAdapter : IAdapter
	{
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly System.Collections.Generic.List<DataSetObserver> observers = new System.Collections.Generic.List<DataSetObserver>();

		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem(int position);

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public void RegisterDataSetObserver(DataSetObserver observer)
		{
			lock (observers)
			{
				observers.Add(observer);
			}
		}

		public void UnregisterDataSetObserver(DataSetObserver observer)
		{
			lock (observers)
			{
				observers.Remove(observer);
			}
		}

		DataSetObserver[] Observers()
		{
			lock (observers)
			{
				return observers.ToArray();
			}
		}

		public void NotifyDataSetChanged()
		{
			foreach (var observer in Observers())
			{
				observer.OnChanged();
			}
		}

		public void NotifyDataSetInvalidated()
		{
			foreach (var observer in Observers())
			{
				observer.OnInvalidated();
			}
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }

		public override Java.Lang.Object GetItem(int position)
		{
			return JavaValue.From(this[position]);
		}
	}

	/// <summary>Shows each item's text in a TextView (the framework's simple_list_item_1 or an app layout whose root is a TextView).</summary>
	public class ArrayAdapter : BaseAdapter
	{
		readonly Context context;
		readonly int resource;
		readonly IList objects;

		public ArrayAdapter(Context context, int textViewResourceId, IList objects)
		{
			this.context = context;
			resource = textViewResourceId;
			this.objects = objects;
		}

		public override int Count
		{
			get { return objects.Count; }
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return JavaValue.From(objects[position]);
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView as TextView;
			if (view == null)
			{
				view = resource == Android.Resource.Layout.SimpleListItem1
					? new TextView(context) { Id = Android.Resource.Id.Text1 }
					: (TextView)new LayoutInflater(context).Inflate(resource, parent, false);
			}
			var item = objects[position];
			view.Text = item == null ? string.Empty : item.ToString();
			return view;
		}
	}

	public abstract class AdapterView : ViewGroup
	{
		/// <summary>
		/// Android lays out as many rows as the view's height holds; this stub lays out at most
		/// eight, starting at FirstPosition.
		/// </summary>
		internal const int VisibleRows = 8;
		readonly Observer observer;
		IAdapter adapter;
		bool layoutPending;
		int selection = -1;
		internal int FirstPosition;

		protected AdapterView(Context context) : base(context)
		{
			observer = new Observer(this);
		}

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			observer = new Observer(this);
		}

		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			observer = new Observer(this);
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		protected virtual Java.Lang.Object RawAdapter
		{
			get
			{
				return adapter as Java.Lang.Object;
			}
			set
			{
				if (adapter != null)
				{
					adapter.UnregisterDataSetObserver(observer);
				}
				adapter = value as IAdapter;
				if (adapter != null)
				{
					adapter.RegisterDataSetObserver(observer);
				}
				FirstPosition = 0;
				RequestLayout();
			}
		}

		internal IAdapter CurrentAdapter
		{
			get { return RawAdapter as IAdapter; }
		}

		public virtual View SelectedView
		{
			get { return selection < FirstPosition ? null : GetChildAt(selection - FirstPosition); }
		}

		/// <summary>
		/// This stub raises ItemSelected at once on every call, even for the position already
		/// selected, whereas Android reports a selection during layout and only when it changed.
		/// </summary>
		public virtual void SetSelection(int position)
		{
			selection = position;
			ShowPosition(position);
			var a = CurrentAdapter;
			if (ItemSelected != null && a != null && position >= 0 && position < a.Count)
			{
				ItemSelected(this, new ItemSelectedEventArgs(this, SelectedView, position, a.GetItemId(position)));
			}
		}

		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null)
			{
				return false;
			}
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		public override void RequestLayout()
		{
			if (!layoutPending)
			{
				layoutPending = true;
				MainLooper.Post(LayoutRows);
			}
		}

		/// <summary>Moves the window of laid-out rows so that the position is in it.</summary>
		internal void ShowPosition(int position)
		{
			if (position < FirstPosition || position >= FirstPosition + VisibleRows)
			{
				FirstPosition = Math.Max(0, position);
				RequestLayout();
			}
		}

		/// <summary>Asks the adapter for each row on screen, handing back the old row at that place to reuse.</summary>
		internal void LayoutRows()
		{
			layoutPending = false;
			var old = Children.ToList();
			RemoveAllViews();
			var a = CurrentAdapter;
			if (a == null)
			{
				return;
			}
			int count = a.Count;
			FirstPosition = Math.Max(0, Math.Min(FirstPosition, count - 1));
			for (int i = 0; FirstPosition + i < count && i < VisibleRows; i++)
			{
				var row = a.GetView(FirstPosition + i, i < old.Count ? old[i] : null, this);
				if (row.ParentGroup != null)
				{
					row.ParentGroup.RemoveView(row);
				}
				AddView(row);
			}
			OnRowsLaidOut(count);
		}

		internal virtual void OnRowsLaidOut(int count)
		{
		}

		internal override bool TakesTap(View fromChild)
		{
			return fromChild != null && IndexOfChild(fromChild) >= 0;
		}

		internal override void OnTap(View fromChild)
		{
			int position = FirstPosition + IndexOfChild(fromChild);
			PerformItemClick(fromChild, position, CurrentAdapter.GetItemId(position));
		}

		sealed class Observer : DataSetObserver
		{
			readonly AdapterView owner;

			public Observer(AdapterView owner)
			{
				this.owner = owner;
			}

			public override void OnChanged()
			{
				owner.RequestLayout();
			}

			public override void OnInvalidated()
			{
				owner.RequestLayout();
			}
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }

			public View View { get; private set; }

			public int Position { get; private set; }

			public long Id { get; private set; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }

			public View View { get; private set; }

			public int Position { get; private set; }

			public long Id { get; private set; }
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context) : base(context)
		{
		}

		public virtual T Adapter
		{
			get { return RawAdapter as T; }
			set { RawAdapter = value as Java.Lang.Object; }
		}
	}

	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView(Context context) : base(context)
		{
		}

		public event EventHandler<ScrollEventArgs> Scroll;

		public int FirstVisiblePosition
		{
			get { return FirstPosition; }
		}

		public int LastVisiblePosition
		{
			get { return FirstPosition + ChildCount - 1; }
		}

		/// <summary>
		/// Jumps to the position on the next layout pass with no animation, unlike Android, which
		/// scrolls smoothly over time.
		/// </summary>
		public void SmoothScrollToPosition(int position)
		{
			ShowPosition(position);
		}

		/// <summary>As on Android, a layout pass also reports the scroll position.</summary>
		internal override void OnRowsLaidOut(int count)
		{
			if (Scroll != null)
			{
				Scroll(this, new ScrollEventArgs(this, FirstPosition, ChildCount, count));
			}
		}

		public class ScrollEventArgs : EventArgs
		{
			internal ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
			{
				View = view;
				FirstVisibleItem = firstVisibleItem;
				VisibleItemCount = visibleItemCount;
				TotalItemCount = totalItemCount;
			}

			public AbsListView View { get; private set; }

			public int FirstVisibleItem { get; private set; }

			public int VisibleItemCount { get; private set; }

			public int TotalItemCount { get; private set; }
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context)
		{
		}

		public Android.Graphics.Drawables.Drawable Divider { get; set; }

		public int DividerHeight { get; set; }
	}

	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context)
		{
		}

		internal int NumColumns { get; private set; }

		/// <summary>
		/// The stub only stores the count; its layout still takes one item per child up to
		/// VisibleRows, unlike Android, which arranges items across that many columns.
		/// </summary>
		public void SetNumColumns(int numColumns)
		{
			NumColumns = numColumns;
		}
	}

	public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		protected AbsSpinner(Context context) : base(context)
		{
		}
	}

	public class Gallery : AbsSpinner
	{
		public Gallery(Context context) : base(context)
		{
		}

		internal int Spacing { get; private set; }

		/// <summary>
		/// Ignores the flag in this stub, unlike Android, where false stops item-selected callbacks
		/// while the gallery is flinging.
		/// </summary>
		public void SetCallbackDuringFling(bool shouldCallback)
		{
		}

		public void SetSpacing(int spacing)
		{
			Spacing = spacing;
		}
	}
}
