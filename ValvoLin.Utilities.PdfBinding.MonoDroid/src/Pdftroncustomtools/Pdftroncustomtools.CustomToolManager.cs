/*
 * Wraps a Java tool-manager class for .NET: it creates or wraps the Java object, forwards three
 * listener setters to Java through JNI, and turns each listener into a .NET event. Adding the
 * first handler to an event builds an implementor bound to this manager, passes it to the matching
 * Java setter and keeps only a weak reference to it; later handlers join that implementor.
 * Removing the last handler passes null to the setter. Class and method handles are looked up on
 * first use and cached in static fields shared by all instances.
 */
using System;
using Android.Runtime;

namespace Pdftroncustomtools
{
	// Metadata.xml XPath class reference: path="/api/package[@name='pdftroncustomtools']/class[@name='CustomToolManager']"
	[global::Android.Runtime.Register ("pdftroncustomtools/CustomToolManager", DoNotGenerateAcw=true)]
	public class CustomToolManager : global::Java.Lang.Object {

		/// <summary>
		/// Each holds, weakly, the implementor last registered with its Java setter, so this field
		/// alone does not keep it alive; once it has been collected, the next added handler makes
		/// and registers a new one.
		/// </summary>
		WeakReference weak_implementor_SetOnDocumentDownloadEventListener;
		WeakReference weak_implementor_SetOnSingleTapConfirmedListener;
		WeakReference weak_implementor_SetOnVideoClickedListener;

		public event global::System.EventHandler<global::Pdftroncustomizations.PdfDocumentDownloadEventArgs> DocumentDownloadEvent {
			// EventHelper reuses the live implementor in the weak field, or else creates one with
			// the factory method and hands it to the Java setter, then appends this handler to its
			// Handler delegate.
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Pdftroncustomizations.IPdfDocumentDownloadListener, global::Pdftroncustomizations.IPdfDocumentDownloadListenerImplementor>(
						ref weak_implementor_SetOnDocumentDownloadEventListener,
						__CreateIPdfDocumentDownloadListenerImplementor,
						SetOnDocumentDownloadEventListener,
						__h => __h.Handler += value);
			}
			// After the handler is removed, EventHelper checks the implementor with __IsEmpty;
			// only when no handlers remain does it call the setter with null, detaching the
			// listener on the Java side.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Pdftroncustomizations.IPdfDocumentDownloadListener, global::Pdftroncustomizations.IPdfDocumentDownloadListenerImplementor>(
						ref weak_implementor_SetOnDocumentDownloadEventListener,
						global::Pdftroncustomizations.IPdfDocumentDownloadListenerImplementor.__IsEmpty,
						__v => SetOnDocumentDownloadEventListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Same add and remove pattern as DocumentDownloadEvent, tied to the single-tap setter and
		/// its own weak field.
		/// </summary>
		public event global::System.EventHandler<global::Pdftroncustomizations.SingleTapConfirmedEventArgs> SingleTapConfirmed {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Pdftroncustomizations.IOnSingleTapConfirmedListener, global::Pdftroncustomizations.IOnSingleTapConfirmedListenerImplementor>(
						ref weak_implementor_SetOnSingleTapConfirmedListener,
						__CreateIOnSingleTapConfirmedListenerImplementor,
						SetOnSingleTapConfirmedListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Pdftroncustomizations.IOnSingleTapConfirmedListener, global::Pdftroncustomizations.IOnSingleTapConfirmedListenerImplementor>(
						ref weak_implementor_SetOnSingleTapConfirmedListener,
						global::Pdftroncustomizations.IOnSingleTapConfirmedListenerImplementor.__IsEmpty,
						__v => SetOnSingleTapConfirmedListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Same pattern again for the video listener; each event keeps its own weak field, so the
		/// three listeners are registered and detached independently.
		/// </summary>
		public event global::System.EventHandler<global::Pdftroncustomizations.VideoClickedEventArgs> VideoClicked {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Pdftroncustomizations.IOnVideoClickedListener, global::Pdftroncustomizations.IOnVideoClickedListenerImplementor>(
						ref weak_implementor_SetOnVideoClickedListener,
						__CreateIOnVideoClickedListenerImplementor,
						SetOnVideoClickedListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Pdftroncustomizations.IOnVideoClickedListener, global::Pdftroncustomizations.IOnVideoClickedListenerImplementor>(
						ref weak_implementor_SetOnVideoClickedListener,
						global::Pdftroncustomizations.IOnVideoClickedListenerImplementor.__IsEmpty,
						__v => SetOnVideoClickedListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Cached handle of the Java class; FindClass fills it on the first read of class_ref and
		/// returns the stored value after that.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("pdftroncustomtools/CustomToolManager", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the Java class and managed type this binding stops
		/// at; the listener setters compare against ThresholdType to choose virtual or non-virtual
		/// dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CustomToolManager); }
		}

		/// <summary>
		/// Used when the runtime wraps an already existing Java object; transfer says whether this
		/// wrapper takes over the given reference.
		/// </summary>
		protected CustomToolManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='pdftroncustomtools']/class[@name='CustomToolManager']/constructor[@name='CustomToolManager' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe CustomToolManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, no second Java object is created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// A managed subclass needs an instance of its own Java peer class, so creation goes
			// through its type with the no-argument signature instead of this class's cached
			// constructor ID.
			if (((object) this).GetType () != typeof (CustomToolManager)) {
				SetHandle (
						JNIEnv.StartCreateInstance (((object) this).GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// The handle is stored before FinishCreateInstance runs the Java constructor, so
				// the wrapper is already tied to the Java object if that constructor calls back
				// into managed code.
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				return;
			}

			// Looked up once and shared by all later constructions.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor);
		}

		static Delegate cb_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_;
#pragma warning disable 0169
		/// <summary>
		/// Named as the connector in the Register attribute of SetOnDocumentDownloadEventListener;
		/// the runtime calls it to get a delegate around n_SetOnDocumentDownloadEventListener,
		/// built on first request and cached in the static field above.
		/// </summary>
		static Delegate GetSetOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_Handler ()
		{
			if (cb_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_ == null)
				cb_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_);
			return cb_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_;
		}

		/// <summary>
		/// Entry point from Java: turns the raw this and listener handles into managed objects
		/// without taking ownership of the references, then calls the virtual setter so a managed
		/// override runs.
		/// </summary>
		private static void n_SetOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Pdftroncustomtools.CustomToolManager __this = global::Java.Lang.Object.GetObject<global::Pdftroncustomtools.CustomToolManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Pdftroncustomizations.IPdfDocumentDownloadListener p0 = global::Java.Lang.Object.GetObject<global::Pdftroncustomizations.IPdfDocumentDownloadListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnDocumentDownloadEventListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Java method ID, resolved against class_ref on the first call and reused; zero means not
		/// yet looked up.
		/// </summary>
		static IntPtr id_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='pdftroncustomtools']/class[@name='CustomToolManager']/method[@name='setOnDocumentDownloadEventListener' and count(parameter)=1 and parameter[1][@type='pdftroncustomizations.PdfDocumentDownloadListener']]"
		[Register ("setOnDocumentDownloadEventListener", "(Lpdftroncustomizations/PdfDocumentDownloadListener;)V", "GetSetOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_Handler")]
		public virtual unsafe void SetOnDocumentDownloadEventListener (global::Pdftroncustomizations.IPdfDocumentDownloadListener p0)
		{
			if (id_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_ == IntPtr.Zero)
				id_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_ = JNIEnv.GetMethodID (class_ref, "setOnDocumentDownloadEventListener", "(Lpdftroncustomizations/PdfDocumentDownloadListener;)V");
			// For an object of exactly this type a normal virtual Java call is made. For a managed
			// subclass, a virtual call would reach the subclass's Java peer and come back into its
			// managed override, so the base Java implementation is called non-virtually instead.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, id_setOnDocumentDownloadEventListener_Lpdftroncustomizations_PdfDocumentDownloadListener_, new JValue (p0));
		}

		/// <summary>
		/// The single-tap and video setters repeat the download setter's layout: cached callback
		/// delegate, Java entry point, cached method ID and the same dispatch choice.
		/// </summary>
		static Delegate cb_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_;
#pragma warning disable 0169
		static Delegate GetSetOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_Handler ()
		{
			if (cb_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_ == null)
				cb_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_);
			return cb_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_;
		}

		private static void n_SetOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Pdftroncustomtools.CustomToolManager __this = global::Java.Lang.Object.GetObject<global::Pdftroncustomtools.CustomToolManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Pdftroncustomizations.IOnSingleTapConfirmedListener p0 = global::Java.Lang.Object.GetObject<global::Pdftroncustomizations.IOnSingleTapConfirmedListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnSingleTapConfirmedListener (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='pdftroncustomtools']/class[@name='CustomToolManager']/method[@name='setOnSingleTapConfirmedListener' and count(parameter)=1 and parameter[1][@type='pdftroncustomizations.IOnSingleTapConfirmedListener']]"
		[Register ("setOnSingleTapConfirmedListener", "(Lpdftroncustomizations/IOnSingleTapConfirmedListener;)V", "GetSetOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_Handler")]
		public virtual unsafe void SetOnSingleTapConfirmedListener (global::Pdftroncustomizations.IOnSingleTapConfirmedListener p0)
		{
			if (id_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_ == IntPtr.Zero)
				id_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_ = JNIEnv.GetMethodID (class_ref, "setOnSingleTapConfirmedListener", "(Lpdftroncustomizations/IOnSingleTapConfirmedListener;)V");
			// A null listener becomes a null Java reference in the JValue, which is how the
			// SingleTapConfirmed remove path detaches the listener.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, id_setOnSingleTapConfirmedListener_Lpdftroncustomizations_IOnSingleTapConfirmedListener_, new JValue (p0));
		}

		static Delegate cb_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_;
#pragma warning disable 0169
		static Delegate GetSetOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_Handler ()
		{
			if (cb_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_ == null)
				cb_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_);
			return cb_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_;
		}

		/// <summary>
		/// Same handle conversion as the other entry points, for the video listener.
		/// </summary>
		private static void n_SetOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Pdftroncustomtools.CustomToolManager __this = global::Java.Lang.Object.GetObject<global::Pdftroncustomtools.CustomToolManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Pdftroncustomizations.IOnVideoClickedListener p0 = global::Java.Lang.Object.GetObject<global::Pdftroncustomizations.IOnVideoClickedListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnVideoClickedListener (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='pdftroncustomtools']/class[@name='CustomToolManager']/method[@name='setOnVideoClickedListener' and count(parameter)=1 and parameter[1][@type='pdftroncustomizations.IOnVideoClickedListener']]"
		[Register ("setOnVideoClickedListener", "(Lpdftroncustomizations/IOnVideoClickedListener;)V", "GetSetOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_Handler")]
		public virtual unsafe void SetOnVideoClickedListener (global::Pdftroncustomizations.IOnVideoClickedListener p0)
		{
			// Lazy ID lookup as in the other setters; the name and signature must match the Java
			// method exactly or no ID is found.
			if (id_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_ == IntPtr.Zero)
				id_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_ = JNIEnv.GetMethodID (class_ref, "setOnVideoClickedListener", "(Lpdftroncustomizations/IOnVideoClickedListener;)V");
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, id_setOnVideoClickedListener_Lpdftroncustomizations_IOnVideoClickedListener_, new JValue (p0));
		}

		/// <summary>
		/// Mirrors of Java int constants, registered under their Java field names and visible only
		/// to subclasses. As C# constants their numbers are compiled into any code that uses them,
		/// so that code keeps these values even if the Java ones change.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_annot_edit")]
		protected const int EAnnotEdit = (int) 2;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_arrow_create")]
		protected const int EArrowCreate = (int) 4;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_form_fill")]
		protected const int EFormFill = (int) 11;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_ink_create")]
		protected const int EInkCreate = (int) 7;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_line_create")]
		protected const int ELineCreate = (int) 3;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_link_action")]
		protected const int ELinkAction = (int) 9;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_oval_create")]
		protected const int EOvalCreate = (int) 6;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_pan")]
		protected const int EPan = (int) 1;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_rect_create")]
		protected const int ERectCreate = (int) 5;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_text_annot_create")]
		protected const int ETextAnnotCreate = (int) 8;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_text_create")]
		protected const int ETextCreate = (int) 12;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("MissingJavadoc", "All constants from Java are not currently documented.")]
		[global::Android.Runtime.Register ("e_text_select")]
		protected const int ETextSelect = (int) 10;

		/// <summary>
		/// Factory handed to EventHelper when an event gets its first handler; the implementor
		/// receives this manager, and from here only the weak field refers to it.
		/// </summary>
		private global::Pdftroncustomizations.IPdfDocumentDownloadListenerImplementor __CreateIPdfDocumentDownloadListenerImplementor ()
		{
			return new global::Pdftroncustomizations.IPdfDocumentDownloadListenerImplementor (this);
		}

		/// <summary>
		/// Same factory role for the single-tap and video events.
		/// </summary>
		private global::Pdftroncustomizations.IOnSingleTapConfirmedListenerImplementor __CreateIOnSingleTapConfirmedListenerImplementor ()
		{
			return new global::Pdftroncustomizations.IOnSingleTapConfirmedListenerImplementor (this);
		}

		private global::Pdftroncustomizations.IOnVideoClickedListenerImplementor __CreateIOnVideoClickedListenerImplementor ()
		{
			return new global::Pdftroncustomizations.IOnVideoClickedListenerImplementor (this);
		}
	}
}
