using System;
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <summary>
    /// Not stored in SQLite by Issue, which ignores its Settings property.
    /// </summary>
    [Serializable()]
    public class IssueSettings
    {
        [PrimaryKey]
        public int Id { get; set; }        
		
		public bool IsOptimized { get; set; }
		
        public string ThumbsFormat { get; set; }
        
        public string PDFDocFormat { get; set; }
        
        public string CdnUrl { get; set; }
		
		/// <summary>
		/// Gets or sets the CDN url for the text view
		/// </summary>
		/// <value>The text view CDN url.</value>
		public string TextViewCdnUrl { get; set; }
    }
}
