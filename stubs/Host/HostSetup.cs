// Stand-in for the platform project's start-up: Forms.Init's part plus the platform implementations of
// the app's interfaces, registered with DependencyService.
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
                initialized = true;
            }
        }
    }
}
