/*
 * The popups' animation (set as PopupPage.Animation in each popup's XAML): the content fades and
 * grows in when a popup appears and fades out when it goes.
 */
using System.Threading.Tasks;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace XamarinTordaRioApp.Animations
{
    public class UserAnimation : IPopupAnimation
    {
        public void Preparing(View content, PopupPage page)
        {
            if (content == null)
                return;
            content.Opacity = 0;
            content.Scale = 0.9;
        }

        public void Disposing(View content, PopupPage page)
        {
        }

        public async Task Appearing(View content, PopupPage page)
        {
            if (content == null)
                return;
            await Task.WhenAll(content.FadeTo(1, 200), content.ScaleTo(1, 200, Easing.CubicOut));
        }

        public async Task Disappearing(View content, PopupPage page)
        {
            if (content == null)
                return;
            await content.FadeTo(0, 150);
        }
    }
}
