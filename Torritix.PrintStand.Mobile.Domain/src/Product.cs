/*
 * A sellable product that links a payment model, an item with its type, a platform app id, a
 * published flag, a value and a settings dictionary. The attributes map it to both SQLite and
 * JSON. Json.NET reads the JSON names "_id" and "PaymentModel" into Id and PaymentModelId.
 * Settings is excluded from the table, so it exists only in memory or in JSON.
 */
using System.Collections.Generic;
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;


namespace Torritix.PrintStand.Mobile.Domain
{
    public class Product
    {
        private string id;
        private string paymentModelId;
        private string itemId;
        private ProductItemType itemType;
        private string appId;
        private PlatformType platformType;
        private bool isPublished;
        private string value;
        private Dictionary<string, string> settings;

        public Product()
        {
            // Settings starts as an empty dictionary, so it is never null after construction
            // unless a caller assigns null.
            settings = new Dictionary<string, string>();
        }

        /// <summary>
        /// Product id
        /// </summary>
        [PrimaryKey, JsonProperty("_id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Indexed in SQLite, and filled from the JSON field "PaymentModel" rather than from the
        /// property name.
        /// </summary>
        [Indexed, JsonProperty("PaymentModel")]
        public string PaymentModelId
        {
            get { return paymentModelId; }
            set { paymentModelId = value; }
        }

        /// <summary>
        /// Item id
        /// </summary>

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
        /// Platform app id
        /// </summary>
        public string AppId
        {
            get { return appId; }
            set { appId = value; }
        }

        /// <summary>
        /// Platform type
        /// </summary>
        public PlatformType PlatformType
        {
            get { return platformType; }
            set { platformType = value; }
        }

        public bool IsPublished
        {
            get { return isPublished; }
            set { isPublished = value; }
        }

        /// <summary>
        /// The setter writes this.value because the contextual keyword value would otherwise refer
        /// to the incoming argument, not the field.
        /// </summary>
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Ignore keeps the dictionary out of the SQLite table. Json.NET still serialises it,
        /// because it is a public property with no JSON ignore marker.
        /// </summary>
        [Ignore]
        public Dictionary<string, string> Settings
        {
            get { return settings; }
            set { settings = value; }
        }

    }
}
