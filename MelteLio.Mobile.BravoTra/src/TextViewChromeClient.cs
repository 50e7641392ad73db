/*
 * A plain WebChromeClient that TextViewPageFragment installs on each page's web view; it overrides
 * nothing.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace MelteLio.Mobile.BravoTra
{
	public class TextViewChromeClient : WebChromeClient
	{
		public TextViewChromeClient(): base()
		{}
	}
}
