/*
 * Compares the client's configured version with the newest version recorded in the local database
 * and decides whether a migration is due. It runs the migration through MigrationRunner and
 * records the outcome. It can also ask the server whether a given version is supported. DbVersion
 * rows link runs together: MigrateToCurrentVersion appends one, and DbVersionString reads the
 * latest back.
 */
using System;
using System.Linq;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.SQLite;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
    public class VersionCheckService : IVersionCheckService
    {
        IServiceFactory factory;
        //000.000.000 - Major . Data . Minor
        public string CurrentVersionString { get { return factory.Configuration.GetConfig().ClientVersion; } }

        //This is stored in the database and means the current database version
        //This way the migration can be performed
        public string DbVersionString {
            get {
                using (var conn = new SQLiteConnection(factory.DatabasePath, false)) {
                    // The newest row by DateInstalled wins. An empty table reads as "00.00.00", so
                    // a fresh install compares as the lowest version.
                    var dbVersion = conn.Query<DbVersion> ("select * from DbVersion order by DateInstalled desc limit 1").FirstOrDefault ();

                    if (dbVersion == null) {
                        return "00.00.00";
                    } else {
                        return dbVersion.VersionNumber;
                    }
                }

            }
        }

        public VersionCheckService(IServiceFactory factory)
        {
            this.factory = factory;

            using(var conn = new SQLiteConnection(factory.DatabasePath,false))
            {
                conn.CreateTable<MigrationRunner> ();
                conn.CreateTable<DbVersion> ();
            }
        }
        public bool MigrationIsRequired
        {
            get
            {
                // Both version numbers are divided by 100 before comparing, and migration is due
                // only when the client's value is strictly greater.
                return (CurrentVersionString.ToVersionNumber() / 100 > DbVersionString.ToVersionNumber() / 100);
            }
        }

        public bool IsSupported(string version)
        {
            // Sends GET supported/{version} to the configured service URL and returns the server's
            // boolean.
            return PrintStandReponse<bool>.ExecuteRest(new RestRequest(Method.GET) { Resource = string.Format("supported/{0}", version) }, factory.ServiceUrl, null, null, true);
        }

        public MigrationStatus MigrateToCurrentVersion()
        {
                var migrationRunner = new MigrationRunner(factory, DbVersionString, CurrentVersionString);
                migrationRunner.RunMigration();
                migrationRunner.Save();

            using (var conn = new SQLiteConnection(factory.DatabasePath, false)) {
                conn.CreateTable<DbVersion> ();

                // The row is written once RunMigration and Save have returned, whatever Result
                // reports, and is stamped in UTC. After that, DbVersionString equals
                // CurrentVersionString and MigrationIsRequired becomes false.
                conn.Insert (new DbVersion {
                    DateInstalled = DateTime.UtcNow,
                    VersionNumber = this.CurrentVersionString
                });
            }

                migrationRunner.SendLog();

                return migrationRunner.Result;
        }
    }
}
