/*
 * Tests the "Reportes" screens and the ticket reprint against demo's seeded history in the
 * backend. Dates are chosen by queuing them with Screen.Answer just before tapping the field or
 * button that asks for them. Several tests run inside TestApp.OnDevice, where fr-FR writes the
 * month as "DÉC" while amounts keep the format the assertions expect. Tests that add rows to the
 * backend's shared lists do so under State.Lock, and the added payment is removed in finally. The
 * reprint test sends printed output to a temporary file named by TORDARIO_PRINTER_FILE.
 */
using System;
using System.IO;
using System.Linq;
using TordaRioBackend;
using TordaRioHost;
using Xunit;

namespace XamarinTordaRioApp.Tests
{
    public class ReportsTests
    {
        // The seeded history of demo (client 1001): sales on 2026-12-20, a transfer received on the
        // 21st, a transfer sent and two QR payments settled by deposit 501 on the 22nd.
        static TordaRioHost.Screen Report(string button)
        {
            // Every call logs in afresh, so each report starts on a new App.
            var screen = TestApp.LogIn();
            screen.Tap("Reportes");
            screen.Tap(button);
            return screen;
        }

        /// <summary>
        /// Looked up on every use, so it reflects changes made to the backend under the lock.
        /// </summary>
        static User Demo => TestApp.Backend.State.Users.First(u => u.Login == "demo");

        [Fact]
        public void BalanceShowsTheCurrentBalanceAndReloadsIt()
        {
            var screen = Report("btnBalance");
            Assert.Contains("[fClient] Abarrotes La Esperanza", screen.Render());
            // Formatted with AppCode.Constants.cultureInfo, so the expected text does not depend
            // on the test machine's culture.
            Assert.Contains("[lblBalance] " + Demo.Balance.ToString("c", AppCode.Constants.cultureInfo), screen.Render());
            // Backend state is changed under State.Lock, as everywhere in these tests. After
            // btnReload the label must show the balance 7 higher.
            lock (TestApp.Backend.State.Lock)
            {
                Demo.Balance += 7;
            }
            screen.Tap("btnReload");
            Assert.Contains("[lblBalance] " + Demo.Balance.ToString("c", AppCode.Constants.cultureInfo), screen.Render());
        }

        [Theory]
        [InlineData("es-MX", "20/DIC/2026 - 21/DIC/2026")]
        [InlineData("fr-FR", "20/DÉC/2026 - 21/DÉC/2026")]
        public void SalesOverADateRangeListTheBrandsSold(string locale, string shownDates)
        {
            // The whole flow runs under the locale. Dates are answered in ISO form and shown as
            // day/month/year with the month in upper case, which is where es-MX and fr-FR differ.
            TestApp.OnDevice(locale, () =>
            {
                var screen = Report("btnSales");
                TordaRioHost.Screen.Answer("2026-12-20");
                screen.Tap("fReportDateStart");
                TordaRioHost.Screen.Answer("2026-12-21");
                screen.Tap("fReportDateEnd");
                screen.Tap("btnGenerar");
                string page = screen.Render();
                Assert.StartsWith("== ReportResultPage", page);
                Assert.Contains("[lblDate] " + shownDates, page);
                Assert.Contains("Telnova", page);
                Assert.Contains("Luz Nacional", page);
                // The range covers the sales on the 20th and the 21st, which holds a transfer but
                // no sale. That gives 2 transactions totalling $470.00.
                Assert.Contains("[lblTrans] 2", page);
                Assert.Contains("[lblTotal] $470.00", page);
            });
        }

        [Fact]
        public void ADateRangeWithNothingSoldOrAnEndBeforeTheStartShowsNoReport()
        {
            var screen = Report("btnSales");
            // Early January has no seeded sales, so the page shows the no-records image instead of
            // a result page.
            TordaRioHost.Screen.Answer("2026-01-05");
            screen.Tap("fReportDateStart");
            TordaRioHost.Screen.Answer("2026-01-06");
            screen.Tap("fReportDateEnd");
            screen.Tap("btnGenerar");
            Assert.Contains("[lblNoDatos] image File: avisoNoRegistros.png", screen.Render());
            // An end of 2026-01-04 falls before the start of 2026-01-05, which the App refuses
            // with an alert.
            TordaRioHost.Screen.Answer("2026-01-04");
            screen.Tap("fReportDateEnd");
            screen.Tap("btnGenerar");
            Assert.Equal("AlertDialog", screen.Top.GetType().Name);
            Assert.Contains(AppCode.Dictionary.LABEL_REPORTS_ERROR_END_DATE_VALUE, screen.Render());
        }

        [Fact]
        public void TransactionsOfADayPageTenRowsAtATime()
        {
            // Twelve sales one minute apart, each of 10, with references 5500000000 to 5500000011.
            // They give the 12 rows and the $120.00 checked below.
            var day = DateTime.Today.AddDays(-40);
            lock (TestApp.Backend.State.Lock)
            {
                for (int i = 0; i < 12; i++)
                {
                    // One new id serves as both transaction id and folio.
                    long id = TestApp.Backend.State.NextId();
                    TestApp.Backend.State.Sales.Add(new Sale { Transaction_ID = id, Folio = id, Client_ID = 1001, SPT_ID = 1, Brand_Name = "Telnova", Product_Name = "Recarga 10", Reference = "55000000" + i.ToString("00"), Amount = 10, Date = day.AddMinutes(i) });
                }
            }
            var screen = Report("btnTransactions");
            TordaRioHost.Screen.Answer(day.ToString("yyyy-MM-dd"));
            // Tapping "Otro día" asks for a date, which the queued answer supplies.
            screen.Tap("Otro día");
            string page = screen.Render();
            Assert.Contains("[lblTrans] 12", page);
            Assert.Contains("[lblTotal] $120.00", page);
            // Pages hold ten rows. The first page ends at reference 5500000009, and 5500000010 is
            // row 11.
            Assert.Contains("[lblPages] 1-10", page);
            Assert.Contains("5500000009", page);
            Assert.DoesNotContain("5500000010", page);
            // btnNext moves to rows 11-12. btnHome and btnFinal then jump to the first and last
            // pages, recognised by 5500000000 and 5500000010.
            screen.Tap("btnNext");
            page = screen.Render();
            Assert.Contains("[lblPages] 11-12", page);
            Assert.Contains("5500000011", page);
            Assert.DoesNotContain("5500000009", page);
            screen.Tap("btnHome");
            Assert.Contains("5500000000", screen.Render());
            screen.Tap("btnFinal");
            Assert.Contains("5500000010", screen.Render());
            // btnBack from the last page returns to rows 1-10.
            screen.Tap("btnBack");
            page = screen.Render();
            Assert.Contains("[lblPages] 1-10", page);
            Assert.Contains("5500000000", page);
        }

        [Fact]
        public void TransfersSentAndReceivedOnADayAreListedAlsoOnADeviceInFrench()
        {
            // Under fr-FR the totals are still checked as $200.00 and $1,000.00. WaitFor covers
            // the list arriving after the tap, and the rendered page becomes the failure message.
            TestApp.OnDevice("fr-FR", () =>
            {
                var screen = Report("btnTransfers");
                TordaRioHost.Screen.Answer("2026-12-22");
                screen.Tap("Otro día");
                Assert.True(screen.WaitFor("Miscelánea El Sol"), screen.Render());
                Assert.Contains("[lblTotal] $200.00", screen.Render());

                // Report logs in again, so the received-transfers report starts from a fresh App.
                screen = Report("btnTransfersReceived");
                TordaRioHost.Screen.Answer("2026-12-21");
                screen.Tap("Otro día");
                Assert.True(screen.WaitFor("Distribuidora Río Norte Matriz"), screen.Render());
                Assert.Contains("[lblTotal] $1,000.00", screen.Render());
            });
        }

        [Fact]
        public void AppliedPaymentsOpenTheirDepositDetails()
        {
            var screen = Report("btnPayments");
            // Picks the payment type at index 1 before choosing the date.
            screen.Tap("etyPaymentText");
            screen.Tap("#1");
            TordaRioHost.Screen.Answer("2026-12-22");
            screen.Tap("Otro día");
            Assert.Contains("[lblTotal] $500.00", screen.Render());
            // The QR payments of the 22nd were settled by deposit 501, which the popup shows as
            // DEP-501 with its bank reference and charge.
            screen.Tap("Ver Detalles");
            string popup = screen.Render();
            Assert.StartsWith("== DepositDetailDialog", popup);
            Assert.Contains("[fFolio] DEP-501", popup);
            Assert.Contains("[fBankReference] BR1001", popup);
            Assert.Contains("[fChargeTrx] $5.80", popup);
        }

        [Fact]
        public void APendingPaymentWithNoProductIsListed()
        {
            // A paid payment with no product, dated now. The type at index 0 must still list it on
            // a result page.
            var payment = new Payment { Client_ID = 1001, Reference = "QR-NOPROD", Amount = 30, Date = DateTime.Now, Response_Code = "00" };
            lock (TestApp.Backend.State.Lock)
            {
                // The id is taken and the payment added under one lock, with the same id as
                // transaction id and folio.
                payment.Transaction_ID = payment.Folio = TestApp.Backend.State.NextId();
                TestApp.Backend.State.Payments.Add(payment);
            }
            try
            {
                var screen = Report("btnPayments");
                screen.Tap("etyPaymentText");
                screen.Tap("#0");
                Assert.True(screen.WaitFor(payment.Folio.ToString()), screen.Render());
                Assert.StartsWith("== ReportResultPage", screen.Render());
            }
            finally
            {
                // Removed in finally so the extra payment stays out of later payment reports.
                lock (TestApp.Backend.State.Lock)
                {
                    TestApp.Backend.State.Payments.Remove(payment);
                }
            }
        }

        [Theory]
        [InlineData("es-MX", "20/DIC/2026")]
        [InlineData("fr-FR", "20/DÉC/2026")]
        public void AReprintedTicketComesFromTheHistoryAndGoesToTheChosenPrinter(string locale, string shownDate)
        {
            // A unique temporary file per run keeps output from earlier runs out of the check.
            string printer = Path.Combine(Path.GetTempPath(), "tordario-printer-" + Guid.NewGuid().ToString("N") + ".txt");
            Environment.SetEnvironmentVariable("TORDARIO_PRINTER_FILE", printer);
            TestApp.OnDevice(locale, () =>
            {
                var screen = TestApp.LogIn();
                screen.Menu();
                screen.Tap("Mi Cuenta");
                Assert.Contains("[lblUser] Ana Torres [demo]", screen.Render());
                screen.Tap("Impresora");
                screen.Tap("etyPrinter");
                screen.Tap("Printer-2");
                screen.Tap("btnApply");
                // Applying the chosen printer stores its name in the App's settings.
                Assert.Equal("Printer-2", Utils.Settings.PrinterName);

                screen.Menu();
                screen.Tap("Reimpresión de ticket");
                screen.Tap("etyProduct");
                screen.Tap("Tiempo Aire");
                TordaRioHost.Screen.Answer("2026-12-20");
                screen.Tap("etyDateText");
                // The picked date appears in the entry in the device's format, for example
                // 20/DÉC/2026 under fr-FR.
                Assert.Contains("[etyDateText] entry \"" + shownDate + "\"", screen.Render());
                screen.Type("etyFolio", "100002");
                screen.Tap("btnSend");
                Assert.StartsWith("== TicketDetailsDialog", screen.Render());
                Assert.Contains("Folio: 100002", screen.Render());
                screen.Tap("btnPrint");
                string printed = File.ReadAllText(printer);
                // The printed text starts with the chosen printer's name in brackets.
                Assert.StartsWith("[Printer-2]", printed);
                Assert.Contains("Teléfono: 5512340000", printed);
                Assert.DoesNotContain("*IVA*", printed);
            });
        }

        [Fact]
        public void ThePrinterListClosedWithBackLeavesThePageReady()
        {
            var screen = TestApp.LogIn();
            screen.Menu();
            screen.Tap("Mi Cuenta");
            screen.Tap("Impresora");
            screen.Tap("etyPrinter");
            screen.Back();
            Assert.Equal("PrintSettingsPage", screen.Top.GetType().Name);
            // Closing the list with Back must not leave the page busy.
            Assert.False(screen.Top.IsBusy);
        }

        [Fact]
        public void ATicketIsNotReprintedWithoutAProductTypeOrOnAnotherDay()
        {
            var screen = TestApp.LogIn();
            screen.Menu();
            screen.Tap("Reimpresión de ticket");
            screen.Type("etyFolio", "100002");
            screen.Tap("btnSend");
            // Without a product type, the App shows this message before sending.
            Assert.Contains(AppCode.Dictionary.LABEL_GET_TICKET_ERROR_PRODUCT_TYPE_EMPTY_VALUE, screen.Render());
            screen.Tap("fSuccess");
            screen.Tap("etyProduct");
            screen.Tap("Tiempo Aire");
            // Folio 100002 is found on the 20th in the reprint test, so asking for it on the 21st
            // brings the send-error alert.
            TordaRioHost.Screen.Answer("2026-12-21");
            screen.Tap("etyDateText");
            screen.Tap("btnSend");
            Assert.Equal("AlertDialog", screen.Top.GetType().Name);
            Assert.Contains(AppCode.Dictionary.LABEL_GET_TICKET_ERROR_SEND_VALUE, screen.Render());
        }
    }
}
