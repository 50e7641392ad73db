/*
 * A category keyed by integer Id ("_id" in JSON) with a title, plus publication ids marked Ignore.
 */
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;
using System.Collections.Generic;
namespace Torritix.PrintStand.Mobile.Domain
{
	public class Category
	{
		public Category ()
		{
		}

		[JsonProperty("_id")]
		[PrimaryKey]
		public int Id { get; set; }
		
		public string Title { get; set; }
		
		[Ignore]
		public List<int> Publications { get; set; }
		
	}
}
