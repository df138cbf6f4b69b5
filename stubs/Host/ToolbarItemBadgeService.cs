// Stand-in for the platform's IToolbarItemBadgeService: keeps the badge drawn on each toolbar item.
using System.Collections.Generic;
using Xamarin.Forms;
using XamarinTordaRioApp.Interfaces;

namespace TordaRioHost
{
    public class ToolbarItemBadgeService : IToolbarItemBadgeService
    {
        /// <summary>The badge text that each toolbar item shows.</summary>
        public static readonly Dictionary<ToolbarItem, string> Badges = new Dictionary<ToolbarItem, string>();

        public void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor)
        {
            lock (Badges)
            {
                Badges[item] = value;
            }
        }
    }
}
