// Stand-in for the binding generator's invokers of the 008 listener interfaces, the classes the
// [Register] connectors of those interfaces name: they wrap a Java listener for managed callers and
// carry the Get...Handler callbacks through which Java calls a managed listener. No Java VM exists
// here, so neither path is ever taken; they are kept for the connectors.
using System;
using Android.Runtime;
using Android.Views;

namespace Pdftroncustomizations
{
	[Register("pdftroncustomizations/IOnSingleTapConfirmedListener", DoNotGenerateAcw = true)]
	internal class IOnSingleTapConfirmedListenerInvoker : Java.Lang.Object, IOnSingleTapConfirmedListener
	{
		static IntPtr java_class_ref;
		static IntPtr id_onSingleTapConfirmed;
		static Delegate cb_onSingleTapConfirmed;

		/// <summary>
		/// Unlike the invokers that the Xamarin.Android binding generator emits, this stub's
		/// constructor does not check the handle. Those invokers first use JNIEnv.IsInstanceOf to
		/// check that the Java object implements the interface, and throw InvalidCastException if
		/// it does not. This constructor, like those of the other three invokers here, passes the
		/// handle straight to the base.
		/// </summary>
		public IOnSingleTapConfirmedListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		static IntPtr class_ref
		{
			get { return JNIEnv.FindClass("pdftroncustomizations/IOnSingleTapConfirmedListener", ref java_class_ref); }
		}

		protected override Type ThresholdType
		{
			get { return typeof(IOnSingleTapConfirmedListenerInvoker); }
		}

		public static IOnSingleTapConfirmedListener GetObject(IntPtr handle, JniHandleOwnership transfer)
		{
			return GetObject<IOnSingleTapConfirmedListener>(handle, transfer);
		}

		static Delegate GetOnSingleTapConfirmed_Landroid_view_MotionEvent_Handler()
		{
			return cb_onSingleTapConfirmed ?? (cb_onSingleTapConfirmed = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_OnSingleTapConfirmed));
		}

		static void n_OnSingleTapConfirmed(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = GetObject<IOnSingleTapConfirmedListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnSingleTapConfirmed(GetObject<MotionEvent>(native_p0, JniHandleOwnership.DoNotTransfer));
		}

		public void OnSingleTapConfirmed(MotionEvent p0)
		{
			if (id_onSingleTapConfirmed == IntPtr.Zero)
				id_onSingleTapConfirmed = JNIEnv.GetMethodID(class_ref, "onSingleTapConfirmed", "(Landroid/view/MotionEvent;)V");
			JNIEnv.CallVoidMethod(Handle, id_onSingleTapConfirmed, new JValue(p0));
		}
	}

	[Register("pdftroncustomizations/IOnVideoClickedListener", DoNotGenerateAcw = true)]
	internal class IOnVideoClickedListenerInvoker : Java.Lang.Object, IOnVideoClickedListener
	{
		static IntPtr java_class_ref;
		static IntPtr id_onVideoClicked;
		static Delegate cb_onVideoClicked;

		public IOnVideoClickedListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		static IntPtr class_ref
		{
			get { return JNIEnv.FindClass("pdftroncustomizations/IOnVideoClickedListener", ref java_class_ref); }
		}

		protected override Type ThresholdType
		{
			get { return typeof(IOnVideoClickedListenerInvoker); }
		}

		public static IOnVideoClickedListener GetObject(IntPtr handle, JniHandleOwnership transfer)
		{
			return GetObject<IOnVideoClickedListener>(handle, transfer);
		}

		static Delegate GetOnVideoClicked_Landroid_view_MotionEvent_Ljava_lang_String_Handler()
		{
			return cb_onVideoClicked ?? (cb_onVideoClicked = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr>)n_OnVideoClicked));
		}

		static void n_OnVideoClicked(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = GetObject<IOnVideoClickedListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnVideoClicked(GetObject<MotionEvent>(native_p0, JniHandleOwnership.DoNotTransfer), JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer));
		}

		public void OnVideoClicked(MotionEvent p0, string p1)
		{
			if (id_onVideoClicked == IntPtr.Zero)
				id_onVideoClicked = JNIEnv.GetMethodID(class_ref, "onVideoClicked", "(Landroid/view/MotionEvent;Ljava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString(p1);
			JNIEnv.CallVoidMethod(Handle, id_onVideoClicked, new JValue(p0), new JValue(native_p1));
			JNIEnv.DeleteLocalRef(native_p1);
		}
	}

	[Register("pdftroncustomizations/PdfDocumentDownloadListener", DoNotGenerateAcw = true)]
	internal class IPdfDocumentDownloadListenerInvoker : Java.Lang.Object, IPdfDocumentDownloadListener
	{
		static IntPtr java_class_ref;
		static IntPtr id_onDownloadEvent;
		static Delegate cb_onDownloadEvent;

		public IPdfDocumentDownloadListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		static IntPtr class_ref
		{
			get { return JNIEnv.FindClass("pdftroncustomizations/PdfDocumentDownloadListener", ref java_class_ref); }
		}

		protected override Type ThresholdType
		{
			get { return typeof(IPdfDocumentDownloadListenerInvoker); }
		}

		public static IPdfDocumentDownloadListener GetObject(IntPtr handle, JniHandleOwnership transfer)
		{
			return GetObject<IPdfDocumentDownloadListener>(handle, transfer);
		}

		static Delegate GetOnDownloadEvent_IIIIHandler()
		{
			return cb_onDownloadEvent ?? (cb_onDownloadEvent = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, int, int, int>)n_OnDownloadEvent));
		}

		static void n_OnDownloadEvent(IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3)
		{
			GetObject<IPdfDocumentDownloadListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).OnDownloadEvent(p0, p1, p2, p3);
		}

		public void OnDownloadEvent(int p0, int p1, int p2, int p3)
		{
			if (id_onDownloadEvent == IntPtr.Zero)
				id_onDownloadEvent = JNIEnv.GetMethodID(class_ref, "onDownloadEvent", "(IIII)V");
			JNIEnv.CallVoidMethod(Handle, id_onDownloadEvent, new JValue(p0), new JValue(p1), new JValue(p2), new JValue(p3));
		}
	}

	[Register("pdftroncustomizations/PdfPageChangeListener", DoNotGenerateAcw = true)]
	internal class IPdfPageChangeListenerInvoker : Java.Lang.Object, IPdfPageChangeListener
	{
		static IntPtr java_class_ref;
		static IntPtr id_OnPageChange;
		static Delegate cb_OnPageChange;

		public IPdfPageChangeListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		static IntPtr class_ref
		{
			get { return JNIEnv.FindClass("pdftroncustomizations/PdfPageChangeListener", ref java_class_ref); }
		}

		protected override Type ThresholdType
		{
			get { return typeof(IPdfPageChangeListenerInvoker); }
		}

		public static IPdfPageChangeListener GetObject(IntPtr handle, JniHandleOwnership transfer)
		{
			return GetObject<IPdfPageChangeListener>(handle, transfer);
		}

		static Delegate GetOnPageChange_IHandler()
		{
			return cb_OnPageChange ?? (cb_OnPageChange = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_OnPageChange));
		}

		static void n_OnPageChange(IntPtr jnienv, IntPtr native__this, int p0)
		{
			GetObject<IPdfPageChangeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).OnPageChange(p0);
		}

		public void OnPageChange(int p0)
		{
			if (id_OnPageChange == IntPtr.Zero)
				id_OnPageChange = JNIEnv.GetMethodID(class_ref, "OnPageChange", "(I)V");
			JNIEnv.CallVoidMethod(Handle, id_OnPageChange, new JValue(p0));
		}
	}
}
