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

        public static Screen Start()
        {
            _ = Backend;
            Environment.SetEnvironmentVariable("TORDARIO_SETTINGS_FILE", Path.Combine(Path.GetTempPath(), "tordario-test-" + Guid.NewGuid().ToString("N") + ".json"));
            PopupNavigation.Instance.PopAllAsync(false);
            lock (HostPlatform.Answers)
            {
                HostPlatform.Answers.Clear();
            }
            return Screen.Start();
        }

        public static Screen LogIn(string user = "demo", string password = "demo123")
        {
            var screen = Start();
            screen.Type("etyUser", user);
            screen.Type("etyPass", password);
            screen.Tap("btnStart");
            screen.WaitFor("== MainPage");
            Assert.Equal("MainPage", screen.Top.GetType().Name);
            return screen;
        }
    }
}
