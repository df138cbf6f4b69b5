// Stand-in for the platform's ITextWidth: a text at 14 points takes 0.6 of that per character.
using XamarinTordaRioApp.Interfaces;

namespace TordaRioHost
{
    public class TextWidth : ITextWidth
    {
        public double calculateWidth(string text)
        {
            return (text ?? string.Empty).Length * 14 * 0.6;
        }
    }
}
