/*
 * Event data carrying a finished service call's result, fixed at construction.
 */
using System;

namespace ValvoLin.Utilities
{
	public class ServiceCallFinishedEventArgs<T> : EventArgs
	{
		public T Result
		{
			get;
			private set;
		}

		public ServiceCallFinishedEventArgs(T result)
		{
			Result = result;
		}
	}
}
