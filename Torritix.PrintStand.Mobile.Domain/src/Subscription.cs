/*
 * Holds a subscription to one publication, read from JSON with the id under "_id", with start and
 * end dates, a decimal price and an auto-renew flag.
 */
using System;
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class Subscription
    {
        [JsonProperty("_id")]
        public int Id { get; set; }

        public int PublicationId { get; set; }
        
        public System.DateTime StartDate { get; set; }
        
        public System.DateTime EndDate { get; set; }

        [Ignore]
        public ItemPaymentModel Model { get; set; }

        public decimal Price { get; set; }

        public bool IsAutoRenew { get; set; }
    }
}
