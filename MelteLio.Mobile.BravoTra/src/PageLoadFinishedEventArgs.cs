/*
 * Carries the address of a finished page load from TextViewClient to its PageLoadFinished
 * callback.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace MelteLio.Mobile.BravoTra
{
    public class PageLoadFinishedEventArgs : EventArgs
    {
        public string Url {get;set;}

        public PageLoadFinishedEventArgs(string url)
        {
            Url = url;
        }
    }
}
