// Stand-in for the Android platform: the main thread and its message queue (android.os.Looper) with the
// synchronization context Mono for Android gives that thread, plus counts of background work the
// platform starts (timers, AsyncTask), used to tell idleness.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Host
{
	/// <summary>The single UI thread: runs posted actions in due-time order, one at a time.</summary>
	internal static class MainLooper
	{
		sealed class Message
		{
			public Action Action;
			public DateTime Due;
			public long Seq;
		}

		static readonly object gate = new object();
		static readonly List<Message> queue = new List<Message>();
		static System.Threading.Thread thread;
		static long seq;
		static bool busy;

		public static bool IsUiThread
		{
			get { return System.Threading.Thread.CurrentThread == thread; }
		}

		public static void Start()
		{
			lock (gate)
			{
				if (thread != null)
				{
					return;
				}
				thread = new System.Threading.Thread(Loop) { IsBackground = true, Name = "main" };
				thread.Start();
			}
		}

		public static void Post(Action action, long delayMillis = 0)
		{
			lock (gate)
			{
				var message = new Message { Action = action, Due = DateTime.UtcNow.AddMilliseconds(Math.Max(0, delayMillis)), Seq = seq++ };
				int i = queue.FindIndex(m => m.Due > message.Due);
				queue.Insert(i < 0 ? queue.Count : i, message);
				Monitor.PulseAll(gate);
			}
		}

		/// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
		public static T Invoke<T>(Func<T> func)
		{
			if (IsUiThread)
			{
				return func();
			}
			T result = default(T);
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try
					{
						result = func();
					}
					catch (Exception e)
					{
						error = e;
					}
					done.Set();
				});
				while (!done.Wait(100))
				{
					if (Platform.Crash != null)
					{
						throw new InvalidOperationException("The app has crashed.", Platform.Crash);
					}
				}
			}
			if (error != null)
			{
				throw new InvalidOperationException(error.Message, error);
			}
			return result;
		}

		/// <summary>True when nothing runs and no message falls due within the horizon.</summary>
		public static bool IsIdle(TimeSpan horizon)
		{
			lock (gate)
			{
				return !busy && (queue.Count == 0 || queue[0].Due > DateTime.UtcNow + horizon);
			}
		}

		static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext());
			while (Platform.Crash == null)
			{
				Message next;
				lock (gate)
				{
					var wait = queue.Count == 0 ? Timeout.InfiniteTimeSpan : queue[0].Due - DateTime.UtcNow;
					if (wait > TimeSpan.Zero || wait == Timeout.InfiniteTimeSpan)
					{
						Monitor.Wait(gate, wait == Timeout.InfiniteTimeSpan ? 1000 : (int)Math.Min(wait.TotalMilliseconds + 1, 1000));
						continue;
					}
					next = queue[0];
					queue.RemoveAt(0);
					busy = true;
				}
				try
				{
					next.Action();
				}
				catch (Exception e)
				{
					Platform.Uncaught(e, "main");
				}
				finally
				{
					lock (gate)
					{
						busy = false;
					}
				}
			}
		}
	}

	/// <summary>The UI thread's synchronization context: work posted to it runs on the main looper.</summary>
	internal sealed class LooperSynchronizationContext : SynchronizationContext
	{
		public override void Post(SendOrPostCallback d, object state)
		{
			MainLooper.Post(() => d(state));
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			MainLooper.Invoke<object>(() =>
			{
				d(state);
				return null;
			});
		}

		public override SynchronizationContext CreateCopy()
		{
			return this;
		}
	}

	/// <summary>Counts background work started through the platform (Java timers, AsyncTask).</summary>
	internal static class Background
	{
		static int running;

		public static int Running
		{
			get { return Volatile.Read(ref running); }
		}

		public static void Begin()
		{
			Interlocked.Increment(ref running);
		}

		public static void End()
		{
			Interlocked.Decrement(ref running);
		}
	}
}
