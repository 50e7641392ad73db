using System.Linq;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
    /// <summary>
    /// Class represents a composite purchase service that deals with local and remote purchase services
    /// </summary>
    public class PurchaseServiceComposite : ServiceBaseWithSyncCheck, IPurchaseService
    {
        /// <summary>
        /// Remote records purchases on the server; local keeps the device copy and drives the store
        /// purchase flow.
        /// </summary>
        private IPurchaseService remote;
        private IPurchaseServiceLocal local;
        private IServiceFactory factory { get { return FactoryFacade.Factory; } }

        public PurchaseServiceComposite(IPurchaseService remote, IPurchaseServiceLocal local)
        {
            this.remote = remote;
            this.local = local;

            // Reads factory.DatabasePath, so FactoryFacade.Factory must be set before this
            // constructor runs.
            SetSyncDb(factory.DatabasePath);

            //purchase complete event should be posted in both services for tracking and logging
            local.OnPurchaseComplete += (sender, args) =>
            {
                //record the purchase on the server if it went through
                if (args.Status == PurchaseCompletionStatus.Success)
                {
                    // The server's returned record replaces the store one, so the device keeps the
                    // server's identity for the purchase.
                    var purchase = remote.RecordPurchase(args.Purchase);
                    //there's a delayed callback from iTunes because sometimes we get a product id that is different from the original one we sent
                    //the info comes from iTunes so we keep it
                    purchase.ProductId = args.Purchase.ProductId;
                    // Recorded locally only after the server call returns; if the remote call
                    // throws, nothing is saved locally and the event is not forwarded.
                    local.RecordPurchase(purchase);
                    // Downstream handlers receive the server-recorded purchase rather than the one
                    // the store reported.
                    args.Purchase = purchase;
                }

                //forward event downstream
                if (this.OnPurchaseComplete != null)
                    this.OnPurchaseComplete(this, args);
            };

            // Restore completion is intercepted so unknown purchases are reconciled before
            // subscribers are told.
            local.OnRestoreComplete += LocalRestoreCompleted;
            local.OnRestoreError += (messages, status) =>
            {
                if (this.OnRestoreError != null)
                    this.OnRestoreError(messages, status);
            };
        }


        public event PrintStandEventHandler OnInvalidPurchase;
        public event PrintStandEventHandler OnPurchaseError;
        public event System.EventHandler<PurchaseCompletedEventArgs> OnPurchaseComplete;
        public new event PrintStandEventHandler OnRestoreComplete;
        public new event PrintStandEventHandler OnRestoreError;

        /// <summary>
        /// Hides the base member and always reports online.
        /// </summary>
        public new bool IsOnline
        {
            get { return true; }
        }

        public void SetInAppPurchaseManager(IInAppPurchaseManager manager)
        {
            // The manager talks to the local service, so store callbacks arrive through local's
            // events and then this class's handlers.
            manager.SetService(this.local);
            InAppPurchaseManager.SetInstance(manager);
        }

        public void DiscardInAppPurchaseManager(IInAppPurchaseManager manager)
        {
            InAppPurchaseManager.DiscardInstance();
        }

        /// <summary>
        /// Returns a list of purchases for the specified publication
        /// </summary>
        /// <param name="pub">The publication</param>
        /// <returns>A list of UserProductPurchases</returns>
        public System.Collections.Generic.List<Torritix.PrintStand.Mobile.Domain.UserProductPurchase> GetPublicationPurchases(Torritix.PrintStand.Mobile.Domain.Publication pub)
        {
            return ((IPurchaseService)this.local).GetPublicationPurchases(pub);
        }

        /// <summary>
        /// Maps restored purchases to transaction ids for the server lookup.
        /// </summary>
        static System.Converter<Domain.RestoredProductPurchase, string> RestoredPurchaseTransactionIdSelector = (p) => p.TransactionId;

        /// <summary>
        /// This method verifies if a user has issues and hints for specific publications
        /// </summary>        
        /// <returns>true if there is at least one issue or hint purchased</returns>
        public bool HasPaidItems()
        {
            return this.local.HasPaidItems();
        }

        /// <summary>
        /// Deletes the local purchase cache
        /// </summary>
        public void ResetCache()
        {
            this.local.ResetCache();
        }

        /// <summary>
        /// Runs after the local store restore; purchases the device cannot match are looked up on
        /// the server by transaction id, and any still missing are rebuilt from the product catalog
        /// and posted.
        /// </summary>
        public void LocalRestoreCompleted(System.Collections.Generic.List<string> messages, string status)
        {
            var unknownPurchases = local.GetUnknownPurchases();

            // An empty list skips all server calls, but the cache is still reset and completion
            // still raised.
            if (unknownPurchases.Count > 0)
            {
                //check if the purchases where recorded on the server
                var serverPurchases = this.remote.GetByTransactionId(unknownPurchases.ConvertAll<string>(RestoredPurchaseTransactionIdSelector));
                serverPurchases.ForEach(p =>
                    {
                        //these are known purchases, record them locally
                        local.RecordPurchase(p);
                    });

                foreach (var up in unknownPurchases)
                {
                    // Only ids the server returned count as known; each is compared against the
                    // whole server list.
                    if (!serverPurchases.Any(p => { return up.TransactionId == p.TransactionId; }))
                    {
                        //from the remaining purchases, there might be some that don't exit in the server because
                        //the purchase was restored BEFORE the app started using the server-based purchase recording system
                        var product = this.factory.Products.ByValue(up.ProductId);

                        // Without a catalog product the payment model cannot be set, so the
                        // purchase is logged instead of posted.
                        if (product != null)
                        {
                            //if the purchase was indeed made in the past, create the purchase and post it to the server
                            var purchase = new UserProductPurchase()
                            {
                                ConsumedItems = new System.Collections.Generic.List<ConsumedItem>(),
                                DateAdded = up.TransactionDate,
                                Locale = "en_US",
                                PaymentModelId = product.PaymentModelId,
                                ProductId = product.Value,
                                TransactionId = up.TransactionId,
                                UserId = factory.Users.GetUser().Id,
                                IsTransfered = true
                            };

                            //post the purchase to the server
                            RecordPurchase(purchase);
                        }
                        else
                        {
                            // An unknown product does not abort the restore; the remaining
                            // purchases are still processed.
                            this.factory.Loger.LogException("PRODUCT_NOT_FOUND",
                                new ProductNotFoundException(string.Format("Product {0} cannot be found while restoring purchases", up.ProductId != null ? up.ProductId : "null")),
                                true, null);
                        }
                    }
                }
            }

            // Cleared after reconciliation so later lookups pick up the purchases just recorded.
            this.local.ResetCache();
            if (this.OnRestoreComplete != null)
                this.OnRestoreComplete(messages, status);
        }

        public System.Collections.Generic.List<Torritix.PrintStand.Mobile.Domain.UserProductPurchase> GetByTransactionId(System.Collections.Generic.List<string> list)
        {
            return this.remote.GetByTransactionId(list);
        }

        public Torritix.PrintStand.Mobile.Domain.UserProductPurchase RecordPurchase(Torritix.PrintStand.Mobile.Domain.UserProductPurchase purchase)
        {
            // Server first, then local with the server's result, so the device stores the
            // server-assigned record.
            var uppurchase = this.remote.RecordPurchase(purchase);
            ((IPurchaseService)this.local).RecordPurchase(uppurchase);
            return uppurchase;
        }

        public bool IsIssuePurchased(Torritix.PrintStand.Mobile.Domain.Issue issue)
        {
            return ((IPurchaseService)this.local).IsIssuePurchased(issue);
        }

        /// <summary>
        /// Returns a list with purchase models for the specified issue
        /// </summary>
        /// <param name="issue">The Issue</param>
        /// <param name="applicableOnly">Determines if only applicable models will be returned</param>
        /// <returns>Purchase models</returns>
        public System.Collections.Generic.List<Torritix.PrintStand.Mobile.Domain.ItemPaymentModel> GetIssuePaymentModels(Torritix.PrintStand.Mobile.Domain.Issue issue, bool applicableOnly = false)
        {
            return ((IPurchaseService)this.local).GetIssuePaymentModels(issue, applicableOnly);
        }

        /// <summary>
        /// Restores the past store purchases
        /// </summary>
        /// <returns>List of restored purchases (newly added)</returns>
        public System.Collections.Generic.List<Torritix.PrintStand.Mobile.Domain.UserProductPurchase> RestorePastPurchases()
        {
            // Server history is copied to the device before the local store restore, whose
            // completion then reconciles only what is still unknown.
            var purchases = this.remote.RestorePastPurchases();
            foreach (var purchase in purchases)
                ((IPurchaseService)this.local).RecordPurchase(purchase);
            ((IPurchaseService)this.local).RestorePastPurchases();
            return purchases;
        }

        /// <summary>
        /// Makes an off-line purchase (and triggers the OnPurchaseComplete method)
        /// </summary>
        public void Purchase(Torritix.PrintStand.Mobile.Domain.Product product)
        {
            ((IPurchaseService)this.local).Purchase(product);
        }

        public bool PurchaseExists(string productId)
        {
            return ((IPurchaseService)this.local).PurchaseExists(productId);
        }

        public System.Collections.Generic.List<Torritix.PrintStand.Mobile.Domain.UserProductPurchase> FindPurchases(string productId)
        {
            // Throttling is per product id, so each product refreshes on its own schedule.
            var key = "FindPurchases-" + productId;
            // Answers immediately from the device; the server refresh below only affects later
            // calls.
            var response = ((IPurchaseService)this.local).FindPurchases(productId);
            //only try to refresh userdata if the time is right
            if (this.IsRefreshNeeded(key, 5d))
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    var purchases = remote.FindPurchases(productId);
                    foreach (var p in purchases)
                    {
                        // Server records are stamped with the queried id before saving locally.
                        p.ProductId = productId;
                        local.RecordPurchase(p);
                    }
                }).ContinueWith((t) =>
                {
                    //all tasks done, notify data refresh
                    this.NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs());
                });

            }
            return response;
        }

        public System.Threading.Tasks.Task<Domain.UserProductPurchase> RecordPurchaseAsync(Domain.UserProductPurchase purchase)
        {
            return System.Threading.Tasks.Task.Factory.StartNew<UserProductPurchase>(() =>
            {
                return RecordPurchase(purchase);
            });
        }

        public System.Threading.Tasks.Task<bool> IsIssuePurchasedAsync(Domain.Issue issue)
        {
            return System.Threading.Tasks.Task.Factory.StartNew<bool>(() =>
            {
                return IsIssuePurchased(issue);
            });
        }

        public Domain.ConsumedItem SaveConsumedItem(Domain.UserProductPurchase purchase, Domain.ConsumedItem item)
        {
            item.PurchaseId = purchase.Id;
            // Local device time is stamped before either save, so both copies carry the same
            // value.
            item.TimeConsumed = System.DateTime.Now;
            // The server save runs in the background and its task is never awaited, so a remote
            // failure does not reach the caller; the local result is returned at once.
            var task = System.Threading.Tasks.Task.Factory.StartNew<Domain.ConsumedItem>(() =>
            {
                return remote.SaveConsumedItem(purchase, item);
            });
            return local.SaveConsumedItem(purchase, item);

        }
    }
}
