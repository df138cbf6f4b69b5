// Stand-in for the platform's ICloseApplication: records that the app asked to be closed.
using XamarinTordaRioApp.Interfaces;

namespace TordaRioHost
{
    public class CloseApplication : ICloseApplication
    {
        public static bool Closed { get; set; }

        public void closeApplication()
        {
            Closed = true;
        }
    }
}
