/*
 * Shows a file preview in its own window, placed so that it lines up beside a host user control.
 * The constructor stores a leftmost control that serves as the horizontal origin.
 * PlaceFastViewWindow then sizes the window to span from that control to a target control, and
 * from the target's top down to the bottom of the parent window. It converts screen pixels to WPF
 * units with a scaling factor that is computed once and cached in a static field shared by all
 * instances. Setting FileName feeds the preview, and collapsing the expander closes the window.
 * Closing sets IsClosed and raises CloseEvent, and the open button raises OpenEvent with the
 * current file name.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;

namespace PatientManagerControlsLibrary.View
{
    /// <summary>
    /// Interaction logic for FastViewWindow.xaml
    /// </summary>
    public partial class FastViewWindow : Window, IFastViewWindow
    {
        /// <summary>
        /// Its top-left corner is the origin that PlaceFastViewWindow measures the window's left
        /// edge and width from.
        /// </summary>
        private readonly UserControl _leftmostUserControl;

        public FastViewWindow(UserControl leftmostUserControl)
        {
            try
            {
                _leftmostUserControl = leftmostUserControl;

                InitializeComponent();

                // Only Window_Closed sets this to true, so callers can check whether this instance
                // has already been closed.
                IsClosed = false;

                OpenIcon.ToolTip = DefaultConfigurationData.GetEmbeddedResourceByName("OpenInAnotherApplication");
            }
            catch (Exception e)
            {
                // Logs the failure and rethrows it, so a failed construction still reaches the
                // caller.
                log4net.l.log.ErrorFormat("FastViewWindow.FastViewWindow: Exception caught: {0}", e);
                throw;
            }
        }

        public Window Window
        {
            get { return this; }
        }

        public bool IsClosed
        { get; private set; }

        public string Header
        {
            set { Expander.Header = value; }
        }

        /// <summary>
        /// The index values passed to this come from DeviceCap: 10 is the logical screen height and
        /// 117 is the desktop height.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        public enum DeviceCap
        {
            /// <summary>
            /// Height, in raster lines, of the screen.
            /// </summary>
            VERTRES = 10,

            /// <summary>
            /// Height, in raster lines, of the desktop; for example, 1024 for a resolution of 1024 × 768.
            /// </summary>
            DESKTOPVERTRES = 117,
        }

        /// <summary>
        /// Zero means not yet computed; PlaceFastViewWindow fills it on first use, and every later
        /// window reuses the value.
        /// </summary>
        static double _screenScalingFactor;
        double GetScreenScalingFactor()
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                try
                {
                    var dpiX = g.DpiX;
                    var desktop = g.GetHdc();

                    double LogicalScreeninch = GetDeviceCaps(desktop, 10);
                    double PhysicalScreenHeight = GetDeviceCaps(desktop, 117);

                    double ScalingFactor;
                    // When both heights agree, the factor comes from the DPI against the 96 DPI
                    // baseline, e.g. 120 DPI gives 1.25. Otherwise it comes from the height ratio,
                    // e.g. 1080 / 864 gives 1.25.
                    if (PhysicalScreenHeight == LogicalScreeninch)
                    {
                        ScalingFactor = dpiX/96;
                    }
                    else
                    {
                        ScalingFactor = PhysicalScreenHeight/LogicalScreeninch;
                    }

                    g.ReleaseHdc(desktop);
                    return ScalingFactor;
                }
                catch (Exception e)
                {
                    log4net.l.log.ErrorFormat("FastViewWindow.GetScreenScalingFactor: Exception caught: {0}", e);
                    throw;
                }
            }
        }

        public void PlaceFastViewWindow(UserControl userControl)
        {
            try
            {
                var parentWindow = Window.GetWindow(userControl);
                if (parentWindow == null)
                    return;

                if (_screenScalingFactor == 0)
                    _screenScalingFactor = GetScreenScalingFactor();

                // A zero factor would turn the divisions below into infinities, so it is replaced
                // by 1.0 and logged.
                if (_screenScalingFactor == 0)
                {
                    _screenScalingFactor = 1.0;

                    log4net.l.log.ErrorFormat("FastViewWindow.PlaceFastViewWindow: _screenScalingFactor was zero.");
                }

                // Both points are relative to the parent window's content, which must be a Panel;
                // any other content makes the cast throw.
                var targetPoint = userControl.TransformToAncestor((Visual)(Panel)parentWindow.Content).Transform(new Point(0, 0));
                var originPoint = _leftmostUserControl.TransformToAncestor((Visual)(Panel)parentWindow.Content).Transform(new Point(0, 0));

                var windowHeight = parentWindow.ActualHeight;

                //borders are 10 px total
                //title is 29 px total
                //preview header is ~50
                Width = targetPoint.X - originPoint.X - 10 - 1;

                // Example: a window height of 800 and a target Y of 200 give 800 - 200 - 79 + 1 =
                // 522.
                Height = windowHeight - targetPoint.Y - 29 - 50 + 1;

                var leftPoint = _leftmostUserControl.PointToScreen(originPoint);
                // PointToScreen yields physical pixels, so dividing converts them to WPF units,
                // e.g. (299 + 1) / 1.5 = 200.
                Left = (leftPoint.X + 1) / _screenScalingFactor;

                var topPoint = userControl.PointToScreen(new Point(0, 0));
                Top = topPoint.Y / _screenScalingFactor;
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("FastViewWindow.PlaceFastViewWindow: Exception caught: {0}", e);
                throw;
            }
        }

        public string FileName
        {
            set
            {
                PreviewControl.FileName = value;

                // A null or empty name hides the content area instead of showing an empty preview.
                ContentControl.Visibility = String.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public event Action CloseEvent;
        public event Action<string> OpenEvent;

        private void Window_Closed(object sender, EventArgs e)
        {
            IsClosed = true;

            if (CloseEvent != null)
                CloseEvent();
        }

        private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
        {
            // Close triggers Window_Closed, which marks the window closed and raises CloseEvent.
            Close();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hands the preview's current file name to subscribers; nothing happens if none
                // are attached.
                if (OpenEvent != null)
                    OpenEvent(PreviewControl.FileName);
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("FastViewWindow.ButtonBase_OnClick: Exception caught: {0}", ex);
                throw;
            }
        }
    }
}
