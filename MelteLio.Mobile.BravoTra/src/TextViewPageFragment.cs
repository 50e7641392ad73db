/*
 * Shows one text page in a web view and restyles it by loading javascript: URLs. OnCreateView
 * loads the model's Url with the web view hidden behind a loading view. When TextViewClient
 * reports the page finished, the fragment injects the top-div script, the zoom and the color
 * theme, then fades the loading view and shows the page. While resumed, ZoomLevel and ColorTheme
 * changes on the model's ViewSettings are applied to the loaded page. Load errors blank the page
 * and go to the OnError callback, link taps open a view intent, and short taps go to the
 * OnTapEvent callback.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Graphics;
using Torritix.PrintStand.Mobile.ViewModels;

using MelteLio.Mobile.BravoTra;
using Android.Support.V4.App;
using Torritix.PrintStand.Mobile.Domain.Themes;
using Torritix.PrintStand.Mobile.Domain;
using Android.Graphics.Drawables;
using Android.Views.Animations;
using System.ComponentModel;

namespace MelteLio.Mobile.BravoTra
{
	public class TextViewPageFragment : Android.Support.V4.App.Fragment, IJavaObject, View.IOnTouchListener, View.IOnLongClickListener
	{
		Action<WepPageErrorArgs> webPageLoadErrorAction;
		Action<EventArgs> onTapAction;
		
		private TextViewClient textViewClient;
		private TextViewPageModel model;
		private View loadingView;
		private ExtendedWebView webView;
        private float lastX;
        private float lastY;

		public TextViewPageFragment ()
		{
			// The instance is kept across configuration changes, so the client and the callbacks
			// wired here stay with it.
			RetainInstance = true;
			// The page is blanked only when an error callback is set; loading about:blank does not
			// trigger PageLoadFinished because the client skips that address.
			textViewClient = new TextViewClient ().OnError (p => {
				if (webPageLoadErrorAction != null) {
					webView.LoadUrl ("about:blank");
					webPageLoadErrorAction (p);
				}
			});
			textViewClient.PageLoadFinished = p => {
                string topDiv = Constants.GetTopDivJS(40);
                if (webView != null)
                {
                    webView.LoadUrl(topDiv);
                }
                // With isInitialLoad set, zoom uses the absolute ZoomLevel and the theme call also
                // starts the fade-in.
                this.SetZoomLevel(true);
				this.SetColorTheme(true);
			};
            textViewClient.UrlClick = p =>
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(p.Url);
                // The tapped link goes to an ACTION_VIEW intent, because the client never lets the
                // web view navigate.
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };
		} 
		
		public void SetModel(TextViewPageModel model)
		{
			// Kept as a clone so that later changes to the adapter's shared Url do not move this
			// page.
			this.model = model.Clone();
		}
		
		private void SettingsDataChange(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "ZoomLevel") {
				this.SetZoomLevel();
			}
			
			if (args.PropertyName == "ColorTheme") {
				this.SetColorTheme();
			}
		}
		
		private void SetZoomLevel(bool isInitialLoad = false)
		{
			if (webView != null) {
				// On the first load the absolute ZoomLevel is applied; later changes apply
				// ZoomFactor. An empty script is skipped.
				string jsCode = Constants.GetWebViewZoomInScript (isInitialLoad ? (decimal) model.ViewSettings.ZoomLevel : model.ViewSettings.ZoomFactor);

				if (!String.IsNullOrEmpty (jsCode)) {
					webView.LoadUrl (jsCode);
				}
			}
		}
		
		private void SetColorTheme(bool isInitialLoad = false)
		{
			if (webView != null) {
				string jsCode = string.Format ("javascript:{0}", model.ViewSettings.ColorTheme.GetStyleJS());
				webView.LoadUrl (jsCode);
			}
            
            if (isInitialLoad)
            {
                // After 300 ms, the loading view starts a one-second fade and is set Gone while
                // the web view becomes visible.
                webView.PostDelayed(() =>
                    {
                        AlphaAnimation hide = new AlphaAnimation(1F, 0F);
                        hide.Duration = 1000;
                        loadingView.StartAnimation(hide);
                        loadingView.Visibility = ViewStates.Gone;
                        webView.Visibility = ViewStates.Visible;
                    }, 300);
            }
		}
		
		public override void OnPause ()
		{
			base.OnPause ();
			// The settings handler is only attached while the fragment is resumed; OnResume adds
			// it back.
			model.ViewSettings.PropertyChanged -= SettingsDataChange;
		}
		
		public override void OnResume ()
		{
			base.OnResume ();
			model.ViewSettings.PropertyChanged += SettingsDataChange;
		}

		/// <summary>
		/// Converts density-independent units to pixels, rounding half up. Example: density 2.0 and
		/// value 250 give 500.5, which truncates to 500.
		/// </summary>
		public int ConvertInPixels(int value)
        {
            float scale = Resources.DisplayMetrics.Density;
            return (int)((value * scale) + 0.5f);
        }
		
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            View view = inflater.Inflate(Resource.Layout.TextViewPageLayout , container, false);
            webView = (ExtendedWebView) view.FindViewById(Resource.Id.TWVContent);
            
            loadingView = view.FindViewById<View>(Resource.Id.TWVLoadingView);
            loadingView.Visibility = ViewStates.Visible;
            // Without a theme, the loading view keeps its background from the layout.
            if (model.ViewSettings.ColorTheme != null)
            {
                loadingView.SetBackgroundColor(Color.ParseColor(model.ViewSettings.ColorTheme.BackgroundColor));
            }
		
			initWebViewSettings();
			
			// The client is set before LoadUrl so that its error and finish callbacks cover the
			// first load.
			webView.SetWebViewClient(textViewClient);
			webView.SetWebChromeClient(new TextViewChromeClient());
			
			webView.LoadUrl(model.Url);
			return view;
		}
		
		/// <summary>
		/// Zoom is turned off in the web view because zoom comes from injected scripts, which also
		/// need JavaScript enabled. The web view stays invisible until the fade-in after the first
		/// finished load.
		/// </summary>
		private void initWebViewSettings()
		{
			// layout
			webView.Settings.SetSupportZoom(false);
			webView.Settings.BuiltInZoomControls=false;
			webView.Settings.DisplayZoomControls = false;
			webView.Settings.UseWideViewPort = false;
			webView.Settings.JavaScriptEnabled = true;

			webView.SetOnTouchListener(this);
            webView.SetOnLongClickListener(this);
            // Long presses are consumed by OnLongClick, which returns true.
            webView.LongClickable = false;
            webView.Visibility = ViewStates.Invisible;
		}
		
		public TextViewPageFragment OnError(Action<WepPageErrorArgs> errorAction)
		{
			this.webPageLoadErrorAction = errorAction;
			return this;
		}
		
		public TextViewPageFragment OnTapEvent(Action<EventArgs> tapAction)
		{
			this.onTapAction = tapAction;
			return this;
		}

        /// <summary>
        /// A touch counts as a tap when the finger moves less than 10 pixels on each axis between
        /// down and up. Example: down at (100, 200) and up at (105, 203) give dx 5 and dy 3, which
        /// is a tap. Returning false leaves scrolling and link handling to the web view.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (e.ActionMasked == MotionEventActions.Down)
            {
                lastX = e.GetX();
                lastY = e.GetY();
            }
            else if (e.ActionMasked == MotionEventActions.Up)
            {
                System.Console.WriteLine(string.Format("{0}:{1}; {2}:{3}", lastX, lastY, e.GetX(), e.GetY()));
                float dx = Math.Abs(e.GetX() - lastX);
                float dy = Math.Abs(e.GetY() - lastY);
                if (dx >= 0 && dx < 10 && dy >= 0 && dy < 10)
                {
                    if (onTapAction != null)
                    {
                        onTapAction(new EventArgs());
                    }
                }
            }

            return false;
        }

        public bool OnLongClick(View v)
        {
            return true;
        }
	}
	
	/// <summary>
	/// Carries the name of the web view's ClientError value as a string.
	/// </summary>
	public class WepPageErrorArgs : EventArgs
	{
		public string ErrorCode { get; set; }

		public WepPageErrorArgs (string errorCode)
		{
			ErrorCode = errorCode;
		}
	}
}
