using ValvoLin.Utilities.Services;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The interface is supposed to work with servie and local storage not touching any other application logic.
	/// So is is allowed to use the service anywhere on any level.
	/// </summary>
	public interface ITableOfContentsService: IService,IAuthorisationEnabled
	{
		/// <summary>
		/// A timeStamp of -1 is the default when no timestamp is given.
		/// </summary>
		List<TableOfContentsItem> GetTocForIssue (int issueId, long timeStamp= -1);
		/// <summary>
		/// Takes many issue ids so several tables of contents come back in one call.
		/// </summary>
		List<TableOfContentsItem> GetTocForIssue (int[] issueId, long timeStamp= -1);
	}
}
