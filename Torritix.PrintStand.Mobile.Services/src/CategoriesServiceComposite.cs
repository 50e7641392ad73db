/*
 * Reads and saves categories through a master service and, when SyncMasterWithSlaves is set,
 * copies the resulting categories to each slave service. A copy runs only after the master call
 * has returned, so slaves receive what the master produced rather than what the caller passed in.
 * Each async method runs its synchronous counterpart on a background task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	public class CategoriesServiceComposite : CompositeServiceBase<ICategoriesService>, ICategoriesService
	{
		public CategoriesServiceComposite (ICategoriesService master) : base (master)
		{
		}
		
		public CategoriesServiceComposite (ICategoriesService master, params ICategoriesService [] slaves) : base (master, slaves)
		{
		}
		
		#region ICategoriesService implementation
		public List<Category> GetCategories ()
		{
			var cats = MasterService.GetCategories ();
			// The caller gets the master's list whether or not the slaves were updated.
			SyncIfSet (cats);
			return cats;
		}
		
		public Task<List<Category>> GetCategoriesAsync ()
		{
			return Task.Factory.StartNew (delegate {
				return GetCategories ();
			});
		}
		
		public Category SaveCategory (Category category)
		{
			var cat = MasterService.SaveCategory (category);
			SyncIfSet (new List<Category> (){ cat });
			return cat;
		}
		
		public Task<Category> SaveCategoryAsync (Category category)
		{
			// The category travels as the task's state object and is cast back inside the
			// delegate.
			return Task.Factory.StartNew (delegate(object p) {
				var cat = p as Category;
				return SaveCategory (cat);
			}, category);
		}
		#endregion			
		
		void SyncIfSet (IEnumerable<Category> categories)
		{
			if (SyncMasterWithSlaves)
				SyncCategories (categories);
		}

		void SyncCategories (IEnumerable<Category> categories)
		{
			foreach (var slave in SlaveServices) {
				// Each slave gets its own sync context, so a thrown ServiceSyncException names the
				// master and the slave that failed.
				using (ServiceSyncContext ctx = new ServiceSyncContext(MasterService, slave)) {
					foreach (var cat in categories) {
						try {
							slave.SaveCategory (cat);
						}
						catch (Exception e) {
							// The first failure ends the loop, so the categories and slaves after
							// it are not saved.
							throw new ServiceSyncException (ctx, "Problem saving category", e);
						}
					}
				}
			}			
		}
	}
}
