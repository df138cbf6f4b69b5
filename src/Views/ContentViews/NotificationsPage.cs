/*
 * Lists the seller's notifications (ApiService.GetNotifications) as ListNotifications rows. Tapping
 * a row shows it in NotificationDialog and, when it was unread (Status 1), marks it read through
 * updateNotificationStatus and lowers Constants.countNotifications. Opened from a push (fromPush)
 * it is the application's MainPage, and its close button goes back to the LoginPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews
{
    /// <summary>
    /// All loading happens inside the constructor, so the list is already filled, or the error
    /// alert already shown, by the time the page is returned to its caller.
    /// </summary>
    public class NotificationsPage : ContentPage
    {
        ApiService apiService;
        DialogService dialogService;
        ListView lvNotifications;

        public NotificationsPage(bool fromPush)
        {
            apiService = new ApiService();
            dialogService = new DialogService();
            Title = "TordaRio";
            BackgroundColor = Color.White;

            lvNotifications = new ListView { HasUnevenRows = true };
            lvNotifications.ItemTemplate = new DataTemplate(() =>
            {
                var title = new Label { FontAttributes = FontAttributes.Bold };
                title.SetBinding(Label.TextProperty, "Title");
                var message = new Label();
                message.SetBinding(Label.TextProperty, "Message");
                return new ViewCell { View = new StackLayout { Padding = 10, Children = { title, message } } };
            });
            lvNotifications.ItemTapped += OnNotificationTapped;

            var layout = new StackLayout
            {
                Children =
                {
                    new Label { Text = String.IsNullOrEmpty(Dictionary.LABEL_NOTIFICATIONS_VALUE) ? "Notificaciones" : Dictionary.LABEL_NOTIFICATIONS_VALUE, Margin = new Thickness(20, 10) },
                    lvNotifications
                }
            };
            // The close button replaces Application.Current.MainPage outright with a fresh
            // LoginPage instead of popping navigation, so this page is dropped along with anything
            // stacked on it.
            if (fromPush)
            {
                var btnClose = new Button { Text = String.IsNullOrEmpty(Dictionary.LABEL_BUTTON_OK_VALUE) ? "Aceptar" : Dictionary.LABEL_BUTTON_OK_VALUE };
                btnClose.Clicked += (s, e) => Application.Current.MainPage = new LoginPage();
                layout.Children.Add(btnClose);
            }
            Content = layout;

            LoadNotifications();
        }

        private void LoadNotifications()
        {
            try
            {
                // Result blocks until the request finishes; a failed request surfaces here as an
                // exception, and a null list fails in Select, both landing in the catch below.
                List<ListNotificationsValues> notifications = apiService.GetNotifications().Result;
                // Only a raw Status of 1 maps to true (unread); any other value, such as 0 or 2,
                // shows as read, and the raw record is kept in notification for the tap handler's
                // Image_Url and NL_ID.
                lvNotifications.ItemsSource = notifications.Select(n => new ListNotifications { Title = n.Title, Message = n.Message, Status = n.Status == 1, notification = n }).ToList();
            }
            catch (Exception)
            {
                // On failure ItemsSource is never set, so the list stays empty, and Wait holds the
                // constructor until the alert task completes.
                dialogService.ShowAlertPopup(Dictionary.LABEL_NOTIFICATIONS_ERROR_LIST_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error").Wait();
            }
        }

        /// <summary>
        /// The popup is awaited first, so the read-status update only starts after the dialog task
        /// completes.
        /// </summary>
        private async void OnNotificationTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (ListNotifications)e.Item;
            await dialogService.ShowNotificationPopup(item.Title, item.Message, item.notification.Image_Url);
            // The && short-circuits, so rows already read make no API call, and a false result
            // from the update leaves both the row and the counter unchanged.
            if (item.Status && await apiService.UpdateNotificationStatus(item.notification.NL_ID))
            {
                item.Status = false;
                // Math.Max stops the counter from going negative: with a count of 0 it stays 0
                // rather than becoming -1.
                Constants.countNotifications = Math.Max(0, Constants.countNotifications - 1);
            }
        }
    }
}
