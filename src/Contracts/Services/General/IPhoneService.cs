/*
 * Starts a phone call; the method takes no number argument.
 */
namespace Cyribex.Contracts.Services.General
{
    public interface IPhoneService
    {
        void MakePhoneCall();
    }
}
