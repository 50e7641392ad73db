/*
 * Bookmark service that combines the token, repository and Save/Delete contracts with searches by
 * criteria, by issue and page, and over the user's bookmarks.
 */
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	public interface IBookmarksService: IAuthorisationEnabled, IRepositoryService<Bookmark>, IEditEnabled<Bookmark>
	{
		List<Bookmark> SearchBookmarks(SearchCriteria criteria);

		List<Bookmark> GetBookmarksByIssueAndPage(int IssueId, int PageNumber);

		List<Bookmark> GetUsersBookmarks();
	}
}
