/*
 * Covers bill payments under "Pago de Servicios". The cases are a reference with a verification
 * digit, a scanned reference with a partial amount, an order picked from an account's list, and
 * the messages for empty, short or unknown references. Each flow enters the reference, validates
 * it with btnNext, then pays with btnSend, with fSuccess dismissing each message and a
 * TicketDialog at the end. Scanned text comes from TORDARIO_SCAN_TEXT, which is cleared once the
 * scan is done. One test adds a product to the shared backend list and removes it in finally.
 */
using System;
using TordaRioBackend;
using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void BillWithVerificationDigitIsValidatedPaidAndTicketed()
        {
            var screen = TestApp.LogIn();
            screen.Tap("Pago de Servicios");
            screen.Tap("lblMoreServicesPri");
            screen.Tap("Telefonía Hogar");
            screen.Type("etyReference", "5512345678");
            screen.Type("etyAmount", "100");
            screen.Tap("btnNext");
            // The first btnNext asks for the digit instead of validating the reference.
            Assert.Contains("[fMessage] Ingrese el dígito verificador", screen.Render());
            screen.Tap("fSuccess");
            // With the digit the reference validates. The total of $108.00 for the typed 100 means
            // $8.00 is added on top.
            screen.Type("etyDV", "6");
            screen.Tap("btnNext");
            Assert.Contains("[lblTotal] Total: $108.00", screen.Render());
            // This product returns no customer name, so the label ends right after "nombre:".
            Assert.Contains("[lblName] nombre:\n", screen.Render());
            screen.Tap("btnSend");
            Assert.Contains("Referencia: 5512345678", screen.Render());
            screen.Tap("fSuccess");
            Assert.Equal("TicketDialog", screen.Top.GetType().Name);
            screen.Tap("btnSee");
            Assert.Contains("Producto: Telefonía Hogar", screen.Render());
            Assert.Contains("Total: $108.00", screen.Render());
        }

        [Fact]
        public void EcogasTileTakesAScannedReferenceAndAPartialPaymentUpToWhatIsOwed()
        {
            Environment.SetEnvironmentVariable("TORDARIO_SCAN_TEXT", "70011223");
            var screen = TestApp.LogIn();
            screen.Tap("Pago de Servicios");
            screen.Tap("ECOGAS");
            screen.Tap("Ecogas");
            // Tapping the barcode image reads the scan text set above. It is cleared right after
            // so it cannot reach later steps or tests.
            screen.Tap("imgBarcode");
            Environment.SetEnvironmentVariable("TORDARIO_SCAN_TEXT", null);
            screen.Tap("btnNext");
            Assert.Contains("[lblName] Héctor Vega", screen.Render());
            // imgAmount opens the amount entry for a partial payment. 100000 is more than is owed,
            // so it is refused.
            screen.Tap("imgAmount");
            screen.Type("etyAmount", "100000");
            screen.Tap("btnOk");
            Assert.Contains("El monto debe ser mayor a cero y no mayor a ", screen.Render());
            screen.Tap("fSuccess");
            screen.Tap("imgAmount");
            screen.Type("etyAmount", "10");
            screen.Tap("btnOk");
            // Paying 10 gives a total of $19.00, so $9.00 is added on top.
            Assert.Contains("[lblTotal] Total: $19.00", screen.Render());
            screen.Tap("btnSend");
            screen.Tap("fSuccess");
            Assert.Equal("TicketDialog", screen.Top.GetType().Name);
        }

        // es-ES writes a decimal comma; the order amount must read the same there. Paying an order
        // removes it, so each case pays its own.
        [Theory]
        [InlineData("es-MX", "4501", "$356.00")]
        [InlineData("es-ES", "4502", "$134.50")]
        public void OriflameAccountPaysTheOrderChosenFromItsList(string locale, string order, string total)
        {
            var screen = TestApp.LogIn();
            screen.Tap("Pago de Servicios");
            screen.Tap("lblMoreServicesPri");
            screen.Tap("Oriflame");
            screen.Type("etyReference", "80012345");
            screen.Tap("btnNext");
            // Only opening the account list and picking the order run under the locale. The total
            // is checked afterwards.
            TestApp.OnDevice(locale, () =>
            {
                screen.Tap("etyOriflameAccount");
                screen.Tap("Pedido: " + order);
            });
            Assert.Contains("[lblTotal] Total: " + total, screen.Render());
            screen.Tap("btnSend");
            screen.Tap("fSuccess");
            Assert.Equal("TicketDialog", screen.Top.GetType().Name);
        }

        [Fact]
        public void AShortScannedCodeOrALoneDecimalPointLeavesTheFieldsUsable()
        {
            // A product added only for this test and removed from the shared list in finally.
            var product = new Product { SPT_ID = 2, Brand_Code = "LUZ", Brand_Name = "Luz Nacional", Product_Code = "PS_ABOE", Product_Allias = "Abono Referenciado", Product_Name = "Abono Referenciado" };
            TestApp.Backend.State.Products.Add(product);
            // This scanned text leaves the reference empty, so btnNext asks for it.
            Environment.SetEnvironmentVariable("TORDARIO_SCAN_TEXT", "$$$1234");
            try
            {
                var screen = TestApp.LogIn();
                screen.Tap("Pago de Servicios");
                screen.Tap("lblMoreServicesPri");
                screen.Tap("Abono Referenciado");
                screen.Tap("imgBarcode");
                screen.Tap("btnNext");
                Assert.Contains("[fMessage] Ingrese la referencia", screen.Render());
                screen.Tap("fSuccess");
                // A lone "." must stay in the entry exactly as typed.
                screen.Type("etyAmount", ".");
                Assert.Contains("[etyAmount] entry \".\"", screen.Render());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORDARIO_SCAN_TEXT", null);
                TestApp.Backend.State.Products.Remove(product);
            }
        }

        [Fact]
        public void EmptyOrUnknownReferenceShowsItsMessage()
        {
            var screen = TestApp.LogIn();
            screen.Tap("Pago de Servicios");
            screen.Tap("lblMoreServicesPri");
            screen.Tap("Luz Nacional");
            screen.Type("etyAmount", "100");
            screen.Tap("btnNext");
            Assert.Contains("[fMessage] Ingrese la referencia", screen.Render());
            screen.Tap("fSuccess");
            // The backend refuses this reference with error #06, shown together with its text.
            screen.Type("etyReference", "000000000000");
            screen.Tap("btnNext");
            Assert.Contains("Error #06\nReferencia inválida o no encontrada", screen.Render());
        }
    }
}
