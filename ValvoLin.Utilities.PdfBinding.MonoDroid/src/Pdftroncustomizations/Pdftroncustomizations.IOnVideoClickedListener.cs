using System;
using Android.Runtime;
using Android.Views;

namespace Pdftroncustomizations
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='pdftroncustomizations']/interface[@name='IOnVideoClickedListener']"
	[Register ("pdftroncustomizations/IOnVideoClickedListener", "", "Pdftroncustomizations.IOnVideoClickedListenerInvoker")]
	public interface IOnVideoClickedListener : IJavaObject, IDisposable {
		// Metadata.xml XPath method reference: path="/api/package[@name='pdftroncustomizations']/interface[@name='IOnVideoClickedListener']/method[@name='onVideoClicked' and count(parameter)=2 and parameter[1][@type='android.view.MotionEvent'] and parameter[2][@type='java.lang.String']]"
		[Register ("onVideoClicked", "(Landroid/view/MotionEvent;Ljava/lang/String;)V", "GetOnVideoClicked_Landroid_view_MotionEvent_Ljava_lang_String_Handler:Pdftroncustomizations.IOnVideoClickedListenerInvoker, ValvoLin.Utilities.PdfBinding.MonoDroid")]
		void OnVideoClicked (global::Android.Views.MotionEvent p0, string p1);

	}
}
