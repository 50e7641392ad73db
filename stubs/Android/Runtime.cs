// Stand-in for the Android platform: Android.Runtime of Mono.Android. No Java VM exists here,
// so the JNI members the generated binding glue calls do nothing and hand back empty handles.
using System;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public RegisterAttribute(string name, string signature, string connector)
		{
			// The signature and connector are dropped; Mono.Android's attribute keeps them as its
			// Signature and Connector properties.
			Name = name;
		}

		public string Name { get; private set; }

		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public struct JValue
	{
		readonly long value;

		public JValue(int value)
		{
			this.value = value;
		}

		public JValue(IntPtr value)
		{
			this.value = value.ToInt64();
		}

		public JValue(IJavaObject value)
		{
			this.value = value == null ? 0 : value.Handle.ToInt64();
		}
	}

	public static class JNIEnv
	{
		public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
		{
			return cachedJniClassHandle;
		}

		public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
		{
			return IntPtr.Zero;
		}

		public static IntPtr NewString(string text)
		{
			return IntPtr.Zero;
		}

		public static string GetString(IntPtr jstring, JniHandleOwnership transfer)
		{
			return null;
		}

		public static IntPtr ToLocalJniHandle(IJavaObject value)
		{
			return IntPtr.Zero;
		}

		public static void DeleteLocalRef(IntPtr handle)
		{
		}

		public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			return IntPtr.Zero;
		}

		public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters)
		{
			return IntPtr.Zero;
		}

		public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
		}

		public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters)
		{
		}

		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
		{
			return IntPtr.Zero;
		}

		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
		{
		}

		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms)
		{
		}
	}

	public static class JNINativeWrapper
	{
		public static Delegate CreateDelegate(Delegate dlg)
		{
			return dlg;
		}
	}

	public static class Extensions
	{
		public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
		{
			// This is a plain C# cast, so it throws InvalidCastException when the managed object
			// does not implement T; Mono.Android checks the Java type and can make a new managed
			// peer for it.
			return instance == null ? null : (T)instance;
		}
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception e)
		{
			Exception = e;
		}

		public Exception Exception { get; private set; }

		public bool Handled { get; set; }
	}

	public static class AndroidEnvironment
	{
		/// <summary>Raised for a managed exception about to cross into the (here simulated) Java runtime.</summary>
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		internal static bool Raise(Exception e)
		{
			var handler = UnhandledExceptionRaiser;
			if (handler == null)
			{
				return false;
			}
			var args = new RaiseThrowableEventArgs(e);
			handler(null, args);
			return args.Handled;
		}
	}

	/// <summary>Calls the app's Resource.UpdateIdValues once, which copies the app's ids into library Resource classes.</summary>
	public static class ResourceIdManager
	{
		static bool updated;

		public static void UpdateIdValues()
		{
			var resource = Android.Host.Platform.ResourceClass;
			if (updated || resource == null)
			{
				return;
			}
			updated = true;
			var update = resource.GetMethod("UpdateIdValues", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
			if (update != null)
			{
				update.Invoke(null, null);
			}
		}
	}
}
