// Stand-in for the Patagames Pdfium SDK (not served), with the members 071's PreviewerControl calls.
// It is a renderer and is not rebuilt: PdfCommon.Initialize checks the SDK licence key, and no key is
// accepted here, so the PDF preview stays hidden; PdfViewer is an empty control that only checks that
// it is given a PDF file.
using System;
using System.IO;
using System.Text;
using System.Windows.Controls;

namespace Patagames.Pdf.Net
{
    public static class PdfCommon
    {
        public static bool IsInitialize { get; private set; }

        public static void Initialize(string licenseKey)
        {
            throw new UnauthorizedAccessException("Pdfium licence key not accepted: " + licenseKey);
        }
    }
}

namespace Patagames.Pdf.Net.Controls.Wpf
{
    public class PdfViewer : Control
    {
        public void LoadDocument(string path, string password)
        {
            byte[] head = new byte[5];
            using (FileStream file = File.OpenRead(path))
                file.Read(head, 0, head.Length);
            if (Encoding.ASCII.GetString(head) != "%PDF-")
                throw new InvalidDataException("Not a PDF file: " + path);
        }
    }
}
