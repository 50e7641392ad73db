/*
 * One table-of-contents entry of an issue, linking a title to a page number. It is stored in
 * SQLite with Id as primary key and IssueId indexed, and in JSON the id is read from "_id".
 */
using ValvoLin.Utilities.SQLite;
using ValvoLin.Utilities;
using Newtonsoft.Json;


namespace Torritix.PrintStand.Mobile.Domain
{
    public class TableOfContentsItem : SyncableModel
    {
        [PrimaryKey]
        [JsonProperty("_id")]
        public string Id { get; set; }
        public int PageNumber { get; set; }
        public string Title { get; set; }
        [Indexed]
        public int IssueId { get; set; }

        public TableOfContentsItem()
        {
        }

        public TableOfContentsItem(string id, int pageNumber, string title, int issueId)
        {
            Id = id;
            PageNumber = pageNumber;
            Title = title;
            IssueId = issueId;
        }
    }
}
