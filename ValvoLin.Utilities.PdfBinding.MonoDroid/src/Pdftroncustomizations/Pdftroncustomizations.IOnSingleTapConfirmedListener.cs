using System;
using Android.Runtime;
using Android.Views;

namespace Pdftroncustomizations
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='pdftroncustomizations']/interface[@name='IOnSingleTapConfirmedListener']"
	[Register ("pdftroncustomizations/IOnSingleTapConfirmedListener", "", "Pdftroncustomizations.IOnSingleTapConfirmedListenerInvoker")]
	public interface IOnSingleTapConfirmedListener : IJavaObject, IDisposable {
		// Metadata.xml XPath method reference: path="/api/package[@name='pdftroncustomizations']/interface[@name='IOnSingleTapConfirmedListener']/method[@name='onSingleTapConfirmed' and count(parameter)=1 and parameter[1][@type='android.view.MotionEvent']]"
		[Register ("onSingleTapConfirmed", "(Landroid/view/MotionEvent;)V", "GetOnSingleTapConfirmed_Landroid_view_MotionEvent_Handler:Pdftroncustomizations.IOnSingleTapConfirmedListenerInvoker, ValvoLin.Utilities.PdfBinding.MonoDroid")]
		void OnSingleTapConfirmed (global::Android.Views.MotionEvent p0);

	}
}
