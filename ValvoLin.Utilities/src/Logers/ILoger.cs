using System;
using System.Collections.Generic;

namespace ValvoLin.Utilities.Logers
{
	public interface ILoger
	{
		void LogException(string tag, Exception ex, bool sendNow = true, Dictionary<string, string> extraInfo = null);

		/// <summary>
		/// Logs on a background thread, so the caller does not wait for the loger.
		/// </summary>
		void LogExceptionAsync(string tag, Exception ex, Dictionary<string, string> extraInfo = null);

		void LogMessage(string tag, string message, Dictionary<string, string> extraInfo = null);

		void Flush();
	}
}
