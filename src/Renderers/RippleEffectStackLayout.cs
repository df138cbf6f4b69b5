using Xamarin.Forms;

namespace XamarinTordaRioApp.Renderers
{
    /// <summary>
    /// StackLayout subclass adding no members; it behaves exactly as StackLayout.
    /// </summary>
    public class RippleEffectStackLayout : StackLayout
    {
    }
}
