/*
 * Binds the abstract Java class us/torrino/ecogallery/EcoGalleryAdapterView so that a Java
 * instance of some concrete subclass can be used from C#. Each overridden member looks up its Java
 * method ID once, caches it in a static field, and then calls that method through JNI on the
 * wrapped object's handle.
 */
using System;
using Java.Lang;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;

namespace US.Torrino.Ecogallery
{
	[Register ("us/torrino/ecogallery/EcoGalleryAdapterView", DoNotGenerateAcw = true)]
	internal class EcoGalleryAdapterViewInvoker : EcoGalleryAdapterView {
		/// <summary>
		/// Method IDs start as IntPtr.Zero, are filled on first use, and are then shared by all
		/// instances.
		/// </summary>
		static IntPtr id_getAdapter;
		static IntPtr id_setAdapter_Landroid_widget_Adapter_;
		static IntPtr id_getSelectedView;
		static IntPtr id_setSelection_I;

		/// <summary>
		/// The runtime uses this to wrap an existing Java object, and transfer says who owns the
		/// JNI reference.
		/// </summary>
		public EcoGalleryAdapterViewInvoker (IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		protected override System.Type ThresholdType {
			get {
				return typeof (EcoGalleryAdapterViewInvoker);
			}
		}

		protected override Java.Lang.Object RawAdapter {
			[Register ("getAdapter", "()Landroid/widget/Adapter;", "GetGetAdapterHandler")]
			get {
				if (id_getAdapter == IntPtr.Zero)
					id_getAdapter = JNIEnv.GetMethodID (EcoGalleryAdapterView.class_ref, "getAdapter", "()Landroid/widget/Adapter;");
				// TransferLocalRef hands the returned local reference to the wrapper, so no
				// separate DeleteLocalRef is needed here.
				return Java.Lang.Object.GetObject<Java.Lang.Object> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAdapter), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setAdapter", "(Landroid/widget/Adapter;)V", "GetSetAdapter_Landroid_widget_Adapter_Handler")]
			set {
				if (id_setAdapter_Landroid_widget_Adapter_ == IntPtr.Zero)
					id_setAdapter_Landroid_widget_Adapter_ = JNIEnv.GetMethodID (EcoGalleryAdapterView.class_ref, "setAdapter", "(Landroid/widget/Adapter;)V");
				// The adapter is converted to a temporary local reference that is deleted right
				// after the call, so repeated sets do not pile up local references.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAdapter_Landroid_widget_Adapter_, new JValue (native_value));
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		public override Android.Views.View SelectedView {
			[Register ("getSelectedView", "()Landroid/view/View;", "GetGetSelectedViewHandler")]
			get {
				if (id_getSelectedView == IntPtr.Zero)
					id_getSelectedView = JNIEnv.GetMethodID (EcoGalleryAdapterView.class_ref, "getSelectedView", "()Landroid/view/View;");
				return Java.Lang.Object.GetObject<Android.Views.View> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getSelectedView), JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("setSelection", "(I)V", "GetSetSelection_IHandler")]
		public override void SetSelection (int p0)
		{
			if (id_setSelection_I == IntPtr.Zero)
				id_setSelection_I = JNIEnv.GetMethodID (EcoGalleryAdapterView.class_ref, "setSelection", "(I)V");
			// p0 is passed through unchecked as a Java int.
			JNIEnv.CallVoidMethod(((global::Java.Lang.Object) this).Handle, id_setSelection_I, new JValue (p0));
		}
	}
}
