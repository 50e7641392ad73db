/*
 * Per-payment-model limits: a length, an item count limit and a date window for items. The
 * constructor fills in permissive defaults.
 */
using System;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain {
    public class PaymentModelSettings {
        private string paymentModelId;
        private int length;
        private int itemLimitCount;
        private DateTime itemStartDate;
        private DateTime itemEndDate;

        /// <summary>
        /// The payment model id is the primary key, so there is at most one settings row per
        /// payment model.
        /// </summary>
        [PrimaryKey]
        public string PaymentModelId {
            get { return paymentModelId; }
            set { paymentModelId = value; }
        }

        public int Length {
            get { return length; }
            set { length = value; }
        }

        public int ItemLimitCount {
            get { return itemLimitCount; }
            set { itemLimitCount = value; }
        }

        public DateTime ItemStartDate {
            get { return itemStartDate; }
            set { itemStartDate = value; }
        }

        public DateTime ItemEndDate {
            get { return itemEndDate; }
            set { itemEndDate = value; }
        }

        /// <summary>
        /// The defaults are zero length and limit, a null id, and the widest possible window from
        /// DateTime.MinValue to DateTime.MaxValue. Any item date falls inside that window unless a
        /// caller narrows it.
        /// </summary>
        public PaymentModelSettings() {
            Length = 0;
            ItemLimitCount = 0;
            PaymentModelId = null;
            ItemStartDate = DateTime.MinValue;
            ItemEndDate = DateTime.MaxValue;
        }
    }
}
