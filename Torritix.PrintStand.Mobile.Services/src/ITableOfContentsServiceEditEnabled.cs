using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;


namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Interface is supposed to be only for admin application 
	/// and provide ability to edit Tables of contents from Admin UI
	/// </summary>
	public interface ITableOfContentsServiceEditEnabled: ITableOfContentsService, IEditEnabled<Torritix.PrintStand.Mobile.Domain.TableOfContentsItem>
	{
		/// <summary>
		/// Print stand admin's tool  need to delete all TOC records in one call
		/// </summary>
		/// <param name="issueId">Issue identifier.</param>
		void DeleteTocByIssueId (int issueId);
	}
}
