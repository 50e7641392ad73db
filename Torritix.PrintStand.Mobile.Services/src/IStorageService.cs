/*
 * Maps issues and publications to file-system paths and checks which issue files are already on
 * disk. It also exposes the storage root, a temp directory and an attribute setter for the file
 * system.
 */
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities;

namespace Torritix.PrintStand.Mobile.Services
{
    public interface IStorageService : IService
    {
        #region Properties
        string StorageRootPath { get; }

		IFileSystemAttributesSetter FSAttributeSetter { get;}

		string TempDir { get;}
        #endregion

        #region Methods
        /// <summary>
        /// The index defaults to -1, so a caller asking for a single-file item type can leave it
        /// out.
        /// </summary>
        string GetIssueItemPath(Domain.Issue issue, Domain.IssueFileItemTypes type, int index = -1);
        string GetConfigPath();
        /// <summary>
        /// Unlike the path lookup, the index has no default here and must always be passed.
        /// </summary>
        bool IsIssueItemDownloaded (Domain.Issue issue, Domain.IssueFileItemTypes type, int index);
        bool IsIssueDocumentDownloaded (Domain.Issue issue);
        bool IsIssueCoverDownloaded (Domain.Issue issue);
        /// <summary>
        /// Checks the thumbnail of a single page, selected by the page number.
        /// </summary>
        bool IsIssueThumbnailDownloaded (Domain.Issue issue, int page);
        string GetIssueDirectory (Domain.Issue issue);
        string GetVideoPath ( Domain.Issue issue, string fileName);
        /// <summary>
        /// Takes only the issue; going by its name, it is meant to be called before issue files are
        /// written.
        /// </summary>
        void EnsureIssueStorageIsSet (Domain.Issue issue);
        void DeleteIssueDirectory (Domain.Issue issue);

        string GetTitleCoverImagePath(Domain.Publication pub);
        string GetTitleDirectory(Torritix.PrintStand.Mobile.Domain.Publication pub);

        /// <summary>
        /// Gets title banner image path.
        /// </summary>
        /// <returns>The title banner image path.</returns>
        /// <param name="pub">Pub.</param>
        string GetTitleBannerImagePath(Domain.Publication pub);
        #endregion

		/// <summary>
		/// Declared outside the Methods region, this call takes no argument and is not limited to
		/// one issue or publication.
		/// </summary>
		void ClearAllData ();
    }
}
