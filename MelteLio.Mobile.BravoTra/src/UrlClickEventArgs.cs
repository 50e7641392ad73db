/*
 * Carries the address of a link tapped in a text page from TextViewClient to its UrlClick
 * callback.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace MelteLio.Mobile.BravoTra
{
    public class UrlClickEventArgs : EventArgs
    {
        public string Url {get;set;}

        public UrlClickEventArgs (string url)
        {
            Url = url;
        }
    }
}
