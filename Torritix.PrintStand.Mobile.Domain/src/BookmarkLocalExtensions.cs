/*
 * Groups and filters bookmark lists for display. GetGroupQuery turns a list into sections: one
 * untitled section for a single issue, one section per publication, or one section per calendar
 * day. ApplyFilter narrows a list by search words using StringExtensions.ContainsAll, so every
 * word must appear, ignoring case, within a single field. Both methods build new lists, except
 * that ApplyFilter hands back the input list itself when the search text is blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torritix.PrintStand.Mobile.Domain
{
    public static class BookmarkLocalExtensions
    {
        /// <summary>
        /// Only the Flat case reads the issue argument. Any group type without a case gets null
        /// rather than an empty list.
        /// </summary>
        public static List<BookmarkSection> GetGroupQuery(this List<BookmarkLocal> bookmarkList, GroupType groupType, Issue issue)
        {
            switch (groupType)
            {
                case GroupType.Flat:
                    // Only bookmarks of the given issue are kept, newest first, and they are
                    // always returned as a single section whose title is an empty string.
                    var flatList = bookmarkList.Where(item => item.IssueId == issue.Id).OrderByDescending(item => item.Date).ToList();
					List<BookmarkSection> flatResult = new List<BookmarkSection > ();
					flatResult.Add(new BookmarkSection() { Title = string.Empty, Bookmarks = flatList });
                    return flatResult;
				// Sections follow the order in which each publication id first appears in the
				// input, since GroupBy keeps that order and the sections are not sorted; each
				// title is taken from the group's first bookmark.
				case GroupType.Title:
                    // Bookmarks whose issue has no publication are left out of title grouping,
                    // since the group key is the publication (by id, so two loaded copies of one
                    // title share a section).
                    var groupTitle = bookmarkList.Where(item => item.Issue.Publication != null)
                        .GroupBy((key) => key.Issue.PublicationId, 
                        (key, group) => new { Title = group.First().Issue.Publication.Title, Bookmarks = group.OrderByDescending(item => item.Date).ToList()}).Select(item => new BookmarkSection() { Title = item.Title, Bookmarks = item.Bookmarks }).ToList();
                    return groupTitle;
				case GroupType.Date:
                    // The key is the calendar day with the time dropped, so bookmarks saved at
                    // 09:00 and 17:30 on one day share a section. Days are sorted newest first,
                    // and ToShortDateString formats each title in the current culture.
                    var groupDate = bookmarkList.GroupBy((key) => key.Date.Date, 
                    (key, g) => new{Title = key, Bookmarks = g.OrderByDescending(item => item.Date).ToList()}).OrderByDescending(item => item.Title)
                        .Select(item => new BookmarkSection() { Title = item.Title.ToShortDateString(), Bookmarks = item.Bookmarks }).ToList();
                    return groupDate;
                default:
                    break;
            }
            return null;
        }

        public static List<BookmarkLocal> ApplyFilter(this List<BookmarkLocal> bookmarks, string filterText, SearchBarScopeType scopeType)
        {
            // Null, empty or whitespace-only text returns the same list instance, not a copy.
            if (string.IsNullOrWhiteSpace(filterText))
                return bookmarks;

            // Split() with no arguments splits on whitespace, so "a  b" yields an empty term as
            // well; an empty term is contained in every string, so it never rules a bookmark out.
            string[] splitWords = filterText.Split();

            List<BookmarkLocal> filteredBookmarks = new List<BookmarkLocal>();
            switch (scopeType)
            {
                // One field must hold every word, because words are not matched across fields:
                // "sea view" needs both "sea" and "view" in the name, or both in the note, or both
                // in one of the two titles.
                case SearchBarScopeType.All:
                    filteredBookmarks = bookmarks.Where(item => item.BookmarkName.ContainsAll(splitWords) 
                	|| (item.BookmarkNote != null && item.BookmarkNote.ContainsAll(splitWords))
                    || item.Issue.Title.ContainsAll(splitWords)
                	|| (item.Issue.Publication != null && item.Issue.Publication.Title.ContainsAll(splitWords))).ToList();
                    break;
                case SearchBarScopeType.Titles:
                    filteredBookmarks = bookmarks.Where(item => item.Issue.Publication != null && item.Issue.Publication.Title.ContainsAll(splitWords)).ToList();
                    break;
                case SearchBarScopeType.Notes:
                    filteredBookmarks = bookmarks.Where(item => item.BookmarkNote != null && item.BookmarkNote.ContainsAll(splitWords)).ToList();
                    break;
                // An unlisted scope falls through to the empty list created above, not to the
                // unfiltered input.
                default:
                    break;
            }
            return filteredBookmarks;
        }
    }
}
