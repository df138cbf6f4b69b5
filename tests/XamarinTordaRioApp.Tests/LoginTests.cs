/*
 * Drives the App's login flow through the Screen helper from TestApp. Each test starts the App
 * with a fresh settings file, types into entries and taps controls by name, then checks the
 * rendered text or the type of the page on top. Alert buttons such as "OK" and "Sí" are tapped by
 * their captions. The remembered-session test relies on Start(keepSettings: true) reusing the
 * settings file the previous start wrote, so its three starts must stay in that order. The last
 * test runs the host as a separate process whose service address points at a port with no backend.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xamarin.Essentials;
using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class LoginTests
    {
        [Fact]
        public void StartShowsTheLoginPageWithTheBackendsLabels()
        {
            var screen = TestApp.Start();
            Assert.Equal("LoginPage", screen.Top.GetType().Name);
            Assert.Contains("[btnStart] (Ingresar)", screen.Render());
        }

        [Fact]
        public void EmptyFieldsAndAWrongPasswordShowTheirMessages()
        {
            var screen = TestApp.Start();
            screen.Tap("btnStart");
            Assert.Contains("Ingrese usuario y contraseña", screen.Render());
            // Dismissing the alert puts the LoginPage back on top before the next input.
            screen.Tap("OK");
            screen.Type("etyUser", "demo");
            screen.Type("etyPass", "wrong");
            screen.Tap("btnStart");
            Assert.Contains("Usuario o contraseña incorrectos", screen.Render());
            screen.Tap("OK");
            Assert.Equal("LoginPage", screen.Top.GetType().Name);
        }

        [Fact]
        public void LogInThenLogOutReturnsToTheLoginPage()
        {
            var screen = TestApp.LogIn();
            Assert.Contains("[lblUser] demo", screen.Render());
            screen.Menu();
            screen.Tap("btnLogout");
            screen.Tap("Sí");
            Assert.Equal("LoginPage", screen.Top.GetType().Name);
        }

        [Fact]
        public void RememberedSessionLogsInOnTheNextStartAndOtherUserClearsTheSavedUser()
        {
            var screen = TestApp.Start();
            screen.Type("etyUser", "demo");
            screen.Type("etyPass", "demo123");
            screen.Type("swRememberSession", "on");
            screen.Tap("btnStart");
            // Reads the settings file that Start named for this test. The typed password must not
            // appear in it, even though the session was remembered.
            Assert.DoesNotContain("demo123", File.ReadAllText(Environment.GetEnvironmentVariable("TORDARIO_SETTINGS_FILE")));

            // keepSettings reuses that same file, so this restart opens straight on MainPage with
            // the remembered session.
            screen = TestApp.Start(keepSettings: true);
            Assert.Equal("MainPage", screen.Top.GetType().Name);
            screen.Menu();
            screen.Tap("btnLogout");
            screen.Tap("Sí");

            // After the logout, a third start still shows the saved user name. Tapping
            // btnOtherUser empties the user entry.
            screen = TestApp.Start(keepSettings: true);
            Assert.Contains("[lblReUser] demo", screen.Render());
            screen.Tap("btnOtherUser");
            Assert.Contains("[etyUser] entry \"\"", screen.Render());
        }

        [Fact]
        public void HelpOpensItsAddressAndTheEyeShowsThePassword()
        {
            var screen = TestApp.Start();
            screen.Tap("btnUrl");
            // Launcher.Opened records the addresses the App opened, and [^1] takes the last one.
            // Both sides are built as Uri, so the comparison goes by the parsed address.
            Assert.Equal(new Uri(TestApp.Backend.BaseUrl + "help"), new Uri(Launcher.Opened[^1]));
            screen.Type("etyPass", "secret");
            // Tapping the eye image shows the entry's text in the render.
            screen.Tap("imgPass");
            Assert.Contains("[etyPass] entry \"secret\"", screen.Render());
        }

        [Fact]
        public void EachMenuOptionOpensItsPage()
        {
            var screen = TestApp.LogIn();
            // Each tuple pairs a menu caption with the page type it must open. The list ends with
            // "Inicio", so the screen finishes back on MainPage.
            foreach (var (option, page) in new[] { ("Tiempo Aire", "TAEPage"), ("Pago de Servicios", "ServicesPage"),
                ("Otros Servicios", "OtherServicesPage"), ("Cobros", "PaymentsPage"), ("Traspasos", "AddTransfersPage"),
                ("Registrar Depósito", "RegisterDeposit"), ("Reimpresión de ticket", "GetTicketPage"), ("Reportes", "ReportsPage"),
                ("Mi Cuenta", "ProfilePage"), ("Inicio", "MainPage") })
            {
                // Each pass opens the menu again, starting from whatever page the previous option
                // opened.
                screen.Menu();
                screen.Tap(option);
                Assert.Equal(page, screen.Top.GetType().Name);
            }
        }

        [Fact]
        public void WithoutABackendTheStartOffersToCloseTheApp()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Port 9 on the loopback address has no backend, so the App's first call fails.
            // Setting the variable on the child's environment overrides any address TestApp put in
            // this process's variables.
            start.Environment["TORDARIO_WS_URL"] = "http://127.0.0.1:9/wsMobile.svc/{0}";
            using var host = Process.Start(start);
            // The host reads commands from standard input, and "tap Aceptar" answers the dialog.
            // Closing the input ends the script, so ReadToEnd returns once the process exits.
            host.StandardInput.WriteLine("tap Aceptar");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Assert.Contains("== CloseAppDialog ==", output);
            Assert.EndsWith("the app closed itself", output.TrimEnd());
        }
    }
}
