/*
 * Callback set for content delivery whose method signatures match the event handler types in
 * IContentDeliveryService, so a listener's methods can be subscribed to those events directly.
 */
using System.ComponentModel;
using ValvoLin.Utilities;

namespace Torritix.PrintStand.Mobile.Services {
    public interface IIssueCDNListener {
        void OnFullIssueDownloadProgressChanged(object sender, ItemDownloadProgressChangedEventArgs args);
        void OnFullIssueDownloadFinished(object sender, AsyncCompletedEventArgs args);
        void OnIssueCoverDownloadFinished(object sender, AsyncCompletedEventArgs args);
    }
}
