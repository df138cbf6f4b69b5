/*
 * UI tests drive the top-up app through a logged-in screen object. They tap controls by name or
 * visible text, then assert on the rendered text, the printer output file and the captured mail.
 */
using System.IO;
using System.Linq;
using TordaRioHost;
using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class TopUpTests
    {
        [Fact]
        public void DataPackageSaleShowsTheTicketThatPrintsAndGoesByMail()
        {
            // Sets Printer-1 in the profile first, so the later print can be checked for its
            // "[Printer-1]" header.
            var screen = TestApp.LogIn();
            screen.Tap("icono_perfil.png");
            screen.Tap("lblPrinter");
            screen.Tap("etyPrinter");
            screen.Tap("Printer-1");
            screen.Tap("btnApply");
            screen.Menu();
            screen.Tap("Tiempo Aire");
            screen.Tap("Paquetes");
            screen.Tap("stMonto");
            screen.Tap("$100.00");
            screen.Type("etyPhone", "5512345678");
            screen.Tap("btnSend");
            Assert.Contains("Compañía: Telnova", screen.Render());
            screen.Tap("fSuccess");
            Assert.Equal("TicketDialog", screen.Top.GetType().Name);
            Assert.Contains("Saldo Actual: $", screen.Render());
            screen.Tap("btnSee");
            string ticket = screen.Render();
            Assert.Contains("Producto: Telnova 3GB 15 días", ticket);
            // The folio is read from the rendered ticket, so that the same line can be checked in
            // the printer file. First throws if the ticket has no line starting with "Folio: ".
            string folio = ticket.Split('\n').First(l => l.StartsWith("Folio: "));
            screen.Tap("lblPrint");
            Assert.Contains("[Printer-1]\n", File.ReadAllText(BlueToothPrinter.PrinterFile));
            Assert.Contains(folio, File.ReadAllText(BlueToothPrinter.PrinterFile));
            screen.Tap("lblCorreo");
            screen.Type("etyEmail", "recarga@mail.example");
            screen.Tap("btnOk");
            // Passes once the render shows "[btnSee]" again after sending the mail.
            Assert.True(screen.WaitFor("[btnSee]"));
            Assert.NotNull(TestApp.Mail("To: recarga@mail.example"));
        }

        [Fact]
        public void EmptyOrShortPhoneAndShortBalanceShowTheirMessagesAndClearEmptiesTheForm()
        {
            // Logs in as tienda3, whose balance is expected to be too low for the third amount.
            var screen = TestApp.LogIn("tienda3", "tienda123");
            screen.Tap("Tiempo Aire");
            screen.Tap("stMonto");
            screen.Tap("#3");
            // Checks run in this order: empty phone, then a phone shorter than 10 digits, then the
            // balance error #05. Each message is tapped away through fSuccess before the next
            // input.
            screen.Tap("btnSend");
            Assert.Contains("Ingrese el número de teléfono", screen.Render());
            screen.Tap("fSuccess");
            screen.Type("etyPhone", "55123");
            screen.Tap("btnSend");
            Assert.Contains("El teléfono debe tener 10 dígitos", screen.Render());
            screen.Tap("fSuccess");
            screen.Type("etyPhone", "5512345678");
            screen.Tap("btnSend");
            Assert.Contains("Error #05\nSaldo insuficiente\nSaldo Actual: $", screen.Render());
            screen.Tap("fSuccess");
            // btnClear must empty both the phone entry and the product text.
            screen.Tap("btnClear");
            Assert.Contains("[etyPhone] entry \"\"", screen.Render());
            Assert.Contains("[etyProductText] entry \"\"", screen.Render());
        }
    }
}
