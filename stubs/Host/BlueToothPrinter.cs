// Stand-in for the platform's IBlueToothPrinter: the paired printers come from env TORDARIO_PRINTERS
// (comma separated, default "Printer-1,Printer-2"); printing appends "[name]" and the text to the file
// named by env TORDARIO_PRINTER_FILE (default tordario-printer.txt in the temp folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using XamarinTordaRioApp.Interfaces;

namespace TordaRioHost
{
    public class BlueToothPrinter : IBlueToothPrinter
    {
        static readonly object gate = new object();

        public static string PrinterFile =>
            Environment.GetEnvironmentVariable("TORDARIO_PRINTER_FILE") ?? Path.Combine(Path.GetTempPath(), "tordario-printer.txt");

        public IList<string> GetDeviceList()
        {
            string printers = Environment.GetEnvironmentVariable("TORDARIO_PRINTERS") ?? "Printer-1,Printer-2";
            return printers.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
        }

        public bool Print(string deviceName, string text)
        {
            if (string.IsNullOrEmpty(deviceName) || !GetDeviceList().Contains(deviceName))
            {
                return false;
            }
            lock (gate)
            {
                File.AppendAllText(PrinterFile, "[" + deviceName + "]\n" + text + (text != null && text.EndsWith("\n") ? "" : "\n"));
            }
            return true;
        }
    }
}
