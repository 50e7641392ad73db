using System;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class PurchaseInfo 
    {
        /// <summary>
        /// Logged in user of the Printstand app
        /// </summary>
        public User User { get; set; }

        /// <summary>
        /// The purchased publication
        /// </summary>
        public Publication Publication { get; set; }

        /// <summary>
        /// Publisher of the purchased item
        /// </summary>
        public Publisher Publisher { get; set; }

        /// <summary>
        /// Platform from which the purchase was made
        /// </summary>
        public PlatformType Platform { get; set; }

        /// <summary>
        /// Date on which this purchase was made
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Flag if this purchase was cancelled a.k.a. a refund
        /// </summary>
        public bool Cancelled { get; set; }

        /// <summary>
        /// Optional date on which the purchase was revoked/ refunded
        /// </summary>
        public DateTime DateCancelled { get; set; }

        /// <summary>
        /// Starts as a live purchase stamped with local device time; MinValue marks "never
        /// cancelled".
        /// </summary>
        public PurchaseInfo()
        {
            DateCancelled = DateTime.MinValue;
            Cancelled = false;
            DateCreated = DateTime.Now;
        }
    }
}
