using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValvoLin.Utilities.Logers
{
	/// <summary>
	/// Base of the logers: subclasses write entries, this class runs the asynchronous variant.
	/// </summary>
	public abstract class LogerAsyncBase : ILoger
	{
		public abstract void LogException(string tag, Exception ex, bool sendNow = true, Dictionary<string, string> extraInfo = null);

		public abstract void LogMessage(string tag, string message, Dictionary<string, string> extraInfo = null);

		public abstract void Flush();

		public void LogExceptionAsync(string tag, Exception ex, Dictionary<string, string> extraInfo = null)
		{
			Task.Factory.StartNew(() => LogException(tag, ex, true, extraInfo));
		}
	}
}
