/*
 * Describes one playable entry with its index, text, description and length in seconds. Only
 * IsPlaying notifies bindings; the other properties change silently.
 */
using System;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Models
{
    public class PlayerItem : BindableObject
    {
        public int Index { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public double TotalSeconds { get; set; }

        private bool isPlaying;
        public bool IsPlaying
        {
            get
            {
                return isPlaying;
            }
            set
            {
                // Skips the notification when the value is unchanged, so setting false on an idle
                // item raises nothing.
                if (isPlaying != value)
                {
                    isPlaying = value;
                    OnPropertyChanged(nameof(IsPlaying));
                }
            }
        }
    }
}
