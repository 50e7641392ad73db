/*
 * Event data for a repository change, carrying a string-keyed dictionary that the parameterless
 * constructor leaves empty.
 */
using System;
using System.Collections.Generic;

namespace ValvoLin.Utilities.Services
{
	public class RepositoryChangedEventArgs : EventArgs
	{
		public Dictionary<string, object> Data
		{
			get;
			private set;
		}

		public RepositoryChangedEventArgs()
			: this(new Dictionary<string, object>())
		{
		}

		public RepositoryChangedEventArgs(Dictionary<string, object> data)
		{
			Data = data;
		}
	}
}
