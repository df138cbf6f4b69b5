// Stand-in for the platform project's start-up: Forms.Init's part plus the platform implementations of
// the app's interfaces, registered with DependencyService, and the push receiver.
using System.Net;
using System.Net.Security;
using Xamarin.Forms;
using XamarinTordaRioApp.Interfaces;

namespace TordaRioHost
{
    public static class HostSetup
    {
        static readonly object gate = new object();
        static bool initialized;

        public static void Init()
        {
            lock (gate)
            {
                HostPlatform.Init();
                PushService.Start();
                if (initialized)
                {
                    return;
                }
                DependencyService.Register<IImageChecker, ImageChecker>();
                DependencyService.Register<IToolbarItemBadgeService, ToolbarItemBadgeService>();
                DependencyService.Register<IBlueToothPrinter, BlueToothPrinter>();
                DependencyService.Register<ITextWidth, TextWidth>();
                DependencyService.Register<ICloseApplication, CloseApplication>();
                DependencyService.Register<IChannelNotifications, ChannelNotifications>();
                // The platform's push receiver: a message's data becomes the app's NotificationResponse.
                TordaRioBackend.BackendServer.Pushed += data => XamarinTordaRioApp.AppCode.Constants.NotificationResponse = data;
                // The device trusts the certificate of the mail server that the backend replacement runs.
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None
                    || certificate?.GetCertHashString() == TordaRioBackend.BackendServer.SmtpCertificate.GetCertHashString();
                initialized = true;
            }
        }
    }
}
