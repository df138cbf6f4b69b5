// Stand-in for the platform's Forms.Init: sets the platform services, the device info and the system
// resources that Xamarin.Forms needs, and answers the page dialogs (alert, action sheet, prompt) that a
// device would show, recording each one, and the date dialog that a focused date picker opens.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TordaRioHost
{
    /// <summary>
    /// One dialog that a page asked the platform to show.
    /// </summary>
    public sealed class HostAlert
    {
        public string Kind { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string[] Buttons { get; set; }
        public object Answer { get; set; }

        public override string ToString()
        {
            return $"{Kind}: {Title} / {Message} [{string.Join(", ", Buttons)}] -> {Answer ?? "null"}";
        }
    }

    public static class HostPlatform
    {
        static readonly object gate = new object();
        static bool initialized;

        /// <summary>Every dialog shown, in order (lock on the list when reading from another thread).</summary>
        public static readonly List<HostAlert> Alerts = new List<HostAlert>();

        /// <summary>
        /// Answers for the next dialogs, one taken per dialog: a bool or the pressed button's text for an
        /// alert, a button text for an action sheet, the typed text (or null to cancel) for a prompt.
        /// With none queued: an alert is accepted, an action sheet takes its first button, a prompt is
        /// cancelled.
        /// </summary>
        public static readonly Queue<object> Answers = new Queue<object>();

        /// <summary>The URIs that the app asked the platform to open.</summary>
        public static readonly List<Uri> OpenedUris = new List<Uri>();

        /// <summary>Set when the app asks the platform to quit.</summary>
        public static bool QuitRequested { get; set; }

        public static void Init()
        {
            lock (gate)
            {
                if (initialized)
                {
                    return;
                }
                // The device's locale: a phone of this app's market runs in es-MX.
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
                Device.PlatformServices = new HostPlatformServices();
                Device.Info = new HostDeviceInfo();
                DependencyService.Register<ISystemResourcesProvider, HostSystemResourcesProvider>();

                MessagingCenter.Subscribe<Page, AlertArguments>(gate, Page.AlertSignalName, (page, args) =>
                {
                    object answer = NextAnswer();
                    bool result = answer is bool b ? b : answer is string s ? s == args.Accept : args.Accept != null;
                    Record("Alert", args.Title, args.Message, new[] { args.Accept, args.Cancel }, result);
                    args.SetResult(result);
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(gate, Page.ActionSheetSignalName, (page, args) =>
                {
                    var buttons = (args.Buttons ?? Enumerable.Empty<string>()).ToList();
                    string result = NextAnswer() as string ?? buttons.FirstOrDefault() ?? args.Destruction ?? args.Cancel;
                    buttons.Add(args.Destruction);
                    buttons.Add(args.Cancel);
                    Record("ActionSheet", args.Title, null, buttons.ToArray(), result);
                    args.SetResult(result);
                });
                MessagingCenter.Subscribe<Page, PromptArguments>(gate, Page.PromptSignalName, (page, args) =>
                {
                    string result = NextAnswer() as string;
                    Record("Prompt", args.Title, args.Message, new[] { args.Accept, args.Cancel }, result);
                    args.SetResult(result);
                });
                initialized = true;
            }
        }

        /// <summary>
        /// Does for an application what a device's renderers do: every page that enters its tree (main
        /// page, pushed and modal pages) is marked platform-enabled, so its dialogs reach the platform.
        /// A page shown outside the application's tree can be enabled with page.IsPlatformEnabled = true.
        /// </summary>
        internal static void Attach(Application application)
        {
            if (application == null)
            {
                return;
            }
            application.DescendantAdded += (sender, e) =>
            {
                Enable(e.Element);
                if (e.Element is DatePicker picker)
                {
                    picker.FocusChangeRequested += (s, args) => PickDate(picker, args);
                }
            };
            application.ModalPushing += (sender, e) => Enable(e.Modal);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Enable(application.MainPage);
                }
            };
        }

        static void Enable(Element element)
        {
            if (element is Page page)
            {
                page.IsPlatformEnabled = true;
                foreach (Element child in ((IElementController)page).LogicalChildren)
                {
                    Enable(child);
                }
            }
        }

        // The date dialog takes a queued answer "yyyy-MM-dd" as the date chosen, else keeps the date shown.
        static void PickDate(DatePicker picker, VisualElement.FocusRequestArgs args)
        {
            DateTime date = picker.Date;
            lock (Answers)
            {
                if (args.Focus && Answers.Count > 0 && Answers.Peek() is string text
                    && DateTime.TryParseExact(text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                {
                    Answers.Dequeue();
                }
            }
            if (args.Focus)
            {
                Record("DatePicker", null, null, new string[0], date.ToString("yyyy-MM-dd"));
                picker.Date = date;
            }
            args.Result = args.Focus;
        }

        static object NextAnswer()
        {
            lock (Answers)
            {
                return Answers.Count > 0 ? Answers.Dequeue() : null;
            }
        }

        static void Record(string kind, string title, string message, string[] buttons, object answer)
        {
            lock (Alerts)
            {
                Alerts.Add(new HostAlert
                {
                    Kind = kind,
                    Title = title,
                    Message = message,
                    Buttons = buttons.Where(x => x != null).ToArray(),
                    Answer = answer
                });
            }
        }
    }
}
