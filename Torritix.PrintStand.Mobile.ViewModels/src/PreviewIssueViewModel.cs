/*
 * Tracks which preview page of an issue is shown and finds that page's image on local storage,
 * asking the CDN service to download it when it is missing. Callers subscribe to
 * FileDownloadedEventHandler, which hooks FileDownloaded onto the CDN's
 * DownloadPreviewItemFinished event. FileDownloaded keeps only completions matching this issue,
 * the current page and the preview item type, and passes them on with the local path. CurrentPage
 * drives the storage path, the navigation flags and which completions count.
 */
namespace Torritix.PrintStand.Mobile.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.IO;

    using Domain;
    using Services;
    using Services.Utils;

    public class PreviewIssueViewModel : INotifyPropertyChanged
    {
        #region Private Members

        private Issue issue;
        /// <summary>
        /// Holds a page number, not a position in PreviewPages; the navigation properties look it
        /// up there.
        /// </summary>
        private int currentPage = 1;
        private IServiceFactory factory;

        #endregion

        #region Constructor and Init

        /// <summary>
        /// No CDN subscription is made here; it happens only when a handler is added to
        /// FileDownloadedEventHandler.
        /// </summary>
        public PreviewIssueViewModel(Issue issue, IServiceFactory factory)
        {
            this.Issue = issue;
            this.factory = factory;
        }

        #endregion

        #region Public Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Set up our own event to pass along the file downloaded event
        private event EventHandler<AsyncCompletedEventArgs> fileDownloadedEventHandler;
        public event EventHandler<AsyncCompletedEventArgs> FileDownloadedEventHandler
        {
            add
            {
                // Removing before adding keeps each delegate subscribed once, so adding the same
                // handler twice still calls it once per download.
                fileDownloadedEventHandler -= value;
                fileDownloadedEventHandler += value;
                if (factory != null)
                {
                    // Same pattern for the CDN hook, so FileDownloaded is attached once however
                    // many subscribers there are.
                    factory.CDN.DownloadPreviewItemFinished -= FileDownloaded;
                    factory.CDN.DownloadPreviewItemFinished += FileDownloaded;
                }
            }
            remove
            {
                fileDownloadedEventHandler -= value;
                if (factory != null)
                {       
                    factory.CDN.DownloadPreviewItemFinished -= FileDownloaded;
                }
            }
        }

        #endregion

        #region Properties

        public Issue Issue
        {
            get { return issue; }
            set { issue = value; }
        }

        public int CurrentPage
        {
            get
            {
                return currentPage;
            }
            set 
            { 
                // Assigning the same page again raises no PropertyChanged.
                if (currentPage != value)
                {
                    currentPage = value;
                    if (PropertyChanged != null) 
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("CurrentPage"));
                    }
                }
            }
        }

        public bool HasPreviousPage
        {
            get
            {
                // With PreviewPages [2, 5, 9] and CurrentPage 5, the index is 1, so there is a
                // previous page.
                int currentIndex = this.Issue.PreviewPages.IndexOf(CurrentPage);
                return currentIndex > 0;
            }
        }

        public bool HasNextPage
        {
            get
           {
              int currentIndex = this.Issue.PreviewPages.IndexOf(CurrentPage);
              // Same example: index 1 gives 2 < 3, true; CurrentPage 9 gives index 2 and 3 < 3,
              // false.
              return (currentIndex + 1 < this.Issue.PreviewPages.Count);
            }
        }

        #endregion

        #region Public Methods

        public string GetNextPageUrl()
        {
            return string.Empty;
        }

        public string GetPreviousPageUrl()
        {
            return string.Empty;
        }

        public string GetImageUrl()
        {
            return FactoryFacade.Factory.CDN.GetPreviewImageUrl(this.Issue, this.CurrentPage);
        }

        public string GetLocalFilePathOrSyncIfNeeded() 
        {
            // An empty return means the file is not there yet and a download has started; the path
            // arrives later through FileDownloadedEventHandler.
            string filePath = factory.Storage.GetIssueItemPath(this.Issue, IssueFileItemTypes.Preview, this.CurrentPage);
            // Check to see if the file is there
            if (!File.Exists(filePath))
            { 
                factory.CDN.DownloadPreviewImage(this.Issue, this.CurrentPage);
                filePath = string.Empty;
            }

            return filePath;
        }

        #endregion

        #region Private Events

        void FileDownloaded(object sender, AsyncCompletedEventArgs e)
        {
            if (e.UserState is IssueCDNToken)
            {
                IssueCDNToken token = e.UserState as IssueCDNToken;
                // CurrentPage is read when the download completes, so a download for a page the
                // user has already left is ignored.
                if (token.Issue.Id == this.Issue.Id
                    && token.Index == this.CurrentPage
                    && token.ItemType == IssueFileItemTypes.Preview)
                { 
                    // Check to see if file was retrieved
                    string filePath = factory.Storage.GetIssueItemPath(this.Issue, IssueFileItemTypes.Preview, this.CurrentPage);
                    // Subscribers are told only when the file now exists on disk.
                    if (File.Exists(filePath) && fileDownloadedEventHandler != null)
                    {
                        // Passes on the CDN's error, with cancelled set to false and the local
                        // path as UserState.
                        AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(e.Error, false, filePath);
                        fileDownloadedEventHandler(this, args);
                    }
                }
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// The copy shares this Issue and factory, but it gets none of this instance's event
        /// subscribers.
        /// </summary>
        public PreviewIssueViewModel Clone()
        {
            PreviewIssueViewModel vm = new PreviewIssueViewModel(this.Issue, factory);
            vm.CurrentPage = CurrentPage;
            return vm;
        }

        #endregion
    }
}
