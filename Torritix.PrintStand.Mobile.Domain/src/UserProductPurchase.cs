using System;
using System.Collections.Generic;
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <summary>
    /// This object represents user purchase of particular item in SQLite database.
    /// This object wont be transfered to another device when user changes the device.
    /// </summary>
    public class UserProductPurchase
    {
        private int pid;
        private string id;
        private string userId;
        private string productId;
        private string paymentModelId;
        private string transactionId;
        private string token;
        private string locale;
        private DateTime dateModified;
        private List<ConsumedItem> consumedItems;
        private Product product;
        private ItemPaymentModel paymentModel;
        private DateTime dateAdded;
        private bool isTransfered;

        /// <summary>
        /// Starts with an empty consumed list so callers can add items without a null check, and
        /// the purchase counts as not yet sent to the server.
        /// </summary>
        public UserProductPurchase()
        {
            this.ConsumedItems = new List<ConsumedItem>();
            this.IsTransfered = false;
        }

        /// <summary>
        /// Leaves Id, PID and both dates unset; the caller fills these in before the purchase is
        /// stored.
        /// </summary>
        public UserProductPurchase(string UserId, string ProductId)
        {
            this.UserId = UserId;
            this.ProductId = ProductId;
            this.ConsumedItems = new List<ConsumedItem>();
            this.IsTransfered = false;
        }

        /// <summary>
        /// If database already prepared then it should contain this item
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int PID
        {
            get { return pid; }
            set { pid = value; }
        }

        /// <summary>
        /// userId_productId_transactionId
        /// </summary>
        [Indexed, JsonProperty("_id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// User id
        /// </summary>
        [Indexed]
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// Product id
        /// </summary>
        [Indexed]
        public string ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        /// <summary>
        /// Payment model id
        /// </summary>
        public string PaymentModelId
        {
            get { return paymentModelId; }
            set { paymentModelId = value; }
        }

        /// <summary>
        /// Transaction id
        /// </summary>
        public string TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        /// <summary>
        /// Token
        /// </summary>
        public string Token
        {
            get { return token; }
            set { token = value; }
        }

        /// <summary>
        /// Locale
        /// </summary>
        public string Locale
        {
            get { return locale; }
            set { locale = value; }
        }

        /// <summary>
        /// Date when is user purchase added to the database
        /// </summary>
        public DateTime DateAdded
        {
            get { return dateAdded; }
            set { dateAdded = value; }
        }

        /// <summary>
        /// Date modified
        /// </summary>
        public DateTime DateModified
        {
            get { return dateModified; }
            set { dateModified = value; }
        }

        /// <summary>
        /// Consumed items
        /// </summary>
        [Ignore]
        public List<ConsumedItem> ConsumedItems
        {
            get { return consumedItems; }
            set { consumedItems = value; }
        }

        /// <summary>
        /// If database already prepared then object wont contain product
        /// </summary>
        [Ignore]
        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        /// <summary>
        /// Product payment model
        /// </summary>
        [Ignore]
        public ItemPaymentModel PaymentModel
        {
            get { return paymentModel; }
            set { paymentModel = value; }
        }

        /// <summary>
        /// If true then that purchese is transfered on Torritix server
        /// </summary>
        public bool IsTransfered
        {
            get { return isTransfered; }
            set { isTransfered = value; }
        }


    }
}
