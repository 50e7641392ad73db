/*
 * Fetches issues for a publication from a remote REST service at baseUrl. Each call builds a GET
 * RestRequest with a resource path and passes it with baseUrl to PrintStandReponse<T>.ExecuteRest,
 * which returns the typed result. The async variants only run the synchronous calls on a task.
 * Most requests send the users service's token as the mwr.sid cookie. The purchase, delete and
 * video members throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Services
{
    public class IssuesService : ServiceBase, IIssuesService, IAuthorisationEnabled
    {
        string baseUrl;

        IUsersService users;

        string _token;
        /// <summary>
        /// This value is held for IAuthorisationEnabled; the requests below take their cookie from
        /// users.AuthorisationToken, not from this property.
        /// </summary>
        public string AuthorisationToken
        {
            get { return _token; }
            set { _token = value; }
        }

        public IssuesService(string baseUrl, IUsersService users, IContentDeliveryService cdn)
        {
            this.users = users;
            this.baseUrl = baseUrl; 
        }

        #region IIssuesService implementation
        public List<Issue> GetIssuesForPublication(int publicationId, bool forceUpdate = false)
        {

            RestRequest req = new RestRequest(Method.GET);
            req.Service = this;
            req.AddParameter("mwr.sid", users.AuthorisationToken, ParameterType.Cookie);
            // For example, publicationId 12 gives the resource /svc/publications/12/issues, which
            // is sent together with baseUrl.
            req.Resource = string.Format("/svc/publications/{0}/issues", publicationId);
            return PrintStandReponse<List<Issue>>.ExecuteRest(req, baseUrl);
        }

        public Issue ById (object issueId)
        {
			RestRequest req = new RestRequest(Method.GET);
			req.Service = this;
			req.AddParameter("mwr.sid", users.AuthorisationToken, ParameterType.Cookie);
			// string.Format accepts any object as issueId; for example, 7 gives /svc/issue/7.
			req.Resource = string.Format("/svc/issue/{0}",issueId);
			return PrintStandReponse<Issue>.ExecuteRest(req, baseUrl);
        }

        public int GetIssueCountForPublication(int publicationId)
        {
            // Unlike the other requests, this one adds no mwr.sid cookie.
            return PrintStandReponse<int>.ExecuteRest(new RestRequest(Method.GET)
            {
                Service = this,
                Resource = string.Format("/svc/publications/{0}/issues/count", publicationId),
            }, baseUrl);
        }

        public void RecordIssuePurchase(Issue issue, User user)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IRepositoryService implementation

        public Task<List<Issue>> GetIssuesForPublicationAsync(int publicationId)
        {
            // Runs the blocking call on a task, with forceUpdate left at false.
            return Task.Factory.StartNew<List<Issue>>(() =>
            {
                return this.GetIssuesForPublication(publicationId);
            });
        }
        public void Delete(Issue issue)
        {
            throw new NotImplementedException();
        }

        public Task<int> GetIssueCountForPublicationAsync (int publicationId)
        {
			return Task.Factory.StartNew<int> (() => {
				return this.GetIssueCountForPublication(publicationId);
			});
        }

        public bool PurchaseExists(int issueId, string userId)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IRepositoryService implementation

        public List<VideoAnnotation> GetVideos(Issue issue)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
