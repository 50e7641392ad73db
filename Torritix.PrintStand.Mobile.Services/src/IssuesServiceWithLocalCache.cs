/*
 * Serves issues from a local store and refreshes that store from a remote service in the
 * background. Reads return local data at once; GetIssuesForPublication may start a remote fetch
 * whose result replaces the publication's local issues, records a sync time and raises the
 * repository change event keyed by publication id. A per-publication flag in a concurrent
 * dictionary makes later calls skip a new refresh while one for that publication is marked as
 * running. ById falls back to the remote service when the id is missing locally and stores what it
 * gets. Counts, videos and purchases go through the local store only.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities.SQLite;
using System.Linq;

namespace Torritix.PrintStand.Mobile.Services
{
    public class IssuesServiceWithLocalCache : ServiceBaseWithSyncCheck, IIssuesService
    {
        /// <summary>
        /// Local receives every saved result; Remote is only read from.
        /// </summary>
        public IIssuesServiceEditEnabled Local { get; private set; }
        public IIssuesService Remote { get; private set; }
        private object refreshLock=new object();
        private string dbPath;
        private long updateInterval;
        private IServiceFactory factory;
        /// <summary>
        /// Keyed by publication id; true while a remote refresh for that publication is in flight.
        /// </summary>
        private ConcurrentDictionary<int, bool> issuesAreRefreshing = new ConcurrentDictionary<int, bool>();

        /// <summary>
        /// updateInterval is passed to IsRefreshNeeded on every read to decide whether the remote
        /// is asked again.
        /// </summary>
        public IssuesServiceWithLocalCache(IServiceFactory factory, string dbPath, IIssuesServiceEditEnabled local, IIssuesService remote,long updateInterval):base(dbPath)
        {
            this.factory = factory;
            Local = local;
            Remote = remote;
            this.dbPath = dbPath;
            this.updateInterval = updateInterval;
        }




        #region IIssuesService implementation


		public void RecordIssuePurchase(Issue issue, User user)
        {
            Local.RecordIssuePurchase(issue, user);
        }



		/// <summary>
		/// Checks whether the PurchaseExists for  the specified issueId.
		/// </summary>
		/// <param name="issueId">Issue identifier.</param>
		public bool PurchaseExists(int issueId, string userId)
		{
			return Local.PurchaseExists(issueId, userId);
		}

        

		#endregion

        #region IIssuesEditEnabled Members


        /// <summary>
        /// Gets the issues for publication.
        /// returns the previously saved ones or set ones if new set has not been saved.
        /// Starts a task to refresh the issues.
        /// the contents of the task replaces the existing local only if they contents are not empty.
        /// </summary>
        /// <param name="publicationId">Publication id.</param>
        /// <param name="forceUpdate">If set to <c>true</c> force update.</param>
        public List<Issue> GetIssuesForPublication(int publicationId, bool forceUpdate=false)
        {
            // One sync token per publication and user: publication 7 and user id "abc" give
            // "IssuesForPublication-7abc".
            var syncToken = "IssuesForPublication-" + publicationId + factory.Users.GetUser().Id;
            // The returned list is this local snapshot, read before any refresh; newer data
            // reaches callers only through the change event.
            var local = Local.GetIssuesForPublication(publicationId, false);

            // The flag is kept per publication and is read and set without refreshLock, so two calls
            // for one publication at nearly the same time can both start a refresh.
            if (!issuesAreRefreshing.GetOrAdd(publicationId, false))
            {
                // forceUpdate bypasses the interval check; otherwise IsRefreshNeeded decides from
                // the token and updateInterval.
                if (forceUpdate || IsRefreshNeeded(syncToken, updateInterval))
                {
                    issuesAreRefreshing[publicationId] = true;
                    Remote.GetIssuesForPublicationAsync(publicationId).ContinueWith(res =>
                        {
                            // On failure the error is reported and the flag cleared, no sync time
                            // is saved and the local data stays as it was.
                            if (res.IsFaulted)
                            {
                                ServiceErrorListener.Instance.NotifyServiceError(res.Exception, this);
                                issuesAreRefreshing[publicationId] = false;
                                return;
                            }
                        
                        
                            var remote = res.Result;

                            var args = new Dictionary<string, object>();
                            // The event args carry the publication id as the only key, with a null
                            // value.
                            args.Add(publicationId.ToString(), null);

                            // An empty remote result leaves the local issues untouched, yet the
                            // sync time is still saved and the change event still raised.
                            if (remote.Count > 0)
                            {
                                SaveIssuesToLocal(remote, true);
                            }

                            SaveSyncLog(syncToken, DateTime.Now);


                            this.NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs(args));
                            // The flag is cleared only after saving and notifying, so a call made
                            // during those steps skips the refresh instead of starting another.
                            issuesAreRefreshing[publicationId] = false;
                        });
                }
            }
            else
            {
                Console.WriteLine ("Refresh requested but i'm still refreshing from the previous request. so skipping it");
            }

            return local;
        }

        /// <summary>
        /// Saves the issues to local.
        /// </summary>
        /// <param name="issues">Issues.</param>
        public void SaveIssuesToLocal(List<Issue> issues, bool forceDelete=false)
        {
            // With forceDelete, each distinct publication in the list is cleared through
            // Local.DeleteIssuesForPublication first, so issues absent from the new list disappear
            // locally.
            if (forceDelete)
            {
                //get the list of all the publication ids
                var pubs=issues.ConvertAll(p => p.PublicationId).Distinct().ToList();
                pubs.ForEach(p =>
                    {
                        Local.DeleteIssuesForPublication(p);
                    });   
            }
                //get the newest issue
                var newestIssue =
                    issues.OrderByDescending(p => p.DatePublished).FirstOrDefault();

                for (int i = 0; i < issues.Count; i++)
                {
                    var issue = issues[i];
                    // Whatever IsNewest the remote set is overwritten, so exactly one issue in the
                    // list is marked.
                    issue.IsNewest = issue.Id == newestIssue.Id;
                    Local.Save(issue);
                
                }
        }

        public int GetIssueCountForPublication(int publicationId){
            return Local.GetIssueCountForPublication (publicationId);  

        }

        #endregion

        #region IIssuesServiceEdit Members
        /// <summary>
        /// Local is tried first; for a missing id the issue is fetched from Remote, saved, and read
        /// back from Local so the caller gets it as stored, then the change event is raised for its
        /// publication. Errors from Remote or Save pass to the caller.
        /// </summary>
        public Issue ById(object issueId)
        {
            Issue issue;
            try
            {
                issue = Local.ById(issueId);
            }
            catch (IdentifierDoesNotExistsException idd)
            {
                factory.Loger.LogException("ISSUE_NOT_FOUND_ON_LOCAL",idd, true);
                issue = Remote.ById(issueId);
                Local.Save(issue);
                issue = Local.ById(issueId);

                var args = new Dictionary<string, object>();
                args.Add(issue.PublicationId.ToString(), null);
                NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs(args));
            
            
            }

            


            return issue;
        }

        /// <summary>
        /// Raises the change event keyed by the issue's publication id; neither store is called.
        /// </summary>
        public void Delete(Issue issue)
        {
            

            //need to notify the calling context of the change.
            var args=new Dictionary<string,object>();
            args.Add(issue.PublicationId.ToString(),null);
            NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs(args));
        }

        #endregion

        #region IIssuesService implementation

        /// <summary>
        /// Runs the cached read on a task, so it returns local data and may start a refresh just as
        /// GetIssuesForPublication does.
        /// </summary>
        public Task<List<Issue>> GetIssuesForPublicationAsync(int publicationId)
        {
            return Task<List<Issue>>.Factory.StartNew(delegate
            {
                return this.GetIssuesForPublication(publicationId, false);
            });
        }


        /// <summary>
        /// The count comes from the local store only and does not trigger a refresh.
        /// </summary>
        public Task<int> GetIssueCountForPublicationAsync(int publication)
        {
            return Local.GetIssueCountForPublicationAsync (publication);
        }

        public List<VideoAnnotation> GetVideos(Issue issue)
        {
            return Local.GetVideos(issue);
        }
        #endregion

        #region RepositoryServiceRelated Members

        event EventHandler<RepositoryChangedEventArgs> IRepositoryService<Issue>.OnRepositoryDataChanged
        {
            add { base.OnRepositoryDataChanged += value; }
            remove { base.OnRepositoryDataChanged -= value; }
        }

        void IRepositoryService<Issue>.NotifyRepositoryDataChanged(object sender, RepositoryChangedEventArgs args)
        {
            base.NotifyRepositoryDataChanged(sender, args);
        }
        #endregion
      
    }
}
