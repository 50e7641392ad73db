/*
 * Collects the errors of several downloads into one exception with a message fixed at
 * construction; HasErrors turns true once AddException has stored at least one.
 */
using System;
using System.Collections.Generic;

namespace ValvoLin.Utilities
{
	public sealed class DownloadExceptionSummary : Exception
	{
		public DownloadExceptionSummary(string message):
			base(message)
		{
			InnerExceptions = new List<Exception>();
		}

		public List<Exception> InnerExceptions
		{
			get;
			private set;
		}

		public bool HasErrors
		{
			get
			{
				return InnerExceptions.Count > 0;
			}
		}

		public void AddException(Exception ex)
		{
			InnerExceptions.Add(ex);
		}
	}
}
