/*
 * Receives throwables that no Java thread handled and writes them through the factory's logger
 * under the tag "UNHANDLED_EXCEPTION", with sendNow set to false.
 */
using System;
using Java.Lang;

namespace Torritix.PrintStand.Mobile.Services
{
	public class GeneralExceptionHandler:Java.Lang.Object, Java.Lang.Thread.IUncaughtExceptionHandler
	{
		IServiceFactory factory;
		public GeneralExceptionHandler (IServiceFactory factory)
		{
			this.factory = factory;
		}
		#region IUncaughtExceptionHandler implementation

		public void UncaughtException (Java.Lang.Thread thread, Java.Lang.Throwable ex)
		{
			factory.Loger.LogException("UNHANDLED_EXCEPTION", ex, false);
		}
		#endregion
	}
}
