/*
 * Records that a user bought an issue as a SQLite row, using the ValvoLin SQLite attributes to
 * mark an auto-increment primary key and an indexed IssueId.
 */
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class UserPurchase
	{
		#region "Member variables"
		int id;
		string userId;
		int issueId;
		#endregion

		#region "Properties"
		/// <summary>
		/// Marked as an auto-increment primary key, so the database assigns it when a new row is
		/// inserted.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string UserId
		{
			get
			{
				return userId;
			}
			set
			{
				userId = value;
			}
		}

		[Indexed]
		public int IssueId
		{
			get
			{
				return issueId;
			}
			set
			{
				issueId = value;
			}
		}
		#endregion

		#region Constructors
		public UserPurchase ()
		{
		}

		/// <summary>
		/// Sets only the user and issue; Id stays 0 until the database assigns one.
		/// </summary>
		public UserPurchase(string UserId, int IssueId)
		{
			this.UserId = UserId;
			this.IssueId = IssueId;
		}
		#endregion
	}
}
