/*
 * Downloads one issue in three stages: thumbnails one by one on a task, then videos one by one if
 * the list has any, then the document asynchronously through a WebClient. Each stage keeps its own
 * 0 to 100 share under percentCompletedLock, and every progress report floors the weighted
 * TotalPercentage. Only RaiseIfCompleted raises completion, once the total equals 100, so each
 * stage pushes its share to 100 on success, failure, skip or cancel. Errors never stop the chain;
 * they collect in a DownloadExceptionSummary held in Error and are passed on with the completed
 * event. Start must be called to begin, and Cancel ends the chain and finalizes.
 */
using System;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Network;
using System.Net;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities.Logers;
using System.Threading.Tasks;
using System.Threading;

namespace Torritix.PrintStand.Mobile.Services
{

    /// <summary>
    /// Downloads thumbnails first, then videos if any, then the document, and raises completion
    /// once the weighted total reaches 100.
    /// </summary>
    public class FullIssueDownloader : ItemDownloaderBase
    {

        /// <summary>
        /// Its token goes to both stage tasks. Cancelling before a task starts keeps its body from
        /// running, but the ContinueWith continuations are attached without options and so still
        /// run.
        /// </summary>
        private System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// Kept in a field, unlike the short-lived thumbnail and video clients, so Cancel can call
        /// CancelAsync on it and Dispose can release it.
        /// </summary>
        private WebClient docDownloader;

        private DownloadItem document;

        /// <summary>
        /// Enumerated without a null check, and each item is worth 100 / Count of the thumbnail
        /// share.
        /// </summary>
        private List<DownloadItem> thumbnails;
        /// <summary>
        /// Null and empty both select the two-way weighting and skip the video stage.
        /// </summary>
        private List<DownloadItem> videos;

        /// <summary>
        /// Guards the three shares and the check-and-set of IsCompleted in RaiseIfCompleted.
        /// </summary>
        private object percentCompletedLock=new object();
        private bool inDebugMode;
        public bool InDebugMode
        {
            get { return inDebugMode; }
            set { inDebugMode = value; }
        }

        /// <summary>
        /// Share of the thumbnail stage, from 0 to 100.
        /// </summary>
        private double thumbsPercentage = 0;

        private double documentPercentage = 0;

        private double videosPercentage = 0;

        /// <summary>
        /// With videos the document weighs half and thumbnails and videos a quarter each, e.g.
        /// 100/2 + 40/4 + 0/4 = 60; without videos the halves are document and thumbnails.
        /// </summary>
        private double TotalPercentage
        {
            get
            {
                // Monitor locks are re-entrant, so RaiseIfCompleted can read this while it already
                // holds the same lock.
                lock (percentCompletedLock)
                {
                    // The weighting depends only on the videos list given to the constructor.
                    if (this.videos != null && this.videos.Count > 0)
                    {
                        return (this.documentPercentage / 2) + (thumbsPercentage / 4) + (videosPercentage / 4);
                    }
                    else
                    {
                        return (this.documentPercentage / 2) + (thumbsPercentage / 2);
                    }

                }
            }
        }
        /// <summary>
        /// Used to mark downloaded files as local (IsOnCloud false) after they are moved into
        /// place.
        /// </summary>
        private IFileSystemAttributesSetter fileSystemAttributesSetter;
        private IFileSystemAttributesSetter fsSetter
        {
            get { return fileSystemAttributesSetter; }
            set { fileSystemAttributesSetter = value; }
        }
        bool directoryChecked;

        /// <summary>
        /// The lists are stored as given; changing them during a download would break the foreach
        /// loops, which throw when a List is modified while being enumerated.
        /// </summary>
        public FullIssueDownloader(object token, DownloadItem document, List<DownloadItem> thumbnails, List<DownloadItem> videos,IFileSystemAttributesSetter fsSetter)
        {
            this.Token = token;
            this.document = document;
            this.thumbnails = thumbnails; 
            this.videos= videos;
            this.fsSetter = fsSetter;
        }
        /// <summary>
        /// Marks the download canceled and completed before finalizing, so RaiseIfCompleted in
        /// FinalizeDownload does not raise the completed event.
        /// </summary>
        public override void Cancel()
        {
            this.IsCanceled = true;
            this.IsCompleted = true;
            // The stage loops check IsCanceled only before each item, so a thumbnail or video
            // already inside DownloadFile runs to its end.
            cts.Cancel();
            if(docDownloader!=null)
            {
                // The document's completion handler then runs and takes the IsCanceled path, which
                // deletes the temp file.
                docDownloader.CancelAsync();
            }
            this.FinalizeDownload();
            
        }
        public override void Start()
        {
            this.IsStarted = true;
            // Returns at once; videos and the document are started from the thumbnail task's
            // continuation.
            this.StartThumbnailsDownload();          
        }
        /// <summary>
        /// Returns false and records the exception when an existing file cannot be deleted; a
        /// missing file counts as cleared.
        /// </summary>
        private bool EnsureCleanDownloadDestination(string destination)
        {
            if (File.Exists(destination))
            {
                try
                {
                    File.Delete(destination);
                }
                catch (Exception ex)
                {

                    // Error is created on first use and then cast, so it must hold a
                    // DownloadExceptionSummary.
                    EnsureErrorSummaryExists();
                    ((DownloadExceptionSummary)this.Error).AddException(ex);
                    return false;
                }

            }
            return true;
        }
        private  bool EnsureDirectoryStructureIsSet(string destination)
        {
            // Returns true for any input, so the directory condition in StartDocumentDownload
            // always holds.
            return true;
        }
        /// <summary>
        /// Forces every part to 100 so the total reaches 100 and completion can be raised once.
        /// </summary>
        private void FinalizeDownload()
        {
            lock (this.percentCompletedLock)
            {
                documentPercentage = 100;
                thumbsPercentage = 100;
                videosPercentage = 100;
            }
            // The total is now exactly 100 with or without videos: 50 + 50, or 50 + 25 + 25.
            this.RaiseIfCompleted();
        }
        /// <summary>
        /// The file goes to TempDestination first and is moved to Destination only on success, so a
        /// partial document never sits at the final path.
        /// </summary>
        private void StartDocumentDownload()
        {
            bool destinationTempCleared = EnsureCleanDownloadDestination(this.document.TempDestination);
            bool destinationOriginalCleared = EnsureCleanDownloadDestination(this.document.Destination);
            bool ensureDirectory = EnsureDirectoryStructureIsSet(this.document.Destination);
            // If either path cannot be cleared the document is skipped and the whole download is
            // finalized as done.
            if (destinationTempCleared && destinationOriginalCleared && ensureDirectory)
            {
                // A new client is made for each document start.
                this.docDownloader = new WebClient();

                this.docDownloader.DownloadProgressChanged +=((object sender , DownloadProgressChangedEventArgs args)=>{
                    lock (this.percentCompletedLock)
                    {                     
                        // Only the document share changes here; the total is recomputed from all
                        // three shares under the same lock.
                        this.documentPercentage = args.ProgressPercentage;
                    
                    }
                    // Example with videos: document at 50 and the other shares at 100 gives 25 +
                    // 25 + 25 = 75.
                    this.RaiseOnDownloadProgressChanged(new ItemDownloadProgressChangedEventArgs(this.Token,(int) Math.Floor(this.TotalPercentage)));
                });
                      
                this.docDownloader.DownloadFileCompleted += new AsyncCompletedEventHandler(this.OnDocumentDownloadCompleted);
                // Returns at once; the file is written to TempDestination and
                // OnDocumentDownloadCompleted runs when the transfer ends.
                this.docDownloader.DownloadFileAsync(new Uri(this.document.Url), this.document.TempDestination, this.document.Token);

                
            }
            else
            {
                // Raises completion unless IsCompleted is already set; the cause of the failed
                // clear is already in Error.
                this.FinalizeDownload();
            }
                           
        }
        /// <summary>
        /// On error or cancel the temp file is removed; otherwise it is moved into place and marked
        /// as local rather than on cloud.
        /// </summary>
        private void OnDocumentDownloadCompleted(object sender, AsyncCompletedEventArgs args)
        {
            if (args.Error != null)
            {   
                EnsureErrorSummaryExists();
                ((DownloadExceptionSummary)this.Error).AddException(args.Error);
                File.Delete(this.document.TempDestination);
                // Setting the share to 100 lets the total reach 100, so completion is still raised
                // and carries the error.
                this.documentPercentage = 100;
            }
            else if (this.IsCanceled)
            {
                try
                {
                    // The document share is already 100 here because Cancel called
                    // FinalizeDownload.
                    File.Delete(this.document.TempDestination);
                }
                catch (Exception e)
                {
                    EnsureErrorSummaryExists();
                    ((DownloadExceptionSummary)this.Error).AddException(e);
                }
            }
            else
            {
                try
                {
                    // Destination was cleared before the download started, so File.Move does not
                    // meet an existing file there.
                    File.Move(this.document.TempDestination, this.document.Destination);

                    // set attributes
                    this.fsSetter.SetAttributes(this.document.Destination, new ValvoLin.Utilities.FileAttributes()
                    {
                        IsOnCloud = false,
                    });
                    // Set outside the lock, unlike the other writes to the percentages.
                    this.documentPercentage = 100;
                }
                catch (Exception e)
                {
                    // Records a failure of the move or of setting the attributes.
                    EnsureErrorSummaryExists();
                    ((DownloadExceptionSummary)this.Error).AddException(e);
                }
            }

            this.RaiseOnDownloadProgressChanged(new ItemDownloadProgressChangedEventArgs(this.Token, (int) Math.Floor(this.TotalPercentage)));
            // On cancel, IsCompleted was set by Cancel, so nothing is raised here.
            this.RaiseIfCompleted();
        }
       
        /// <summary>
        /// Runs the thumbnails one after another on a background task and chains videos or the
        /// document after it.
        /// </summary>
        private void StartThumbnailsDownload()
        {
            int passed = 0;
            
            // Runs the whole thumbnail loop on one task; DownloadFile blocks that task, not the
            // caller.
            Task.Factory.StartNew<bool>(() =>
            {
                foreach (DownloadItem thumbnail in this.thumbnails)
                {
                    if (!this.IsCanceled)
                    {
                        bool destinationTempCleared = EnsureCleanDownloadDestination(thumbnail.TempDestination);
                        bool destinationOriginalCleared = EnsureCleanDownloadDestination(thumbnail.Destination);
                        
                        if (destinationTempCleared && destinationOriginalCleared)
                        {
                            // One synchronous client per thumbnail, disposed at the end of its
                            // using block.
                            using (WebClient client = new WebClient())
                            {
                                try
                                {
                                    // Fetched to the temp path first, so only a complete file is
                                    // moved to Destination.
                                    client.DownloadFile(thumbnail.Url, thumbnail.TempDestination);                                     
                                    File.Move(thumbnail.TempDestination, thumbnail.Destination);
                                    this.fsSetter.SetAttributes(thumbnail.Destination, new ValvoLin.Utilities.FileAttributes()
                                    {
                                        IsOnCloud = false,
                                    });
                                }
                                catch (Exception e)
                                {
                                    // Removes any partial temp file; a failed delete is added to
                                    // Error as well.
                                    EnsureCleanDownloadDestination(thumbnail.TempDestination);
                                    EnsureErrorSummaryExists();
                                    ((DownloadExceptionSummary)this.Error).AddException(e);
                                }
                                finally
                                {
                                    // The finally block adds this item's share after both success
                                    // and failure.
                                    lock (this.percentCompletedLock)
                                    {
                                        // Each thumbnail adds an equal share whether it succeeded
                                        // or failed, e.g. 4 thumbnails add 25 each.
                                        thumbsPercentage += 100f / this.thumbnails.Count;
                                    }
                                    this.RaiseOnDownloadProgressChanged(new ItemDownloadProgressChangedEventArgs(this.Token, (int) Math.Floor(this.TotalPercentage)));
                                    // Without videos the total stays at most 50 until the document
                                    // is done, so this normally returns early.
                                    this.RaiseIfCompleted();
                                }

                                
                            }
                        }
                        else
                        {
                            // The destination could not be cleared; the item counts as done and
                            // its error is already recorded.
                            lock (this.percentCompletedLock)
                            {
                                thumbsPercentage += 100f / this.thumbnails.Count;
                            }
                            this.RaiseOnDownloadProgressChanged(new ItemDownloadProgressChangedEventArgs(this.Token, (int) Math.Floor(this.TotalPercentage)));
                            this.RaiseIfCompleted();
                        }
                       
                        passed++;
                    }
                    else
                    {
                        // On cancel the remaining thumbnails are skipped and their share set to
                        // full.
                        lock(this.percentCompletedLock)
                        {
                            // Forcing the share to 100 lets Cancel's FinalizeDownload path and
                            // this loop agree on a full total.
                            this.thumbsPercentage =100;
                        }
                        this.RaiseIfCompleted();
                        break;
                    }
                }
                return true;
                
              }, this.cts.Token).ContinueWith(t => {
                // An exception that escapes the loop body arrives here wrapped in an
                // AggregateException.
                if(t.IsFaulted)
                {
                    EnsureErrorSummaryExists();
                    ((DownloadExceptionSummary)this.Error).AddException(t.Exception);
                }
                lock (this.percentCompletedLock)
                {
                    // Forced to 100 so rounding of the per-item shares cannot leave the total
                    // short of 100.
                    this.thumbsPercentage = 100;
                }

                // After a cancel the chain stops here, so neither videos nor the document start.
                if (!this.IsCanceled)
                {
                    if (this.videos!=null && this.videos.Count >0)
                    {
                        this.StartVideosDownload ();
                    }
                    else
                    {
                        this.StartDocumentDownload();
                    }
                }
                // Covers the case where every share already adds up to 100 but no completion has
                // been raised yet.
                this.RaiseIfCompleted();

            });
            
        }

        /// <summary>
        /// Same scheme as thumbnails, but each video reports byte progress within its own share.
        /// </summary>
        private void StartVideosDownload()
        {
            int passed = 0;
            
            Task.Factory.StartNew<bool>(() =>
                 {
                     // Reached only from the branch that checked videos is non-null and non-empty.
                     foreach (DownloadItem video in this.videos)
                     {
                         if (!this.IsCanceled)
                         {
                             bool destinationTempCleared = EnsureCleanDownloadDestination(video.TempDestination);
                             bool destinationOriginalCleared = EnsureCleanDownloadDestination(video.Destination);
                             
                             if (destinationTempCleared && destinationOriginalCleared)
                             {
                                 // One synchronous client per video, disposed at the end of its
                                 // using block.
                                 using (WebClient client = new WebClient())
                                 {
                                     try
                                     {
                                         // Share reached before this video, so progress is offset
                                         // from it, e.g. with 2 videos at 50, half of the second
                                         // gives 50 + 50/2 = 75.
                                         double tmpPercentage = this.videosPercentage;
                                         client.DownloadProgressChanged += ((object sender, DownloadProgressChangedEventArgs args) =>
                                         {
                                             lock (this.percentCompletedLock)
                                             {
                                                 // ProgressPercentage is an int, so dividing by the
                                                 // video count truncates before adding the offset.
                                                 this.videosPercentage = (args.ProgressPercentage / this.videos.Count) + tmpPercentage;
                                             }
                                             this.RaiseOnDownloadProgressChanged(new ItemDownloadProgressChangedEventArgs(this.Token,(int) Math.Floor(this.TotalPercentage)));
                                         });
                                         // Blocks this task until the video is written to the temp
                                         // path.
                                         client.DownloadFile(video.Url, video.TempDestination);
                                         // Unlike thumbnails and the document, no file attributes
                                         // are set after the move.
                                         File.Move(video.TempDestination, video.Destination);
                                     }
                                     catch (Exception e)
                                     {
                                         // Removes any partial temp file before the error is
                                         // recorded.
                                         EnsureCleanDownloadDestination(video.TempDestination);
                                         EnsureErrorSummaryExists();
                                         ((DownloadExceptionSummary)this.Error).AddException(e);
                                     }

                                 }
                             }
                             else
                             {
                                 lock (this.percentCompletedLock)
                                 {
                                     // A skipped video adds its full share, e.g. 100 / 3 ≈ 33.33
                                     // with three videos.
                                     videosPercentage += 100f / this.videos.Count;
                                 }
                                 this.RaiseOnDownloadProgressChanged(new ItemDownloadProgressChangedEventArgs(this.Token, (int) Math.Floor(this.TotalPercentage)));
                                 this.RaiseIfCompleted();
                             }
                             passed++;
                        
                         }
                         else
                         {
                             lock (this.percentCompletedLock)
                             {
                                 // On cancel the video share is set to full, as with thumbnails.
                                 this.videosPercentage = 100;
                             }
                             this.RaiseIfCompleted();
                             break;
                         }
                     }
                     return true;

                 }, this.cts.Token).ContinueWith(t =>
                 {
                     // Exceptions that escape the loop body are recorded wrapped in an
                     // AggregateException.
                     if (t.IsFaulted)
                     {
                         EnsureErrorSummaryExists();
                         ((DownloadExceptionSummary)this.Error).AddException(t.Exception);
                     }
                     lock (this.percentCompletedLock)
                     {
                         // Forced to full so the document stage starts from a complete video
                         // share.
                         this.videosPercentage = 100;
                     }

                     if (!this.IsCanceled)
                     {
                         // The document is started only when there was no cancel, matching the
                         // thumbnail continuation.
                         this.StartDocumentDownload();
                     }
                     this.RaiseIfCompleted();

                 });
      
        }
        public override void Dispose()
        {
            if (this.docDownloader != null)
            {
                // Thumbnail and video clients are disposed by their using blocks, so only the
                // document client is released here.
                this.docDownloader.Dispose();
            }
        }
        private void EnsureErrorSummaryExists()
        {
            if (this.Error == null)
            {
                // Created on the first error; later errors are added to the same summary.
                this.Error = new DownloadExceptionSummary("Error while downloading items");
            }
        }

        /// <summary>
        /// TotalPercentage must be exactly 100; IsCompleted ensures the completed event is raised
        /// at most once.
        /// </summary>
        private void RaiseIfCompleted()
        {
            lock (this.percentCompletedLock)
            {
                if (this.TotalPercentage != 100 || this.IsCompleted)
                    return;
                this.IsCompleted = true;
            }
            // Raised outside the lock, so event handlers do not run while the shares are locked.
            this.RaiseOnDownloadCompleted(new AsyncCompletedEventArgs(this.Error, this.IsCanceled, this.Token));
        }
    }
}
