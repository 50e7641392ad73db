/*
 * Provides adapter bases that resolve the shared service factory lazily. The generic adapter keeps
 * its rows in a List, filled either from a list passed in or from a DataProvider function.
 * RefreshData re-reads through the provider when there is one, then tells the attached view to
 * redraw. It also exposes an OnDownloadRequested event whose subscriptions are thread-safe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Services;

namespace MelteLio.Mobile.BravoTra
{
    /// <summary>
    /// Signature for asking that one item be downloaded. It is contravariant, so a handler written
    /// for a base type can be used.
    /// </summary>
    public delegate void RequestItemDownload<in T>(T item);

    public abstract class TorritixBaseAdapter : BaseAdapter, IFactoryEnabled
    {
        private IServiceFactory factory;

        public IServiceFactory Factory
        {
            get
            {
                if (factory == null)
                    factory = ServiceFactory.Instance;
                return factory;
            }
            protected set { factory = value; }
        }

        protected TorritixBaseAdapter() : base()
        {

        }
    }

    public abstract class TorritixBaseAdapter<T> : BaseAdapter<T>, IFactoryEnabled
    {
        private IServiceFactory factory;

        /// <summary>
        /// Rows served by the indexer and Count; set to null by Dispose.
        /// </summary>
        public List<T> data; 

        public IServiceFactory Factory
        {
            get
            {
                if (factory == null)
                    factory = ServiceFactory.Instance;
                return factory;
            }
            protected set { factory = value; }
        }

        RequestItemDownload<T> onDownloadRequested;

        public virtual event RequestItemDownload<T> OnDownloadRequested
        {
            add
            {
                // Lock-free add: retries the combine until no other thread has changed
                // onDownloadRequested in between, so concurrent subscribers are never lost.
                RequestItemDownload<T> initial, computed;
                do
                {
                    initial = onDownloadRequested;
                    computed = (RequestItemDownload<T>)Delegate.Combine(initial, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref onDownloadRequested, computed, initial) != initial);
            }
            // Removal uses the same compare-and-retry loop, so it cannot lose a subscriber added
            // concurrently.
            remove
            {
                RequestItemDownload<T> initial, computed;
                do
                {
                    initial = onDownloadRequested;
                    computed = (RequestItemDownload<T>)Delegate.Remove(initial, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref onDownloadRequested, computed, initial) != initial);
            }
        }

        public Func<IEnumerable<T>> DataProvider
        {
            get;
            set;
        }

        /// <summary>
        /// Keeps the caller's list by reference with no provider, so RefreshData only notifies;
        /// changes the caller makes to the list appear after that call.
        /// </summary>
        public TorritixBaseAdapter(IServiceFactory factory, List<T> items)
            : base()
        {
            Factory = factory;
            data = items;
            DataProvider = null;
        }

        /// <summary>
        /// Calls the provider once immediately and copies its result into data; RefreshData repeats
        /// that copy.
        /// </summary>
        public TorritixBaseAdapter(IServiceFactory factory, Func<IEnumerable<T>> dataProvider)
            : base()
        {
            Factory = factory;
            DataProvider = dataProvider;
            data = dataProvider().ToList();
        }

        public override T this[int position]
        {
            get { return data[position]; }
        }

        public override int Count
        {
            get
            {
                return data.Count;
            }
        }

        public void RefreshData()
        {
            if (DataProvider != null)
            {
                data = DataProvider().ToList();
            }
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Drops the factory, the provider and the rows before the base dispose; Count and the
        /// indexer cannot be used afterward.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            factory = null;
            DataProvider = null;
            data = null;
            base.Dispose(disposing);
        }
    }
}
