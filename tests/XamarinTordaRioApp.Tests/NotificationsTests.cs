/*
 * Checks push notifications after a login with TORDARIO_FCM_TOKEN set. The backend stores that
 * token for user demo, the toolbar badge counts unread items, and opening one shows a popup.
 * Opening also sets that item's backend status to 2 and the App's counter to 0. The variable is
 * cleared in finally, and since tests run one at a time, later logins start with no token.
 */
using System;
using System.Linq;
using TordaRioHost;
using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class NotificationsTests
    {
        [Fact]
        public void WithAPushTokenTheBadgeCountsUnreadNotificationsAndOpeningOneMarksItRead()
        {
            Environment.SetEnvironmentVariable("TORDARIO_FCM_TOKEN", "device-token-demo");
            try
            {
                var screen = TestApp.LogIn();
                Assert.Equal("device-token-demo", TestApp.Backend.State.Tokens["demo"]);
                Assert.Contains("[btnNotifications] toolbar  (badge 1)", screen.Render());
                screen.Tap("btnNotifications");
                string list = screen.Render();
                Assert.Contains("Horario de fin de año", list);
                Assert.DoesNotContain("Bienvenido", list);
                screen.Tap("Nuevos paquetes");
                string popup = screen.Render();
                Assert.StartsWith("== NotificationDialog", popup);
                Assert.Contains("[iNotification] image", popup);
                Assert.Equal(2, TestApp.Backend.State.Notifications.First(n => n.NL_ID == 1).Status);
                Assert.Equal(0, AppCode.Constants.countNotifications);
                screen.Tap("btnBack");
                Assert.Equal("NotificationsPage", screen.Top.GetType().Name);
                // Back leaves the list, and with nothing unread the badge text is gone.
                screen.Back();
                Assert.DoesNotContain("(badge", screen.Render());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORDARIO_FCM_TOKEN", null);
            }
        }
    }
}
