/*
 * Keeps categories in a SQLite database at dbPath, with their publication ids held in a separate
 * join table keyed by category id. Every method opens its own connection through SQLiteFluent
 * rather than holding one open. Reading loads all category rows and then fills each one's
 * Publications from the join table. Saving rewrites the join rows for that category and writes the
 * category row as an update or an insert.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities.SQLite;
using System.Linq;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// One row per link, so a category with Publications [3, 7] is stored as two rows.
	/// </summary>
	public class CategoryPublication
	{
		private int _categoryId;
		public int CategoryId {
			get {
				return _categoryId;
			}
			set {
				_categoryId = value;
			}
		}
		private int _publicationId;
		public int PublicationId {
			get {
				return _publicationId;
			}
			set {
				_publicationId = value;
			}
		}
	}
	
	public class CategoriesServiceLocal : ServiceBase, ICategoriesService
	{
		private string dbPath;
		
		public CategoriesServiceLocal (string dbPath)
		{
			this.dbPath = dbPath;
			// Both tables are created when the service is built, before any read or save runs
			// against them.
			SQLiteFluent db = new SQLiteFluent (dbPath);
			db.OpenConnection ((conn) => {
				conn.CreateTable<Category> ();
				conn.CreateTable<CategoryPublication>();
			});
		}
		
		public List<Category> GetCategories ()
		{
			List<Category> cats = new List<Category> ();
			SQLiteFluent db = new SQLiteFluent (dbPath);
			db.OpenConnection ((conn) => {
					cats = conn.Table<Category> ().ToList ();
				});

			// A separate connection and query run for each category, so ten categories mean eleven
			// connections in all.
			foreach (var item in cats) {
				db.OpenConnection((conn) => {
					item.Publications = new List<int>(conn.Query<CategoryPublication>("select * from CategoryPublication where CategoryId=?", item.Id).ConvertAll<int>(p => p.PublicationId));
				});
			}

			return cats;
		}
		
		
		bool CategoryExists (Category category)
		{
			SQLiteFluent db = new SQLiteFluent (dbPath);
			return db.OpenConnection<bool> (
					delegate(SQLiteConnection conn) {
						var selStr = "select * from Category where Id=?";
						var res = conn.Query<Category>(selStr, category.Id);
						return res.Count > 0;
					});
		}
		
		public Category SaveCategory (Category category)
		{
			// The existence check uses its own connection, opened before the one that performs the
			// write.
			var catInDb = CategoryExists (category);
			SQLiteFluent db = new SQLiteFluent (dbPath);
			return db.OpenConnection<Category> (
					delegate(SQLiteConnection conn) {
						// The join rows carry the category's own id, which the insert keeps.
						var catpubs = category.Publications.ConvertAll<CategoryPublication>(p => 
								new CategoryPublication() { CategoryId = category.Id, PublicationId = p});
						// Old links are removed first so only the current list survives: stored
						// [3, 7] then saved with [7] leaves a single row.
						var query = conn.CreateCommand("delete from CategoryPublication where CategoryId=?", category.Id);
						query.ExecuteNonQuery();
						// An id already in the table is updated, and any other id is inserted.
						if (catInDb)
							conn.Update (category);
						else
							conn.Insert (category);

						conn.InsertAll(catpubs);

						
						// The instance passed in is returned.
						return category;
					});
		}
		
		#region ICategoriesService implementation
		public Task<Category> SaveCategoryAsync (Category category)
		{
			return Task.Factory.StartNew (() => {
				return SaveCategory (category);
			});
		}

		public Task<List<Category>> GetCategoriesAsync ()
		{
			return Task.Factory.StartNew (() => {
					return GetCategories ();
				});
		}
			

		#endregion
	}
}
