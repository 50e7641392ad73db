using System;

namespace ValvoLin.Utilities.Configuration
{
	[Serializable]
	public class SecuritySetting
	{
		/// <summary>
		/// Stored files get names that hide what they are.
		/// </summary>
		public bool DataObfuscationEnabled
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Settings of the share targets; the code reads none of them yet.
	/// </summary>
	[Serializable]
	public class SharersConfigSettings
	{
	}
}
