// Stand-in for the Java view pdftroncustomizations.TorritixPdfViewer (a PDFTron PDFViewCtrl, which is
// a ViewGroup) and its binding. Nothing is drawn: it opens a PDF file and counts its pages (the
// "/Type /Page" objects), keeps the current page (1-based) and reports each move with PdfPageChange
// on the UI thread, as the Java listener does, and keeps the zoom, cache and mode settings as plain
// values. A tap on the view (a touch down and up, as the device sends) is a confirmed single tap for
// the tool manager; TapVideo is a host's tap on a video annotation that names a file; Swipe is a
// finger's swipes, which turn the pages one at a time.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Pdftroncustomtools;

namespace Pdftroncustomizations
{
	public class PdfPageChangeEventArgs : EventArgs
	{
		public PdfPageChangeEventArgs(int p0)
		{
			P0 = p0;
		}

		/// <summary>The new current page (1-based).</summary>
		public int P0 { get; private set; }
	}

	[Register("pdftroncustomizations/TorritixPdfViewer", DoNotGenerateAcw = true)]
	public class TorritixPdfViewer : ViewGroup
	{
		static readonly Regex pageObject = new Regex(@"/Type\s*/Page(?![A-Za-z])");
		static bool initialized;

		readonly Handler uiThread = new Handler();
		CustomToolManager toolManager;
		int currentPage;
		double zoom = 1;
		int zoomMin = 1, zoomMax = 20;
		long renderedContentCacheSize;
		bool caching, progressiveRendering;
		int pagePresentationMode;

		public TorritixPdfViewer(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			SetOnTouchListener(new TapListener(this));
		}

		public event EventHandler<PdfPageChangeEventArgs> PdfPageChange;

		/// <summary>PDFNet's start; the key is not checked (without a valid one PDFTron runs in demo mode).</summary>
		public static void Initialize(Context context, string licenseKey)
		{
			initialized = true;
		}

		public int DocPageCount { get; private set; }

		public int CurrentPage
		{
			get { return currentPage; }
			set
			{
				int page = Math.Max(1, Math.Min(value, DocPageCount));
				if (DocPageCount > 0 && page != currentPage)
				{
					currentPage = page;
					RaisePageChange(page);
				}
			}
		}

		public double Zoomed
		{
			get { return zoom; }
		}

		/// <summary>Opens the document at its first page.</summary>
		public void ShowPdf(string path)
		{
			if (!initialized)
			{
				throw new Java.Lang.IllegalStateException("PDFNet is not initialized.");
			}
			if (!File.Exists(path))
			{
				throw new PdfViewerException("No such file: " + path);
			}
			var text = File.ReadAllText(path, Encoding.GetEncoding("ISO-8859-1"));
			if (!text.StartsWith("%PDF-", StringComparison.Ordinal))
			{
				throw new PdfViewerException("Not a PDF document: " + path);
			}
			DocPageCount = pageObject.Matches(text).Count;
			currentPage = 0;
			CurrentPage = 1;
		}

		public void CloseDoc()
		{
			DocPageCount = 0;
			currentPage = 0;
		}

		void RaisePageChange(int page)
		{
			uiThread.PostDelayed(() =>
			{
				var h = PdfPageChange;
				if (h != null)
				{
					h(this, new PdfPageChangeEventArgs(page));
				}
			}, 0);
		}

		public void Zoom(int x, int y, double scale)
		{
			zoom = Math.Max(zoomMin, Math.Min(scale, zoomMax));
		}

		public void ZoomLimits(int min, int max)
		{
			zoomMin = min;
			zoomMax = max;
		}

		/// <summary>The page point under a canvas point: the canvas is the page scaled by the zoom.</summary>
		public double[] ConvertCanvasPtToPagePoint(double x, double y)
		{
			return new[] { x / zoom, y / zoom };
		}

		public void SetRenderedContentCacheSize(long size)
		{
			renderedContentCacheSize = size;
		}

		public void SetCashing(bool enabled)
		{
			caching = enabled;
		}

		public void SetPagePresentationMode(int mode)
		{
			pagePresentationMode = mode;
		}

		public void SetProgressiveRendering(bool enabled)
		{
			progressiveRendering = enabled;
		}

		public void SetPdfToolManager(CustomToolManager toolManager)
		{
			this.toolManager = toolManager;
		}

		// Nothing is rendered, so there is no cache to free and no rendering to stop or start.
		public void PurgeMemory()
		{
		}

		public void OnLowMemory()
		{
		}

		public void OnPause()
		{
		}

		public void Resume()
		{
		}

		public void OnDestroy()
		{
			CloseDoc();
			toolManager = null;
		}

		/// <summary>For a host: a tap on the video annotation at the middle of the view that names fileName.</summary>
		public void TapVideo(string fileName)
		{
			if (toolManager != null)
			{
				long now = System.Environment.TickCount;
				ToolManagerPeer.VideoClicked(toolManager, MotionEvent.Obtain(now, now, MotionEventActions.Up, Width / 2f, Height / 2f, 0), fileName);
			}
		}

		/// <summary>For a host: finger swipes, each turning one page, until the page (1-based) shows.</summary>
		public void Swipe(int page)
		{
			while (currentPage != page)
			{
				CurrentPage = currentPage + Math.Sign(page - currentPage);
			}
		}

		/// <summary>The view's touches: a finger down and up is a confirmed single tap for the tool manager.</summary>
		sealed class TapListener : Java.Lang.Object, View.IOnTouchListener
		{
			readonly TorritixPdfViewer viewer;

			public TapListener(TorritixPdfViewer viewer)
			{
				this.viewer = viewer;
			}

			public bool OnTouch(View v, MotionEvent e)
			{
				if (e.Action == MotionEventActions.Up && viewer.toolManager != null)
				{
					ToolManagerPeer.SingleTapConfirmed(viewer.toolManager, e);
				}
				return true;
			}
		}
	}
}
