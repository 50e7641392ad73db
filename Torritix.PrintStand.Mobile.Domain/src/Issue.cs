using System;
using System.Collections.Generic;
using ValvoLin.Utilities.SQLite;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Domain
{

	public class Issue : RemotelyHostedContentItem, IPurchasable
	{
        [PrimaryKey]
		[JsonProperty("_id")]
        public int Id { get; set; }

        public int PublicationId { get; set; }
		
		[Ignore]
		public Publication Publication { get; set; }
		
		//property for the name property of a magazine/newspaper
		public string Title { get; set; }
		
		//If the magazine and all its associated media has been downloaded
		public bool IsDownloaded { get; set; }
		
		//Order of the issue relative to other issues in the publications listing.
		public int Order { get; set; }
		
		public bool IsPurchased { get; set; }
		
		public bool IsConsumable { get; set; }

		public bool IsPublished { get; set; }

		public bool HasTableOfContents { get; set; }

        private DateTime datePublished = DateTime.MinValue;

	    /// <summary>
	    /// Falls back to DateAdded while no publish date has been set, since DateTime.MinValue
	    /// marks the unset value.
	    /// </summary>
	    public DateTime DatePublished
	    {
	        get { return datePublished == DateTime.MinValue ? DateAdded : datePublished; } 
	        set { datePublished = value; }
	    }

        [Ignore]
		public List<LinkAnnotation> LinkAnnotations { get; set; }
		
		[Ignore]
		public List<VideoAnnotation> VideoAnnotations { get; set; }
	    
        /// <summary>
        /// The SKU for this item
	    /// </summary>
        public string ProductId { get; set; } // Unique ID
	    
        /// <summary>
	    /// The number of pages in this issue
        /// </summary>
        public int PageCount { get; set; }

		[Ignore]
        public List<ItemPaymentModel> PaymentModels { get; set; }
		
        /// <summary>
        /// The date the issue is available to the user. This is needed to differentiate between
        /// when the issue's PDF was actually created and when the user will be able to download it.
        /// </summary>
		public DateTime DateAdded { get; set; }

		public DateTime DateModified { get; set; }
		
		[Ignore]
		public IssueSettings Settings { get; set; }
		
		/// <summary>
		/// Used for determining the consumed issues for a time based subscription
		/// </summary>
		public bool IsNewest { get; set; }

		public Issue ()
		{
			PaymentModels = new List<ItemPaymentModel>();
			LinkAnnotations = new List<LinkAnnotation>();
			VideoAnnotations = new List<VideoAnnotation>();

            
		}
			
		[Ignore]
		public string ItemId 
		{ 
			get { return Id.ToString(); } 
		}
			
		[Ignore]
		public ProductItemType ItemType
		{
			get { return ProductItemType.Issue; }
		}
	

        /// <summary>
        /// Page lists are stored as JSON text columns and parsed on demand, because SQLite cannot
        /// hold a list.
        /// </summary>
        string _previewPagesSerialized;
        List<int> _PreviewPages;

		/// <summary>
		/// Mapped column for PreviewPages; assigning it directly does not clear an already parsed
		/// list.
		/// </summary>
		public string _PreviewPagesSerialized
        {
            get { return _previewPagesSerialized; }
            set { _previewPagesSerialized = value; }
        }
        [Ignore]
        public List<int> PreviewPages
        {
            get 
            {
                // Parses once and sorts ascending, so "[5,1,3]" reads as 1,3,5. Returns null when
                // the text is empty or whitespace.
                if (_PreviewPages == null && !string.IsNullOrWhiteSpace(_PreviewPagesSerialized))
                {
                    _PreviewPages = Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(_PreviewPagesSerialized);
                    _PreviewPages.Sort();
                }
                return _PreviewPages;
            }
            set 
            {
                // Stores the new value as JSON (null stays null) and drops the cache, so the next
                // read parses and sorts again.
                _PreviewPagesSerialized = value == null ? null : Newtonsoft.Json.JsonConvert.SerializeObject(value);
                _PreviewPages = null;
            }
        }

        string _textViewIncludedPagesSerialized;
        List<int> _textViewIncludedPages;

        public string _TextViewIncludedPagesSerialized
        {
            get { return _textViewIncludedPagesSerialized; }
            set { _textViewIncludedPagesSerialized = value; }
        }
        [Ignore]
        public List<int> TextViewIncludedPages
        {
            get 
            {
                // Same lazy parse and sort as PreviewPages; null when nothing is stored.
                if (_textViewIncludedPages == null && !string.IsNullOrWhiteSpace(_TextViewIncludedPagesSerialized))
                {
                    _textViewIncludedPages = Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(_TextViewIncludedPagesSerialized);
                    _textViewIncludedPages.Sort();
                }
                return _textViewIncludedPages;
            }
            set 
            {
				_TextViewIncludedPagesSerialized = value == null ? null : Newtonsoft.Json.JsonConvert.SerializeObject(value);
                _textViewIncludedPages = null;
            }
        }

        /// <summary>
        /// The number of pages available for view in text view mode
        /// </summary>
        /// <value>The text view total pages.</value>
        [Ignore]
        public int TextViewTotalPages
        {
            // Throws when no text view pages are stored, because the list is then null.
            get { return TextViewIncludedPages.Count; }
        }

		/// <summary>
		/// Determines whether the issue is valid.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid issue and publication id are filled.</returns>
		/// <param name="issue">Issue.</param>
		public static bool IsValidIssue(Issue issue)
		{
			// Both ids must be positive; zero marks an unfilled id.
			if (issue != null && issue.PublicationId > 0 && issue.Id > 0)
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// Returns the position (index) in the TextViewIncludedPages for a given page number.
        /// </summary>
        /// <returns>The text view position for page number.</returns>
        /// <param name="pageNumber">Page number.</param>
        public int TextViewPositionForPageNumber(int pageNumber)
        {
            // Returns -1 when the page is not in the text view; with pages 2,4,6, page 4 gives 1.
            return TextViewIncludedPages.IndexOf(pageNumber);
        }

    }
}
