using SelfOrder.Models;

using System.Collections.ObjectModel;
using System.Linq;

namespace SelfOrder.Helpers
{
    public class DateTimeHelper
    {
        /// <summary>
        /// Returns two lists, hours then minutes, for a pickup-time picker. Hours run from each
        /// schedule's opening hour to its closing hour inclusive, so 9:30-14:15 gives 9..14.
        /// </summary>
        public ObservableCollection<object> GetHours(System.Collections.Generic.List<ScheduleClass> mItems, int selectedHour)
        {
            ObservableCollection<object> _Groups = new ObservableCollection<object>();
            ObservableCollection<object> Hours = new ObservableCollection<object>();
            ObservableCollection<object> Minutes = new ObservableCollection<object>();

            // Hours from every schedule entry are appended in order, so overlapping entries give
            // repeated hours.
            foreach (ScheduleClass item in mItems)
            {
                int Open = item.OpeningTime.Hours;
                int Close = item.ClosingTime.Hours;

                for (int hour = Open; hour <= Close; hour++)
                {
                    Hours.Add(hour.ToString());
                }
            }

            // Minutes are cut when the chosen hour is an opening hour with non-zero minutes or a
            // closing hour; opening takes priority. Opening 9:30 with hour 9 gives "30".."59";
            // closing 14:15 with hour 14 gives "00".."15", and closing 14:00 gives "00".
            ScheduleClass start = mItems.Where(x => x.OpeningTime.Hours == selectedHour && x.OpeningTime.Minutes > 0).FirstOrDefault();
            ScheduleClass end = mItems.Where(x => x.ClosingTime.Hours == selectedHour).FirstOrDefault();
            if (start != null)
            {
                for (int start_time = start.OpeningTime.Minutes; start_time <= 59; start_time++)
                {
                    // Minutes are padded to two digits, so 5 becomes "05".
                    if (start_time < 10)
                        Minutes.Add("0" + start_time.ToString());
                    else
                        Minutes.Add(start_time.ToString());
                }
            }
            else if (end != null)
            {
                for (int start_time = 0; start_time <= end.ClosingTime.Minutes; start_time++)
                {
                    if (start_time < 10)
                        Minutes.Add("0" + start_time.ToString());
                    else
                        Minutes.Add(start_time.ToString());
                }
            }
            else
            {
                for (int start_time = 0; start_time <= 59; start_time++)
                {
                    if (start_time < 10)
                        Minutes.Add("0" + start_time.ToString());
                    else
                        Minutes.Add(start_time.ToString());
                }
            }
            _Groups.Add(Hours);
            _Groups.Add(Minutes);
            return _Groups;
        }
    }
}
