/*
 * Records one item consumed under a purchase: purchase and item ids, item type, platform, and the
 * added, published and consumed times. The published date falls back to the added date until it is
 * set.
 */
using System;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class ConsumedItem
    {
        private string purchaseId;
        private string itemId;
        private ProductItemType itemType;
        private DateTime itemDateAdded;
        private DateTime timeConsumed;
        private PlatformType platformType;
        /// <summary>
        /// DateTime.MinValue acts as the "not set" marker that the ItemDatePublished getter checks.
        /// </summary>
        private DateTime itemDatePublished = DateTime.MinValue;

        public ConsumedItem()
        {
        }

        public string PurchaseId
        {
            get { return purchaseId; }
            set { purchaseId = value; }
        }

        public string ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        public ProductItemType ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        /// <summary>
        /// Returns ItemDateAdded whenever the stored value is DateTime.MinValue. Explicitly
        /// assigning MinValue therefore also yields the added date. The getter returns MinValue
        /// only when ItemDateAdded is MinValue too.
        /// </summary>
        public DateTime ItemDatePublished
        {
            get {
                if(itemDatePublished == DateTime.MinValue)
                    return this.ItemDateAdded;
                return itemDatePublished;
            }
            set {
                itemDatePublished = value;
            }
        }

        public DateTime ItemDateAdded
        {
            get { return itemDateAdded; }
            set { itemDateAdded = value; }
        }

        public DateTime TimeConsumed
        {
            get { return timeConsumed; }
            set { timeConsumed = value; }
        }

        public PlatformType PlatformType
        {
            get { return platformType; }
            set { platformType = value; }
        }

    }
}
