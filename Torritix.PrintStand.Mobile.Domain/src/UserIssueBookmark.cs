/*
 * Records a bookmark on one page of an issue, with a comment and the time it was added.
 */
using System;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class UserIssueBookmark
    {
        public int IssueId { get; set; }
        
        public int Page { get; set; }
        
        public String Comment { get; set; }
        
        public DateTime DateAdded { get; set; }
    }
}
