/*
 * Exposes a Java throwable class to .NET as PdfViewerException, so an exception of that class can
 * surface as a managed object and managed code can create one with a message. The Java class
 * handle is looked up once and cached, and construction runs the matching Java constructor.
 */
using System;
using Android.Runtime;

namespace Pdftroncustomizations
{
	// Metadata.xml XPath class reference: path="/api/package[@name='pdftroncustomizations']/class[@name='PdfViewerException']"
	[global::Android.Runtime.Register ("pdftroncustomizations/PdfViewerException", DoNotGenerateAcw=true)]
	public class PdfViewerException : global::Java.Lang.Throwable {
		internal static new IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("pdftroncustomizations/PdfViewerException", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (PdfViewerException); }
		}

		protected PdfViewerException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Ljava_lang_String_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='pdftroncustomizations']/class[@name='PdfViewerException']/constructor[@name='PdfViewerException' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register (".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe PdfViewerException (string p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A wrapper around an existing Java object already has a handle, so no new Java
			// instance is made.
			if (((global::Java.Lang.Throwable) this).Handle != IntPtr.Zero)
				return;

			IntPtr native_p0 = JNIEnv.NewString (p0);
			// A managed subclass needs an instance of its own Java peer type, so the constructor
			// is found by signature on that type instead of through the cached method ID.
			if (((object) this).GetType () != typeof (PdfViewerException)) {
				SetHandle (
						JNIEnv.StartCreateInstance (((object) this).GetType (), "(Ljava/lang/String;)V", new JValue (native_p0)),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Throwable) this).Handle, "(Ljava/lang/String;)V", new JValue (native_p0));
				JNIEnv.DeleteLocalRef (native_p0);
				return;
			}

			// Looked up on first use and reused afterwards.
			if (id_ctor_Ljava_lang_String_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_, new JValue (native_p0)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Throwable) this).Handle, class_ref, id_ctor_Ljava_lang_String_, new JValue (native_p0));
			// The Java string is a local reference held here, freed on both paths once the
			// instance exists.
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}
}
