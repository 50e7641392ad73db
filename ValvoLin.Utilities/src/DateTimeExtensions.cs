using System;

namespace ValvoLin.Utilities
{
	public static class DateTimeExtensions
	{
		static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Milliseconds since the Unix epoch (JavaScript Date time); local and unspecified times
		/// are taken as local. Dates before 1970, such as DateTime.MinValue, give a negative value.
		/// </summary>
		public static long ToJSTimeStamp(this DateTime date)
		{
			return (long)(date.ToUniversalTime() - epoch).TotalMilliseconds;
		}
	}
}
