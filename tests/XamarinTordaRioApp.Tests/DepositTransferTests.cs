using System;
using System.IO;
using System.Linq;
using TordaRioHost;
using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class DepositTransferTests
    {
        static Screen Open(string option)
        {
            var screen = TestApp.LogIn();
            screen.Menu();
            screen.Tap(option);
            return screen;
        }

        [Fact]
        public void RegisteringADepositMailsTheVoucherToTheOwnersAddress()
        {
            // The random Guid bytes give this run's voucher content that no other run shares, so
            // the Base64 search below can only match this run's mail.
            var image = Path.GetTempFileName();
            File.WriteAllBytes(image, Guid.NewGuid().ToByteArray());
            Environment.SetEnvironmentVariable("TORDARIO_MEDIA_FILE", image);
            try
            {
                var screen = Open("Registrar Depósito");
                screen.Type("etyAmount", "150");
                screen.Type("etyFolio", "F-11");
                screen.Tap("slCaptureImage");
                screen.Tap("btnCapture");
                screen.Tap("btnApply");
                // If the message never appears, the rendered screen becomes the failure message,
                // so the assertion shows what was on screen instead.
                Assert.True(screen.WaitFor("Su depósito fue enviado", 60000), screen.Render());
                var voucher = Convert.ToBase64String(File.ReadAllBytes(image));
                var mail = TestApp.Mail(voucher);
                Assert.Contains("To: depositos.norte@mail.example", mail);
            }
            finally
            {
                // The variable is cleared in finally because it belongs to the whole process:
                // otherwise later tests' camera and gallery calls would still receive this file
                // rather than being treated as cancelled.
                Environment.SetEnvironmentVariable("TORDARIO_MEDIA_FILE", null);
            }
        }

        [Fact]
        public void ADepositWithoutAmountOrVoucherIsNotSent()
        {
            var screen = Open("Registrar Depósito");
            screen.Tap("btnApply");
            Assert.Contains("Ingrese el monto", screen.Render());
            screen.Tap("fSuccess");
            // With the amount and the folio filled but no image captured, the second attempt gets
            // past the amount check and stops at the missing voucher.
            screen.Type("etyAmount", "150");
            screen.Type("etyFolio", "F-12");
            screen.Tap("btnApply");
            Assert.Contains("Agregue el comprobante", screen.Render());
        }

        [Fact]
        public void TransferMovesBalanceFromTheSellerToTheChild()
        {
            var screen = Open("Traspasos");
            var seller = TestApp.Backend.State.Users.Single(u => u.Login == "demo");
            var child = TestApp.Backend.State.Users.Single(u => u.Login == "tienda2");
            // The balances are captured before the transfer so the asserts can check that exactly
            // 25 moved: a seller at 100 must end at 75, and a child at 40 must end at 65.
            decimal sellerBefore = seller.Balance, childBefore = child.Balance;
            screen.Tap("Miscelánea El Sol");
            screen.Type("etyAmount", "25");
            screen.Type("etyNotes", "prueba");
            screen.Tap("btnTransfer");
            screen.Tap("fSuccess");
            Assert.Contains("Transacción exitosa", screen.Render());
            Assert.Equal(sellerBefore - 25, seller.Balance);
            Assert.Equal(childBefore + 25, child.Balance);
        }

        [Fact]
        public void ATransferNeedsAChildAnAmountAndEnoughBalance()
        {
            var screen = Open("Traspasos");
            // Before a child is picked, btnTransfer is absent from the rendered screen, which
            // lists controls by their bracketed ids.
            Assert.DoesNotContain("[btnTransfer]", screen.Render());
            screen.Tap("Miscelánea El Sol");
            screen.Tap("btnTransfer");
            Assert.Contains("Ingrese el monto", screen.Render());
            screen.Tap("fSuccess");
            // The test counts on 999999 being more than the demo seller holds, so this attempt
            // passes the amount check and fails on the balance.
            screen.Type("etyAmount", "999999");
            screen.Type("etyNotes", "prueba");
            screen.Tap("btnTransfer");
            screen.Tap("fSuccess");
            Assert.Contains("Saldo insuficiente", screen.Render());
        }

        [Fact]
        public void ATransferAmountThatDoesNotParseIsLeftAsTyped()
        {
            var screen = Open("Traspasos");
            screen.Tap("Miscelánea El Sol");
            // The text 1.2.3 is not a number, and after Enter the entry must still show it exactly
            // as typed, neither cleared nor reformatted.
            screen.Type("etyAmount", "1.2.3");
            screen.Enter("etyAmount");
            Assert.Contains("[etyAmount] entry \"1.2.3\"", screen.Render());
        }
    }
}
