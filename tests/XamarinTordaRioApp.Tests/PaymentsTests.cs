using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using TordaRioBackend;
using System.Threading;
using TordaRioHost;
using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class PaymentsTests
    {
        static Screen OpenPayments()
        {
            var screen = TestApp.LogIn();
            screen.Tap("Cobros");
            return screen;
        }

        static void Key(Screen screen, string digits)
        {
            foreach (char digit in digits)
            {
                screen.Tap(digit.ToString());
            }
        }

        static Payment ShowMiratixQr(Screen screen)
        {
            Key(screen, "1500");
            screen.Tap("btnNext");
            screen.Tap("fCancel");
            Assert.Contains("[imgCode] image", screen.Render());
            var payment = TestApp.Backend.State.Payments.Last();
            Assert.Equal(15m, payment.Amount);
            Assert.Equal("", payment.Response_Code);
            return payment;
        }

        [Fact]
        public void MiratixQrPaymentPaidByTheCustomerShowsTheBanksFolio()
        {
            var screen = OpenPayments();
            screen.Tap("tap");
            var payment = ShowMiratixQr(screen);
            var paid = new HttpClient().PostAsync(TestApp.Backend.BaseUrl + "miratix/pay",
                new StringContent("{\"codigoBarras\":\"" + payment.Keys[0] + "\"}")).Result;
            Assert.True(paid.IsSuccessStatusCode);
            Assert.True(screen.WaitFor("Transacción exitosa"));
            Assert.Equal("00", payment.Response_Code);
        }

        [Fact]
        public void WellarioQrPaymentPaidByTheCustomerShowsTheFolioAndACancelledOneIsClosed()
        {
            var images = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(images, "logo_QR_WEL_PAYMENTS.png"), "");
            Environment.SetEnvironmentVariable("TORDARIO_APP_IMAGES", images);
            Screen screen;
            try
            {
                screen = OpenPayments();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORDARIO_APP_IMAGES", null);
            }
            screen.Tap("logo_QR_WEL_PAYMENTS.png");
            Key(screen, "20");
            screen.Tap("btnNext");
            Assert.Contains("[imgCode] image", screen.Render());
            var payment = TestApp.Backend.State.Payments.Last();
            Assert.Equal(20m, payment.Amount);
            string data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"client\":" + payment.Client_ID + ",\"reference\":\"" + payment.Reference + "\"}"));
            Assert.True(new HttpClient().GetAsync(TestApp.Backend.BaseUrl + "wellario/pay?data=" + Uri.EscapeDataString(data)).Result.IsSuccessStatusCode);
            Assert.True(screen.WaitFor("Transacción exitosa"));
            Assert.Equal("00", payment.Response_Code);
            screen.Tap("btnBack");
            Key(screen, "20");
            screen.Tap("btnNext");
            payment = TestApp.Backend.State.Payments.Last();
            screen.Tap("btnCancel");
            Assert.Equal("205", payment.Response_Code);
        }

        [Fact]
        public void AZeroAmountIsRefusedAndCancelReversesTheMiratixCharge()
        {
            var screen = OpenPayments();
            screen.Tap("tap");
            screen.Tap("btnNext");
            Assert.Contains("El monto debe ser mayor a cero", screen.Render());
            screen.Tap("fSuccess");
            var payment = ShowMiratixQr(screen);
            screen.Tap("btnCancel");
            Assert.True(screen.WaitFor("[btnNext]"));
            Assert.True(SpinWait.SpinUntil(() => payment.Response_Code == "205", 5000));
        }
    }
}
