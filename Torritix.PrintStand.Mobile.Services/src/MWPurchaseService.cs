/*
 * Talks to the backend's purchase endpoints over REST. Every request made here sends the signed-in
 * user's token as the mwr.sid cookie and is executed by PrintStandReponse.ExecuteRest against the
 * base URL. The class's events are passed in as error and invalid-response callbacks. Responses
 * are post-processed to copy nested product and payment model ids into flat id fields.
 * GetIssuePaymentModels works only on configuration and issue data, with no request.
 * InAppPurchaseManager holds one process-wide IInAppPurchaseManager.
 */
namespace Torritix.PrintStand.Mobile.Services
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using Torritix.PrintStand.Mobile.Domain;
    using Newtonsoft.Json;
    using ValvoLin.Utilities;
    using ValvoLin.Utilities.Services;

    public class MWPurchaseService : ServiceBase, IPurchaseService
    {
        private readonly String baseUrl;
        private IServiceFactory factory;
        private IUsersService users;

        public MWPurchaseService(IServiceFactory factory, String baseUrl)
        {
            this.baseUrl = baseUrl;
            this.factory = factory;
        }

        public bool IsOnline {
            get {
                return true;
            }
        }

        private IUsersService Users { get { return this.users; } set { this.users = value; } }

        /// <summary>
        /// The token is read from the users service on each access, so each request picks up the
        /// token current at that moment.
        /// </summary>
        public string AuthorisationToken { get { return factory.Users.AuthorisationToken; } }

        public event PrintStandEventHandler OnInvalidPurchase;

        /// <summary>
        /// The lookup, record, issue and consumed-item calls pass this event to ExecuteRest. The
        /// transaction and restore calls pass OnRestoreError instead.
        /// </summary>
        public event PrintStandEventHandler OnPurchaseError;

        public event EventHandler<PurchaseCompletedEventArgs> OnPurchaseComplete;

        public event PrintStandEventHandler OnRestoreComplete;

        public event PrintStandEventHandler OnRestoreError;

        public List<UserProductPurchase> GetPublicationPurchases(Publication pub)
        {
            throw new NotImplementedException();
        }

        public bool HasPaidItems()
        {
            throw new NotImplementedException();
        }

        void IPurchaseService.ResetCache()
        {
            throw new NotImplementedException();
        }

        public List<UserProductPurchase> FindPurchases(String productId)
        {
            var request = new RestRequest(Method.GET);
            // Only FindPurchases, RecordPurchase and SaveConsumedItem set Service on their
            // request.
            request.Service = this;
            request.Resource = String.Format("svc/purchases?productid={0}", productId);
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            var purchases = Utils.PrintStandReponse<List<UserProductPurchase>>.ExecuteRest(request, this.baseUrl, this.OnPurchaseError, this.OnInvalidPurchase);
            return purchases;
        }

        public void SetInAppPurchaseManager(IInAppPurchaseManager manager)
        {
            throw new NotImplementedException();
        }

        public void DiscardInAppPurchaseManager(IInAppPurchaseManager manager)
        {
            throw new NotImplementedException();
        }

        public UserProductPurchase RecordPurchase(UserProductPurchase purchase)
        {
            var request = new RestRequest(Method.POST);
            request.Service = this;
            request.Resource = "svc/purchase/save";
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            request.AddBody(purchase);
            var response = Utils.PrintStandReponse<UserProductPurchase>.ExecuteRest(request, this.baseUrl, this.OnPurchaseError, this.OnInvalidPurchase);
            // The response carries nested Product and PaymentModel objects, and their ids are
            // copied into the flat id fields. PaymentModelId is left as returned when no payment
            // model came back.
            if (response != null)
            {
                response.ProductId = response.Product.Id;
                if (response.PaymentModel != null)
                    response.PaymentModelId = response.PaymentModel.Id;
            }
            return response;
        }

        public bool IsIssuePurchased(Issue issue)
        {
            var request = new RestRequest(Method.GET);
            // Asks the server whether the current user owns the issue, by issue id, and returns
            // the server's bool unchanged.
            request.Resource = String.Format("svc/purchase/{0}/exists", issue.Id);
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            var response = Utils.PrintStandReponse<Boolean>.ExecuteRest(request, baseUrl, OnPurchaseError, OnInvalidPurchase);
            return response;
        }

        public Task<UserProductPurchase> RecordPurchaseAsync(UserProductPurchase purchase)
        {
            // This runs the blocking RecordPurchase on a thread-pool task and adds no other work;
            // IsIssuePurchasedAsync below does the same.
            return Task<UserProductPurchase>.Factory.StartNew(() =>
            {
                return RecordPurchase(purchase);
            });
        }

        public Task<bool> IsIssuePurchasedAsync(Issue issue)
        {
            return Task<Boolean>.Factory.StartNew(() =>
            {
                return IsIssuePurchased(issue);
            });
        }

        public bool PurchaseExists(String productId)
        {
            var request = new RestRequest(Method.GET);
            request.Resource = String.Format("svc/purchases/{0}", productId);
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            var purchase = Utils.PrintStandReponse<UserPurchase>.ExecuteRest(request, this.baseUrl, this.OnPurchaseError, this.OnInvalidPurchase);
            // Any non-null response counts as an existing purchase, and its contents are not
            // checked.
            return purchase != null;
        }

        public void Purchase(Product product)
        {
            throw new NotImplementedException();
        }

        public List<UserProductPurchase> GetByTransactionId(List<string> list)
        {
            var request = new RestRequest(Method.POST);
            request.Resource = String.Format("svc/purchases/bytransactions");
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            // The transaction ids are wrapped in an object under a single list property.
            request.Body = new { list = list };
            // The user id is read before the request and stamped on each returned purchase, so
            // every row is tied to the current user locally.
            var uid = this.factory.Users.GetUser().Id;
            var purchases = Utils.PrintStandReponse<List<UserProductPurchase>>.ExecuteRest(request, this.baseUrl, this.OnRestoreError, this.OnInvalidPurchase);
            // A null result becomes an empty list, so callers can iterate without a check.
            if (purchases == null)
                return new List<UserProductPurchase>();
            purchases.ForEach(p =>
            {
                // ProductId is taken from the product's Value field. Each item also gets its
                // payment model id and the current user id.
                p.ProductId = p.Product.Value;
                p.PaymentModelId = p.PaymentModel.Id;
                p.UserId = uid;

            });
            return purchases;
        }

        /// <summary>
        /// Fetches all purchases for the token's user. Unlike GetByTransactionId, it fills only
        /// ProductId, from Product.Value. A null result becomes an empty list.
        /// </summary>
        public virtual List<UserProductPurchase> RestorePastPurchases()
        {
            var request = new RestRequest(Method.GET);
            request.Resource = String.Format("svc/purchases/");
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            var purchases = Utils.PrintStandReponse<List<UserProductPurchase>>.ExecuteRest(request, this.baseUrl, this.OnRestoreError, this.OnInvalidPurchase);
            if (purchases != null)
            {
                purchases.ForEach(p =>
                {
                    p.ProductId = p.Product.Value;
                });
                return purchases;
            }
            return new List<UserProductPurchase>();
        }

        public ConsumedItem SaveConsumedItem(Torritix.PrintStand.Mobile.Domain.UserProductPurchase purchase, Torritix.PrintStand.Mobile.Domain.ConsumedItem item)
        {
            
            // The item is linked to the purchase before the request, so the caller's object is
            // changed whatever the outcome.
            item.PurchaseId = purchase.Id;
            var request = new RestRequest(Method.POST);
            request.Service = this;
            request.Resource = String.Format("svc/purchases/{0}/consumeditems", purchase.Id);                        
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            request.AddBody(item);
            var consumedItem = Utils.PrintStandReponse<ConsumedItem>.ExecuteRest(request, this.baseUrl, this.OnPurchaseError, this.OnInvalidPurchase);
            return consumedItem; 
        }

        /// <summary>
        /// Filters the publication's payment models for one issue. Inactive models are dropped.
        /// MANUAL and MANUAL_DISCOUNT models are copied with a single published product for this
        /// app and platform whose Value is the issue's ProductId. Other models are kept as they
        /// are, unless applicableOnly is set, in which case only SUBSCRIPTION models survive and
        /// only for the newest issue. For example, with applicableOnly true, an active SUBSCRIPTION
        /// model is returned for the newest issue but dropped for an older one, while a manual
        /// model is returned either way.
        /// </summary>
        public List<ItemPaymentModel> GetIssuePaymentModels(Issue issue, bool applicableOnly = false)
        {
            var availablePaymentModels = new List<ItemPaymentModel>();
            TorritixConfiguration config = factory.Configuration.GetConfig();
            foreach (ItemPaymentModel pm in issue.Publication.PaymentModels)
            {
                if (pm.IsActive)
                {
                    if (pm.PaymentStrategy == PaymentStrategies.MANUAL || pm.PaymentStrategy == PaymentStrategies.MANUAL_DISCOUNT)
                    {
                        // Only the AppId is taken from the matched product. The copy's product is
                        // built afresh, so it names the issue's own product id rather than the
                        // model's.
                        Product prod = pm.ProductForApp(config.ApplicationIdentifier, config.Platform, true);
                        Product newProd = new Product { AppId = prod.AppId, IsPublished = true, PlatformType = config.Platform, Value = issue.ProductId };
                        availablePaymentModels.Add(new ItemPaymentModel
                        {
                            CurrencyCode = pm.CurrencyCode,
                            Code = pm.Code,
                            Id = pm.Id,
                            IsActive = pm.IsActive,
                            Name = pm.Name,
                            PaymentStrategy = pm.PaymentStrategy,
                            Products = new List<Product> { newProd }
                        }
                        );
                    }
                    else if (applicableOnly)
                    {
                        if (pm.PaymentStrategy == PaymentStrategies.SUBSCRIPTION && issue.IsNewest )
                        {
                            availablePaymentModels.Add(pm);
                        }
                    }
                    else
                        availablePaymentModels.Add(pm);
                }
            }
            return availablePaymentModels;
        }
    }

    /// <summary>
    /// Instance is null until SetInstance is called and becomes null again after DiscardInstance,
    /// so readers have to handle null.
    /// </summary>
    public class InAppPurchaseManager
    {
        private static IInAppPurchaseManager instance;

        public static IInAppPurchaseManager Instance
        {
            get
            {
                return instance;
            }
        }

        public static void SetInstance(IInAppPurchaseManager manager)
        {
            instance = manager;
        }

        public static void DiscardInstance()
        {
            instance = null;
        }
    }
}
