/*
 * Keeps per-issue download and open counters in a local SQLite table through SQLiteFluent.
 * IssueStats is the row type, one row per issue id. Its OpensToUpload column counts opens made
 * while offline. StatisticsServiceLocal creates the table in its constructor. Each notify method
 * then checks for an existing row and either increments counters in place or inserts a first row,
 * and returns the issue it was given.
 */
using System;
using System.Linq;
using ValvoLin.Utilities.Services;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Serialization;
using ValvoLin.Utilities;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Services
{
    public class IssueStats
    {

        public int IssueId { get; set; }
        public int Downloads { get; set; }
        public int Opens { get; set; }
        /// <summary>
        /// Opens recorded while offline and not yet sent. StatisticsWithLocalCache reads this
        /// column and decrements it after each confirmed upload.
        /// </summary>
        public int OpensToUpload { get; set; }
    }

    //Used for local land storage only
    public class StatisticsServiceLocal : ServiceBase, IStatisticsService
    {
        private IServiceFactory factory;

        private string dbPath;

        private SQLiteFluent db;

        public StatisticsServiceLocal(IServiceFactory factory, string dbPath)
        {
            this.factory = factory;
            this.db = new SQLiteFluent(dbPath);
            // The table is created inside a transaction before any query runs against it.
            db.Transaction(conn => conn.CreateTable<IssueStats>(CreateFlags.None));
        }

        /// <summary>
        /// Returns true when at least one IssueStats row has this issue's Id.
        /// </summary>
        private bool IssueIdExists(Issue issue)
        {
            return db.OpenConnection(conn =>
            {
                var existing = conn.Query<IssueStats>("select * from IssueStats where IssueId = ?", issue.Id);
                return existing.Count == 0 ? false : true;
            });
        }

        //Update the Downloads
        public Issue NotifyIssueDownload(Issue issue)
        {
            // The first download inserts a row with Downloads = 1, and later downloads add 1.
            // Example: three downloads leave Downloads at 3.
            var exists = IssueIdExists(issue);

            if (exists)
            {
                //Update
                db.OpenConnection(conn =>
                {
                    // The UPDATE goes through Query, which runs the statement and returns whatever
                    // rows it produces.
                    return conn.Query<IssueStats>("UPDATE IssueStats SET Downloads = Downloads + 1 WHERE IssueId = ?", issue.Id);
                });
            }
            else
            {
                db.OpenConnection(conn =>
                {
                    return conn.Insert(new IssueStats { IssueId = issue.Id, Downloads = 1, Opens = 0, OpensToUpload = 0 });
                });
            }
            return issue;
        }

        //Update the Opens
        public Issue NotifyIssueOpened(Issue issue, bool networkState)
        {
            var exists = IssueIdExists(issue);

            // Online opens add only to Opens, and offline opens add to both counters. Example: a
            // row at Opens 2, OpensToUpload 0 becomes 3/1 after an offline open, then 4/1 after an
            // online one.
            if (exists)
            {
                string query = "UPDATE IssueStats SET Opens = Opens + 1 WHERE IssueId = ?";
                //Offline, update OpensToUpload too
                if (networkState == false)
                    query = "UPDATE IssueStats SET Opens = Opens + 1, OpensToUpload = OpensToUpload + 1 WHERE IssueId = ?";

                //Update
                db.OpenConnection(conn =>
                {
                    return conn.Execute(query, issue.Id);
                });
            }
            else
            {
                //In case there isnt alrady a record for this issue
                db.OpenConnection(conn =>
                {
                    // A first record created by an open counts one download and one open, with
                    // OpensToUpload 0 whatever networkState is.
                    return conn.Insert(new IssueStats { IssueId = issue.Id, Downloads = 1, Opens = 1, OpensToUpload = 0 });
                });
            }
            return issue;
        }

        public Issue NotifyPageSwipe(Issue issue, int pageTo)
        {
            throw new NotImplementedException();
        }
    }
}
