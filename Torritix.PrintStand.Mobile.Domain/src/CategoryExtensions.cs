/*
 * Moves the categories whose Id is in the user's PreferedCategories to the front of a list, or to
 * the back in the ascending variant, and keeps the existing order within each group because
 * OrderBy is stable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torritix.PrintStand.Mobile.Domain
{
	public static class CategoryExtensions
	{
		public static List<Category> SortByUserPreference(this List<Category> categories, User user)
		{
			// When preferences are null, the same list instance is returned unsorted; otherwise a
			// new list is built.
			if (user.PreferedCategories != null)
				return categories.OrderByDescending (p => user.PreferedCategories.Contains (p.Id)).ToList ();
			
			return categories;
		}

		/// <summary>
		/// false sorts before true, so here the preferred categories end up last.
		/// </summary>
		public static List<Category> SortByUserPreferenceAscending(this List<Category> categories, User user)
		{
			if (user.PreferedCategories != null)
				return categories.OrderBy (p => user.PreferedCategories.Contains (p.Id)).ToList ();
			
			return categories;
		}

	}
}
