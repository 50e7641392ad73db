using System.Collections.Generic;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class IssueLocal
	{
		public IssueLocal ()
		{
		}

		Issue _issue;
		
		public Issue Issue {
			get {
				return _issue;
			}
			set {
				_issue = value;
			}
		}	
		
		public Dictionary<int, string> CoverPageImagePaths
		{
			get { return coverPageImagePaths; }
		}

		Dictionary<int, string> coverPageImagePaths = new Dictionary<int, string>();
		
		/// <summary>
		/// Retrieves the issue path using a given page number.
		/// </summary>
		/// <returns>The full path to the image asset appropriate for a given page.</returns>
		/// <param name="pageNumber">Page number.</param>
		public string GetIssuePathForPage(int pageNumber) 
		{
			// Pages without a cover image give an empty string instead of throwing.
			if (!CoverPageImagePaths.ContainsKey(pageNumber))
			{
				return string.Empty;
			}
			return CoverPageImagePaths[pageNumber];
		}
	}
}
