/*
 * Exposes the current hour and minute as a two-item collection for a time picker to bind to. The
 * collection is filled once at construction and announced through PropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using Syncfusion.ListView.XForms;
using SelfOrder.Models;

namespace SelfOrder.Objects
{
    public class TimePickerViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<Object> _selectedtime;
        public ObservableCollection<Object> SelectedTime
        {
            get { return _selectedtime; }
            // Raises the event on every assignment, even when the same collection is assigned
            // again.
            set
            {
                _selectedtime = value;
                this.RaisePropertyChanged("SelectedTime");
            }
        }

        public TimePickerViewModel()
        {
            ObservableCollection<Object> listTime = new ObservableCollection<object>();

            // Hour and minute are read from one moment, so they cannot straddle an hour boundary.
            var now = DateTime.Now;
            // The values are unpadded strings, so 09:05 gives "9" and "5". Hour runs from 0 to 23.
            listTime.Add(now.Hour.ToString());
            listTime.Add(now.Minute.ToString());
            // No handler can be attached during construction, so this assignment notifies no one;
            // bindings read the value directly.
            SelectedTime = listTime;

        }

        private void RaisePropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }


}
