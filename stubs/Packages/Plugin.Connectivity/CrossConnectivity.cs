// Stand-in for the Xam.Plugin.Connectivity package (not served here): reports the machine's own
// network state and its changes.
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new Connectivity();
    }

    internal class Connectivity : IConnectivity
    {
        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public Connectivity()
        {
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
        }

        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public class ConnectivityChangedEventArgs : System.EventArgs
    {
        public bool IsConnected { get; set; }
    }

    /// <summary>
    /// The package's IConnectivity also has members such as ConnectionTypes and IsReachable. This
    /// stub keeps only these two.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}
