/*
 * Holds a group name and a selection flag for bound views. Only Selected raises PropertyChanged,
 * and only when its value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SelfOrder.Models
{
    public class CategoriesClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public string MainGroupItemName { get; set; }
        bool _selected;
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so Selected raises a change for
        /// "Selected" without a literal string.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
