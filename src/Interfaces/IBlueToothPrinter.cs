using System.Collections.Generic;

namespace XamarinTordaRioApp.Interfaces
{
    /// <summary>
    /// Platform service: lists the paired printers and prints a text on the one named.
    /// </summary>
    public interface IBlueToothPrinter
    {
        IList<string> GetDeviceList();
        bool Print(string deviceName, string text);
    }
}
