using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BusinessSystemExternalControlsLibrary.Implementation;

namespace Privevex.Noah.GuiElements.Utillities
{
    /// <summary>
    /// Asks whether a notification opens its web page or its module: one button with each icon.
    /// </summary>
    public static class NotificationSelectionBox
    {
        /// <summary>
        /// The icons are image sources or image URIs. Closing the box chooses neither.
        /// </summary>
        public static void Show(object urlIcon, object moduleIcon, out bool isUrl, out bool isModuleAction)
        {
            bool? url = null;
            Window window = new Window
            {
                Title = DefaultConfigurationData.GetEmbeddedResourceByName("tbOpenWith"),
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(12) };
            panel.Children.Add(MakeButton(urlIcon, "Web", () => { url = true; window.Close(); }));
            panel.Children.Add(MakeButton(moduleIcon, "Module", () => { url = false; window.Close(); }));
            window.Content = panel;
            window.ShowDialog();
            isUrl = url == true;
            isModuleAction = url == false;
        }

        private static Button MakeButton(object icon, string text, Action click)
        {
            ImageSource source = icon as ImageSource;
            if (source == null && icon is string)
            {
                try
                {
                    source = new ImageSourceConverter().ConvertFromString((string)icon) as ImageSource;
                }
                catch (Exception e)
                {
                    log4net.l.log.DebugFormat("NotificationSelectionBox: icon {0}: {1}", icon, e.Message);
                }
            }
            Button button = new Button { Margin = new Thickness(4), MinWidth = 64, MinHeight = 64 };
            button.Content = source == null ? (object)text : new Image { Source = source, Width = 48, Height = 48 };
            button.Click += (s, e) => click();
            return button;
        }
    }
}
