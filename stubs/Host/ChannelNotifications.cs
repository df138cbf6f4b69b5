// Stand-in for the platform's IChannelNotifications: the app's notification channel is on unless the
// device setting env TORDARIO_NOTIFICATIONS is "off".
using System;
using XamarinTordaRioApp.Interfaces;

namespace TordaRioHost
{
    public class ChannelNotifications : IChannelNotifications
    {
        public bool isChannelEnabled()
        {
            return !string.Equals(Environment.GetEnvironmentVariable("TORDARIO_NOTIFICATIONS"), "off", StringComparison.OrdinalIgnoreCase);
        }
    }
}
