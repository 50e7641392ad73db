/*
 * Exception type that carries only a message for content delivery failures.
 */
using System;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ContentDeliveryServiceException : Exception
	{
		public ContentDeliveryServiceException (string message) : base (message)
		{	
		}
	}
}
