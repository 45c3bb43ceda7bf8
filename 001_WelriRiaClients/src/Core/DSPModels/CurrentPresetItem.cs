/*
 * A bindable preset entry with an index, display text and an identifier string that starts empty;
 * Index raises PropertyChanged on every set, CurrentPresetText raises it only when the text
 * differs, and Guid raises nothing.
 */
using System;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.DSPModels
{
    public class CurrentPresetItem : BindableObject
    {
        int index;
        public int Index
        {
            get => index;
            set
            {
                index = value;
                OnPropertyChanged(nameof(Index));
            }
        }
        string currentPresetText;
        public string CurrentPresetText
        {
            get => currentPresetText;
            set
            {
                if (value != currentPresetText)
                {
                    currentPresetText = value;
                    OnPropertyChanged(nameof(CurrentPresetText));
                }
            }
        }
        public string Guid { get; set; } = "";
    }
}
