/*
 * Prepares and resets the local SQLite database whose path the constructor receives. CleanDb drops
 * every table named in Constants.TableNames. EnsureCorrectStartup creates the domain tables and
 * then asks the publications service for each title id in the configuration.
 * EnsureCorrectStartupAsync runs that same startup work as a task. The configuration is read once,
 * in the constructor, so startup uses the titles as they stood when the service was built.
 */
using System;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.SQLite;
using Torritix.PrintStand.Mobile.Domain.Annotations;

namespace Torritix.PrintStand.Mobile.Services
{
    public class AdministrationService : IAdministrationService
    {

        /// <summary>
        /// The factory's Configuration must be usable at construction time, because GetConfig is
        /// called here rather than on first use.
        /// </summary>
        public AdministrationService(IServiceFactory factory, string dbPath)
        {
            this.dbPath = dbPath;
            this.factory = factory;
            this.config = factory.Configuration.GetConfig();
        }

        /// <summary>
        /// Drops tables by name rather than by type. IF EXISTS lets the loop run against a fresh or
        /// partly built database, and each command is written to the console before it executes.
        /// </summary>
        public void CleanDb()
        {
            const string tableDropCommand = "DROP TABLE IF EXISTS {0}";

            using (var db = new SQLiteConnection(dbPath))
            {
                Console.WriteLine("Cleanup Log:");
                foreach (var table in Constants.TableNames)
                {
                    var cmd = string.Format(tableDropCommand, table);
                    Console.WriteLine(cmd);
                    db.Execute(cmd);
                }
            }
        }

        /// <summary>
        /// All CreateTable calls share one connection, which is disposed when the block ends.
        /// </summary>
        public void EnsureDbTables()
        {
            using (var db = new SQLiteConnection(dbPath))
            {
                db.CreateTable<Product>();
                db.CreateTable<UserProductPurchase>();
                db.CreateTable<LinkAnnotation>();
                db.CreateTable<VideoAnnotation>();
                db.CreateTable<Bookmark>();
                db.CreateTable<Category>();
                db.CreateTable<DbVersion>();
                db.CreateTable<Issue>();
                db.CreateTable<ItemPaymentModel>();
                db.CreateTable<LoginLogItem>();
                db.CreateTable<PaymentModelSettings>();
                db.CreateTable<ItemPaymentModel>();
                db.CreateTable<PaymentModelSettings>();
                db.CreateTable<Publication>();
                db.CreateTable<User>();
                db.CreateTable<UserPurchase>();
                db.CreateTable<UserProductPurchase>();
                db.CreateTable<UserIssueBookmark>();
                db.CreateTable<ConsumedItem>();
                db.CreateTable<TableOfContentsItem>();
            }
        }

        /// <summary>
        /// Hands the synchronous EnsureCorrectStartup to Task.Factory.StartNew and awaits it, so
        /// any exception from table creation or the lookups is rethrown at the await.
        /// </summary>
        public async Task EnsureCorrectStartupAsync()
        {
            await Task.Factory.StartNew(EnsureCorrectStartup);
        }

        public void EnsureCorrectStartup()
        {
            // Runs before the title lookups, so the tables exist by the time ById is called.
            EnsureDbTables();

            foreach (var titleId in config.Titles)
            {
                // The result is discarded; the call is made only for whatever work ById does, once
                // per configured title id, in configuration order.
                factory.Publications.ById(titleId);
            }
        }

        /// <summary>
        /// Path shared by CleanDb and EnsureDbTables; each opens its own connection on it.
        /// </summary>
        private string dbPath;
        private IServiceFactory factory;
        /// <summary>
        /// Configuration snapshot from the constructor; its Titles list is walked at startup.
        /// </summary>
        private TorritixConfiguration config;

    }
}
