/*
 * A web view client for text pages that passes load errors, finished loads and link taps to
 * callbacks set by its owner. It keeps every link navigation out of the web view itself.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;


namespace MelteLio.Mobile.BravoTra
{
	public class TextViewClient: WebViewClient
	{
		Action<WepPageErrorArgs> webPageLoadErrorAction;
		public Action<PageLoadFinishedEventArgs> PageLoadFinished;
        public Action<UrlClickEventArgs> UrlClick;
		
		private const string blankUrl = "about:blank";
		
		public TextViewClient () : base() {}
		
		public override void OnReceivedError (WebView view, ClientError errorCode, string description, string failingUrl)
		{
            // OnError must have set the action before any error arrives, because it is invoked
            // without a check.
            webPageLoadErrorAction(new WepPageErrorArgs(errorCode.ToString()));
		}
		
		public TextViewClient OnError(Action<WepPageErrorArgs> errorAction)
		{
			this.webPageLoadErrorAction = errorAction;
			return this;
		}


        public override void OnPageFinished(WebView view, string url)
        {
			// Finishes for about:blank are ignored, so blanking the page after an error does not
			// run the page-finished callback.
			if (this.PageLoadFinished != null && url != blankUrl) {
            	PageLoadFinished(new PageLoadFinishedEventArgs(url));
			} else {
				base.OnPageFinished(view, url);
			}
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
			if (this.UrlClick != null) {
	            UrlClick(new UrlClickEventArgs(url));
			}
            // Returning true stops the web view from following any link, whether or not UrlClick
            // is set.
            return true;
        }
    }
}
