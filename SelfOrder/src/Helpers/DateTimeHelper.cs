/*
 * Builds the two columns of an hour and minute picker from a store's schedules and the hour the
 * user has picked.
 */
using SelfOrder.Models;

using System.Collections.ObjectModel;
using System.Linq;

namespace SelfOrder.Helpers
{
    public class DateTimeHelper
    {
        /// <summary>
        /// Returns a collection holding two string collections, hours first and minutes second.
        /// Hours are not padded, while minutes are zero-padded to two digits.
        /// </summary>
        public ObservableCollection<object> GetHours(System.Collections.Generic.List<ScheduleClass> schedules, int selectedHour)
        {
            ObservableCollection<object> columns = new ObservableCollection<object>();
            ObservableCollection<object> Hours = new ObservableCollection<object>();
            ObservableCollection<object> Minutes = new ObservableCollection<object>();

            foreach (ScheduleClass item in schedules)
            {
                int Open = item.OpeningTime.Hours;
                int Close = item.ClosingTime.Hours;

                // Each schedule adds its hours up to and including the closing hour, with no
                // de-duplication. A 9:30 to 14:15 schedule adds "9" through "14", and overlapping
                // schedules repeat hours. A closing hour earlier than the opening hour adds
                // nothing.
                for (int hour = Open; hour <= Close; hour++)
                {
                    Hours.Add(hour.ToString());
                }
            }

            // Minutes are cut when the chosen hour is an opening hour with non-zero minutes or a
            // closing hour; opening takes priority. Opening 9:30 with hour 9 gives "30".."59";
            // closing 14:15 with hour 14 gives "00".."15", and closing 14:00 gives "00".
            ScheduleClass start = schedules.Where(x => x.OpeningTime.Hours == selectedHour && x.OpeningTime.Minutes > 0).FirstOrDefault();
            // FirstOrDefault takes the first matching schedule in list order. An empty list or an
            // unmatched hour leaves both start and end null, which gives all sixty minutes.
            ScheduleClass end = schedules.Where(x => x.ClosingTime.Hours == selectedHour).FirstOrDefault();
            if (start != null)
            {
                for (int minute = start.OpeningTime.Minutes; minute <= 59; minute++)
                {
                    if (minute < 10)
                        Minutes.Add("0" + minute.ToString());
                    else
                        Minutes.Add(minute.ToString());
                }
            }
            else if (end != null)
            {
                for (int minute = 0; minute <= end.ClosingTime.Minutes; minute++)
                {
                    if (minute < 10)
                        Minutes.Add("0" + minute.ToString());
                    else
                        Minutes.Add(minute.ToString());
                }
            }
            else
            {
                for (int minute = 0; minute <= 59; minute++)
                {
                    if (minute < 10)
                        Minutes.Add("0" + minute.ToString());
                    else
                        Minutes.Add(minute.ToString());
                }
            }
            columns.Add(Hours);
            columns.Add(Minutes);
            return columns;
        }
    }
}
