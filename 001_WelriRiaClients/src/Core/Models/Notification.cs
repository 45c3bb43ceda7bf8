/*
 * A plain notification record (sequence number, text, timestamp and type) with no change
 * notification.
 */
using System;
namespace WelriRia.Clients.Core.Models
{
    public class Notification
    {
        public int Seq { get; set; }
        public string Text { get; set; }

        public DateTime Time { get; set; }

        public NotificationType Type { get; set; }
    }
}
