/*
 * Stores issues in a local SQLite database together with their settings, video annotations,
 * payment models (with products and payment-model settings) and user purchases. Database access
 * goes through the shared SQLiteFluent instance, one OpenConnection or Transaction call per step,
 * so a call such as Save runs as several separate database steps rather than as one unit. Reads
 * assemble a full Issue by loading child rows in code. Writes replace child rows by deleting those
 * tied to the issue and inserting the current ones. ById and DeleteById throw
 * IdentifierDoesNotExistsException for an unknown id, while Delete skips it and Exists returns
 * false.
 */
using System;
using System.Collections.Generic;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities.SQLite;
using Torritix.PrintStand.Mobile.Domain;
using System.Linq;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain.Annotations;

namespace Torritix.PrintStand.Mobile.Services
{
    public class IssuesServiceLocal : ServiceBase, IIssuesService, IIssuesServiceEditEnabled
    {
        /// <summary>
        /// Starts at -1 in the constructor and can only be changed by subclasses, through the
        /// protected setter.
        /// </summary>
        long updateInterval;
        SQLiteFluent db;
        IServiceFactory factory;
        private DateTime lastUpdateTime = DateTime.MinValue;
        public IssuesServiceLocal(IServiceFactory factory,string dbPath)
        {
            // Every later call uses this db instance; the table setup below uses a second instance
            // on the same path, so all four tables exist before any query runs.
            db = new SQLiteFluent(dbPath);
            updateInterval = -1;
            this.factory = factory;
            //ensure the table is created and ready
			new SQLiteFluent (dbPath).OpenConnection ((conn) => {
				conn.CreateTable<Issue>();
				conn.CreateTable<IssueSettings>();
				conn.CreateTable<UserPurchase>();
				conn.CreateTable<VideoAnnotation>();
			});
			

        }

        #region IIssuesService Members

        public DateTime LastUpdateTime
        {
            get { return lastUpdateTime; }
            
        }

        public long UpdateInterval
        {
            get
            {
                return updateInterval;
            }
            protected set
            {
                updateInterval = value;
            }
        }

        /// <summary>
        /// Builds the payment models of one issue: each model gets its products by issue id and
        /// model id, then the PaymentModelSettings of all the models are read in one query and
        /// matched back by PaymentModelId. The caller's connection is reused, so this runs inside
        /// another method's connection or transaction.
        /// </summary>
        private List<ItemPaymentModel> GetIssuePaymentModels(SQLiteConnection conn, int issueId)
        {
            var models = conn.Query<ItemPaymentModel>("select * from ItemPaymentModel where ItemId=? and ItemType='Issue'", issueId);
            foreach (var model in models)
            {
                model.Products = conn.Query<Domain.Product>("select * from Product where ItemId=? and PaymentModelId=?", issueId, model.Id).ToList();    
            }
            // One "?" placeholder per model, in the same order as the ids passed as arguments; for
            // two models with ids 4 and 9 the statement ends "in (?,?)" with arguments 4 and 9.
            var paymentIds = string.Join(",", models.ConvertAll(p => "?"));            var stetementStr = string.Format("select * from PaymentModelSettings where PaymentModelId in ({0})", paymentIds);
            var modelSettings = conn.Query<PaymentModelSettings>(stetementStr, models.ConvertAll(p => (object)p.Id).ToArray());

            models.ForEach(p =>
                {
                    // A model without a settings row gets null; if several rows share the id, the
                    // first one returned is used.
                    p.Settings = modelSettings.FirstOrDefault(p2 => p2.PaymentModelId == p.Id);
                    
                });
            return models;
        }

        /// <summary>
        /// forceUpdate is not read here. Rows come back ordered by publish date, then Order, then
        /// Id, and each issue is given its payment models but not its video annotations.
        /// </summary>
        public List<Issue> GetIssuesForPublication(int publicationId, bool forceUpdate = false)
        {
   
            return db.OpenConnection<List<Issue>>(conn =>
            {
                var result = conn.Query<Issue>("select * from Issue where PublicationId=? order by [DatePublished], [Order], [Id]", publicationId);
                for (int i = 0; i < result.Count; i++)
                {
                    result[i].PaymentModels = this.GetIssuePaymentModels(conn, result[i].Id);
                    // Only the last row in that order is flagged newest; with three issues, index
                    // 2 gets true and indexes 0 and 1 get false.
                    if (i + 1 == result.Count)
                        result[i].IsNewest = true;
                    else
                        result[i].IsNewest = false;
                }
				return result;
            });
         }

        public int  GetIssueCountForPublication(int publicationId)
        {
            // count(*) always returns one row, so a publication with no issues gives 0.
            return db.Transaction<int>(conn => {
                var stat = conn.CreateCommand("select count(*) from Issue where PublicationId=?", publicationId);
                return stat.ExecuteScalar<int>();
            });
        }
        #endregion
        #region IRepository<Issue> Members

        /// <summary>
        /// Accepts any object whose ToString is an integer; anything else makes int.Parse throw
        /// FormatException before the database is touched.
        /// </summary>
        public Issue ById(object issueId)
        {
            int id = int.Parse(issueId.ToString());
            // An id missing from the table ends here with IdentifierDoesNotExistsException,
            // without reaching Get.
            if (this.Exists(id))
            {
                return db.Transaction<Issue>(conn => {
                    try
                    {
                        Issue issue = conn.Get<Issue>(issueId);
                        issue.PaymentModels = this.GetIssuePaymentModels(conn, issue.Id);
                        // GetVideos opens its own connection, separate from this transaction.
                        issue.VideoAnnotations = GetVideos(issue);
                        return issue;
                    }
                    catch (InvalidOperationException ie)
                    { 
                        // An InvalidOperationException carrying either empty-sequence message is
                        // reported as a missing id; any other InvalidOperationException becomes
                        // DataStoreException.
                        if(ie.Message.Equals("The source sequence is empty") || ie.Message.Equals("Sequence contains no elements"))
                        {
                            throw new IdentifierDoesNotExistsException("Id does not exists", ie);
                        }

                        throw new DataStoreException("Error",ie);

                    }
                
                });
            }
            throw new IdentifierDoesNotExistsException("Id does not exists", null);
        }

        public Task<List<Issue>> GetIssuesForPublicationAsync(int publicationId)
        {
            // Wraps the synchronous query in a started task; forceUpdate is always false.
            return Task<List<Issue>>.Factory.StartNew(delegate
            {
                return this.GetIssuesForPublication(publicationId, false);
            });
        }

        public Task<int> GetIssueCountForPublicationAsync(int publicationId)
        {
            return Task<int>.Factory.StartNew(delegate
            {
                return this.GetIssueCountForPublication(publicationId);
            });
        }
        #endregion

        #region Videos
        public List<VideoAnnotation> GetVideos(Issue issue)
        {
            return db.OpenConnection<List<VideoAnnotation>>(conn =>
            {
                return conn.Query<VideoAnnotation>("select * from VideoAnnotation where IssueId=?", issue.Id).ToList();
            });
        }

        /// <summary>
        /// index is a position in the issue's annotations in the order the query returns them; a
        /// value outside 0 to count-1 makes the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public VideoAnnotation GetVideoAnnotation(Issue issue, int index)
        {
           return  db.OpenConnection<VideoAnnotation>(conn =>
           {
               var list = conn.Query<VideoAnnotation>("select * from VideoAnnotation where IssueId=?", issue.Id).ToList();
               return list[index];
           });
        }
        #endregion
        #region IUserPurchase implementation
        /// <summary>
        /// Marks the issue as purchased and saves the whole issue, which also rewrites its
        /// settings, videos and payment models.
        /// </summary>
        public void RecordIssuePurchase(Issue issue)
        {
            issue.IsPurchased = true;
            Save(issue);

        }


        public void RecordIssuePurchase(Issue issue, User user)
        {
            SavePurchase(issue, user);
        }
        /// <summary>
        /// Persists the purchase of the specified issue by the specified user.
        /// </summary>
        /// <param name="issue">Issue.</param>
        /// <param name="user">User.</param>
        private Issue SavePurchase(Issue issue, User user)
        {
            // Update versus Insert for this user and issue pair is decided from a check made on
            // its own connection before the transaction opens.
            var edit = PurchaseExists(issue.Id, user.Id);
            return db.Transaction<Issue>(conn =>
                {
                    UserPurchase purchase = new UserPurchase(user.Id, issue.Id);
                    if (edit)
                        conn.Update(purchase);
                    else
                        conn.Insert(purchase);

                    purchase = null;
                    user = null;


                    return issue;
                });
        }

        /// <summary>
        /// Writes the issue row, its settings, its video annotations and then its payment models;
        /// the Exists check picks between updating the row and inserting it.
        /// </summary>
        public Issue Save(Issue issue)
        {
            var edit = this.Exists(issue.Id);
            db.OpenConnection(conn =>
                {
                    if (edit)
                    {
                        conn.Update(issue);
                        if (issue.Settings != null)
                        {
                            // Settings share the issue's Id, giving one settings row per issue; a
                            // stored issue may have none yet.
                            issue.Settings.Id = issue.Id;
                            conn.InsertOrReplace(issue.Settings);
                        }
                        //delete and save the objects that have changed
						conn.Execute("delete from VideoAnnotation where IssueId=?", issue.Id);
						// A null VideoAnnotations list leaves the issue with no stored videos,
						// because its rows were deleted just above.
						if(issue.VideoAnnotations !=null)
						{
                            foreach (var video in issue.VideoAnnotations)
                            {
                                conn.Insert(video);
                            }
						}

                    }
                    else
                    {
                        // A refresh on another thread may have inserted the issue since the check.
                        conn.InsertOrReplace(issue);
                        if (issue.Settings != null)
                        {
                            issue.Settings.Id = issue.Id;
                            conn.InsertOrReplace(issue.Settings);
                        }
                        // For a new issue no video rows are deleted first; a null or empty list
                        // inserts nothing.
                        if (issue.VideoAnnotations != null && issue.VideoAnnotations.Count >0)
						{
                            
                            foreach (var video in issue.VideoAnnotations)
                            {
                                conn.Insert(video);
                            }
						}

                    }
                });
            // Payment models are written after the issue's connection closes, each step on its own
            // connection; PaymentModels must not be null here.
            this.SaveIssuePaymentModels(issue);
            return issue;
        }
        /// <summary>
        /// Replaces the issue's payment models in three steps: delete every ItemPaymentModel row
        /// for the issue, write the current list tagged with the issue id and type, then replace
        /// the PaymentModelSettings of those models.
        /// </summary>
        private void SaveIssuePaymentModels(Issue issue)
        {
            //delete the existing payment models
            db.OpenConnection(conn =>
                {
                    conn.Execute("delete from ItemPaymentModel where ItemId=? and ItemType='Issue'", issue.Id);
                       
                    });

            //save the new ones
            db.OpenConnection(conn =>
                {
                    issue.PaymentModels.ForEach(p =>
                        {
                            // Setting ItemId and ItemType ("Issue", the enum name) makes these
                            // rows match the where clause that GetIssuePaymentModels reads with.
                            p.ItemId = issue.Id;
                            p.ItemType = ProductItemType.Issue.ToString();
                            // Another save of this issue may have inserted it since the delete.
                            conn.InsertOrReplace(p);
                        });
                    });

            //payment model settings.
            db.OpenConnection(conn =>
                {
                    var settings = issue.PaymentModels.ConvertAll(p =>
                        {
                            if (p.Settings != null)
                            {
                                // The Id saved in the step before is copied into each
                                // model's settings, so this step has to run after it.
                                p.Settings.PaymentModelId = p.Id;
                            }
                            return p.Settings;
                        });
                    // Models without settings drop out, so both the delete and InsertAll cover
                    // only models that carry settings.
                    settings = settings.FindAll(p => p != null);
                    var ids = settings.ConvertAll(p => "?");
                    // Deletes the old settings rows for exactly the model ids being written, then
                    // writes the new ones with OR REPLACE.
                    conn.Execute(string.Format("delete from PaymentModelSettings where PaymentModelId in ({0})", string.Join(",", ids)), settings.ConvertAll(p => (object)p.PaymentModelId).ToArray());
                    conn.InsertAll(settings, "OR REPLACE");
                });
        }
        /// <summary>
        /// Does nothing when the issue is not stored. Videos are re-read from the database,
        /// replacing the caller's VideoAnnotations, so the deletes target the stored rows; the
        /// issue row is removed last.
        /// </summary>
        public void Delete(Issue issue)
        {
            if (Exists(issue.Id))
            {
                var sett = issue.GetSettings();
                issue.VideoAnnotations = GetVideos(issue);
                db.OpenConnection(conn =>
                    {
                        if (sett != null)
                        {
                            conn.Delete(sett);
                        }
						if(issue.VideoAnnotations !=null)
						{
						    foreach(var video in issue.VideoAnnotations)
						    {
						        conn.Delete(video);
						    }
						}
                        
                        conn.Delete(issue);   
                    });
            }
        }

        /// <summary>
        /// Unlike Delete, an unknown id throws here, because ById throws
        /// IdentifierDoesNotExistsException.
        /// </summary>
        public void DeleteById(object id)
        {
            
            var issue = ById(id);
            var sett = issue.GetSettings();
            issue.VideoAnnotations = GetVideos(issue);

            db.OpenConnection(conn =>
                {
                    if (sett != null)
                    {

                        conn.Delete(sett);
                    }
					conn.Execute("delete from VideoAnnotation where IssueId=?", issue.Id);
					conn.Delete(issue);
		

                });
            
        }

        /// <summary>
        /// Settings are deleted first because their subquery finds the ids through the Issue rows,
        /// which the second statement removes.
        /// </summary>
        public void DeleteIssuesForPublication(int publicationId)
        {
            db.OpenConnection(conn =>
                {
                    //delete issue settings with reference
                    conn.Execute("delete from IssueSettings where Id in (select Id from Issue where PublicationId=?)", publicationId);
                    //delete the issues
                    conn.Execute("delete from Issue where PublicationId=?", publicationId);
                });
        }




        /// <summary>
        /// True when at least one Issue row has this id.
        /// </summary>
        public bool Exists(int issueId)
        {
            return db.OpenConnection<bool>(conn =>
                {
                    return conn.Query<Issue>("select * from Issue where Id=?", issueId).Count > 0;
                });
            
        }

        /// <summary>
        /// True when a purchase row exists for this issue and user; SavePurchase uses it to choose
        /// between Update and Insert.
        /// </summary>
        public bool PurchaseExists(int issueId, string userId)
        {
            return db.OpenConnection<bool>(conn =>
                                           {
                return conn.Query<UserPurchase>("select * from UserPurchase where IssueId=? and UserId=?", issueId, userId).Count > 0;
            });
        }
        #endregion
        #region RepositoryServiceMenbers

        /// <summary>
        /// Subscriptions made through IRepositoryService&lt;Issue&gt; are forwarded to the base
        /// class event, so those handlers receive the base class notifications.
        /// </summary>
        event EventHandler<RepositoryChangedEventArgs> IRepositoryService<Issue>.OnRepositoryDataChanged
        {
            add { base.OnRepositoryDataChanged += value; }
            remove{ base.OnRepositoryDataChanged-=value;}
        }

        void IRepositoryService<Issue>.NotifyRepositoryDataChanged(object sender, RepositoryChangedEventArgs args)
        {
            base.NotifyRepositoryDataChanged(sender, args);
        }
        #endregion

    }
}
