/*
 * Exposes current connectivity and raises ConnectivityChanged with the Plugin.Connectivity handler
 * type.
 */
using Plugin.Connectivity.Abstractions;

namespace Cyribex.Contracts.Services.General
{
    public interface IConnectionService
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}
