/*
 * Keeps the audiogram chart's RegionCode equal to the view model's CountryCode. When the chart
 * loads, the code subscribes to the view model's region change event and copies the code at once.
 * Each later change copies it again.
 */
using System.Windows;
using System.Windows.Controls;
using Privevex.Noah.ExternalComponents;
using BusinessSystemControlsLibrary.ViewModel;
using AudiogramChart = AudiogramChartControl.AudiogramChartControl;

namespace BusinessSystemControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for LatestAudiogramControl.xaml
    /// </summary>
    public partial class LatestAudiogramControl : UserControl
    {
        public LatestAudiogramControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The first copy happens here so the chart has a region before any change is raised. If
        /// DataContext is not a LatestAudiogramControlViewModel, nothing is wired.
        /// </summary>
        private void audiChartControl_Loaded(object sender, RoutedEventArgs e)
        {
            LatestAudiogramControlViewModel _vm = this.DataContext as LatestAudiogramControlViewModel;
            if (_vm != null)
            {
                _vm.RegionChangedEvent += new NoahRegionChanged(_vm_RegionChangedEvent);
                AudiogramChart _audiChart = sender as AudiogramChart;
                if (_audiChart != null)
                {
                    _audiChart.RegionCode = _vm.CountryCode;
                }
            }
        }

        /// <summary>
        /// The sender is not used; the view model is read from DataContext again and its
        /// CountryCode goes to the named chart.
        /// </summary>
        private void _vm_RegionChangedEvent(object sender)
        {
            LatestAudiogramControlViewModel _vm = this.DataContext as LatestAudiogramControlViewModel;
            if (_vm != null)
            {
                audiChartControl.RegionCode = _vm.CountryCode;
            }
        }
    }
}
