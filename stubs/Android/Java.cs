// Stand-in for the Android platform: the Java.* types of Mono.Android that the app uses.
// No Java VM exists here: Java objects are plain .NET objects, handles stay IntPtr.Zero.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
	public interface ICharSequence : IJavaObject
	{
	}

	public class Object : IJavaObject
	{
		public Object()
		{
		}

		/// <summary>
		/// The ownership argument is ignored here; Mono.Android uses it to decide how the JNI
		/// reference behind the handle is kept or released.
		/// </summary>
		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; private set; }

		public Class Class
		{
			get { return Class.Of(GetType()); }
		}

		protected virtual IntPtr ThresholdClass
		{
			get { return IntPtr.Zero; }
		}

		protected virtual System.Type ThresholdType
		{
			get { return GetType(); }
		}

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			Handle = value;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposing frees nothing here, since no JNI reference exists; in Mono.Android it releases
		/// the peer's handle.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		// Without a Java VM no handle names a Java object, so there is never a peer to return.
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return null;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return null;
		}

		/// <summary>
		/// Wraps the number in a JavaValue, where Mono.Android creates a java.lang.Integer.
		/// </summary>
		public static implicit operator Object(int value)
		{
			return new JavaValue(value);
		}

		public static implicit operator Object(string value)
		{
			return value == null ? null : new JavaValue(value);
		}

		public static explicit operator int(Object value)
		{
			return Convert.ToInt32(((JavaValue)value).Value);
		}

		public static explicit operator string(Object value)
		{
			return value == null ? null : value.ToString();
		}
	}

	/// <summary>A boxed value (java.lang.Integer, String, ...) wrapped as a Java object.</summary>
	internal sealed class JavaValue : Object
	{
		public readonly object Value;

		public JavaValue(object value)
		{
			Value = value;
		}

		public static Object From(object value)
		{
			return value == null ? null : value as Object ?? new JavaValue(value);
		}

		public static T To<T>(Object value)
		{
			var boxed = value as JavaValue;
			return (T)(boxed != null ? boxed.Value : value);
		}

		public override bool Equals(object obj)
		{
			var other = obj as JavaValue;
			return other != null && Equals(Value, other.Value);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value is bool ? Value.ToString().ToLowerInvariant() : Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public sealed class Class : Object
	{
		internal readonly System.Type Type;

		Class(System.Type type)
		{
			Type = type;
		}

		internal static Class Of(System.Type type)
		{
			return new Class(type);
		}

		/// <summary>The Java name: the [Register] name, else the lower-cased namespace and the class name.</summary>
		public string Name
		{
			get
			{
				var register = (RegisterAttribute)Attribute.GetCustomAttribute(Type, typeof(RegisterAttribute), false);
				if (register != null)
				{
					return register.Name.Replace('/', '.');
				}
				return (Type.Namespace ?? string.Empty).ToLowerInvariant() + "." + Type.Name;
			}
		}

		public static Class ForName(string className)
		{
			var type = Android.Host.TypeLookup.Find(className);
			if (type == null)
			{
				throw new ClassNotFoundException(className);
			}
			return new Class(type);
		}
	}

	public class Throwable : System.Exception, IJavaObject
	{
		public Throwable()
		{
		}

		public Throwable(string message) : base(message)
		{
		}

		public Throwable(IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
		}

		internal Throwable(string message, System.Exception inner) : base(message, inner)
		{
		}

		public IntPtr Handle { get; private set; }

		protected virtual IntPtr ThresholdClass
		{
			get { return IntPtr.Zero; }
		}

		protected virtual System.Type ThresholdType
		{
			get { return GetType(); }
		}

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			Handle = value;
		}

		/// <summary>A managed exception seen from the Java side, as Mono.Android wraps it.</summary>
		internal static Throwable From(System.Exception e)
		{
			return e as Throwable ?? new Throwable(e.GetType().FullName + ": " + e.Message, e);
		}

		public void Dispose()
		{
		}
	}

	public class Exception : Throwable
	{
		public Exception()
		{
		}

		public Exception(string message) : base(message)
		{
		}
	}

	public class RuntimeException : Exception
	{
		public RuntimeException()
		{
		}

		public RuntimeException(string message) : base(message)
		{
		}
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message)
		{
		}
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message)
		{
		}
	}

	public class ClassNotFoundException : Exception
	{
		public ClassNotFoundException(string message) : base(message)
		{
		}
	}

	public class Error : Throwable
	{
		public Error(string message) : base(message)
		{
		}
	}

	public class OutOfMemoryError : Error
	{
		public OutOfMemoryError(string message) : base(message)
		{
		}
	}

	public static class Long
	{
		/// <summary>
		/// A malformed or out-of-range string throws .NET's FormatException or OverflowException
		/// here, not Java's NumberFormatException.
		/// </summary>
		public static long ParseLong(string s)
		{
			return long.Parse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public sealed class Runtime : Object
	{
		static readonly Runtime runtime = new Runtime();

		public static Runtime GetRuntime()
		{
			return runtime;
		}

		public long TotalMemory()
		{
			// GC.GetTotalMemory gives the bytes currently thought allocated on the managed heap,
			// not the memory reserved for the heap that Java's totalMemory reports.
			return GC.GetTotalMemory(false);
		}

		public void Gc()
		{
			// Forces a full collection at once, where Java's gc is only a request.
			GC.Collect();
		}

		public void RunFinalization()
		{
			GC.WaitForPendingFinalizers();
		}
	}

	public class Thread : Object
	{
		internal static readonly Thread Main = new Thread("main");
		readonly string name;

		Thread(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return "Thread[" + name + "]";
		}

		public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }

		public static void Sleep(long millis)
		{
			System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(millis));
		}

		public interface IUncaughtExceptionHandler : IJavaObject
		{
			void UncaughtException(Thread thread, Throwable ex);
		}
	}
}

namespace Java.Lang.Ref
{
	// Imported by TitleList and ProfileList, which use nothing from it.
	public class SoftReference : Java.Lang.Object
	{
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public string AbsolutePath { get; private set; }
	}

	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message)
		{
		}
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message)
		{
		}
	}
}

namespace Java.Net
{
	public class UnknownHostException : Java.IO.IOException
	{
		public UnknownHostException(string message) : base(message)
		{
		}
	}
}

namespace Java.Text
{
	// Imported by Registration, which uses nothing from it.
	public class SimpleDateFormat : Java.Lang.Object
	{
	}
}

namespace Java.Util
{
	public sealed class Locale : Java.Lang.Object
	{
		public Locale(string language)
		{
			Language = language.ToLowerInvariant();
		}

		public string Language { get; private set; }
	}

	public abstract class TimerTask : Java.Lang.Object
	{
		public abstract void Run();
	}

	/// <summary>Runs scheduled tasks one after another on the timer's own background thread.</summary>
	public class Timer : Java.Lang.Object
	{
		readonly string name;
		readonly List<System.Threading.Timer> pending = new List<System.Threading.Timer>();
		bool cancelled;

		public Timer(string name)
		{
			this.name = name;
		}

		public void Schedule(TimerTask task, long delay)
		{
			lock (pending)
			{
				if (cancelled)
				{
					throw new Java.Lang.IllegalStateException("Timer already cancelled.");
				}
				System.Threading.Timer timer = null;
				Android.Host.Background.Begin();
				// Each task fires on a thread-pool callback of its own timer, so tasks due
				// together can run at the same time, unlike java.util.Timer's single thread.
				timer = new System.Threading.Timer(state => Fire(task, timer), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
				pending.Add(timer);
				timer.Change(delay, System.Threading.Timeout.Infinite);
			}
		}

		void Fire(TimerTask task, System.Threading.Timer timer)
		{
			lock (pending)
			{
				if (!pending.Remove(timer))
				{
					return;
				}
				timer.Dispose();
			}
			try
			{
				task.Run();
			}
			catch (System.Exception e)
			{
				// A throwing task is reported and the timer stays usable, whereas in
				// java.util.Timer the exception ends the timer's thread and later Schedule calls
				// fail.
				Android.Host.Platform.Uncaught(e, name);
			}
			finally
			{
				Android.Host.Background.End();
			}
		}

		public void Cancel()
		{
			lock (pending)
			{
				cancelled = true;
				foreach (var timer in pending)
				{
					timer.Dispose();
					Android.Host.Background.End();
				}
				pending.Clear();
			}
		}
	}
}

namespace Java.Interop
{
	/// <summary>Keeps one listener object per Java event source, as the binding glue expects.</summary>
	public static class EventHelper
	{
		public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor == null ? null : implementor.Target as TImplementor;
			if (impl == null)
			{
				impl = creator();
				implementor = new WeakReference(impl, true);
				setListener(impl);
			}
			add(impl);
		}

		public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor == null ? null : implementor.Target as TImplementor;
			if (impl == null)
			{
				return;
			}
			remove(impl);
			if (empty(impl))
			{
				unsetListener(impl);
				implementor = null;
				impl.Dispose();
			}
		}
	}
}
