// Stand-in for Rg.Plugins.Popup: the popup stack. Pushing puts a page on top, parents it to the
// running Application (so its DynamicResources resolve) and sends it Appearing; popping or
// removing takes it off and sends Disappearing. Every call finishes before it returns, so pages
// can be driven without a UI thread; an animation, when asked for, is started but not awaited.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        private readonly List<PopupPage> stack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>The open popups, bottom first.</summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get { return stack.AsReadOnly(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                return Task.FromException(new ArgumentNullException(nameof(page)));
            }
            if (stack.Contains(page))
            {
                return Task.FromException(new InvalidOperationException("The page has already been pushed."));
            }
            stack.Add(page);
            page.Parent = Application.Current;
            if (animate && page.Animation != null)
            {
                page.Animation.Preparing(page.Content, page);
            }
            ((IPageController)page).SendAppearing();
            if (animate && page.Animation != null)
            {
                page.Animation.Appearing(page.Content, page);
            }
            return Task.CompletedTask;
        }

        /// <summary>Removes the top popup; does nothing when none is open.</summary>
        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
            {
                return Task.CompletedTask;
            }
            return RemovePageAsync(stack[stack.Count - 1], animate);
        }

        public Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0)
            {
                RemovePageAsync(stack[stack.Count - 1], animate);
            }
            return Task.CompletedTask;
        }

        /// <summary>Removes the given popup wherever it is in the stack; does nothing if it is not open.</summary>
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null || !stack.Remove(page))
            {
                return Task.CompletedTask;
            }
            ((IPageController)page).SendDisappearing();
            if (animate && page.Animation != null)
            {
                var animation = page.Animation;
                animation.Disappearing(page.Content, page)
                    .ContinueWith(t => animation.Disposing(page.Content, page), TaskScheduler.Current);
            }
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}
