/*
 * Turns bookmarks into display records. It resolves each bookmark's issue through the factory and
 * caches it per issue id, along with thumbnail paths per page. ConvertBookmarks walks the list and
 * calls GetIssueInfo. On the first sight of an issue, GetIssueInfo loads the issue and its
 * publication and records the requested page's thumbnail path. Later calls for the same issue only
 * add missing page paths. The cache lasts as long as the converter does.
 */
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
    public class LocalBookmarksConverter
    {
        IServiceFactory factory;

        /// <summary>
        /// Keyed by issue id; each entry also maps page number to thumbnail path, filled lazily as
        /// pages are requested.
        /// </summary>
        Dictionary<int, IssueLocal> cachedIssues = new Dictionary<int, IssueLocal>();

        public LocalBookmarksConverter(IServiceFactory factory)
        {
            this.factory = factory;
        }

        public List<BookmarkLocal> ConvertBookmarks(List<Bookmark> bookmarks)
        {
            List<BookmarkLocal> result = new List<BookmarkLocal>();
            bookmarks.ForEach(bookmark=>{
                // GetIssueInfo adds this page's path before returning, so the CoverPageImagePaths
                // indexer below finds it.
                IssueLocal cachedIssue = GetIssueInfo(bookmark.IssueId, bookmark.PageNumber);
                if(cachedIssue==null)
                {
                    //If undefined issue it will not be viewed
                    return;
                }
                result.Add(new BookmarkLocal(bookmark)
                {

                    Issue = cachedIssue.Issue,
                    PageImagePath = cachedIssue.CoverPageImagePaths[bookmark.PageNumber],
                });
            });
            return result;
        }


        public IssueLocal GetIssueInfo(int issueId, int pageNumber)
        {
            if (!cachedIssues.ContainsKey(issueId))
            {
                // A null result is not cached, so every bookmark pointing at an unknown issue
                // queries the factory again.
                Issue issue = factory.Issues.ById(issueId);
                if(issue!=null)
                {
                    issue.Publication = factory.Publications.ById(issue.PublicationId);
                    IssueLocal issueLocal = new IssueLocal() { Issue = issue };
                    issueLocal.CoverPageImagePaths.Add(pageNumber, GetIssuePageThumb(issue,pageNumber));
                    cachedIssues.Add(issueId, issueLocal);
                    return issueLocal;
                }
                return null;
            }
            else
            {
                // Example: bookmarks (issue 5, page 3) then (issue 5, page 7); the first call
                // creates the entry with page 3, this branch adds page 7.
                IssueLocal issueSummary = cachedIssues[issueId];
                if (!issueSummary.CoverPageImagePaths.ContainsKey(pageNumber))
                {
                    issueSummary.CoverPageImagePaths.Add(pageNumber, GetIssuePageThumb(issueSummary.Issue,pageNumber));
                }
                return cachedIssues[issueId];
            }

        }

        private string GetIssuePageThumb(Issue issue, int pageNumber)
        {
            return factory.Storage.GetIssueItemPath(issue, IssueFileItemTypes.pageThumbnails, pageNumber);
        }

    }
}
