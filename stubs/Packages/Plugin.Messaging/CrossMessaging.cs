// Stand-in for the Xam.Plugins.Messaging package and the phone's dialer (not served here): prints
// the call it would place.
using System;

namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static Messaging Current { get; } = new Messaging();
    }

    public class Messaging
    {
        public PhoneDialer PhoneDialer { get; } = new PhoneDialer();
    }

    public class PhoneDialer
    {
        public void MakePhoneCall(string number, string name = null)
        {
            Console.WriteLine($"(appel) {number}{(string.IsNullOrEmpty(name) ? "" : " - " + name)}");
        }
    }
}
