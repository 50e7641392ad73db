/*
 * Issue repository per publication: lists and counts of issues (blocking or as Tasks), recording
 * and checking a user's issue purchases, deletion, and an issue's video annotations. forceUpdate
 * defaults to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services {

    public interface IIssuesService:IRepositoryService<Issue> {

		List<Issue> GetIssuesForPublication(int publicationId, bool forceUpdate = false);

        int GetIssueCountForPublication(int publicationId);

        void RecordIssuePurchase(Issue issue, Domain.User user);

        bool PurchaseExists(int issueId, string userId);

		Task<List<Issue>> GetIssuesForPublicationAsync(int publicationId);

		Task<int> GetIssueCountForPublicationAsync(int publication);

        void Delete(Issue issue);

        List<VideoAnnotation> GetVideos(Issue issue);
    }
}
