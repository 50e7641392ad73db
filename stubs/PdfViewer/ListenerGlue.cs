// Stand-in for the binding generator's output for the 008 listener interfaces (normally generated
// from the pdftroncustomizations jar): the event args, and the implementors that CustomToolManager's
// events create. No Java VM exists, so the Java tool manager that setOn...Listener would hand an
// implementor to is ToolManagerPeer: each implementor registers there when made and leaves when disposed.
using System;
using Android.Runtime;
using Android.Views;

namespace Pdftroncustomizations
{
	public class PdfDocumentDownloadEventArgs : EventArgs
	{
		public PdfDocumentDownloadEventArgs(int p0, int p1, int p2, int p3)
		{
			P0 = p0;
			P1 = p1;
			P2 = p2;
			P3 = p3;
		}

		public int P0 { get; private set; }

		public int P1 { get; private set; }

		public int P2 { get; private set; }

		public int P3 { get; private set; }
	}

	public class SingleTapConfirmedEventArgs : EventArgs
	{
		public SingleTapConfirmedEventArgs(MotionEvent p0)
		{
			P0 = p0;
		}

		public MotionEvent P0 { get; private set; }
	}

	public class VideoClickedEventArgs : EventArgs
	{
		public VideoClickedEventArgs(MotionEvent p0, string p1)
		{
			P0 = p0;
			P1 = p1;
		}

		public MotionEvent P0 { get; private set; }

		/// <summary>The video's file name.</summary>
		public string P1 { get; private set; }
	}

	/// <summary>Base of the implementors: keeps the event sender and its place in ToolManagerPeer.</summary>
	internal abstract class ListenerImplementor : Java.Lang.Object
	{
		protected readonly object sender;

		protected ListenerImplementor(object sender)
		{
			SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V"), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance(Handle, "()V");
			this.sender = sender;
			global::Pdftroncustomtools.ToolManagerPeer.Add(sender, this);
		}

		protected override void Dispose(bool disposing)
		{
			global::Pdftroncustomtools.ToolManagerPeer.Remove(sender, this);
			base.Dispose(disposing);
		}
	}

	[Register("mono/pdftroncustomizations/PdfDocumentDownloadListenerImplementor")]
	internal sealed class IPdfDocumentDownloadListenerImplementor : ListenerImplementor, IPdfDocumentDownloadListener
	{
		public EventHandler<PdfDocumentDownloadEventArgs> Handler;

		public IPdfDocumentDownloadListenerImplementor(object sender) : base(sender)
		{
		}

		public void OnDownloadEvent(int p0, int p1, int p2, int p3)
		{
			var h = Handler;
			if (h != null)
			{
				h(sender, new PdfDocumentDownloadEventArgs(p0, p1, p2, p3));
			}
		}

		internal static bool __IsEmpty(IPdfDocumentDownloadListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register("mono/pdftroncustomizations/IOnSingleTapConfirmedListenerImplementor")]
	internal sealed class IOnSingleTapConfirmedListenerImplementor : ListenerImplementor, IOnSingleTapConfirmedListener
	{
		public EventHandler<SingleTapConfirmedEventArgs> Handler;

		public IOnSingleTapConfirmedListenerImplementor(object sender) : base(sender)
		{
		}

		public void OnSingleTapConfirmed(MotionEvent p0)
		{
			var h = Handler;
			if (h != null)
			{
				h(sender, new SingleTapConfirmedEventArgs(p0));
			}
		}

		internal static bool __IsEmpty(IOnSingleTapConfirmedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register("mono/pdftroncustomizations/IOnVideoClickedListenerImplementor")]
	internal sealed class IOnVideoClickedListenerImplementor : ListenerImplementor, IOnVideoClickedListener
	{
		public EventHandler<VideoClickedEventArgs> Handler;

		public IOnVideoClickedListenerImplementor(object sender) : base(sender)
		{
		}

		public void OnVideoClicked(MotionEvent p0, string p1)
		{
			var h = Handler;
			if (h != null)
			{
				h(sender, new VideoClickedEventArgs(p0, p1));
			}
		}

		internal static bool __IsEmpty(IOnVideoClickedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
