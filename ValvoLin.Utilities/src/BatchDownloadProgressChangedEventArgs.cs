/*
 * Progress arguments for an item inside a batch: they add the batch's token to the user state and
 * percentage that the base class already stores.
 */
namespace ValvoLin.Utilities
{
	public class BatchDownloadProgressChangedEventArgs : ItemDownloadProgressChangedEventArgs
	{
		public virtual object BatchToken
		{
			get;
			protected set;
		}

        public BatchDownloadProgressChangedEventArgs()
            : base()
        {

        }

		public BatchDownloadProgressChangedEventArgs(object userState, object batchToken, int percentCompleted)
			: base(userState, percentCompleted)
		{
			BatchToken = batchToken;
		}
	}
}
