using System.Windows;
using System.Windows.Controls;
using Privevex.Noah.ExternalComponents.Interfaces;

namespace Privevex.Noah.ExternalComponents.Common
{
    /// <summary>
    /// Base of the Noah Mobile controls: the configuration they edit (ConfigService), and the Ok and
    /// Cancel events their buttons raise for the host, which submits or drops the changes.
    /// </summary>
    public class NoahMobileControl : UserControl
    {
        public static readonly DependencyProperty ConfigServiceProperty =
            DependencyProperty.Register("ConfigService", typeof(INoahMobileConfigurationService), typeof(NoahMobileControl), new PropertyMetadata(null));

        /// <summary>
        /// Collapsed where the control sits inside another one that has its own buttons.
        /// </summary>
        public static readonly DependencyProperty ButtonsVisibilityProperty =
            DependencyProperty.Register("ButtonsVisibility", typeof(Visibility), typeof(NoahMobileControl), new PropertyMetadata(Visibility.Visible));

        public static readonly RoutedEvent OkEvent =
            EventManager.RegisterRoutedEvent("Ok", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(NoahMobileControl));

        public static readonly RoutedEvent CancelEvent =
            EventManager.RegisterRoutedEvent("Cancel", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(NoahMobileControl));

        public INoahMobileConfigurationService ConfigService
        {
            get { return (INoahMobileConfigurationService)GetValue(ConfigServiceProperty); }
            set { SetValue(ConfigServiceProperty, value); }
        }

        public Visibility ButtonsVisibility
        {
            get { return (Visibility)GetValue(ButtonsVisibilityProperty); }
            set { SetValue(ButtonsVisibilityProperty, value); }
        }

        public event RoutedEventHandler Ok
        {
            add { AddHandler(OkEvent, value); }
            remove { RemoveHandler(OkEvent, value); }
        }

        public event RoutedEventHandler Cancel
        {
            add { AddHandler(CancelEvent, value); }
            remove { RemoveHandler(CancelEvent, value); }
        }

        protected void OnOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(OkEvent, this));
        }

        protected void OnCancel(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CancelEvent, this));
        }
    }
}
