/*
 * Holds the metadata of one published client version as plain get/set properties with no
 * validation or derived values; UpdateInfo carries one as its LatestVersion.
 */
using System;
using System.Collections.Generic;

namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// A client version
	/// </summary>
	public class ClientVersion
	{
		#region "Constructor"
		public ClientVersion ()
		{
		}
		#endregion
		#region "Member variables"
		string name;
		string id;
		string message;
		/// <summary>
		/// Stays DateTime.MinValue if it is never assigned.
		/// </summary>
		DateTime publishDate;
		bool isPublished;
		bool isLatest;
		/// <summary>
		/// Starts null and nothing in this class creates it, so readers must check for null before
		/// enumerating it.
		/// </summary>
		List<string> compatibleWithVersions;
		#endregion
		#region "Properties"
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public string Id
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

		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		public DateTime PublishDate
		{
			get
			{
				return publishDate;
			}
			set
			{
				publishDate = value;
			}
		}

		public bool IsPublished
		{
			get
			{
				return isPublished;
			}
			set
			{
				isPublished = value;
			}
		}

		public bool IsLatest
		{
			get
			{
				return isLatest;
			}
			set
			{
				isLatest = value;
			}
		}

		public List<string> CompatibleWithVersions
		{
			get
			{
				return compatibleWithVersions;
			}
			set
			{
				compatibleWithVersions = value;
			}
		}
		#endregion
	}
}
