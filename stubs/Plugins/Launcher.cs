// Stand-in for Xamarin.Essentials' Launcher and for the WhatsApp opener: there are no other apps
// here, so each URI the app opens and each WhatsApp chat it opens is recorded in a public list
// of its own and appended as one line (a chat as its whatsapp://send URI) to the file named by
// TORDARIO_LAUNCHER_LOG, if set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(string uri)
        {
            string opened = new Uri(uri).OriginalString;
            lock (Opened)
            {
                Opened.Add(opened);
            }
            AppendLog(opened);
            return Task.CompletedTask;
        }

        internal static void AppendLog(string uri)
        {
            string log = Environment.GetEnvironmentVariable("TORDARIO_LAUNCHER_LOG");
            if (!string.IsNullOrEmpty(log))
            {
                lock (Opened)
                {
                    File.AppendAllText(log, uri + Environment.NewLine);
                }
            }
        }
    }
}

namespace Xamarin.Forms.OpenWhatsApp
{
    public static class Chat
    {
        /// <summary>Each chat opened: the phone number and the message, in order.</summary>
        public static List<(string Number, string Message)> Opened { get; } = new List<(string Number, string Message)>();

        public static void Open(string number, string message)
        {
            lock (Opened)
            {
                Opened.Add((number, message));
            }
            Xamarin.Essentials.Launcher.AppendLog("whatsapp://send?phone=" + Uri.EscapeDataString(number ?? "") +
                "&text=" + Uri.EscapeDataString(message ?? ""));
        }
    }
}
