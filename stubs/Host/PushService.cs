// Stand-in for the device's push service: on start it saves the device's push token, taken from env
// TORDARIO_FCM_TOKEN, in Settings.FCMToken, where the app reads it.
using System;
using XamarinTordaRioApp.Utils;

namespace TordaRioHost
{
    public static class PushService
    {
        public static void Start()
        {
            string token = Environment.GetEnvironmentVariable("TORDARIO_FCM_TOKEN");
            if (!string.IsNullOrEmpty(token))
            {
                Settings.FCMToken = token;
            }
        }
    }
}
