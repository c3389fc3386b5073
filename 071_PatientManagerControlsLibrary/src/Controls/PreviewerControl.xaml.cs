/*
 * Shows a preview of a file chosen by path. Setting FileName picks one of three viewers by the
 * file's extension (an image control, a PDF viewer or a rich-text box), loads the file into it and
 * hides the other two. ImageSource is worked out again on each read from the current name, using
 * the icon the shell associates with the file, so the setter raises change notifications for both
 * properties after loading. A failure inside a viewer branch is logged and leaves every viewer
 * hidden, while one outside them is logged as an error and rethrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;
using Patagames.Pdf.Net;
using Icon = System.Drawing.Icon;

namespace PatientManagerControlsLibrary.Controls
{
    ///<summary>
    /// Interaction logic for PreviewerControl.xaml
    ///</summary>
    public partial class PreviewerControl:INotifyPropertyChanged
    {
        private string _fileName;

        /// <summary>
        /// The setter loads the preview before it notifies, so bindings that read ImageSource again
        /// get the new file's icon. Assigning the same name again reloads the file.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                SetFileName(_fileName);
                RaisePropertyChanged("ImageSource");
                RaisePropertyChanged("FileName");
            }
        }

        private string _comment;
        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                RaisePropertyChanged("Comment");
            }
        }


        /// <summary>
        /// geeft een imagesource terug.
        /// </summary>
        public ImageSource ImageSource
        {
            // Nothing is cached, so each read extracts the icon from disk again.
            get {return IconFromFileName(_fileName);}
        }

        private void SetFileName(string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    // A null or empty name only hides the viewers. Content loaded earlier stays in
                    // them, because neither im1.Source nor the RTF document is cleared.
                    im1.Visibility = pv1.Visibility = rtf1.Visibility = Visibility.Collapsed;
                    return;
                }
                // Extension match ignores case. Each branch makes only its own viewer visible and
                // collapses the other two. An unhandled extension leaves all three hidden.
                im1.Visibility = pv1.Visibility = rtf1.Visibility = Visibility.Collapsed;
                // The three checks are separate ifs, not else-if, but a name can end in at most
                // one of the extensions, so at most one branch runs. For example, "scan.JPG"
                // becomes "scan.jpg" and takes this branch, while ".jpeg" matches none.
                if (fileName.ToLower().EndsWith(".jpg"))
                {
                    //toon image
                    try
                    {
                        BitmapImage ibi = new BitmapImage();
                        ibi.BeginInit();
                        // Uri needs an absolute path here. A relative name makes the constructor
                        // throw, and the catch below handles it.
                        ibi.UriSource = new Uri(fileName);
                        ibi.EndInit();
                        im1.Source = ibi;
                        im1.Visibility = Visibility.Visible;
                        pv1.Visibility = rtf1.Visibility = Visibility.Collapsed;
                    }
                    catch (Exception e)
                    {
                        log4net.l.log.DebugFormat("PreviewerControl.SetFileName (.jpg): fileName:{0} Exception caught: {1}", fileName, e);
                        im1.Visibility = pv1.Visibility = rtf1.Visibility = Visibility.Collapsed;
                    }
                }
                if (fileName.ToLower().EndsWith(".pdf"))
                {
                    //toon pdf
                    try
                    {
                        // The PDF library is initialized once per process, on the first PDF
                        // preview.
                        if (!PdfCommon.IsInitialize)
                            PdfCommon.Initialize("YOUR_PDFIUM_LICENSE_KEY");
                        // The viewer is shown before loading, so if LoadDocument throws, the catch
                        // has to collapse it again.
                        pv1.Visibility = Visibility.Visible;
                        im1.Visibility = rtf1.Visibility = Visibility.Collapsed;
                        pv1.LoadDocument(fileName, null);
                    }
                    catch (Exception e)
                    {
                        log4net.l.log.DebugFormat("PreviewerControl.SetFileName (.pdf): fileName:{0} Exception caught: {1}", fileName, e);
                        im1.Visibility = pv1.Visibility = rtf1.Visibility = Visibility.Collapsed;
                    }
                }
                if (fileName.ToLower().EndsWith(".rtf"))
                {
                    //toon rtf
                    try
                    {
                        // The whole file is read into memory and loaded over the entire document
                        // range, which replaces any earlier RTF content. The visibility changes
                        // only after a successful load.
                        MemoryStream mem1 = new MemoryStream(File.ReadAllBytes(fileName));
                        TextRange tr = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                        tr.Load(mem1, DataFormats.Rtf);
                        rtf1.Visibility = Visibility.Visible;
                        im1.Visibility = pv1.Visibility = Visibility.Collapsed;
                    }
                    catch (Exception e)
                    {
                        log4net.l.log.DebugFormat("PreviewerControl.SetFileName (.rtf): fileName:{0} Exception caught: {1}", fileName, e);
                        im1.Visibility = pv1.Visibility = rtf1.Visibility = Visibility.Collapsed;
                    }
                }

            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("PreviewerControl.SetFileName: fileName:{0} Exception caught: {1}", fileName, e);
                // Unlike the per-type failures above, which are swallowed, anything reaching here
                // is rethrown to the code that set FileName.
                throw;
            }
        }


        public PreviewerControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns an empty BitmapImage when the name is null, has no dot, or the icon cannot be
        /// extracted. For example, a missing file makes ExtractAssociatedIcon throw.
        /// </summary>
        internal BitmapSource IconFromFileName(string fileName)
        {
            var bmpImage = new BitmapImage();
            if (fileName != null && fileName.Contains("."))
            { try
            {
                var bmpImage1 = Icon.ExtractAssociatedIcon(fileName).ToBitmap();
                var stream = new MemoryStream();
                bmpImage1.Save(stream, ImageFormat.Png);
                bmpImage.BeginInit();
                // Save leaves the stream positioned at its end, so it must be rewound or the
                // decoder would read no data.
                stream.Seek(0, SeekOrigin.Begin);
                bmpImage.StreamSource = stream;
                bmpImage.EndInit();
            }
            catch
            { return bmpImage; } }
            return bmpImage;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    
        public void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
