/*
 * Declares an exception type whose only data is the message it passes to Exception.
 */
using System;

namespace ValvoLin.Utilities.Network
{
	public class DuplicateDownloadException : Exception
	{
		public DuplicateDownloadException(string message) : base(message)
		{
		}
	}
}
