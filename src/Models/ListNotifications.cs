/*
 * Pairs a title, a message and a Boolean status with the full notification record, whose own
 * Status is an int.
 */
using System;

namespace XamarinTordaRioApp.Models
{
    public class ListNotifications
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public Boolean Status { get; set; }
        public ListNotificationsValues notification { get; set; }

    }
}
