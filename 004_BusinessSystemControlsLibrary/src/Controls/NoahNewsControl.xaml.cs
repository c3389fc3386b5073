/*
 * Shows news in an embedded WebBrowser. Every change of LiveNewsUrl calls Navigate. That value is
 * either a Stream or something whose ToString gives a URI. When IsOnline is true, the value must
 * be a Stream, which the control keeps until the next Navigated event disposes it. After a page
 * has loaded, a COM event sink is attached to the underlying browser through the document's
 * service provider and a connection point. Any new window a page asks for is then opened with
 * Process.Start and marked as processed, so the embedded browser opens none itself.
 */
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace BusinessSystemControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for NoahNewsControl.xaml
    /// </summary>
    public partial class NoahNewsControl : UserControl
    {
        #region SHDocVw communication can lock up before web browser event is fired.
        /// <summary>
        /// This COM service provider interface is declared inside the class, so within it the name
        /// hides System.IServiceProvider. The document object is cast to it to reach the browser
        /// that owns it.
        /// </summary>
        [Guid("6d5140c1-7436-11ce-8034-00aa006009fa"),
            InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
            ComImport()]
        internal interface IServiceProvider
        {
            /// <summary>
            /// The result is marshalled as IUnknown so the caller can cast it to the COM interface
            /// it asked for by riid.
            /// </summary>
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);
        }

        /// <summary>
        /// This service ID is passed to QueryService to reach the browser application object behind
        /// the document.
        /// </summary>
        static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");

        /// <summary>
        /// The browser's DWebBrowserEvents dispinterface; only NewWindow is handled.
        /// </summary>
        [Guid("EAB22AC2-30C1-11CF-A7EB-0000C05BAE0B"),
            InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
            ComImport()]
        public interface DWebBrowserEvents
        {
            /// <summary>
            /// The browser raises events through IDispatch by dispatch ID, so this ID must match
            /// the browser's NewWindow ID or the method is never called.
            /// </summary>
            [DispId(107)]
            void NewWindow(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Processed);
        }

        /// <summary>
        /// The sink advised on the browser application; it hands NewWindow to wbEvents_NewWindow.
        /// </summary>
        [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
        private class WebBrowserEventSink : DWebBrowserEvents
        {
            /// <summary>
            /// This back reference lets the COM callback reach the control's instance handler.
            /// </summary>
            private readonly NoahNewsControl _owner;

            public WebBrowserEventSink(NoahNewsControl owner)
            {
                _owner = owner;
            }

            public void NewWindow(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Processed)
            {
                _owner.wbEvents_NewWindow(URL, Flags, TargetFrameName, ref PostData, Headers, ref Processed);
            }
        }

        /// <summary>
        /// The field is non-null once Advise has succeeded. It is checked so the sink is attached
        /// at most once, even though LoadCompleted fires for every page.
        /// </summary>
        private WebBrowserEventSink _eventSink;

        /// <summary>
        /// Advises the sink once the first page has loaded, since SHDocVw can lock up when asked
        /// earlier; new windows the page opens then go to the default browser.
        /// </summary>
        void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                // Before a document exists, or when it is not a COM service provider, this is
                // null. The method then returns and tries again on the next load.
                IServiceProvider serviceProvider = webBrowser.Document as IServiceProvider;
                if (_eventSink != null || serviceProvider == null)
                    return;
                Guid service = SID_SWebBrowserApp;
                Guid iid = typeof(IConnectionPointContainer).GUID;
                // The browser application service is asked for its connection point container.
                IConnectionPointContainer container = (IConnectionPointContainer)serviceProvider.QueryService(ref service, ref iid);
                Guid events = typeof(DWebBrowserEvents).GUID;
                IConnectionPoint connectionPoint;
                // The connection point is looked up by the GUID of DWebBrowserEvents declared
                // above.
                container.FindConnectionPoint(ref events, out connectionPoint);
                WebBrowserEventSink sink = new WebBrowserEventSink(this);
                int cookie;
                connectionPoint.Advise(sink, out cookie);
                // The field is set only after Advise succeeds. If any step above throws, it stays
                // null and the next LoadCompleted retries.
                _eventSink = sink;
            }
            catch (Exception ex)
            {
                // A failure to attach is logged and swallowed, so the page still shows; new
                // windows then just are not redirected.
                log4net.l.log.Error("NoahNewsControl.webBrowser_LoadCompleted: ", ex);
            }
        }
        #endregion

        /// <summary>
        /// The Navigated handler releases a stream handed to the browser. The LoadCompleted handler
        /// attaches the new-window sink.
        /// </summary>
        public NoahNewsControl()
        {
            InitializeComponent();
            webBrowser.Navigated += new NavigatedEventHandler(webBrowser_Navigated);
            webBrowser.LoadCompleted += new LoadCompletedEventHandler(webBrowser_LoadCompleted);
        }

        #region LocalFilePath Dependency Property

        /// <summary>
        /// Local path to news.
        /// </summary>
        public string LocalFilePath
        {
            get { return (string)GetValue(LocalFilePathProperty); }
            set { SetValue(LocalFilePathProperty, value); }
        }
        
        // Using a DependencyProperty as the backing store for LocalFilePath.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LocalFilePathProperty =
            DependencyProperty.Register("LocalFilePath", typeof(string), typeof(NoahNewsControl), new PropertyMetadata(null));

        #endregion

        #region LiveNewsURL Dependency Property

        /// <summary>
        /// Live news URL.
        /// </summary>
        public object LiveNewsUrl
        {
            // The property is typed object because it may hold a Stream or any value whose
            // ToString is a relative or absolute URI.
            get { return GetValue(LiveNewsUrlProperty); }
            set { SetValue(LiveNewsUrlProperty, value); }
        }

        // Using a DependencyProperty as the backing store for LiveNewsURL.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LiveNewsUrlProperty =
            DependencyProperty.Register("LiveNewsUrl", typeof(object), typeof(NoahNewsControl), new PropertyMetadata(null, new PropertyChangedCallback(OnLiveNewsUrlChanged)));

        /// <summary>
        /// This runs on every value change, including a change to null, and passes the new value
        /// straight to Navigate.
        /// </summary>
        private static void OnLiveNewsUrlChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((NoahNewsControl)(sender)).Navigate(args.NewValue);
        }

        private void Navigate(object content)
        {
            try
            {
                // IsOnline is read at the moment LiveNewsUrl changes, so it must be set first to
                // choose the branch.
                if (IsOnline)
                {
                    // Online, the value is cast to Stream; any other type throws and is only
                    // logged. The stream is kept so webBrowser_Navigated can dispose it once the
                    // browser has it.
                    _stream = (Stream)content;
                    webBrowser.NavigateToStream(_stream);
                }
                else
                {
                    // Offline, a Stream is shown but stays owned by the caller. Any other value
                    // becomes a Uri from its ToString; for example, a file path string gives a
                    // file URI. A null value throws here and is logged.
                    Stream arg = content as Stream;
                    if (arg != null)
                        webBrowser.NavigateToStream(arg);
                    else
                        webBrowser.Navigate(new Uri(content.ToString(), UriKind.RelativeOrAbsolute));
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.NoahNewsControl.Navigate " + ex);
            }
        }

        #endregion

        #region IsOnline Dependency Property
        /// <summary>
        /// Is Online flag.
        /// </summary>
        public bool IsOnline
        {
            // The default is false, so Navigate takes the offline branch until this is set.
            get { return (bool)GetValue(IsOnlineProperty); }
            set { SetValue(IsOnlineProperty, value); }
        }

        
        // Using a DependencyProperty as the backing store for IsOnline.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsOnlineProperty =
            DependencyProperty.Register("IsOnline", typeof(bool), typeof(NoahNewsControl), new PropertyMetadata(false));

        #endregion
        
        /// <summary>
        /// This holds the stream shown in online mode. The control owns it from Navigate until the
        /// next Navigated event.
        /// </summary>
        private Stream _stream;
        void webBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            //web browser control release stream
            try
            {
                // After offline navigations the field is null, so nothing is disposed. Setting it
                // to null keeps a second Navigated event from disposing it twice.
                if (_stream != null)
                {
                    _stream.Dispose();
                    _stream = null;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("NoahNewsControl.webBrowser_Navigated: ", ex);
            }
        }

        /// <summary>
        /// The URL opens with the shell's default handler for it. Processed is set to true so the
        /// embedded browser does not open a window of its own.
        /// </summary>
        void wbEvents_NewWindow(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Processed)
        {
            Process.Start(URL);
            Processed = true;
        }
    }
}
