using System;
using System.Threading;

namespace ValvoLin.Utilities.Concurrency
{
	/// <summary>
	/// A reader-writer lock handed out as IDisposable tokens for using blocks. It is re-entrant:
	/// a thread holding the write lock may take read or write again, and read inside read.
	/// </summary>
	public class ReaderWriterObjectLocker
	{
		readonly ReaderWriterLockSlim locker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		public IDisposable LockForRead()
		{
			locker.EnterReadLock();
			return new Releaser(locker.ExitReadLock);
		}

		public IDisposable LockForWrite()
		{
			locker.EnterWriteLock();
			return new Releaser(locker.ExitWriteLock);
		}

		sealed class Releaser : IDisposable
		{
			Action release;

			public Releaser(Action release)
			{
				this.release = release;
			}

			public void Dispose()
			{
				// Released once, even if disposed twice.
				var pendingRelease = Interlocked.Exchange(ref release, null);
				if (pendingRelease != null)
				{
					pendingRelease();
				}
			}
		}
	}
}
