/*
 * Exercises the "Otros Servicios" tiles, opened by their image file names, against the backend's
 * in-memory state. The cases are a card cash-out, a PIN sale and a toll-tag top-up, each comparing
 * balances before and after, plus the validation messages. Screen.Answer supplies the reply to a
 * prompt ahead of the tap that raises it, and TestApp.Start clears any replies left unused. The
 * toll-tag theory edits a product's fee in shared backend state and sets it back in finally.
 */
using System.Linq;
using TordaRioHost;
using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class OtherServicesTests
    {
        /// <summary>
        /// Reads demo's balance straight from the backend, so a value taken before a step can be
        /// compared with one taken after.
        /// </summary>
        static decimal Balance() => TestApp.Backend.State.Users.First(u => u.Login == "demo").Balance;

        /// <summary>
        /// Each call logs in anew, so every tile starts on a fresh App and settings file.
        /// </summary>
        static Screen Open(string tile)
        {
            var screen = TestApp.LogIn();
            screen.Tap("Otros Servicios");
            screen.Tap(tile);
            return screen;
        }

        [Fact]
        public void TokaCashOutWithdrawsFromTheCardAndShowsItsFolio()
        {
            var screen = Open("logo_23_OTHER_SERVICES.png");
            // The first card account supplies both the reference typed and the balance checked.
            // The backend lowers this same object's Balance after the withdrawal.
            var account = TestApp.Backend.State.Toka_Accounts.First();
            decimal before = account.Balance;
            screen.Type("etyProxy", account.Reference);
            screen.Type("etyAmount", "200");
            Screen.Answer("yes");
            screen.Tap("btnNext");
            Screen.Answer("yes");
            screen.Tap("btnSend");
            Assert.Equal("TicketDialog", screen.Top.GetType().Name);
            Assert.Contains("Folio:", screen.Render());
            Assert.Equal(before - 200, account.Balance);
        }

        [Fact]
        public void PinSaleLowersTheBalanceAndShowsTheTicketWithThePin()
        {
            var screen = Open("logo_14_OTHER_SERVICES.png");
            decimal before = Balance();
            screen.Tap("logo_VEL_STF100_OTHER_SERVICES.png");
            screen.Type("etyPhone", "5512345678");
            screen.Tap("btnSend");
            screen.Tap("fSuccess");
            screen.Tap("btnSee");
            Assert.Contains("PIN:", screen.Render());
            Assert.True(Balance() < before);
        }

        // A fractional fee on a device that writes a decimal comma (es-ES) must give the same total.
        [Theory]
        [InlineData("es-MX", "5", "$105.00")]
        [InlineData("es-ES", "7.5", "$107.50")]
        public void TollTagTopUpLowersTheBalanceAndShowsTheIaveTicket(string locale, string fee, string total)
        {
            var product = TestApp.Backend.State.Products.First(p => p.Product_Code == "PEA_IA100");
            try
            {
                // Parsed with the invariant culture so "7.5" reads as seven and a half on any test
                // machine. In the es-ES case the total becomes 100 + 7.5 = $107.50.
                product.Transaction_Fee = decimal.Parse(fee, System.Globalization.CultureInfo.InvariantCulture);
                var screen = Open("logo_5_OTHER_SERVICES.png");
                decimal before = Balance();
                TestApp.OnDevice(locale, () =>
                {
                    screen.Tap("logo_PEA_IA100_OTHER_SERVICES.png");
                    screen.Type("etyTag", "IMDM12345678");
                    screen.Tap("stMonto");
                    // "#0" picks the first amount in the list. That amount is 100, as the balance
                    // check below shows, so with a fee of 5 the total is $105.00.
                    screen.Tap("#0");
                    screen.Tap("btnSend");
                    // Even on the es-ES device, the total is expected with a decimal point.
                    Assert.Contains("Total: " + total, screen.Render());
                    screen.Tap("fSuccess");
                    screen.Tap("btnSee");
                });
                Assert.Contains("Referencia: IMDM12345678", screen.Render());
                // The balance drops by the amount plus the fee, for example 105 in the es-MX case.
                Assert.Equal(before - 100 - product.Transaction_Fee, Balance());
            }
            finally
            {
                // Restores a fee of 5 whether the theory passed or not, because the backend lives
                // for the whole run.
                product.Transaction_Fee = 5;
            }
        }

        [Fact]
        public void EmptyFieldsAndRefusedReferencesShowTheirMessages()
        {
            var screen = Open("logo_5_OTHER_SERVICES.png");
            screen.Tap("logo_PEA_TV100_OTHER_SERVICES.png");
            screen.Tap("btnSend");
            Assert.Contains("Ingrese el número de TAG", screen.Render());
            screen.Tap("fSuccess");
            screen.Type("etyTag", "TV123");
            screen.Tap("btnSend");
            Assert.Contains("Seleccione el monto", screen.Render());

            // Each block calls Open again, so each flow starts from a fresh login.
            screen = Open("logo_14_OTHER_SERVICES.png");
            screen.Tap("logo_VEL_STF100_OTHER_SERVICES.png");
            screen.Tap("btnSend");
            Assert.Contains("Ingrese el número de teléfono", screen.Render());

            // The reference "0000" is refused only at btnSend, after both confirmations have been
            // answered.
            screen = Open("logo_23_OTHER_SERVICES.png");
            screen.Type("etyProxy", "0000");
            screen.Type("etyAmount", "50");
            Screen.Answer("yes");
            screen.Tap("btnNext");
            Screen.Answer("yes");
            screen.Tap("btnSend");
            Assert.Contains("Referencia inválida", screen.Render());
        }
    }
}
