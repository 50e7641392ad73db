// Stand-in for the Java side of pdftroncustomtools.CustomToolManager (a PDFTron Tools ToolManager):
// it keeps the listeners that setOn...Listener would store in the Java object, and on a confirmed
// single tap, or a tap on a video annotation, calls them as the Java class does. The managed
// CustomToolManager extends Java.Lang.Object, so this is a table keyed by the manager, not its base.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Views;
using Pdftroncustomizations;

namespace Pdftroncustomtools
{
	public static class ToolManagerPeer
	{
		static readonly ConditionalWeakTable<object, List<Java.Lang.Object>> listeners = new ConditionalWeakTable<object, List<Java.Lang.Object>>();

		internal static void Add(object toolManager, Java.Lang.Object listener)
		{
			var list = listeners.GetOrCreateValue(toolManager);
			lock (list)
			{
				list.Add(listener);
			}
		}

		internal static void Remove(object toolManager, Java.Lang.Object listener)
		{
			var list = listeners.GetOrCreateValue(toolManager);
			lock (list)
			{
				list.Remove(listener);
			}
		}

		static List<T> Of<T>(CustomToolManager toolManager)
		{
			var list = listeners.GetOrCreateValue(toolManager);
			lock (list)
			{
				return list.OfType<T>().ToList();
			}
		}

		/// <summary>A confirmed single tap on the viewer this manager serves.</summary>
		public static void SingleTapConfirmed(CustomToolManager toolManager, MotionEvent e)
		{
			foreach (var listener in Of<IOnSingleTapConfirmedListener>(toolManager))
			{
				listener.OnSingleTapConfirmed(e);
			}
		}

		/// <summary>A tap on the video annotation that names the file fileName.</summary>
		public static void VideoClicked(CustomToolManager toolManager, MotionEvent e, string fileName)
		{
			foreach (var listener in Of<IOnVideoClickedListener>(toolManager))
			{
				listener.OnVideoClicked(e, fileName);
			}
		}
	}
}
