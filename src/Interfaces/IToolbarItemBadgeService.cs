using Xamarin.Forms;

namespace XamarinTordaRioApp.Interfaces
{
    /// <summary>
    /// Platform service: draws a badge with a value on a page's toolbar item.
    /// </summary>
    public interface IToolbarItemBadgeService
    {
        void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor);
    }
}
