/*
 * Entry subclass adding no members; it behaves exactly as Entry.
 */
using Xamarin.Forms;

namespace XamarinTordaRioApp.Renderers
{
    public class BackgroundEntryEffect : Entry
    {
    }
}
