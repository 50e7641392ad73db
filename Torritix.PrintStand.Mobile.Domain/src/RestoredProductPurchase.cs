/*
 * Records a purchase restored for a user: the product id, the store transaction id and its date.
 * It declares no primary key attribute, so the mapping relies on the SQLite library's defaults.
 */
using System;
using ValvoLin.Utilities.SQLite;
using System.Timers;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class RestoredProductPurchase
    {
        private string userId;
        private string productId;
        private string transactionId;
        private DateTime transactionDate;

        public RestoredProductPurchase()
        {
        }

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public string ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        public string TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue until it is assigned.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return transactionDate; }
            set { transactionDate = value; }
        }
    }
}
