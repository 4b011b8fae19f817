/*
 * One day's opening window; DateTimeHelper reads the Hours and Minutes of OpeningTime and
 * ClosingTime.
 */
using System;

namespace SelfOrder.Models
{
    public class ScheduleClass
    {
        public int DayOfWeek { get; set; }
        public string DayOfWeekText { get; set; }
        public TimeSpan OpeningTime { get; set; }
        public TimeSpan ClosingTime { get; set; }
    }
}
