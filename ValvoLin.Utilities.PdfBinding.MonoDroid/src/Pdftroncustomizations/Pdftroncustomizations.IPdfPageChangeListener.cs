using System;
using Android.Runtime;

namespace Pdftroncustomizations
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='pdftroncustomizations']/interface[@name='PdfPageChangeListener']"
	[Register ("pdftroncustomizations/PdfPageChangeListener", "", "Pdftroncustomizations.IPdfPageChangeListenerInvoker")]
	public interface IPdfPageChangeListener : IJavaObject, IDisposable {
		// Metadata.xml XPath method reference: path="/api/package[@name='pdftroncustomizations']/interface[@name='PdfPageChangeListener']/method[@name='OnPageChange' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("OnPageChange", "(I)V", "GetOnPageChange_IHandler:Pdftroncustomizations.IPdfPageChangeListenerInvoker, ValvoLin.Utilities.PdfBinding.MonoDroid")]
		void OnPageChange (int p0);

	}
}
