/*
 * Wraps the connectivity plugin's shared instance: IsConnected reads the plugin's current state,
 * and every plugin change event is re-raised as this service's ConnectivityChanged, with this
 * service as the sender.
 */
using Cyribex.Contracts.Services.General;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Cyribex.Services.General
{
    public class ConnectionService : IConnectionService
    {
        private readonly IConnectivity _connectivity;
        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public ConnectionService()
        {
            _connectivity = CrossConnectivity.Current;
            _connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Builds new event args that carry only IsConnected from the plugin's args; the
            // null-conditional skips raising when nothing has subscribed.
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsConnected });
        }

        public bool IsConnected
        {
            get { return _connectivity.IsConnected; }
        }
    }
}
