/*
 * Upgrades the local SQLite database after an app version change. It runs each registered step
 * whose version is newer than the previous app version. Progress builds up in a pipe-separated log
 * string, which can be read back as a list of messages, sent through the factory logger, or stored
 * with the runner itself by Save. Callers build the runner with both version strings, call
 * RunMigration, and then call Save or SendLog. The shown steps only drop tables.
 */
namespace Torritix.PrintStand.Mobile.Services
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;
    using Torritix.PrintStand.Mobile.Domain;
    using ValvoLin.Utilities;
    using ValvoLin.Utilities.SQLite;

    public class MigrationRunner
    {
        /// <summary>
        /// Maps a target version string to the step that migrates to it. Adding a migration means
        /// adding an entry here together with its step method.
        /// </summary>
        protected Dictionary<String, Func<MigrationStatus>> versions;
        IServiceFactory factory;
        public DateTime DateStarted;
        public DateTime DateFinished;

        public MigrationRunner(IServiceFactory factory, String previousVersionString, String currentVersionString)
        {
            this.factory = factory;
            this.PreviousVersionString = previousVersionString;
            this.CurrentVersionString = currentVersionString;

            versions = new Dictionary<String, Func<MigrationStatus>>() {
                { "00.28.00", this.Sprint28 },
                { "00.30.00", this.Sprint30 },
            };
        }

        private String _CurrentVersionString;
        public String CurrentVersionString { get { return this._CurrentVersionString; } set { this._CurrentVersionString = value; } }

        private String _PreviousVersionString;
        public String PreviousVersionString { get { return this._PreviousVersionString; } set { this._PreviousVersionString = value; } }

        private MigrationStatus _Result;
        public MigrationStatus Result { get { return this._Result; } set { this._Result = value; } }

        private String _MigrationLog;
        public String MigrationLog { get { return this._MigrationLog; } set { this._MigrationLog = value; } }

        private String _VersionNumber;
        public String VersionNumber { get { return this._VersionNumber; } set { this._VersionNumber = value; } }

        [Ignore]
        public ReadOnlyCollection<String> MigrationMessages
        {
            get
            {
                // AddMessage puts a pipe before each message and the log starts null, so the first
                // element is empty. For example, after "a" and "b" are added the log is "|a|b" and
                // this returns "", "a", "b". MigrationLog must be non-null before this is read,
                // which RunMigration ensures.
                return this.MigrationLog.Split(new Char[] { '|' }).ToList().AsReadOnly();
            }
        }

        protected void AddMessage(String message)
        {
            this.MigrationLog = this.MigrationLog + "|" + message;
        }

        public void RunMigration()
        {

            AddMessage(String.Format("PreviousVersion:{0}, CurrentVersion:{1}", this.PreviousVersionString, this.CurrentVersionString));

            foreach (var sprint in this.versions)
            {
                // A step runs only when the previous version is lower than the step's version. For
                // example, a previous version that compares below 00.30.00 but not below 00.28.00
                // runs only Sprint30, and a previous version equal to the last key runs nothing.
                if (this.PreviousVersionString.ToVersionNumber() < sprint.Key.ToVersionNumber())
                {
                    AddMessage(String.Format("Migration for v.{0}", sprint.Key));
                    try
                    {
                        var result = sprint.Value();
                        // The first non-Pass result stops the remaining steps and becomes Result.
                        // When every step passes, Result is not assigned here and keeps its prior
                        // value.
                        if (result != MigrationStatus.Pass)
                        {
                            this.Result = result;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        {
                            // An exception is logged with the failing step and the starting
                            // version, then recorded as Error, and the run ends.
                            this.factory.Loger.LogException("MIGRATION", ex, true, new Dictionary<String, String> { 
                                { "OnMigration", sprint.Key },
                                { "FromPreviousVersion", this.PreviousVersionString } 
                            });
                            this.Result = MigrationStatus.Error;
                            break;
                        }
                    }
                }
            }
        }

        public void Save()
        {
            using (var conn = new SQLiteConnection(this.factory.DatabasePath))
            {
                // Inserts the runner itself as a row, so each saved run adds a new record with its
                // versions, result and log.
                conn.Insert(this);
            }
        }

        public void SendLog()
        {
            // The log entry is named after the current version, for example
            // MIGRATION_LOG_00.30.00.
            this.factory.Loger.LogMessage("MIGRATION_LOG_" + CurrentVersionString, this.MigrationLog, null);
        }

        private MigrationStatus Sprint28()
        {
            using (var conn = new SQLiteConnection(this.factory.DatabasePath))
            {
                // Each table is dropped only if it exists. The step returns Pass unless Execute
                // throws, in which case RunMigration records Error.
                conn.Execute("DROP TABLE IF EXISTS Issue");
                conn.Execute("DROP TABLE IF EXISTS IssueSettings");
                conn.Execute("DROP TABLE IF EXISTS IssueStats");
                conn.Execute("DROP TABLE IF EXISTS Publication");
                conn.Execute("DROP TABLE IF EXISTS PaymentModel");
                conn.Execute("DROP TABLE IF EXISTS PaymentModelSettings");
                conn.Execute("DROP TABLE IF EXISTS Product");
                conn.Execute("DROP TABLE IF EXISTS DataSyncLog");
                conn.Execute("DROP TABLE IF EXISTS RestoredProductPurchase");
            }
            return MigrationStatus.Pass;
        }

        private MigrationStatus Sprint30()
        {
            using (var conn = new SQLiteConnection(this.factory.DatabasePath))
            {
                conn.Execute("DROP TABLE IF EXISTS TableOfContentsItem");
            }
            return MigrationStatus.Pass;
        }
    }
}
