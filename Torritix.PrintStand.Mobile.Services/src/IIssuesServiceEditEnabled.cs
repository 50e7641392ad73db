/*
 * Extends the issue service with editing of issues, an update time and interval, and removal of
 * every issue of one publication.
 */
using System;
namespace Torritix.PrintStand.Mobile.Services
{
	public interface IIssuesServiceEditEnabled : IIssuesService, IEditEnabled<Domain.Issue>
	{
		DateTime LastUpdateTime{get;}
		long UpdateInterval{get;}
		void DeleteIssuesForPublication(int publicationId);
	}
}
