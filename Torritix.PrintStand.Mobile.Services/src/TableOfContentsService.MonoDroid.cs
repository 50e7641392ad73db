/*
 * Supplies table of contents entries for issues through four interchangeable
 * ITableOfContentsService implementations. TableOfContentsService asks the REST service for them,
 * and TableOfContentsServiceLocal reads and writes them in SQLite.
 * TableOfContentsServiceWithLocalCache joins the two: it answers from the local store at once and,
 * when its sync log says a refresh is due, fetches entries from the remote side in the background.
 * It then saves those entries locally and raises a repository-changed notification.
 * TableOfContentsServiceMOQ builds random placeholder entries with no network or database access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities.SQLite;
using ValvoLin.Utilities.Logers;
using ValvoLin.Utilities;


namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Remote side. Each call builds a GET request that carries the user's token as the mwr.sid
	/// cookie and lets PrintStandReponse.ExecuteRest run it against baseUrl.
	/// </summary>
	public class TableOfContentsService:ServiceBase, ITableOfContentsService
	{
        public TableOfContentsService(string baseUrl, IUsersService users)
        {
            this.users = users;
            this.baseUrl = baseUrl;
        }

        /// <summary>
        /// Throws NotAuthorizedServiceException when the users service has no token, instead of
        /// returning null.
        /// </summary>
        public string AuthorisationToken
        {
            get
            {
                if (users.AuthorisationToken == null)
                {
                    throw new NotAuthorizedServiceException();
                }
                return users.AuthorisationToken;
            }
        }

        /// <summary>
        /// A timeStamp of zero or more is appended as a final path segment. For example, issue 42
        /// with timeStamp 1500 requests /svc/2/issues/42/toc/1500, while the default -1 requests
        /// /svc/2/issues/42/toc.
        /// </summary>
        public List<TableOfContentsItem> GetTocForIssue(int issueId, long timeStamp = -1)
        {
            var request = new RestRequest(Method.GET);
            request.Service = this;
            request.AddParameter("mwr.sid", users.AuthorisationToken, ParameterType.Cookie);
            request.Resource = string.Format("/svc/2/issues/{0}/toc", issueId);
            if (timeStamp >= 0)
            {
                request.Resource = request.Resource + "/" + timeStamp.ToString();
            }
            return PrintStandReponse<List<TableOfContentsItem>>.ExecuteRest(request,baseUrl,null,null, false);
        }

        /// <summary>
        /// Sends all ids in one request as a comma-separated path segment, so {3, 5} gives
        /// /svc/2/issues/3,5/toc. Here the timestamp is appended only when it is greater than zero,
        /// so 0 leaves the path unchanged, unlike in the single-id overload.
        /// </summary>
        public List<TableOfContentsItem> GetTocForIssue(int[] issueIds, long timeStamp = -1)
        {
            var request = new RestRequest(Method.GET);
            request.Service = this;
            request.AddParameter("mwr.sid", users.AuthorisationToken, ParameterType.Cookie);
            request.Resource = string.Format("/svc/2/issues/{0}/toc",string.Join(",",issueIds));
            if (timeStamp > 0)
            {
                request.Resource = request.Resource + "/" + timeStamp.ToString();
            }
            return PrintStandReponse<List<TableOfContentsItem>>.ExecuteRest(request, baseUrl, null, null, false);
        }

        private string baseUrl;

        private IUsersService users;
	}

    /// <summary>
    /// SQLite store for entries, used by the cached service as its local side. The read methods
    /// accept timeStamp but ignore it.
    /// </summary>
    public class TableOfContentsServiceLocal : ServiceBase, ITableOfContentsService, ITableOfContentsServiceEditEnabled
    {
        /// <summary>
        /// Creates the Issue and TableOfContentsItem tables through a second SQLiteFluent instance
        /// on the same path before any query runs; the db field serves every later call.
        /// </summary>
        public TableOfContentsServiceLocal(IServiceFactory factory, string dbPath)
        {
            db = new SQLiteFluent(dbPath);
            this.factory = factory;
            new SQLiteFluent(dbPath).OpenConnection(conn =>
            {
                conn.CreateTable<Issue>();
                conn.CreateTable<TableOfContentsItem>();
            });
        }

        /// <summary>
        /// The local store holds no session token, so reading this property throws
        /// NotSupportedException.
        /// </summary>
        public string AuthorisationToken {
            get { throw new NotSupportedException(); } }

        /// <summary>
        /// Returns one issue's stored entries sorted by PageNumber.
        /// </summary>
        public List<TableOfContentsItem> GetTocForIssue(int issueId, long timeStamp = -1)
        {
            return db.OpenConnection<List<TableOfContentsItem>>(conn =>
            {
                return
                    conn.Query<TableOfContentsItem>(
                        string.Format("select * from TableOfContentsItem where IssueId={0} order by [PageNumber]", issueId));
            });

        }

        /// <summary>
        /// Uses a single IN query, so the entries of all listed issues come back merged and sorted
        /// by page number, not grouped by issue. For example, ids {1, 4} give where IssueId in
        /// (1,4).
        /// </summary>
        public List<TableOfContentsItem> GetTocForIssue(int[] issueIds, long timeStamp = -1)
        {

            return db.OpenConnection<List<TableOfContentsItem>>(conn =>
            {
                var query = string.Format("select * from TableOfContentsItem where IssueId in ({0}) order by [PageNumber]", string.Join(",", issueIds));
                return conn.Query<TableOfContentsItem>(
                    query);
            });
        }

        /// <summary>
        /// Removes every entry of one issue in a single statement and leaves other issues' entries
        /// untouched.
        /// </summary>
        public void DeleteTocByIssueId(int issueId)
        {
            db.OpenConnection(conn =>
            {
                conn.Execute(
                    string.Format("delete from TableOfContentsItem where IssueId={0}", issueId));
            });
        }

        /// <summary>
        /// Works as an upsert. Inside one transaction, the row with the item's Id is deleted and,
        /// unless IsDeleted is set, the item is inserted again, so an entry flagged as deleted
        /// removes the local copy. The same object is returned.
        /// </summary>
        public TableOfContentsItem Save(TableOfContentsItem item)
        {
            db.Transaction(conn =>
            {
                conn.Execute("delete from TableOfContentsItem where Id=?", item.Id);
                if (!item.IsDeleted)
                {
                    conn.Insert(item);
                }
            });

            return item;
        }

        /// <summary>
        /// Matches on Id alone; the item's other fields play no part.
        /// </summary>
        public void Delete(TableOfContentsItem item)
        {
            DeleteById(item.Id);
        }

        public void DeleteById(object id)
        {
            db.OpenConnection(conn => { conn.Execute("delete from TableOfContentsItem where Id=?", id); });
        }

        private SQLiteFluent db;
        private IServiceFactory factory;
    }

    /// <summary>
    /// Caching front over a remote and a local service. Reads always return local data, and
    /// anything fetched remotely reaches callers later through the repository-changed notification.
    /// </summary>
    public class TableOfContentsServiceWithLocalCache : ServiceBaseWithSyncCheck, ITableOfContentsService, IServiceWithLoger
    {
        public ILoger Loger { get; set; }

        public ITableOfContentsServiceEditEnabled Local
        {
            get { return local; }
        }

        public string AuthorisationToken
        {
            get { return remote.AuthorisationToken; }
        }


        /// <summary>
        /// The loger given here receives the exceptions from failed background refreshes.
        /// </summary>
        public TableOfContentsServiceWithLocalCache(IServiceFactory factory, ITableOfContentsService remote, ITableOfContentsServiceEditEnabled local, ILoger loger):base (factory.DatabasePath)
        {
            Loger = loger;
            this.remote = remote;
            this.local = local;
        }

        /// <summary>
        /// Each issue has its own sync entry; for example, issue 42 uses "TOC-42".
        /// </summary>
        public List<TableOfContentsItem> GetTocForIssue(int issueId, long timeStamp = -1)
        {
            string syncToken = "TOC-" + issueId;
           
            if (IsRefreshNeeded(syncToken, 10))
            {
                    // The continuation is scheduled with FromCurrentSynchronizationContext, which
                    // throws when the calling thread has no synchronization context, so this
                    // method must be called from a thread that has one.
                    Task.Run(() =>
                    {
                        // Passes timeStamp when it is zero or more; otherwise it passes the
                        // token's last refresh time as converted by ToJSTimeStamp.
                        long timestamp = timeStamp >= 0 ? timeStamp : LastRefreshTime(syncToken).ToJSTimeStamp();
                        return remote.GetTocForIssue(issueId, timestamp);
                    }).ContinueWith(r =>
                    {
                        // Runs on the caller's synchronization context. Fetched entries are saved
                        // there one by one, and listeners are notified only when at least one
                        // entry came back.
                        if (r.IsFaulted)
                        {
                            Loger.LogException("GET_TOC_FOR_ISSUE", r.Exception);
                        }
                        else if (r.Result.Count > 0)
                        {
                            foreach (var item in r.Result)
                            {
                                local.Save(item);
                            }

                            NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs());
                        }
                        // Written after both success and failure, so a failed fetch is also
                        // recorded as a refresh in the sync log.
                        SaveSyncLog(syncToken, DateTime.Now);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }

            // Returns whatever is stored locally straight away, before the background fetch
            // finishes; fetched entries show up on a later call.
            return local.GetTocForIssue(issueId);
            
        }

        /// <summary>
        /// Differs from the single-id overload in three ways. Entries are saved inside the
        /// background task, and the sync log is written only when the fetch and all saves succeed.
        /// The token is also passed to Activate before the task starts and to Deactivate when it
        /// ends.
        /// </summary>
        public List<TableOfContentsItem> GetTocForIssue(int[] issueIds, long timeStamp = -1)
        {
            // The key lists the ids, e.g. {1,4} uses "TOC-1,4", so each set has its own sync entry.
            string syncToken = "TOC-" + string.Join(",", issueIds);

            if (IsRefreshNeeded(syncToken,1))
            {
                Activate(syncToken);
                Task.Factory.StartNew(() =>
                    {
                        long timestamp = timeStamp >= 0 ? timeStamp : LastRefreshTime(syncToken).ToJSTimeStamp();
                        var items = remote.GetTocForIssue(issueIds, timestamp);
                        foreach (var item in items)
                        {
                            local.Save(item);
                        }
                        // Reached only when the remote call and every save succeed; an exception
                        // skips it, so a failed refresh leaves no sync log entry.
                        SaveSyncLog(syncToken, DateTime.Now);
                        return items;
                    }).ContinueWith(r =>
                    {
                        System.Console.WriteLine("Should deactivate now");
                        // Runs before the fault check, so Deactivate is called even when the task
                        // failed.
                        Deactivate(syncToken);
                        if (r.IsFaulted)
                        {
                            Loger.LogException("GET_TOC_FOR_ISSUE", r.Exception);
                        }
                        else if (r.Result.Count > 0)
                        {
                            // Listeners are notified only when the server returned at least one
                            // entry.
                            NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs());
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }

            return local.GetTocForIssue(issueIds);
        }

        private ITableOfContentsService remote;

        private ITableOfContentsServiceEditEnabled local;
    }

    /// <summary>
    /// Generates random entries on each call, so repeated calls for the same issue give different
    /// titles.
    /// </summary>
    public class TableOfContentsServiceMOQ : ServiceBase, ITableOfContentsService
    {
        public TableOfContentsServiceMOQ(string baseUrl, IUsersService users)
        {
            this.dummyWords = LOREM_IPSUM.Split(' ');
            this.rand = new Random();
            this.users = users;
        }


        public string AuthorisationToken {
            get { throw new NotSupportedException(); } }


        private const string LOREM_IPSUM = "Lorem ipsum dolor sit amet consectetur adipisicing elit sed do eiusmod tempor incididunt ut labore et dolore magna aliqua Ut enim ad minim veniam quis nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat Duis aute irure dolor in reprehenderit in voluptate velit esse cillum dolore eu fugiat nulla pariatur Excepteur sint occaecat cupidatat non proident sunt in culpa qui officia deserunt mollit anim id est laborum";

        /// <summary>
        /// The lorem ipsum text split on spaces once in the constructor; titles are runs of
        /// consecutive words taken from it.
        /// </summary>
        private string[] dummyWords;

        /// <summary>
        /// Always produces 15 entries for pages 1 to 15, each with the id issueId-page (issue 7,
        /// page 3 gives "7-3"). Each title is 2 to 14 consecutive words, because rand.Next(2, 15)
        /// excludes 15, and the random start index is capped low enough that the word range always
        /// fits inside dummyWords.
        /// </summary>
        public List<TableOfContentsItem> GetTocForIssue(int issueId, long timeStamp = -1)
        {
            var items=new List<TableOfContentsItem>();
            for (int i = 1; i <= 15;i++)
            {
                int length = rand.Next(2, 15);
                var words = dummyWords.ToList().GetRange(rand.Next(0,dummyWords.Length-length-1),length);
                items.Add(new TableOfContentsItem(issueId.ToString()+"-"+i.ToString(),i,string.Join(" ", words),issueId));
            }
            return items;
        }

        /// <summary>
        /// Concatenates each issue's 15 generated entries in array order, so n ids give 15·n
        /// entries, and a repeated id yields its entries again. timeStamp is not passed on.
        /// </summary>
        public List<TableOfContentsItem> GetTocForIssue(int[] issueIds, long timeStamp = -1)
        {
            var items = new List<TableOfContentsItem>();
            foreach (int issueId in issueIds)
            {
                 items.AddRange(GetTocForIssue(issueId));
            }
            return items;
        }

        private IUsersService users;

        /// <summary>
        /// One Random, created in the constructor and shared by all calls.
        /// </summary>
        private Random rand;
    }
}
