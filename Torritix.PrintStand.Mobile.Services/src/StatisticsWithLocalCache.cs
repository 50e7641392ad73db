/*
 * Combines a local and a remote IStatisticsService. Each event is recorded locally first, and when
 * the caller reports the network as up, it is also sent to the remote service in the background.
 * Opens made offline accumulate in the IssueStats OpensToUpload column, and UpdateOpensRemote
 * replays them one remote call at a time. That replay runs at most once per updateInterval, as
 * decided by IsRefreshNeeded from ServiceBaseWithSyncCheck. The class reads the table through its
 * own SQLiteFluent connection on dbPath, so it only sees rows written to that file. The
 * constructor reads AuthorisationToken, so construction throws NotAuthorizedServiceException when
 * no token is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using System.Threading.Tasks;
using ValvoLin.Utilities.Serialization;
using Newtonsoft.Json;
using ValvoLin.Utilities;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Services
{
    public class StatisticsWithLocalCache : ServiceBaseWithSyncCheck, IStatisticsService
    {
        private IServiceFactory factory;
        
        private long updateInterval;
        
        private SQLiteFluent db; 

        public string AuthorisationToken
        {
            get
            {
                // Both null and empty tokens are rejected here.
                if (string.IsNullOrEmpty(factory.Users.AuthorisationToken))
                {
                    throw new NotAuthorizedServiceException("Bookmarks Service cannot be accesses when not authorized");
                }
                return factory.Users.AuthorisationToken;
            }
        }

        private IStatisticsService remote;
        public IStatisticsService Remote {
            get { return remote; }
            set { remote = value; }
        }

        private IStatisticsService local;
        public IStatisticsService Local
        {
            get { return local; }
            set { local = value; }
        }

        public StatisticsWithLocalCache(IServiceFactory factory, string dbPath, IStatisticsService remote, IStatisticsService local, long updateInterval, bool networkState)
            : base(dbPath)
        {
            this.factory = factory;
            var token = AuthorisationToken;

            this.Local = local;
            this.Remote = remote;
            
            this.updateInterval = updateInterval;

            db = new SQLiteFluent(dbPath);
        }

        public void UpdateOpensRemote()
        {

            var location = "updateOpensRemote";
            // The refresh check is keyed by the "updateOpensRemote" string with updateInterval as
            // the period, so calls inside the interval do nothing.
            if (IsRefreshNeeded(location, updateInterval) == true)
            {
                List<IssueStats> stats = db.OpenConnection(conn =>
                {
                    return conn.Query<IssueStats>("select * from IssueStats");
                });

                foreach (var item in stats)
                {

                    //Issue not visited after being offline so it doesnt need uploading                 
                    if(item.OpensToUpload == 0)
                        continue;

                    // The loop runs OpensToUpload times from the snapshot read above, and each
                    // confirmed remote call decrements the stored counter by one. Example: with 3
                    // pending and the second call returning null, the stored value ends at 1 and
                    // is retried on a later run.
                    int uploadCount = item.OpensToUpload;
                    do
                    {

                        // Online state is checked on every pass, so going offline mid-loop uses up
                        // the remaining passes without calls or decrements.
                        if (factory.Device.IsOnline == true)
                        {
                            // The issue is reloaded by id through factory.Issues, and the remote
                            // call gets the current online flag.
                            Issue notify = this.Remote.NotifyIssueOpened(factory.Issues.ById(item.IssueId), factory.Device.IsOnline);
                            if (notify != null)
                            {
                                //Update
                                db.OpenConnection(conn =>
                                {
                                    return conn.Query<IssueStats>("UPDATE IssueStats SET OpensToUpload = OpensToUpload - 1 WHERE IssueId = ?", item.IssueId);
                                });
                            }
                        }

                        uploadCount--;

                    } while (uploadCount != 0);

                }
            }
        }

        //Local first, remote later
        public Issue NotifyIssueDownload(Issue issue)
        {
            Issue res;

            // The local write completes synchronously before the background call starts, so the
            // count is kept locally even if the remote call fails. The remote service receives the
            // issue returned by the local one.
            res = Local.NotifyIssueDownload(issue);

            // The caller does not wait for the remote call. A fault is logged under
            // "STATISTICS_SERVICE" and not rethrown.
            Task.Factory.StartNew(
                    () =>
                    {
                        return Remote.NotifyIssueDownload(res);
                    }
                ).ContinueWith(resp =>
                    {
                        if (resp.IsFaulted == true)
                        {
                            factory.Loger.LogException("STATISTICS_SERVICE", resp.Exception, true);
                        }
                        else  //Successfull, update 
                        {
                           //Do nothing, wasnt storend locally so it doesnt needt any update either
                        }
                    });
            return res;
        }

        
        public Issue NotifyIssueOpened(Issue issue, bool networkState)
        {
            Issue res;
            // Online opens are added to Opens only, not OpensToUpload, so a remote failure on this
            // path is only logged.
            if (networkState)
            {
                res = Local.NotifyIssueOpened(issue, networkState);
                Task.Factory.StartNew(
                    () =>
                    {                       
                        return Remote.NotifyIssueOpened(res, networkState);
                    }
                        ).ContinueWith(resp =>
                        {
                            if (resp.IsFaulted == true)
                            {
                                factory.Loger.LogException("STATISTICS_SERVICE", resp.Exception, true);
                            }
                            else  //Successfull, update 
                            {
                                //Do nothing, wasnt storend locally so it doesnt needt any update either
                            }
                        });
            }
            else  //PATH: We are offline so just update locally for now
            {
                // Offline opens also raise OpensToUpload in the local service, which
                // UpdateOpensRemote later sends.
                res = Local.NotifyIssueOpened(issue, networkState);
            }

            return res;
        }

        public Issue NotifyPageSwipe(Issue issue, int pageTo)
        {
            throw new NotImplementedException();
        }
    }
}
