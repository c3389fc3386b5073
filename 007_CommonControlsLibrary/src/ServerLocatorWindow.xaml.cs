using System.Net;
using System.Threading.Tasks;
using System.Windows;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Implementation;

namespace CommonControlsLibrary
{
    /// <summary>
    /// Lists the Noah servers on the local network; OK puts the chosen one's host name into
    /// ServerProperty.ServerName.
    /// </summary>
    public partial class ServerLocatorWindow : Window
    {
        public ServerLocatorWindow()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            int port = new BusinessSystemSettings().GetBroadcastPort();
            Task.Run(() => ServerLocator.Find(IPAddress.Broadcast, port, 2000)).ContinueWith(found => Dispatcher.Invoke(() =>
            {
                searchText.Text = found.Exception == null ? found.Result.Count + " server(s) found" : found.Exception.InnerException.Message;
                if (found.Exception == null)
                    serverList.ItemsSource = found.Result;
            }));
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            NoahServerInfo server = serverList.SelectedItem as NoahServerInfo;
            if (server == null)
                return;
            ServerProperty.ServerName = server.HostName;
            DialogResult = true;
        }
    }
}
