/*
 * Pairs an update result with the latest ClientVersion; both are plain settable properties, and
 * nothing here keeps them consistent with each other.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// This class represents a possible update from a client.
	/// </summary>
	public class UpdateInfo
	{
		#region "Constructor"
		public UpdateInfo ()
		{
		}
		#endregion
		
		#region "Member variables"
		UpdateResult updateResult;
		/// <summary>
		/// Null until set; callers must check it before reading version details.
		/// </summary>
		ClientVersion latestVersion;
		#endregion
		
		#region "Public properties"
		public UpdateResult UpdateResult
		{
			get
			{
				return updateResult;
			}
			set
			{
				updateResult = value;
			}
		}

		public ClientVersion LatestVersion
		{
			get
			{
				return latestVersion;
			}
			set
			{
				latestVersion = value;
			}
		}
		#endregion
	}
}
