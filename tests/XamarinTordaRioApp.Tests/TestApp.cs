// Starts the real App on the stand-in host against one backend replacement for the whole run, each
// test with its own settings file, and signs a user in through the LoginPage.
using System;
using System.IO;
using Rg.Plugins.Popup.Services;
using TordaRioBackend;
using TordaRioHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XamarinTordaRioApp.Tests
{
    static class TestApp
    {
        static readonly Lazy<BackendServer> backend = new Lazy<BackendServer>(() =>
        {
            var server = BackendServer.Start();
            Environment.SetEnvironmentVariable("TORDARIO_WS_URL", server.WsUrl);
            return server;
        });

        public static BackendServer Backend => backend.Value;

        /// <summary>Starts the App; with keepSettings, on the settings the last start left (a restart of the device's app).</summary>
        public static Screen Start(bool keepSettings = false)
        {
            _ = Backend;
            if (!keepSettings)
            {
                Environment.SetEnvironmentVariable("TORDARIO_SETTINGS_FILE", Path.Combine(Path.GetTempPath(), "tordario-test-" + Guid.NewGuid().ToString("N") + ".json"));
            }
            PopupNavigation.Instance.PopAllAsync(false);
            lock (HostPlatform.Answers)
            {
                HostPlatform.Answers.Clear();
            }
            return Screen.Start();
        }

        /// <summary>The first mail the SMTP server in stubs/ stored that holds the text, waiting for it to arrive.</summary>
        public static string Mail(string text)
        {
            for (int i = 0; i < 300; i++)
            {
                foreach (var file in Directory.GetFiles(Backend.MailDir))
                {
                    string mail = File.ReadAllText(file);
                    if (mail.Contains(text))
                    {
                        return mail;
                    }
                }
                System.Threading.Thread.Sleep(100);
            }
            return null;
        }

        /// <summary>Runs the steps on a device in another locale: es-ES writes a decimal comma, fr-FR "DÉC" for December.</summary>
        public static void OnDevice(string locale, Action steps)
        {
            // The platform sets its own locale when it starts, so it is started first.
            HostPlatform.Init();
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(locale);
            try
            {
                steps();
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        public static Screen LogIn(string user = "demo", string password = "demo123")
        {
            var screen = Start();
            screen.Type("etyUser", user);
            screen.Type("etyPass", password);
            screen.Tap("btnStart");
            Assert.True(screen.WaitFor("== MainPage "));
            screen.Settle();
            return screen;
        }
    }
}
