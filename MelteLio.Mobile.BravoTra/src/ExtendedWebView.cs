/*
 * A WebView subclass registered under a fixed Java class name so that layouts can inflate it. It
 * adds nothing beyond the two constructors that the runtime and the inflater call.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Webkit;
using MelteLio.Mobile.BravoTra;

namespace MelteLio.Mobile.BravoTra
{
	[Register("torritix.printstand.mobile.presentation.ExtendedWebView")]
	public class ExtendedWebView : WebView
	{
		public ExtendedWebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		
		public ExtendedWebView(Context context, IAttributeSet attrs) : base (context, attrs, 0) {}
	}
}
