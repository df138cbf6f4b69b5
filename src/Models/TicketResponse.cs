/*
 * Ticket reply: a Boolean status, a short SMS text, a long text and an error string.
 */
using System;

namespace XamarinTordaRioApp.Models
{
    public class TicketResponse
	{
        public Boolean Status { get; set; }
        public string TicketSMS { get; set; }
        public string TicketLong { get; set; }
        public string Error { get; set; }

    }
}
