/*
 * Writes a PDF stream to a numbered file in the temp folder and opens it with the system's default
 * program for that file; viewer types other than SystemPDFViewer do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Lorvomex.Common.PDFCreator
{
	public class PDFViewer : IPDFViewer
	{
        /// <summary>
        /// Wersja testowa - działa w lokalizacji domyślowej Temp
        /// </summary>
        /// <param name="PDF"></param>
        /// Domyślnie pdfCounter = 0 aby usunąć z poprzednich obcązeń programu
        /// <param name="pDFViewerType"></param>
        public void ShowPDFInViewer(Stream PDF, PDFViewerType pDFViewerType, string pDFName = "LorvomexTempPdf", int pdfCounter = 0)
		{
            if (pDFViewerType != PDFViewerType.SystemPDFViewer) return;

            while (pdfCounter <= 100)
            {
                try
                {
                    string filename = Path.Combine(Path.GetTempPath(), pDFName + "_" + pdfCounter.ToString() + ".pdf");

                    File.Delete(filename);
                    using (var file = File.Open(filename, FileMode.Create))
                    {
                        // The stream is rewound before copying, so it must be seekable but may be
                        // passed at any position.
                        PDF.Seek(0, SeekOrigin.Begin);
                        PDF.CopyTo(file);
                    }
                    Process.Start(filename);
                    break;
                }
                catch (Exception e)
                {
                    // If the delete or create throws, for example while the file is still open
                    // elsewhere, the next number is tried. pdfCounter rises on every failure, and
                    // the error is shown only when number 100 also fails, which ends the loop.
                    if (pdfCounter == 100)
                        MessageBox.Show(e.ToString());

                        pdfCounter++;

                }
            }
		}
	}
}
