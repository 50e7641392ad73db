using System;

namespace ValvoLin.Utilities.Services
{
	public class ServiceException : Exception
	{
		public ServiceException()
		{
		}

		public ServiceException(string message)
			: base(message)
		{
		}

		public ServiceException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	public class NotAuthorizedServiceException : ServiceException
	{
		public NotAuthorizedServiceException()
			: base("The service needs a signed-in user")
		{
		}

		public NotAuthorizedServiceException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// A remote call failed in transport (connection, HTTP status or unreadable answer).
	/// </summary>
	public class WebServiceException : ServiceException
	{
		public WebServiceException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Copying data from a master service to a slave failed; the message names both.
	/// </summary>
	public class ServiceSyncException : ServiceException
	{
		public ServiceSyncException(ServiceSyncContext ctx, string message, Exception inner)
			: base(ctx == null || ctx.Master == null ? message : string.Format("{0} ({1} -> {2})", message, ctx.Master.GetType().Name, ctx.Slave == null ? "null" : ctx.Slave.GetType().Name), inner)
		{
		}
	}
}
