/*
 * Covers the "Cobros" QR payments. The amount is keyed digit by digit, the QR value is read from
 * the rendered barcode line, and the customer's side is played by calling the backend over HTTP.
 * Each test follows the newest entry in the backend's Payments list. Its Response_Code goes from
 * "" to "00" when paid and to "205" when cancelled. WaitFor or polling is used wherever the App
 * learns the outcome after the tap.
 */
using System;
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

        /// <summary>
        /// Taps one keypad key per character, so "1500" is four taps.
        /// </summary>
        static void Key(Screen screen, string digits)
        {
            foreach (char digit in digits)
            {
                screen.Tap(digit.ToString());
            }
        }

        /// <summary>The value of the QR on screen, as the customer's phone reads it.</summary>
        static string Qr(Screen screen)
        {
            // Takes the first render line holding the barcode marker and returns everything after
            // "QR_CODE ".
            return screen.Render().Split('\n').First(l => l.Contains("[imgCode] barcode QR_CODE ")).Split("QR_CODE ")[1];
        }

        static Payment ShowMiratixQr(Screen screen)
        {
            // These keys are read in cents: 1500 becomes 15.00, which the checks below confirm on
            // screen and in the backend.
            Key(screen, "1500");
            screen.Tap("btnNext");
            screen.Tap("fCancel");
            Assert.Contains("[lblTotal] $15.00", screen.Render());
            var payment = TestApp.Backend.State.Payments.Last();
            Assert.Equal(15m, payment.Amount);
            // An empty code marks a charge the customer has not paid yet.
            Assert.Equal("", payment.Response_Code);
            return payment;
        }

        [Fact]
        public void MiratixQrPaymentPaidByTheCustomerShowsTheBanksFolio()
        {
            var screen = OpenPayments();
            screen.Tap("Cobro QR Miratix");
            var payment = ShowMiratixQr(screen);
            var paid = new HttpClient().PostAsync(TestApp.Backend.BaseUrl + "miratix/pay",
                new StringContent("{\"codigoBarras\":\"" + Qr(screen).Split('|')[0] + "\"}")).Result;
            Assert.True(paid.IsSuccessStatusCode);
            // The App notices the payment on its own, so the test waits for the message before
            // checking the code is "00".
            Assert.True(screen.WaitFor("Transacción exitosa"));
            Assert.Equal("00", payment.Response_Code);
            screen.Tap("btnSee");
            Assert.Contains("Folio: " + payment.Folio, screen.Render());
        }

        [Fact]
        public void WellarioQrPaymentPaidByTheCustomerShowsTheFolioAndACancelledOneIsClosed()
        {
            var screen = OpenPayments();
            screen.Tap("Cobro QR Wellario");
            // Here "20" makes an amount of 20, not 0.20 as the cents reading used for Miratix
            // would give.
            Key(screen, "20");
            screen.Tap("btnNext");
            var payment = TestApp.Backend.State.Payments.Last();
            Assert.Equal(20m, payment.Amount);
            // The QR is a URL whose data parameter is Base64. Decoding it confirms that the text
            // "wellario-key-0001" is not carried in the code.
            Assert.DoesNotContain("wellario-key-0001", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(Qr(screen).Split("data=")[1])));
            // Requesting the QR address plays the customer paying.
            Assert.True(new HttpClient().GetAsync(Qr(screen)).Result.IsSuccessStatusCode);
            Assert.True(screen.WaitFor("Transacción exitosa"));
            Assert.Equal("00", payment.Response_Code);
            screen.Tap("btnBack");
            Key(screen, "20");
            screen.Tap("btnNext");
            payment = TestApp.Backend.State.Payments.Last();
            // A second charge is cancelled before it is paid, which leaves code "205".
            screen.Tap("btnCancel");
            Assert.Equal("205", payment.Response_Code);
        }

        [Fact]
        public void WellarioQrIsShownWhenTheFeeHasCents()
        {
            var product = TestApp.Backend.State.Products.Single(p => p.Product_Code == "QR_WEL");
            // A fee with cents must still let the QR render as the pay URL. The finally block sets
            // the fee back to 0.
            product.Transaction_Fee = 2.5m;
            try
            {
                var screen = OpenPayments();
                screen.Tap("Cobro QR Wellario");
                Key(screen, "20");
                screen.Tap("btnNext");
                Assert.Contains("[imgCode] barcode QR_CODE " + TestApp.Backend.BaseUrl + "wellario/pay?data=", screen.Render());
                screen.Tap("btnCancel");
            }
            finally
            {
                product.Transaction_Fee = 0;
            }
        }

        [Fact]
        public void MiratixKeysMakeTheSameAmountOnADeviceWithADecimalComma()
        {
            var screen = OpenPayments();
            screen.Tap("Cobro QR Miratix");
            // Only the keying runs under es-ES. "1550" read as cents is 15.50, shown with that
            // device's decimal comma.
            TestApp.OnDevice("es-ES", () => Key(screen, "1550"));
            Assert.Contains("[lblTotal] 15,50", screen.Render());
        }

        [Fact]
        public void AZeroAmountIsRefusedAndCancelReversesTheMiratixCharge()
        {
            var screen = OpenPayments();
            screen.Tap("Cobro QR Miratix");
            // With no keys tapped the amount is zero, which the App refuses before creating any
            // charge.
            screen.Tap("btnNext");
            Assert.Contains("El monto debe ser mayor a cero", screen.Render());
            screen.Tap("fSuccess");
            var payment = ShowMiratixQr(screen);
            screen.Tap("btnCancel");
            Assert.True(screen.WaitFor("[btnNext]"));
            // The reversal reaches the backend after the screen changes, so its code is polled for
            // up to 5000 ms.
            Assert.True(SpinWait.SpinUntil(() => payment.Response_Code == "205", 5000));
        }
    }
}
