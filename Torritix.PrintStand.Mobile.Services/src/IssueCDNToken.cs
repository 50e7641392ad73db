using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Names one CDN download: the issue, the kind of file, the page or video index and where the
	/// file goes. Two tokens are equal when issue id, kind and index match, so a token built
	/// again later finds the download it names.
	/// </summary>
	public class IssueCDNToken
	{
		public IssueCDNToken()
		{
		}

		public IssueCDNToken(Issue issue, IssueFileItemTypes type, int index, string resultPath)
		{
			Issue = issue;
			ItemType = type;
			Index = index;
			ResultPath = resultPath;
		}

		public Issue Issue { get; set; }

		public IssueFileItemTypes ItemType { get; set; }

		public int Index { get; set; }

		public string ResultPath { get; set; }

		public override bool Equals(object obj)
		{
			var other = obj as IssueCDNToken;
			return other != null && other.Issue.Id == Issue.Id && other.ItemType == ItemType && other.Index == Index;
		}

		public override int GetHashCode()
		{
			return (Issue.Id * 31 + (int)ItemType) * 31 + Index;
		}
	}
}
