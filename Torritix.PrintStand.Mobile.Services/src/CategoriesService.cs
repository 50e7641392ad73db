/*
 * Calls the server's category endpoints over REST: GetCategories sends a GET and SaveCategory a
 * POST to the same resource path, both through the shared response helper with the base URL given
 * at construction. The Async variants run these same synchronous calls on a background task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Services
{
	public class CategoriesService : ServiceBase, ICategoriesService
	{
		private string baseUrl;
		/// <summary>
		/// The base URL is stored unchecked and passed to the helper on every request.
		/// </summary>
		public CategoriesService (string baseUrl)
		{
			this.baseUrl = baseUrl;
		}
		
		#region ICategoriesService implementation
		
		public List<Category> GetCategories ()
		{
			var req = new RestRequest (Method.GET) { 
				Service = this, 
				Resource = "svc/categories", 
				RequestFormat = DataFormat.Json
			};

			// The shared helper performs the request and converts the response into the category
			// list.
			return PrintStandReponse<List<Category>>.ExecuteRest (req, baseUrl);
		}

		public Task<List<Category>> GetCategoriesAsync ()
		{
			// Any exception from the request is carried by the returned task rather than thrown to
			// the caller.
			return Task.Factory.StartNew<List<Category>> (() => {
				return GetCategories ();
			});
		}
			
		public Category SaveCategory (Category category)
		{
			var req = new RestRequest (Method.POST) { 
				Service = this, 
				Resource = "svc/categories",
				RequestFormat = DataFormat.Json
			};

			// The category is sent as JSON because RequestFormat is set to Json.
			req.AddBody (category);

			return PrintStandReponse<Category>.ExecuteRest (req, this.baseUrl);
		}

		public Task<Category> SaveCategoryAsync (Category category)
		{
			return Task.Factory.StartNew (() => {
				return SaveCategory (category);
			});
		}
		#endregion
	}
}
