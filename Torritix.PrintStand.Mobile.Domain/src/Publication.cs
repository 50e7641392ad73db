/*
 * Describes a publication title that is read from JSON, where its id arrives under "_id", and kept
 * with Id as primary key. It is exposed as an IPurchasable item whose type is always Title.
 */
using System;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class Publication : IPurchasable
    {
        [JsonProperty("_id")]
        [PrimaryKey]
        public int Id { get; set; }

        public int CategoryId { get; set; }

        [Ignore]
        public Publisher Publisher { get; set; }

        public string Title { get; set; }

        private string description = string.Empty;
        public string Description {
            get {
                return description;
            }
            // Null is stored as empty, so the getter never returns null; e.g.
            // "<p>One</p>\n<p>Two</p>" loses "\n" and "<p>", then each "</p>" becomes a newline,
            // giving "One\nTwo\n".
            set {
                if(value == null)
                    description = string.Empty;
                else
                    description = value.Replace("\n", string.Empty).Replace("<p>", string.Empty).Replace("</p>", "\n");
            }
        }

        [Ignore]
        public List<ItemPaymentModel> PaymentModels { get; set;} 

        [Ignore]
        public List<int> Issues { get; set; }

        [Ignore]
        public Issue LastIssue { get; set;}

        public string CoverImageUrl { get; set; }

        DateTime datePublished = DateTime.MinValue;
        public DateTime DatePublished
        {
            // While the field is unset (DateTime.MinValue), DateAdded is returned instead; setting
            // MinValue again restores that fallback.
            get{    return datePublished == DateTime.MinValue ? DateAdded : datePublished;  }
            set{    datePublished = value;  }
        }

        public DateTime DateAdded { get; set; }

        public DateTime DateModified { get; set; }

        public string Price { get; set; }

        public string PaymentFilter { get; set; }

        /// <summary>
        /// Id as text, e.g. 42 gives "42".
        /// </summary>
        [Ignore]
        public string ItemId { get { return Id.ToString(); } }
        [Ignore]
        public ProductItemType ItemType { get { return ProductItemType.Title; } }
    }
    
}
