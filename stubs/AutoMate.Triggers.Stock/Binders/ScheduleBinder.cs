// Stand-in for the host program's schedule trigger binder and its exclusion types (namespaces
// AutoMate.Triggers.Stock.Binders and AutoMate.Triggers.Stock.Binders.Schedule).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using AutoMate.Triggers.Stock.Binders.Schedule;

namespace AutoMate.Triggers.Stock.Binders
{
    public enum ScheduleMode { Seconds, Minutes, Hourly, Weekday, Workday, Monthday, CustomTime, Holidays }

    public class ScheduleBinder : NotifyingObject, IBinder
    {
        public ScheduleMode Mode { get; set => SetProperty(ref field, value); }
        public int Interval { get; set => SetProperty(ref field, value); } = 1;

        public bool Monday { get; set => SetProperty(ref field, value); }
        public bool Tuesday { get; set => SetProperty(ref field, value); }
        public bool Wednesday { get; set => SetProperty(ref field, value); }
        public bool Thursday { get; set => SetProperty(ref field, value); }
        public bool Friday { get; set => SetProperty(ref field, value); }
        public bool Saturday { get; set => SetProperty(ref field, value); }
        public bool Sunday { get; set => SetProperty(ref field, value); }

        public bool January { get; set => SetProperty(ref field, value); }
        public bool February { get; set => SetProperty(ref field, value); }
        public bool March { get; set => SetProperty(ref field, value); }
        public bool April { get; set => SetProperty(ref field, value); }
        public bool May { get; set => SetProperty(ref field, value); }
        public bool June { get; set => SetProperty(ref field, value); }
        public bool July { get; set => SetProperty(ref field, value); }
        public bool August { get; set => SetProperty(ref field, value); }
        public bool September { get; set => SetProperty(ref field, value); }
        public bool October { get; set => SetProperty(ref field, value); }
        public bool November { get; set => SetProperty(ref field, value); }
        public bool December { get; set => SetProperty(ref field, value); }

        public bool HasEndDate { get; set => SetProperty(ref field, value); }
        public DateTimeOffset EndDate { get; set => SetProperty(ref field, value); }
        public DateTimeOffset NextLaunchDate { get; set => SetProperty(ref field, value); } = DateTimeOffset.Now;

        public List<ScheduleExclusion> Exclusions { get; set => SetProperty(ref field, value); } = new List<ScheduleExclusion>();
        public List<DateTimeOffset> CustomSchedules { get; set => SetProperty(ref field, value); } = new List<DateTimeOffset>();
        public ObservableCollection<string> HolidayCountries { get; set => SetProperty(ref field, value); } = new ObservableCollection<string>();
    }
}

namespace AutoMate.Triggers.Stock.Binders.Schedule
{
    /// <summary>What an exclusion matches; its time range, if any, applies on top.</summary>
    public enum ExclusionMode { None, SpecificDate, Weekdays, SpecificMonthDays, Holidays }

    /// <summary>Which day of each listed month a SpecificMonthDays exclusion matches.</summary>
    public enum MonthlyRecurrenceMode { RecurringDay, LastDay, RecurringWorkday, LastWorkday, RelativeWeekday, LastRelativeWeekday }

    public enum MonthlyRecurringWeekdayOccurrence { First, Second, Third, Fourth }

    /// <summary>How a schedule recurs; decides whether the exclusion panel offers a time range.</summary>
    public enum Recurrence
    {
        DoesNotOccur,
        Daily,
        EveryWeekDay,
        Hourly,
        Every,
        Monthly,
        Holiday,
        Day,
        SecondsDayRange,
        SecondsRange,
        LogonSessionConnect,
        Date,
        Period,
        SpecificDate
    }

    /// <summary>One rule under which a schedule trigger does not fire.</summary>
    public class ScheduleExclusion
    {
        public ExclusionMode Mode { get; set; }
        public DateTimeOffset SpecificDate { get; set; }
        public List<DayOfWeek> Weekdays { get; set; } = new List<DayOfWeek>();

        /// <summary>Month numbers, 1 to 12.</summary>
        public List<int> Months { get; set; } = new List<int>();
        public string HolidayCountry { get; set; }

        public MonthlyRecurrenceMode MonthlyRecurrence { get; set; }
        public int MonthlyRecurringDayIndex { get; set; }
        public int MonthlyRecurringWorkdayIndex { get; set; }
        public MonthlyRecurringWeekdayOccurrence MonthlyRecurringWeekdayOccurrence { get; set; }
        public DayOfWeek MonthlyRecurringWeekday { get; set; }

        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public bool HasStartTime { get; set; }
        public bool HasEndTime { get; set; }
    }
}
