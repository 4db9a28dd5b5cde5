/*
 * Starts a phone call to one fixed number through the current platform's Plugin.Messaging phone
 * dialer.
 */
using Cyribex.Contracts.Services.General;
using Plugin.Messaging;

namespace Cyribex.Services.General
{
    public class PhoneService : IPhoneService
    {
        public void MakePhoneCall()
        {
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            phoneDialer.MakePhoneCall("080000000000", null);
        }
    }
}
