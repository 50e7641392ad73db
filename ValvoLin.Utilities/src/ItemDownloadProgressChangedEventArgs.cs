/*
 * Base progress arguments for one download: a percentage and the caller's user state, set through
 * the constructor and changeable only by subclasses.
 */
using System;

namespace ValvoLin.Utilities
{
	public class ItemDownloadProgressChangedEventArgs : EventArgs
	{
		public virtual int ProgressPercentage
		{
			get;
			protected set;
		}

		public virtual object UserState
		{
			get;
			protected set;
		}

		public ItemDownloadProgressChangedEventArgs()
		{

		}

		public ItemDownloadProgressChangedEventArgs(object userState, int progressPercentage)
		{
			ProgressPercentage = progressPercentage;
			UserState = userState;
		}
	}
}
