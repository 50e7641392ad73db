/*
 * Downloads one DownloadItem with a WebClient: Start marks the item started and, on a worker task,
 * creates a fresh client, makes both target directories and begins an asynchronous transfer into
 * the temporary path. The client's completion goes to OnClientCompleted, which on success moves
 * the temporary file over the destination and tags it, and on error or cancel deletes the
 * temporary file; either way it raises the base completion event. A fault while setting up the
 * transfer is routed to the same handler as an error.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace ValvoLin.Utilities.Network
{
	public class FileWebDownloader : ItemDownloaderBase
	{
	    private DownloadItem Item;
		WebClient Client
		{
			get;
			set;
		}

        private IFileSystemAttributesSetter fsSetter;

	    public FileWebDownloader(DownloadItem item, IFileSystemAttributesSetter fsSetter) : base()
	    {
	        this.Item = item;
            this.Token = item.Token;
            this.fsSetter = fsSetter;
	    }
		
		/// <summary>
		/// With a live client the cancel returns through the client's completion callback; before
		/// any client exists, the completion is raised here directly with Cancelled true.
		/// </summary>
		public override void Cancel()
		{
			IsCanceled = true;
            // Clearing IsStarted frees the slot that the manager counts.
            IsStarted = false;

            if (Client != null)
            {
                Client.CancelAsync();
            }
            else
            {
                RaiseOnDownloadCompleted(new AsyncCompletedEventArgs(null, true, Token));     
                IsCompleted = true;
            }
		}

		public override void Start()
		{
			IsCanceled = false;
            IsStarted = true;

            // The OnlyOnFaulted continuation turns an exception from directory creation, URI
            // parsing or starting the transfer into a completion that carries it as the error.
            Task.Factory.StartNew(() =>
                {
                    var item = Item;
                    EnsureClientIsSet();

                    // Cancelled before the client existed: Cancel has already reported it.
                    if (IsCanceled)
                    {
                        return;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(item.TempDestination));

                    Directory.CreateDirectory(Path.GetDirectoryName(item.Destination));

                    // Start Async Download
                    Client.DownloadFileAsync(new Uri(item.Url), item.TempDestination, item.Token);
                }).ContinueWith(t => OnClientCompleted(Client, new AsyncCompletedEventArgs(t.Exception.InnerException, false, Token)), TaskContinuationOptions.OnlyOnFaulted);
		}

		private void EnsureClientIsSet()
		{
		    // A new client on every start, subscribed to both callbacks.
		    Client = new WebClient();
			Client.DownloadFileCompleted += OnClientCompleted;
			Client.DownloadProgressChanged += OnClientDownloadProgressChanged;
		}

	    public override void Dispose()
	    {
	        if (Client != null)
            {
                Client.Dispose();
            }
	        Client = null;
	        Item = null;
	    }

		protected virtual void OnClientCompleted(object sender, AsyncCompletedEventArgs args)
		{
		    // A fault routed from Start arrives with Cancelled false, so the flag is cleared;
		    // Error keeps the client's error or null.
		    IsCanceled = args.Cancelled;
		    Error = args.Error;
            if (Error != null || IsCanceled)
            {
                CleanupIfNotDownloaded();
                RaiseOnDownloadCompleted(args);
            }
            else
            {
                // Moving and tagging the file run off the callback thread; completion is raised
                // after the move, with the move's error if it fails.
                Task.Factory.StartNew(context =>
                    {
                        // Move Temp File to Destination
                        File.Delete(Item.Destination);
                        File.Move(Item.TempDestination, Item.Destination);
                        fsSetter.SetAttributes(Item.Destination, new FileAttributes()
                            {
                                IsOnCloud = false
                            });

                    }, args)
                    .ContinueWith(t =>
                        {
                            // On a faulted move the completion carries the move's error with
                            // Cancelled false; otherwise the client's own arguments pass through.
                            Error = t.IsFaulted ? t.Exception.InnerException : null;
                            RaiseOnDownloadCompleted(t.IsFaulted ? new AsyncCompletedEventArgs(Error, false, args.UserState) : args);
                            
                            if (t.IsFaulted)
                            {
                                // Rethrowing leaves this continuation task faulted after the event
                                // has already gone out.
                                throw t.Exception;
                            }
                        })
                    ;
            }

		    // Set as soon as the move is scheduled, not when it finishes.
		    IsCompleted = true;
		}

		protected virtual void OnClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs args)
		{
            RaiseOnDownloadProgressChanged(new ItemDownloadProgressChangedEventArgs(args.UserState, args.ProgressPercentage));
		}

        /// <summary>
        /// Runs on the error and cancel paths; the temporary file is deleted only if it exists.
        /// </summary>
        protected void CleanupIfNotDownloaded()
        {
            if (Client != null)
            {
                Client.Dispose();
            }

            if (Item != null && File.Exists(Item.TempDestination))
            {
                File.Delete(Item.TempDestination);
            }
        }
	}
}
