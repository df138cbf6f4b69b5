// Stand-in for a device's screen and finger: shows, as text, the page that a phone would show (top
// popup, else the open menu, else the current page of the navigation) and acts on it the way a touch
// does (button click, tap gesture, list row tap, typing, date choice, switch, toolbar item, back).
// It sends Appearing/Disappearing as pages come and go, which a device's renderers do, and waits for
// the app's background work to settle after each action.
using System;
using System.Collections;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using XamarinTordaRioApp;

namespace TordaRioHost
{
    public sealed class Screen
    {
        // One thing drawn on the screen: its element, the x:Name it has in its page (if any), its text.
        sealed class Item
        {
            public Element Element;
            public string Name;
            public string Text;
            public ListView List;
            public int Row = -1;
        }

        readonly List<Item> items = new List<Item>();
        readonly HashSet<Page> shown = new HashSet<Page>();
        readonly HashSet<NavigationPage> watched = new HashSet<NavigationPage>();
        int alertsSeen;

        public App App { get; private set; }

        // The app's HTTP calls in flight, counted from HttpClient's diagnostic events: the screen is
        // not settled while one runs.
        static int requests;

        static Screen()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        {
                            Interlocked.Increment(ref requests);
                        }
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                        {
                            Interlocked.Decrement(ref requests);
                        }
                    }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
                }
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        /// <summary>Does the host's part, creates the real App and lets its first page appear.</summary>
        public static Screen Start()
        {
            HostSetup.Init();
            var screen = new Screen();
            lock (HostPlatform.Alerts)
            {
                screen.alertsSeen = HostPlatform.Alerts.Count;
            }
            screen.App = new App(false);
            screen.Settle();
            return screen;
        }

        /// <summary>The page on top: the last popup, else the open menu, else the current page.</summary>
        public Page Top
        {
            get
            {
                var popups = PopupNavigation.Instance.PopupStack;
                if (popups.Count > 0)
                {
                    return popups[popups.Count - 1];
                }
                return Shown(App.MainPage).LastOrDefault();
            }
        }

        // The pages on screen, outermost first: the flyout shell shows its menu when open, else its detail.
        static List<Page> Shown(Page page)
        {
            var pages = new List<Page>();
            while (page != null)
            {
                pages.Add(page);
                if (page.Navigation.ModalStack.Count > 0 && page.Parent is Application)
                {
                    page = page.Navigation.ModalStack.Last();
                }
                else if (page is FlyoutPage flyout)
                {
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                }
                else if (page is NavigationPage navigation)
                {
                    page = navigation.CurrentPage;
                }
                else
                {
                    page = null;
                }
            }
            return pages;
        }

        // Pages that come on screen appear, pages that leave it disappear, as a device's renderers do.
        void SyncAppearing()
        {
            lock (shown)
            {
                SyncAppearingLocked();
            }
        }

        void SyncAppearingLocked()
        {
            // An open menu lies over the detail page, which stays on screen.
            var now = new HashSet<Page>(Shown(App.MainPage));
            foreach (var shell in now.OfType<FlyoutPage>().ToList())
            {
                now.UnionWith(Shown(shell.Flyout));
                now.UnionWith(Shown(shell.Detail));
            }
            // Pages appear and disappear as they are pushed and popped, before the app goes on.
            foreach (var navigation in now.OfType<NavigationPage>().Where(n => watched.Add(n)).ToList())
            {
                navigation.Pushed += (s, a) => SyncAppearing();
                navigation.Popped += (s, a) => SyncAppearing();
                navigation.PoppedToRoot += (s, a) => SyncAppearing();
            }
            foreach (var page in shown.Where(p => !now.Contains(p)).ToList())
            {
                shown.Remove(page);
                page.SendDisappearing();
            }
            foreach (var page in now.Where(p => !shown.Contains(p)).ToList())
            {
                shown.Add(page);
                page.SendAppearing();
            }
        }

        /// <summary>Waits until the screen has not changed for a while (the app's calls are done).</summary>
        public void Settle(int quietMs = 400, int timeoutMs = 20000)
        {
            var clock = Stopwatch.StartNew();
            string last = null;
            long stableSince = 0;
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                string now = Snapshot();
                // Not settled while a call runs, work waits for a thread or the page on top is busy.
                if (now != last || Volatile.Read(ref requests) > 0 || ThreadPool.PendingWorkItemCount > 0 || Top?.IsBusy == true)
                {
                    last = now;
                    stableSince = clock.ElapsedMilliseconds;
                }
                else if (clock.ElapsedMilliseconds - stableSince >= quietMs)
                {
                    return;
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits until the screen shows the text; false when it never does.</summary>
        public bool WaitFor(string text, int timeoutMs = 20000)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                if (Snapshot().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            return false;
        }

        string Snapshot()
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    SyncAppearing();
                    return Render() + "\n" + string.Join("\n", Alerts(false));
                }
                catch (Exception) when (attempt < 5)
                {
                    // The app changed the tree while it was read; read it again.
                    Thread.Sleep(20);
                }
            }
        }

        /// <summary>The dialogs shown since the last call that took them.</summary>
        public List<string> Alerts(bool take = true)
        {
            lock (HostPlatform.Alerts)
            {
                var list = HostPlatform.Alerts.Skip(alertsSeen).Select(a => a.ToString()).ToList();
                if (take)
                {
                    alertsSeen = HostPlatform.Alerts.Count;
                }
                return list;
            }
        }

        /// <summary>The page on top, as text: its type and title, then one line per thing shown.</summary>
        public string Render()
        {
            items.Clear();
            var page = Top;
            var text = new StringBuilder();
            if (page == null)
            {
                return "(no page)";
            }
            text.Append("== ").Append(page.GetType().Name);
            if (!string.IsNullOrEmpty(page.Title))
            {
                text.Append(" \"").Append(page.Title).Append('"');
            }
            text.AppendLine(" ==");
            if (Shown(App.MainPage).OfType<FlyoutPage>().FirstOrDefault() is FlyoutPage shell && !shell.IsPresented && page.Parent is NavigationPage)
            {
                text.AppendLine("  [menu]");
            }
            var names = new Dictionary<Element, string>();
            Names(page, names);
            foreach (var tool in page.ToolbarItems)
            {
                string badge;
                lock (ToolbarItemBadgeService.Badges)
                {
                    ToolbarItemBadgeService.Badges.TryGetValue(tool, out badge);
                }
                Add(text, tool, Name(tool, names), "toolbar " + tool.Text + (string.IsNullOrEmpty(badge) || badge == "0" ? "" : " (badge " + badge + ")"), 1);
            }
            Walk(page, names, text, 1, null, -1);
            return text.ToString();
        }

        // The x:Name of each element, read from the generated fields of the page and its own views.
        static void Names(object owner, Dictionary<Element, string> names)
        {
            foreach (var field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (field.GetValue(owner) is Element element && !names.ContainsKey(element) && !ReferenceEquals(element, owner))
                {
                    names[element] = field.Name;
                }
            }
        }

        static string Name(Element element, Dictionary<Element, string> names)
        {
            return names.TryGetValue(element, out var name) ? name : null;
        }

        void Add(StringBuilder text, Element element, string name, string shownText, int depth, ListView list = null, int row = -1)
        {
            items.Add(new Item { Element = element, Name = name, Text = shownText, List = list, Row = row });
            text.Append(' ', depth * 2);
            if (name != null)
            {
                text.Append('[').Append(name).Append("] ");
            }
            text.AppendLine(shownText);
        }

        void Walk(Element element, Dictionary<Element, string> names, StringBuilder text, int depth, ListView list, int row)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element.GetType().Assembly == typeof(App).Assembly && !(element is Page))
            {
                Names(element, names);
            }
            string name = Name(element, names);
            bool tappable = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            switch (element)
            {
                case Label label:
                    string labelText = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(labelText) || name != null)
                    {
                        Add(text, label, name, (tappable ? "(tap) " : "") + labelText, depth, list, row);
                    }
                    return;
                case Button button:
                    Add(text, button, name, "(" + button.Text + ")" + (button.IsEnabled ? "" : " disabled"), depth, list, row);
                    return;
                case ImageButton imageButton:
                    Add(text, imageButton, name, "(image button " + imageButton.Source + ")", depth, list, row);
                    return;
                case Entry entry:
                    Add(text, entry, name, "entry \"" + (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text)
                        + "\" (" + entry.Placeholder + ")" + (entry.IsEnabled ? "" : " disabled"), depth, list, row);
                    return;
                case Editor editor:
                    Add(text, editor, name, "editor \"" + editor.Text + "\" (" + editor.Placeholder + ")", depth, list, row);
                    return;
                case DatePicker date:
                    Add(text, date, name, "date " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), depth, list, row);
                    return;
                case TimePicker time:
                    Add(text, time, name, "time " + time.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture), depth, list, row);
                    return;
                case Switch toggle:
                    Add(text, toggle, name, "switch " + (toggle.IsToggled ? "on" : "off"), depth, list, row);
                    return;
                case ZXing.Net.Mobile.Forms.ZXingBarcodeImageView code:
                    Add(text, code, name, "barcode " + code.BarcodeFormat + " " + code.BarcodeValue, depth, list, row);
                    return;
                case Image image:
                    Add(text, image, name, (tappable ? "(tap) " : "") + "image " + image.Source, depth, list, row);
                    return;
                case ListView listView:
                    Add(text, listView, name, "list", depth);
                    var cells = listView.TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        Add(text, cell, null, "#" + i, depth + 1, listView, i);
                        if (cell is ViewCell viewCell && viewCell.View != null)
                        {
                            Walk(viewCell.View, names, text, depth + 2, listView, i);
                        }
                        else if (cell is TextCell textCell)
                        {
                            Add(text, cell, null, textCell.Text + " " + textCell.Detail, depth + 2, listView, i);
                        }
                    }
                    return;
            }
            if (tappable)
            {
                Add(text, element, name, "(tap)" + (string.IsNullOrEmpty(element.AutomationId) ? "" : " " + element.AutomationId), depth, list, row);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child, names, text, depth, list, row);
            }
        }

        /// <summary>The thing on screen with that x:Name, or else that text (whole, then in part), or "#n" for a list row.</summary>
        Item Find(string what)
        {
            Snapshot();
            what = what.Trim();
            return items.FirstOrDefault(i => i.Name == what)
                ?? items.FirstOrDefault(i => i.Row >= 0 && i.Element is Cell && "#" + i.Row == what)
                ?? items.FirstOrDefault(i => string.Equals(Bare(i.Text), what, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => Bare(i.Text).IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0)
                ?? throw new ArgumentException("Nothing on screen is named or shows \"" + what + "\".");
        }

        static string Bare(string text)
        {
            text = (text ?? "").Replace("(tap) ", "");
            return text.StartsWith("(") && text.Contains(")") ? text.Substring(1, text.IndexOf(')') - 1) : text;
        }

        /// <summary>Touches the thing: clicks a button, fires a tap gesture, activates a toolbar item or taps a list row.</summary>
        public void Tap(string what)
        {
            var item = Find(what);
            Element element = item.Element;
            switch (element)
            {
                case Button button:
                    button.SendClicked();
                    break;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    break;
                case ToolbarItem tool:
                    ((IMenuItemController)tool).Activate();
                    break;
                default:
                    // The nearest tap gesture from the touched element outwards, else the list row it is in.
                    for (var e = element; e != null && !(e is Cell) && !(e is Page); e = e.Parent)
                    {
                        var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                        if (tap != null)
                        {
                            tap.SendTapped((View)e);
                            Settle();
                            return;
                        }
                    }
                    if (item.List == null)
                    {
                        throw new ArgumentException("\"" + what + "\" cannot be tapped.");
                    }
                    item.List.NotifyRowTapped(item.Row, item.List.TemplatedItems[item.Row]);
                    break;
            }
            Settle();
        }

        /// <summary>Types into an entry, picks a date (yyyy-MM-dd) or time (hh:mm), turns a switch on or off.</summary>
        public void Type(string what, string value)
        {
            Element element = Find(what).Element;
            switch (element)
            {
                case InputView input:
                    // A finger focuses the field, types and moves on: Focused, the text, Unfocused.
                    ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    input.Text = value;
                    ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    break;
                case DatePicker date:
                    date.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case TimePicker time:
                    time.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case Switch toggle:
                    toggle.IsToggled = value == "on";
                    break;
                default:
                    throw new ArgumentException("\"" + what + "\" takes no input.");
            }
            Settle();
        }

        /// <summary>Presses Enter in an entry.</summary>
        public void Enter(string what)
        {
            ((Entry)Find(what).Element).SendCompleted();
            Settle();
        }

        /// <summary>Opens or closes the menu of the signed-in shell.</summary>
        public void Menu(bool open = true)
        {
            var shell = (PopupNavigation.Instance.PopupStack.Count > 0 ? null : Shown(App.MainPage).OfType<FlyoutPage>().FirstOrDefault()) ?? throw new ArgumentException("No menu is on screen.");
            shell.IsPresented = open;
            Settle();
        }

        /// <summary>The device's back button: the page's own handling first, then closes the popup or pops the page.</summary>
        public void Back()
        {
            var page = Top;
            if (!page.SendBackButtonPressed())
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    PopupNavigation.Instance.PopAsync();
                }
                else if (Shown(App.MainPage).OfType<NavigationPage>().LastOrDefault() is NavigationPage navigation && navigation.StackDepth > 1)
                {
                    navigation.PopAsync();
                }
            }
            Settle();
        }

        /// <summary>Queues the answer to the next dialog: the button's text, yes/no, or the text typed into a prompt.</summary>
        public static void Answer(string answer)
        {
            lock (HostPlatform.Answers)
            {
                HostPlatform.Answers.Enqueue(answer == "yes" ? true : answer == "no" ? (object)false : answer);
            }
        }
    }
}
