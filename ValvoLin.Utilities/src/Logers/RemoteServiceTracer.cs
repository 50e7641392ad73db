using System.Collections.Generic;

namespace ValvoLin.Utilities.Logers
{
	/// <summary>
	/// Logs each remote call (address, method, cookie, request and response) as one message.
	/// </summary>
	public class RemoteServiceTracer
	{
		readonly ILoger loger;

		public RemoteServiceTracer(ILoger loger)
		{
			this.loger = loger;
		}

		public void LogServiceRequest(string url, string method, string cookie, string requestData, string response, bool sendNow)
		{
			loger.LogMessage("REMOTE_SERVICE", method + " " + url, new Dictionary<string, string>
				{
					{ "cookie", cookie },
					{ "request", requestData },
					{ "response", response }
				});
			if (sendNow)
			{
				loger.Flush();
			}
		}
	}
}
