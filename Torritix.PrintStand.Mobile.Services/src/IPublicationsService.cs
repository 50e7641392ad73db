/*
 * Reads publications from a repository. It can search them by criteria, filter them by category,
 * list a user's publications, and list the signed-in user's subscriptions. It also gives the cover
 * URL for a publication identifier.
 */
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Services
{
	public interface IPublicationsService :IRepositoryService<Publication>
	{
		List<Publication> SearchPublications (SearchCriteria criteria);
		/// <summary>
		/// Callers that pass no filter get PublicationFilterTypes.All.
		/// </summary>
		List<Publication> GetPublicationsByCategory (int categoryId, PublicationFilterTypes filter = PublicationFilterTypes.All);
		List<Publication> GetUserPublications (User user);
		/// <summary>
		/// Subscriptions of the signed-in user.
		/// </summary>
		List<Subscription> GetSubscriptionsByEmail ();

		/// <summary>
		/// These task-returning members mirror the blocking lookups above; the category variant
		/// keeps the same All default for its filter.
		/// </summary>
		Task<Publication> GetByIdAsync (int id);
		Task<List<Publication>> GetPublicationsByCategoryAsync (int categoryId, PublicationFilterTypes filter = PublicationFilterTypes.All);
		Task<List<Publication>> SearchPublicationsAsync (SearchCriteria criteria);
		Task<List<Publication>> GetUserPublicationsAsync (User user);

		/// <summary>
		/// Takes a publication identifier rather than a Publication object, so a URL can be built
		/// without loading the publication.
		/// </summary>
		string GetPublicationCoverUrl (int publicationId);
	}
}
