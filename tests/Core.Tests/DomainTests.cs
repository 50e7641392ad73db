/*
 * Unit tests of domain types: one checks that an Issue's two page-list properties accept null and
 * give null back, the other filters BookmarkLocal wrappers by text under the Titles and All search
 * scopes.
 */
using System;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using Xunit;

namespace Core.Tests
{
	public class DomainTests
	{
		[Fact]
		public void PageListsSetToNullReadAsNull()
		{
			var issue = new Issue { PreviewPages = null, TextViewIncludedPages = null };

			Assert.Null(issue.PreviewPages);
			Assert.Null(issue.TextViewIncludedPages);
		}

		[Fact]
		public void FilteringByTitleLeavesOutBookmarksWhoseIssueHasNoPublication()
		{
			var titled = new BookmarkLocal(new Bookmark { BookmarkName = "Cover" }) { Issue = new Issue { Title = "Week 1", Publication = new Publication { Title = "Torritix Weekly" } } };
			var untitled = new BookmarkLocal(new Bookmark { BookmarkName = "Puzzle" }) { Issue = new Issue { Title = "Week 2" } };
			var bookmarks = new List<BookmarkLocal> { titled, untitled };

			// Only the first bookmark's publication title contains "Weekly", and under both scopes
			// the bookmark whose issue has no Publication is expected to be skipped, not to throw.
			Assert.Equal(new[] { titled }, bookmarks.ApplyFilter("Weekly", SearchBarScopeType.Titles));
			Assert.Equal(new[] { titled }, bookmarks.ApplyFilter("Weekly", SearchBarScopeType.All));
			// The second issue's publication is null and "Week 1" does not contain "Week 2", so
			// under All this match can only come from the issue title.
			Assert.Equal(new[] { untitled }, bookmarks.ApplyFilter("Week 2", SearchBarScopeType.All));
		}
	}
}
