/*
 * Backs a WPF view of the latest audiogram action: it parses an assigned Action into a format-200
 * session for display, and offers commands that copy or save an image of the chart, open a context
 * menu and launch the action's module. Most bound properties notify only when their value changes,
 * but LatestAudiogramAction notifies on every assignment. Both image commands share
 * GetCroppedToneChartImage, which renders the element passed as the command parameter onto a white
 * bitmap. Launching is throttled by the shared isFirstTime, isReadyToLanuch and Clock fields, so a
 * burst of clicks launches the module once until the clicks pause for two seconds.
 */
using BusinessSystemControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using Privevex.Noah.ExternalComponents;
using Audiogram200;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Action = Privevex.Noah.BusinessAPI.Action;

namespace BusinessSystemControlsLibrary.ViewModel
{
    public class LatestAudiogramControlViewModel : ViewModelBase
    {
        private ICommand _launchModuleWithActionCommand;
        private ICommand _menuSaveAsImageCommand;
        private ICommand _menuCopyImageToClipboardCommand;
        private ICommand _menuCommand;
        private BusinessAPI _businessApi = null;
        private Action _latestAudiogramAction;
        private bool _canShowTop;
        private bool _canLaunchAudiogramAction;
        private bool _isCopiedToClipboardVisible;
        private int _countryCode;
        /// <summary>
        /// Launch throttle state: isFirstTime is set back to true only by the current Clock
        /// elapsing, and isReadyToLanuch allows a single launch per quiet period.
        /// </summary>
        private bool isFirstTime = true;
        private System.Timers.Timer Clock;
        bool isReadyToLanuch;
        private bool _isContextMenuOpen;
        private string _noAudiogramCustomText;
        private int _LanguageCode;
        /// <summary>
        /// Frees the GDI bitmap handle returned by Bitmap.GetHbitmap, which the managed Bitmap does
        /// not release on its own.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Raised from the CountryCode setter, with this view model as the argument, before the
        /// CountryCode property change is announced.
        /// </summary>
        public event NoahRegionChanged RegionChangedEvent;
        public ICommand MenuCopyImageToClipboardCommand
        {
            get
            {
                if (_menuCopyImageToClipboardCommand == null)
                {
                    // Each command is created on first read and reused after that, so bindings
                    // that read the property again get the same instance.
                    _menuCopyImageToClipboardCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnMenuCopyImageToClipboardCommand);
                }
                return _menuCopyImageToClipboardCommand;
            }
        }
        public ICommand MenuSaveAsImageCommand
        {
            get
            {
                if (_menuSaveAsImageCommand == null)
                {
                    _menuSaveAsImageCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnMenuSaveAsImageCommand);
                }
                return _menuSaveAsImageCommand;
            }
        }
        public ICommand LaunchModuleWithActionCommand
        {
            get
            {
                if (_launchModuleWithActionCommand == null)
                {
                    _launchModuleWithActionCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnLaunchModuleWithActionClick);
                }
                return _launchModuleWithActionCommand;
            }
        }
        public ICommand ContextMenuCommand
        {
            get
            {
                if (_menuCommand == null)
                {
                    _menuCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnContextMenuCommand);
                }
                return _menuCommand;
            }
        }
        private void OnContextMenuCommand(object obj)
        {
            // Only opens the menu; the copy command closes it again after a successful copy.
            IsContextMenuOpen = true;
        }
        public bool IsContextMenuOpen
        {
            get { return _isContextMenuOpen; }
            set
            {
                if (_isContextMenuOpen != value)
                {
                    _isContextMenuOpen = value;
                    OnPropertyChanged("IsContextMenuOpen");
                }
            }
        }
        public int CountryCode
        {
            get { return _countryCode; }
            set
            {
                if (_countryCode != value)
                {
                    _countryCode = value;
                    // Subscribers are called only when the code really changes, so assigning the
                    // same country code raises nothing.
                    if (RegionChangedEvent != null)
                    {
                        RegionChangedEvent(this);
                    }
                    OnPropertyChanged("CountryCode");
                }
            }
        }
        public int LanguageCode
        {
            get { return _LanguageCode; }
            set
            {
                if (_LanguageCode != value)
                {
                    _LanguageCode = value;
                    OnPropertyChanged("LanguageCode");
                }
            }
        }
        public Action LatestAudiogramAction
        {
            get
            {
                return _latestAudiogramAction;
            }
            set
            {
                _latestAudiogramAction = value;
                // The top area is shown for any non-null action, even one whose data yields no
                // parsed session.
                CanShowTop = (value != null);
                if (_latestAudiogramAction != null)
                {
                    // Parsing is tried only for data type code 1 with public data present; every
                    // other case clears the session so an old chart is not left showing.
                    if (_latestAudiogramAction.DataType.Code == 1 && _latestAudiogramAction.PublicData != null)
                    {
                        try
                        {
                            Action convertedAction;
                            short actionFormat = _latestAudiogramAction.DataType.Format;
                            convertedAction = _latestAudiogramAction;
                            // Formats above 500 are converted down to 500, so the check below sees
                            // 500; for example, format 600 becomes 500 and yields a null session,
                            // while format 200 is parsed as it stands.
                            if (_latestAudiogramAction.DataType.Format > 500)
                            {
                                actionFormat = 500;
                                _latestAudiogramAction.ConvertData(actionFormat, out convertedAction);
                            }
                            // Only format 200 has a session reader (014); other formats give no session.
                            LatestAudiogramActionTAudioSession200 = actionFormat == 200 ? ParseAudiogramActionData200.ParseData(convertedAction.PublicData) : null;
                        }
                        catch (Exception ex)
                        {
                            // A failed conversion or parse is logged and leaves the session null
                            // instead of throwing out of the setter.
                            log4net.l.log.Error(@"LatestAudiogramControlViewModel.LatestAudiogramAction: TAudioSession.Create Exception", ex);
                            LatestAudiogramActionTAudioSession200 = null;
                        }
                    }
                    else
                    {
                        LatestAudiogramActionTAudioSession200 = null;
                    }
                }
                else
                {
                    LatestAudiogramActionTAudioSession200 = null;
                }
                // Raised on every assignment, including a repeat of the same action, unlike the
                // other setters here.
                OnPropertyChanged("LatestAudiogramAction");
            }
        }
        private TAudioSession200 _latestTAudioSession200;
        public TAudioSession200 LatestAudiogramActionTAudioSession200
        {
            get
            {
                return _latestTAudioSession200;
            }
            set
            {
                // The comparison is by reference, so only a different session object raises the
                // change.
                if (_latestTAudioSession200 != value)
                {
                    _latestTAudioSession200 = value;
                    OnPropertyChanged("LatestAudiogramActionTAudioSession200");
                }
            }
        }
        public bool CanShowTop
        {
            get
            {
                return _canShowTop;
            }
            set
            {
                if (_canShowTop != value)
                {
                    _canShowTop = value;
                    OnPropertyChanged("CanShowTop");
                }
            }
        }
        public bool CanLaunchAudiogramAction
        {
            get
            {
                return _canLaunchAudiogramAction;
            }
            set
            {
                if (_canLaunchAudiogramAction != value)
                {
                    _canLaunchAudiogramAction = value;
                    OnPropertyChanged("CanLaunchAudiogramAction");
                }
            }
        }
        public bool IsCopiedToClipboardVisible
        {
            get { return _isCopiedToClipboardVisible; }
            set
            {
                if (_isCopiedToClipboardVisible != value)
                {
                    _isCopiedToClipboardVisible = value;
                    OnPropertyChanged("IsCopiedToClipboardVisible");
                }
            }
        }
        public string NoAudiogramCustomText
        {
            get { return _noAudiogramCustomText; }
            set
            {
                if (_noAudiogramCustomText != value)
                {
                    _noAudiogramCustomText = value;
                    OnPropertyChanged("NoAudiogramCustomText");

                }
            }
        }

        public LatestAudiogramControlViewModel(BusinessAPI businessApi)
        {
            // The API is kept for its LanguageID, which picks the language of the already-launched
            // error message.
            _businessApi = businessApi;
            CanShowTop = false;
            IsCopiedToClipboardVisible = false;
        }
        private void RenderImageBackground(System.Windows.Media.Imaging.RenderTargetBitmap bmp, int backgroundWidth, int backgroundHeight)
        {
            // Paints a white rectangle the size of the bitmap so that areas the element leaves
            // transparent come out white in the saved or copied image.
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawRectangle(System.Windows.Media.Brushes.White, null, new Rect(0, 0, backgroundWidth, backgroundHeight));
            drawingContext.Close();
            bmp.Render(drawingVisual);
        }
        private CroppedBitmap GetCroppedToneChartImage(object obj)
        {
            try
            {
                FrameworkElement element = obj as FrameworkElement; ;
                // The element is taken to be centred in its parent, so half the spare parent width
                // is its left offset; for example, parent 500 and element 400 give an offset of
                // 50.
                int offsetX = (int)Math.Ceiling(((element.Parent as FrameworkElement).ActualWidth - element.ActualWidth) / 2);
                int width = (int)element.ActualWidth;
                int height = (int)element.ActualHeight;
                // The bitmap is widened by the offset because Render draws the element at its
                // position within the parent, which starts offset pixels in; rendering is at 96
                // DPI.
                RenderTargetBitmap rtBitmap = new RenderTargetBitmap(width + offsetX, height, 96, 96, PixelFormats.Default);
                RenderImageBackground(rtBitmap, width + offsetX, height); // Render White Background to avoid transparent background in image
                rtBitmap.Render(element);
                // Cuts away the left offset strip, leaving exactly the element's width and height;
                // with the example above, x runs from 50 for 400 pixels.
                return new CroppedBitmap(rtBitmap, new Int32Rect(offsetX, 0, width, height));
            }
            catch (Exception exp)
            {
                // A parameter that is not a FrameworkElement, or has no FrameworkElement parent,
                // fails here, and the caller gets null.
                log4net.l.log.Error(@"BusinessSystemControlsLibrary.ViewModel.LatestAudiogramControlViewModel.GetCroppedToneChartImage()" + exp);
            }
            return null;
        }
        private void OnMenuCopyImageToClipboardCommand(object obj)
        {
            try
            {
                CroppedBitmap cropBmp = GetCroppedToneChartImage(obj);
                if (cropBmp == null)
                {
                    // When no image can be made, the clipboard is emptied so that an older image
                    // is not pasted by mistake.
                    Clipboard.Clear();
                    return;
                }
                using (MemoryStream outStream = new MemoryStream())
                {
                    PngBitmapEncoder enc = new PngBitmapEncoder();
                    enc.Frames.Add(BitmapFrame.Create(cropBmp));
                    // The image is round-tripped through PNG into a System.Drawing bitmap to get a
                    // GDI handle, and the clipboard image is built from that handle.
                    enc.Save(outStream);
                    using (Bitmap bitmap = new Bitmap(outStream))
                    {
                        IntPtr hBitmap = bitmap.GetHbitmap();
                        try
                        {
                            System.Windows.Clipboard.SetImage(Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()));
                        }
                        finally
                        {
                            // Runs in finally so the GDI handle is released even if setting the
                            // clipboard throws.
                            DeleteObject(hBitmap);
                        }
                    }
                }
                // Shows the copied notice for five seconds; each copy starts its own timer, which
                // stops itself after one tick.
                IsCopiedToClipboardVisible = true;
                DispatcherTimer copiedClipboardTimer = new DispatcherTimer();
                copiedClipboardTimer.Interval = new TimeSpan(0, 0, 5);
                copiedClipboardTimer.Tick += (snd, ea) =>
                {
                    IsCopiedToClipboardVisible = false;
                    ((DispatcherTimer)snd).Stop();
                };
                copiedClipboardTimer.Start();
                IsContextMenuOpen = false;
            }
            catch (Exception exp)
            {
                log4net.l.log.Error(@"BusinessSystemControlsLibrary.ViewModel.LatestAudiogramControlViewModel.OnMenuCopyImageToClipboardCommand()" + exp);
            }
        }
        private void OnMenuSaveAsImageCommand(object obj)
        {
            try
            {
                CroppedBitmap cropBmp = GetCroppedToneChartImage(obj);
                if (cropBmp == null)
                {
                    return;
                }
                string fileName;
                BitmapEncoder img;
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.FileName = "image1.png";
                sfd.DefaultExt = ".png";
                // The filter lists png, jpg and gif, and an extension typed outside these three
                // makes the method return below without writing anything.
                sfd.Filter = "Image files ( *.png, *.jpg, *.gif )| *.png; *.jpg; *.gif";
                // ShowDialog returns a nullable bool, and a cancelled dialog returns false, which
                // ends the command here.
                if (sfd.ShowDialog() == false)
                {
                    return;
                }
                fileName = sfd.FileName;
                // The extension is lower-cased so that, for example, IMAGE.PNG still picks the PNG
                // encoder.
                string ext = Path.GetExtension(fileName).ToLower();
                if (ext == ".gif")
                {
                    img = new GifBitmapEncoder();
                }
                else if (ext == ".png")
                {
                    img = new PngBitmapEncoder();
                }
                else if (ext == ".jpg")
                {
                    img = new JpegBitmapEncoder();
                }
                else
                {
                    return;
                }
                img.Frames.Add(BitmapFrame.Create(cropBmp));
                // File.Create replaces any existing file of that name.
                using (Stream stream = File.Create(fileName))
                {
                    img.Save(stream);
                }
            }
            catch (Exception exp)
            {
                log4net.l.log.Error(@"BusinessSystemControlsLibrary.ViewModel.LatestAudiogramControlViewModel.OnMenuSaveAsImageCommand()" + exp);
            }
        }

        private void OnLaunchModuleWithActionClick(object obj)
        {
            try
            {
                // The first click after a quiet period allows one launch.
                if(isFirstTime)
                {
                    isReadyToLanuch = true;
                    isFirstTime = false;
                }
                // Every click disposes the old timer and starts a fresh two-second one, so the
                // quiet period is counted from the last click. For example, a click at 0 s
                // launches, a click at 1 s does nothing and restarts the timer, the timer elapses
                // at 3 s, and a click at 4 s launches again.
                if (Clock != null)
                { Clock.Dispose(); }
                Clock = new System.Timers.Timer() { Interval = 2000 };
                Clock.Start();
                // The handler is attached after Start; this is harmless because the first Elapsed
                // comes two seconds later.
                Clock.Elapsed += Clock_Elapsed;
                if (isReadyToLanuch)
                {
                    Action audiogramAction = LatestAudiogramAction;
                    if (audiogramAction != null && audiogramAction.Module != null)
                    {
                        // The second argument passed to LaunchWithAction is null.
                        audiogramAction.Module.LaunchWithAction(audiogramAction, null);
                    }
                    // Cleared whether or not a module was present, so later clicks wait for the
                    // timer to reset isFirstTime.
                    isReadyToLanuch = false;
                }
            }
            catch (Privevex.Noah.Exceptions.Noah_E_Module_Already_LaunchedException)
            {
                // Only the already-launched exception is handled; it is shown as a localised error
                // box built from the embedded error text for the API's language, and any other
                // exception leaves this method.
                int code;
                string moduleName;
                string message;
                DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_Already_LaunchedException", out code, out moduleName, out message, _businessApi.LanguageID);
                CustomMessageBox.Show(message, moduleName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Clock_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Elapsed is raised on a thread-pool thread, and an event from a timer that has
                // been replaced is ignored by comparing the sender with the current Clock.
                if (sender == Clock)
                {
                    // Makes the next click launch again once two seconds pass with no clicks.
                    isFirstTime = true;
                    Clock.Stop();
                }
            }
            catch
            {

            }
        }
    }
}
