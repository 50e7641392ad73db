/*
 * Keeps a per-user, SQLite-backed record of in-app purchases, the items consumed from them and
 * transactions reported during a restore. It also answers whether an issue counts as purchased, by
 * gathering the issue's active payment models and checking the stored purchases for each model's
 * products. Each method opens its own connection through SQLiteFluent on the factory's database
 * path, and the current user comes from factory.Users.GetUser() on every call. Per-publication
 * purchase lists are cached in memory, and every write through this class clears that cache.
 * Store-specific buying and restoring are left to subclasses, which report results back through
 * the Raise methods and their events.
 */
using System;
using System.Collections.Generic;
using SQLite;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.SQLite;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.Services;
using System.Threading.Tasks;
using ValvoLin.Utilities;
using System.Linq;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
    /// <summary>
    /// Subclasses supply Purchase and RestorePastPurchases; this base class holds the database
    /// side. Its shared state is the factory, a configuration snapshot taken once at construction,
    /// and two in-memory caches.
    /// </summary>
    public abstract class PurchaseServiceLocalWithStore : IPurchaseServiceLocal
    {
        protected IServiceFactory factory;
        protected TorritixConfiguration config;

        public PurchaseServiceLocalWithStore(IServiceFactory parent)
        {
            factory = parent;
            config = parent.Configuration.GetConfig();
            // Creates the three tables at construction. If the first attempt throws, it waits 50
            // ms and tries all three once more; an exception from that second attempt leaves the
            // constructor.
            new SQLiteFluent(factory.DatabasePath).OpenConnection((conn) =>
            {
                try
                {
                    conn.CreateTable<UserProductPurchase>();
                    conn.CreateTable<ConsumedItem>();
                    conn.CreateTable<RestoredProductPurchase>();
                }
                catch(Exception e)
                {
                    System.Threading.Thread.Sleep(50);
                    conn.CreateTable<UserProductPurchase>();
                    conn.CreateTable<ConsumedItem>();
                    conn.CreateTable<RestoredProductPurchase>();
                }
            });
        }

        public bool IsOnline
        {
            get
            {
                return true;
            }
        }

		public event PrintStandEventHandler OnInvalidPurchase;
		public  event PrintStandEventHandler OnPurchaseError;

        public event EventHandler<PurchaseCompletedEventArgs> OnPurchaseComplete;
        public event PrintStandEventHandler OnRestoreComplete;
        public event PrintStandEventHandler OnRestoreError;

        public void SetInAppPurchaseManager(IInAppPurchaseManager manager)
        {
        }

        public void DiscardInAppPurchaseManager(IInAppPurchaseManager manager)
        {
        }

        /// <summary>
        /// Stays null until HasPaidItems first runs, then keeps that answer for the life of the
        /// instance. ResetCache does not clear it.
        /// </summary>
        private bool? hasPaidItems;
        /// <summary>
        /// Keyed by the current user id joined to a publication id. It is cleared by ResetCache,
        /// RecordPurchase and SaveConsumedItem.
        /// </summary>
        protected Dictionary<string, List<UserProductPurchase>> consumableCache = new Dictionary<string, List<UserProductPurchase>>();

        public void ResetCache()
        {
            consumableCache.Clear();
        }

        /// <summary>
        /// Counts ItemPaymentModel rows whose PaymentStrategy is not Free. For example, a database
        /// holding only Free models gives a count of 0, so the result is false, and false is
        /// returned from then on without querying again.
        /// </summary>
        public bool HasPaidItems()
        {
            if (!hasPaidItems.HasValue)
            {
                var qq = new SQLiteFluent(factory.DatabasePath);
                var query = string.Format("select count(*) from ItemPaymentModel where PaymentStrategy != {0}", (int)PaymentStrategies.Free);
                hasPaidItems = qq.OpenConnection((conn) =>
                {
                    var count = conn.ExecuteScalar<int>(query);
                    return count > 0;
                });
            }
            return hasPaidItems.Value;
        }

        /// <summary>
        /// Replaces any stored row with the same Id for the current user by deleting and then
        /// inserting. It first copies the ids of the attached PaymentModel and Product into their
        /// key fields, then saves each consumed item. With no current user, nothing is written and
        /// the purchase comes back unchanged.
        /// </summary>
        public UserProductPurchase RecordPurchase(UserProductPurchase purchase)
        {
            consumableCache.Clear();
            var f = new SQLiteFluent(factory.DatabasePath);
            f.OpenConnection((conn) =>
            {
                var user = factory.Users.GetUser();
                if (user != null)
                {
                    conn.Execute("delete from UserProductPurchase where Id=? and UserId=?", purchase.Id, user.Id);
                    if (purchase.PaymentModel != null)
                        purchase.PaymentModelId = purchase.PaymentModel.Id;
                    if (purchase.Product != null)
                        purchase.ProductId = purchase.Product.Value;
                    conn.Insert(purchase);

                    // Each SaveConsumedItem call opens its own connection and links the item to
                    // purchase.Id as it stands after the insert.
                    purchase.ConsumedItems.ForEach((p) => SaveConsumedItem(purchase, p));
                }

            });

            return purchase;


        }

        /// <summary>
        /// Runs the synchronous RecordPurchase on a task, so it shares the same cache clearing and
        /// user rules.
        /// </summary>
        public Task<UserProductPurchase> RecordPurchaseAsync(UserProductPurchase purchase)
        {

            return Task.Factory.StartNew(() =>
            {
                return RecordPurchase(purchase);
            });
        }

        /// <summary>
        /// Sets PurchaseId from the given purchase and inserts the item. It does not check for an
        /// existing row, so saving the same item twice inserts it twice.
        /// </summary>
        public ConsumedItem SaveConsumedItem(UserProductPurchase purchase, ConsumedItem item)
        {
            consumableCache.Clear();
            var f = new SQLiteFluent(factory.DatabasePath);
            f.OpenConnection((conn) =>
            {
                item.PurchaseId = purchase.Id;
                conn.Insert(item);
            });

            return item;

        }

        /// <summary>
        /// Raises a localized "Restore Error" message with the "error" tag. The exception passed in
        /// is not forwarded to listeners.
        /// </summary>
        public void RaiseRestoreError(Exception error)
        {
            if (OnRestoreError != null)
                OnRestoreError(new List<string> { "Restore Error".Localized() }, "error");
        }
        public void RaiseRestoreFinished()
        {
            if (OnRestoreComplete != null)
                OnRestoreComplete(null, "ok");
        }

        public bool IsIssuePurchased(Issue issue)
        {

            return IsIssuePruchasedMW(issue);
        }

        /// <summary>
        /// The issue counts as purchased as soon as one of its models passes IsModelPurchased.
        /// Because applicableOnly is false here, every active model except Weekly ones from the
        /// publication is checked.
        /// </summary>
        bool IsIssuePruchasedMW(Issue issue)
        {
            var models = GetIssuePaymentModels(issue,false);

            foreach (var model in models)
            {
                if (IsModelPurchased(model, issue))
                    return true;
            }

            return false;
        }

        public abstract List<UserProductPurchase> RestorePastPurchases();


        /// <summary>
        /// Cache keys are plain concatenations. For example, user "12" with publication 7 gives
        /// "127". The cached list is the same instance handed back to callers, so changes to it
        /// show up in later calls.
        /// </summary>
        public List<UserProductPurchase> GetPublicationPurchases(Publication pub)
        {
            var userId = factory.Users.GetUser().Id;
            var cacheKey = userId + pub.Id.ToString();

            if (consumableCache.ContainsKey(cacheKey))
                return consumableCache[cacheKey];


            // Picks the current user's purchases whose payment model belongs to this publication
            // as a 'Title' item.
            var query = @"select upp.* from UserProductPurchase upp 
						  join ItemPaymentModel pm on upp.PaymentModelId = pm.Id
						  where pm.ItemId = ? and UserId = ? and pm.ItemType='Title'";


            var childSql = @"select ci.* from ConsumedItem ci where PurchaseId in ({0})";
            var queryArgs = new object[] { pub.Id, factory.Users.GetUser().Id };

            var qq = new SQLiteFluent(factory.DatabasePath);

            var purchases = qq.OpenConnection((conn) =>
            {
                
                var res = conn.Query<UserProductPurchase>(query, queryArgs);
                // Builds one placeholder per purchase, for example "?,?,?" for three. This lets
                // all consumed items be loaded in a single parameterized query and then grouped by
                // PurchaseId.
                var ids = String.Join(",", res.ConvertAll<string>((p) => "?"));
                var res2 = conn.Query<ConsumedItem>(String.Format(childSql, ids), res.ConvertAll<object>((p) => p.Id).ToArray());
                res.ForEach((p) => p.ConsumedItems = res2.FindAll((ci) => ci.PurchaseId == p.Id));

                return res;
            });

            purchases.ForEach((p) =>
            {
                // Resolves each purchase's model from the publication's own list. It is null when
                // no model there has a matching Id.
                p.PaymentModel = pub.PaymentModels.FirstOrDefault((par) => par.Id == p.PaymentModelId);
            });

            consumableCache.Add(cacheKey, purchases);

            return purchases;

        }

        /// <summary>
        /// Gathers the current user's stored purchases for every product of the model. For
        /// Consumable, a purchase counts only if one of its consumed items has the purchasable's
        /// ItemId. For Free, BySet, Weekly and Unique, any purchase counts. Any other strategy
        /// never counts. A ProductNotFoundException makes the result false. Example: a Consumable
        /// model with a purchase whose consumed items have ItemIds 5 and 9, checked for ItemId 9,
        /// gives true.
        /// </summary>
        public bool IsModelPurchased(ItemPaymentModel item, IPurchasable purchasable)
        {

            var conf = factory.Configuration.GetConfig();
            try
            {
                bool purchased = false;

                
                var allPurchases = new List<UserProductPurchase>();
                foreach (var product in item.Products)
                {
                    var purchases = FindPurchases(product.Value);
                    foreach (var purchase in purchases)
                        allPurchases.Add(purchase);
                }

                foreach (var p in allPurchases)
                {
                    switch (item.PaymentStrategy)
                    {
                        case PaymentStrategies.Consumable:
                            if (p.ConsumedItems.FindAll((pm) => pm.ItemId == purchasable.ItemId).Count > 0)
                                purchased = true;

                            break;
                        case PaymentStrategies.Free:
                        case PaymentStrategies.BySet:
                        case PaymentStrategies.Weekly:
                        case PaymentStrategies.Unique:
                            purchased = true;
                            break;
                    }

                    if (purchased)
                        break;
                }

                return purchased;
            }
            catch (ProductNotFoundException pnfe)
            {
                return false;
            }
        }

        /// <summary>
        /// The issue's own active models are always included, whatever the strategy. The
        /// publication's active models are filtered. With applicableOnly, Free is always added,
        /// BySet and Consumable only for the newest issue, and Weekly and Unique never. Without it,
        /// everything except Weekly is added. Example: an active BySet and an active Weekly model
        /// on the publication, for an issue that is not the newest, give nothing when
        /// applicableOnly is true and only BySet when it is false.
        /// </summary>
        public List<ItemPaymentModel> GetIssuePaymentModels(Issue issue, bool applicableOnly = true)
        {
            var models = new List<ItemPaymentModel>();


            foreach (var model in issue.PaymentModels)
            {
                if (model.IsActive)
                    models.Add(model);
            }

            foreach (var model in issue.Publication.PaymentModels)
            {

                if (model.IsActive)
                {
                    if (applicableOnly)
                    {
                        if (model.PaymentStrategy == PaymentStrategies.BySet && issue.IsNewest)
                        {
                            models.Add(model);
                        }
                        else if (model.PaymentStrategy == PaymentStrategies.Free)
                        {
                            models.Add(model);
                        }
                        else if (model.PaymentStrategy == PaymentStrategies.Consumable && issue.IsNewest)
                        {

                            try
                            {
                                // The returned product is not used. The call only tests whether a
                                // product exists for this application and platform; when it
                                // throws, the model is logged and left out.
                                var product = model.ProductForApp(config.ApplicationIdentifier, config.Platform, true);
                                models.Add(model);
                            }
                            catch (ProductNotFoundException pnfe)
                            {
                                factory.Loger.LogException("PRODUCT_NOT_FOUND", pnfe);
                            }

                        }
                    }
                    else
                    {
                        if(model.PaymentStrategy != PaymentStrategies.Weekly)
                            models.Add(model);
                    }

                }

            }

            return models;

        }

        public Task<bool> IsIssuePurchasedAsync(Issue issue)
        {
            return Task.Factory.StartNew(() =>
            {
                return IsIssuePurchased(issue);
            });
        }

        public abstract void Purchase(Product product);

        /// <summary>
        /// Drops every staged restored transaction of the current user.
        /// </summary>
        public void CleanRestoreProducts()
        {
            var qq = new SQLiteFluent(factory.DatabasePath);

            qq.OpenConnection((conn) =>
            {
                conn.Execute("delete from RestoredProductPurchase where UserId = ?", factory.Users.GetUser().Id);
            });
        }

        /// <summary>
        /// Returns the current user's restored transactions whose TransactionId is not among that
        /// user's recorded purchases. Rows with a null TransactionId are removed in memory after
        /// the query.
        /// </summary>
        public List<RestoredProductPurchase> GetUnknownPurchases()
        {
            var userId = factory.Users.GetUser().Id;
            var query = @"select * from RestoredProductPurchase 
						  where TransactionId not in (select distinct TransactionId from UserProductPurchase where UserId=?) 
						  and UserId =?";

            var qq = new SQLiteFluent(factory.DatabasePath);

            return qq.OpenConnection((conn) =>
            {
                return conn.Query<RestoredProductPurchase>(query, userId, userId);
            }).Where((prop) => prop.TransactionId != null).ToList();
        }

        /// <summary>
        /// Despite the parameter name, the value is compared with the TransactionId column, limited
        /// to the current user.
        /// </summary>
        public bool PurchaseExists(string productId)
        {
            var qq = new SQLiteFluent(factory.DatabasePath);

            return qq.OpenConnection((conn) =>
            {
                var query = "select count(*) from UserProductPurchase where TransactionId=? and UserId=?";
                var count = conn.ExecuteScalar<int>(query, productId, factory.Users.GetUser().Id);
                return count > 0;
            });
        }

        /// <summary>
        /// Returns rows of the current user for one product id. Only the purchase rows are queried;
        /// consumed items are not loaded here.
        /// </summary>
        public List<UserProductPurchase> FindPurchases(string productId)
        {
            var qq = new SQLiteFluent(factory.DatabasePath);
            var userId = factory.Users.GetUser().Id;

            return qq.OpenConnection((conn) =>
            {
                var query = "select * from UserProductPurchase where ProductId = ? and UserId=?";
                return conn.Query<UserProductPurchase>(query, productId, userId);
            });
        }
        /// <summary>
        /// Stages a restored transaction only when neither the restored table nor the purchase
        /// table already holds that transaction id for the current user. Repeated store callbacks
        /// for one transaction therefore leave a single row.
        /// </summary>
        public void RecordProductPurchaseLocal(string productId, string transactionId, DateTime transactionDate)
        {
            if (RestoredProductPurchaseExists(transactionId))
                return;

			if (PurchaseExists(transactionId))// Some time appear one transaction for purchase
                return;

            var qq = new SQLiteFluent(factory.DatabasePath);
            
            qq.OpenConnection((conn) =>
            {
                conn.Insert(new RestoredProductPurchase()
                {
                    ProductId = productId,
                    TransactionId = transactionId,
                    UserId = factory.Users.GetUser().Id,
                    TransactionDate = transactionDate
                });
            });
        }

        protected bool RestoredProductPurchaseExists(string transactionId)
        {
            var qq = new SQLiteFluent(factory.DatabasePath);

            return qq.OpenConnection((conn) =>
            {
                var query = "select count(*) from RestoredProductPurchase where TransactionId=? and UserId=?";
				var count = conn.ExecuteScalar<int>(query, transactionId, factory.Users.GetUser().Id);
                return count > 0;
            });
        }

        /// <summary>
        /// Builds one placeholder per transaction id. Unlike the other lookups, the query is not
        /// limited to the current user.
        /// </summary>
        public List<UserProductPurchase> GetByTransactionId(List<string> list)
        {
            var transactionIdStr = String.Join(",", list.ConvertAll<string>((p) => "?"));

            var query = String.Format("select * from UserProductPurchase where TransactionId in ({0})", transactionIdStr);

            var qq = new SQLiteFluent(factory.DatabasePath);
            
            return qq.OpenConnection((conn) =>
            {
                return conn.Query<UserProductPurchase>(query, list.ConvertAll<object>((p) => p).ToArray());
            });
        }

        /// <summary>
        /// Builds an unsaved purchase record for listeners. Nothing is raised when productId is
        /// null, and Status is Success only for TransactionState.Purchased; every other state gives
        /// Error.
        /// </summary>
        public void RaisePurchaseCompleted(string productId, string transactionId, string token,TransactionState state)
        {
            if (OnPurchaseComplete != null && productId != null)
            {
                OnPurchaseComplete(this, new PurchaseCompletedEventArgs()
                {
                    Purchase = new UserProductPurchase
                    {
                        Locale = "en_US",
                        ProductId = productId,
                        TransactionId = transactionId,
                        Token = token,
                        UserId = factory.Users.GetUser().Id,
                        DateAdded = DateTime.UtcNow,
                        DateModified = DateTime.UtcNow
                    },
                    Status = (state == TransactionState.Purchased) ? PurchaseCompletionStatus.Success : PurchaseCompletionStatus.Error
                });
            }
            
        }

        /// <summary>
        /// Listeners receive an Error status with a null Purchase and only the message. The product
        /// and transaction ids are not passed on.
        /// </summary>
        public void RaisePurchaseFailed(string productId, string transactionId, string message)
        {
            if (OnPurchaseComplete != null)
            {
                OnPurchaseComplete(this, new PurchaseCompletedEventArgs()
                {
                    Status = PurchaseCompletionStatus.Error,
                    Purchase = null,
                    Message = message
                });
            }
        }
    }

    public static class PurchaseExtensions
    {
        static TorritixConfiguration config;

        /// <summary>
        /// Loaded from FactoryFacade on first use and kept for the rest of the process.
        /// </summary>
        static TorritixConfiguration Config {
            get {
                if (config == null)
                    config = FactoryFacade.Factory.Configuration.GetConfig();

                return config;
            }
        }

        /// <summary>
        /// Builds a consumed-item record but does not save it. PurchaseId is taken from purchase.Id
        /// at this moment, and TimeConsumed uses local time, not UTC.
        /// </summary>
        public static ConsumedItem CreateConsumedItem(this IPurchasable purchasable, UserProductPurchase purchase)
        {
            var consumedItem = new ConsumedItem()
            {
                ItemId = purchasable.ItemId,
                ItemType = purchasable.ItemType,
                PlatformType = Config.Platform,
                PurchaseId = purchase.Id,
                TimeConsumed = DateTime.Now,
                ItemDateAdded = purchasable.DateAdded,
                ItemDatePublished = purchasable.DatePublished
            };

            return consumedItem;
        }

    }
}
