using System;
using Android.Runtime;

namespace Pdftroncustomizations
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='pdftroncustomizations']/interface[@name='PdfDocumentDownloadListener']"
	[Register ("pdftroncustomizations/PdfDocumentDownloadListener", "", "Pdftroncustomizations.IPdfDocumentDownloadListenerInvoker")]
	public interface IPdfDocumentDownloadListener : IJavaObject, IDisposable {
		// Metadata.xml XPath method reference: path="/api/package[@name='pdftroncustomizations']/interface[@name='PdfDocumentDownloadListener']/method[@name='onDownloadEvent' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[Register ("onDownloadEvent", "(IIII)V", "GetOnDownloadEvent_IIIIHandler:Pdftroncustomizations.IPdfDocumentDownloadListenerInvoker, ValvoLin.Utilities.PdfBinding.MonoDroid")]
		void OnDownloadEvent (int p0, int p1, int p2, int p3);

	}
}
