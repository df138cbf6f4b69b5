/*
 * Picker subclass adding no members; it behaves exactly as Picker.
 */
using Xamarin.Forms;

namespace XamarinTordaRioApp.Renderers
{
    public class BackgroundPickerEffect : Picker
    {
    }
}
