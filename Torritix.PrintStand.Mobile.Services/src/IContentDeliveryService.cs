/*
 * Contract for downloading issue covers, thumbnails, preview images and full documents, and for
 * building their URLs. The void ...Async methods return nothing, so callers learn of completion
 * and progress through the events below or through IIssueCDNListener objects registered here.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.Services {
    public interface IContentDeliveryService {

        /// <summary>
        /// Completion events use AsyncCompletedEventArgs, so handlers can check Cancelled and Error
        /// before using the outcome.
        /// </summary>
        event AsyncCompletedEventHandler DownloadIssueCoverFinished;

        event AsyncCompletedEventHandler DownloadIssueThumbnailFinished;

        event AsyncCompletedEventHandler DownloadIssueDocumentFinished;

        event AsyncCompletedEventHandler DownloadAllIssueThumbnailsFinished;

        event AsyncCompletedEventHandler DownloadFullIssueFinished;

        event AsyncCompletedEventHandler DownloadPreviewItemFinished;

        /// <summary>
        /// Progress events carry ItemDownloadProgressChangedEventArgs, the same type
        /// IIssueCDNListener.OnFullIssueDownloadProgressChanged takes.
        /// </summary>
        event EventHandler<ItemDownloadProgressChangedEventArgs> DownloadIssueDocumentProgressChanged;
        event EventHandler<ItemDownloadProgressChangedEventArgs> DownloadIssueThumbnailsProgressChanged;
        event EventHandler<ItemDownloadProgressChangedEventArgs> DownloadFullIssueProgressChanged;

        void DownloadIssueCoverAsync(Issue issue);

        void DownloadIssueDocumentAsync(Issue issue);

        string GetCoverImageUrl(Issue issue);

        string GetPreviewImageUrl(Issue issue, int pageNumber);

        string GetPageHtmlUrl(Issue issue, int pageNumber);

        void DownloadPreviewImage(Issue issue, int page);
        void DownloadIssueThumbnailAsync(Issue issue, int page);

        void DownloadAllIssueThumbnailsAsync(Issue issue);

        void DownloadFullIssueAsync(Issue issue);

        void CancelIssueDocumentDownload(Issue issue);

        void CancelFullIssueDownload(Issue issue);

        Task<bool> RefreshTitleCoverIfNeeded(Publication pub);

        /// <summary>
        /// Listeners added here can be removed one at a time, all cleared with CleanListeners, or
        /// counted.
        /// </summary>
        void SetIssueCDNListener(IIssueCDNListener listener);

        void RemoveIssueCDNListener(IIssueCDNListener listener);

        void CleanListeners();

        int GetIssueCDNListenersCount();
    }
}
