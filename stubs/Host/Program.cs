// The start: does the host's part (stand-in platform, backend replacement when TORDARIO_WS_URL names
// none), creates the real App and shows its page on screen as text. Then reads commands, one a line:
//   type <name|text> <value>   tap <name|text|#row>   enter <name>   answer <button|yes|no|text>
//   menu   back   show   quit
using System;
using TordaRioBackend;

namespace TordaRioHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            BackendServer backend = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TORDARIO_WS_URL")))
            {
                backend = BackendServer.Start();
                Environment.SetEnvironmentVariable("TORDARIO_WS_URL", backend.WsUrl);
                Console.WriteLine("backend replacement on " + backend.BaseUrl + " (mail in " + backend.MailDir + ")");
            }
            var screen = Screen.Start();
            Show(screen);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                string[] parts = line.Split(' ', 2);
                string rest = parts.Length > 1 ? parts[1] : "";
                try
                {
                    switch (parts[0])
                    {
                        case "type":
                            string[] target = rest.Split(' ', 2);
                            screen.Type(target[0], target.Length > 1 ? target[1] : "");
                            break;
                        case "tap": screen.Tap(rest); break;
                        case "enter": screen.Enter(rest); break;
                        case "answer": Screen.Answer(rest); continue;
                        case "menu": screen.Menu(rest != "close"); break;
                        case "back": screen.Back(); break;
                        case "show": screen.Settle(); break;
                        case "quit": backend?.Stop(); return 0;
                        default: Console.WriteLine("unknown command"); continue;
                    }
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine(e.Message);
                    continue;
                }
                Show(screen);
                if (CloseApplication.Closed)
                {
                    Console.WriteLine("the app closed itself");
                    break;
                }
            }
            backend?.Stop();
            return 0;
        }

        static void Show(Screen screen)
        {
            foreach (string alert in screen.Alerts())
            {
                Console.WriteLine("dialog " + alert);
            }
            Console.Write(screen.Render());
        }
    }
}
