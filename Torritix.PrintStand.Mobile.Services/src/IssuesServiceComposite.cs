/*
 * Wraps a master IIssuesService and, when SyncMasterWithSlaves is set, copies what the master
 * returns into each slave service. List reads and single-issue reads go to the master first.
 * SyncIfSet then saves every returned issue into every slave that implements
 * IIssuesServiceEditEnabled. Count queries go only to the master and are not synced. The async
 * methods run the synchronous ones on tasks, so they sync the same way. The purchase, delete and
 * video members throw.
 */
using System;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities;
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Services
{
    public class IssuesServiceComposite : CompositeServiceBase<IIssuesService>, IIssuesService
    {
        public IssuesServiceComposite(IIssuesService master)
            : base(master)
        {
        }


        public List<Issue> GetIssuesForPublication(int publicationId, bool forceUpdate = false)
        {
            var issues = MasterService.GetIssuesForPublication(publicationId , forceUpdate);
            SyncIfSet(issues);
            
            return issues;
        }

        public void RecordIssuePurchase(Issue issue, User user)
        {
            throw new NotSupportedException("Purchases are currently stored localy only");
        }

        /// <summary>
        /// Saves iss into each slave inside a ServiceSyncContext. Any save failure is rethrown as a
        /// ServiceSyncException that carries that context. A slave without edit support stops the
        /// loop with a ServiceSyncException, after the slaves before it have already been saved.
        /// </summary>
        void SyncIfSet(List<Issue> iss)
        {
            if (this.SyncMasterWithSlaves)
            {
                foreach (IIssuesService s in this.SlaveServices)
                {
                    if (s is IIssuesServiceEditEnabled)
                    {
                        var issSlave = s as IIssuesServiceEditEnabled;
                        using (ServiceSyncContext ctx = new ServiceSyncContext(issSlave, s))
                        {
                            try
                            {
                                for (int i=0;i<iss.Count;i++)
								{
                                    Issue issue = iss[i];
                                    // The first issue in the list is marked IsNewest before it is
                                    // saved; for ById the single fetched issue is first, so it is
                                    // marked too. This happens only while saving to a slave, and
                                    // the flag stays set on the objects returned to the caller.
                                    if (i == 0)
                                    {
                                        issue.IsNewest = true;
                                    }
                                    issSlave.Save(issue);
								}
                            }
                            catch (Exception ex)
                            {
                                throw new ServiceSyncException(ctx,  "Sync Error", ex);
                            }
                        }
                    }
                    else
                    {
                        throw new ServiceSyncException(null, "slave is not IIssuesServiceEditEnabled, cannot sync",null);
                    }
                }
            }
          
            
        }

        public int GetIssueCountForPublication(int publicationId)
        {
            return this.MasterService.GetIssueCountForPublication(publicationId);
        }

        public Issue ById(object issueId)
        {
            var issue = this.MasterService.ById(issueId);
            SyncIfSet(new List<Issue>() { issue });
            return issue;
        }
        public void Delete(Issue issue)
        {
            throw new NotImplementedException();
        }

        public Task<List<Issue>> GetIssuesForPublicationAsync(int publicationId)
        {
            return Task.Factory.StartNew<List<Issue>>(() =>
            {
                return this.GetIssuesForPublication(publicationId);
            });
        }

        public Task<int> GetIssueCountForPublicationAsync (int publicationId)
		{
			return Task.Factory.StartNew (() => {
				return this.GetIssueCountForPublication (publicationId);
			});
		}

		public bool PurchaseExists( int issueId, string userId)
		{
			throw new NotImplementedException ();
        }


        public List<Domain.Annotations.VideoAnnotation> GetVideos(Issue issue)
        {
            throw new NotImplementedException();
        }
    }
}
