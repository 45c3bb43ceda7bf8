/*
 * Holds one navigation menu entry as a Xamarin.Forms BindableObject, so bound views refresh when
 * its title, font size, type, target view-model type, enabled or selected state, or position
 * changes. Each property keeps a private backing field and raises OnPropertyChanged with its own
 * name. The async callback is the exception: it is a plain auto-property with no notification.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Models
{
    public class MenuItem : BindableObject
    {
        private string title;
        public string Title
        {
            get { return title; }
            // Raises the change notification on every assignment, even when the new value equals
            // the old one, so bound views re-read it each time.
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private int fontsize;
        public int FontSize
        {
            get { return fontsize; }
            set
            {
                fontsize = value;
                OnPropertyChanged(nameof(FontSize));
            }
        }

        private MenuItemType menuItemType;
        public MenuItemType MenuItemType
        {
            get { return menuItemType; }
            set
            {
                menuItemType = value;
                OnPropertyChanged(nameof(MenuItemType));
            }
        }

        /// <summary>
        /// Stores a Type rather than an instance; this class never creates it or checks it.
        /// </summary>
        private Type viewModelType;
        public Type ViewModelType
        {
            get
            {
                return viewModelType;
            }
            set
            {
                viewModelType = value;
                OnPropertyChanged(nameof(ViewModelType));
            }
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private int index;
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        /// <summary>
        /// Optional async callback that stays null until assigned; nothing in this class invokes
        /// it.
        /// </summary>
        public Func<Task> AfterNavigationAction { get; set; }
    }
}
