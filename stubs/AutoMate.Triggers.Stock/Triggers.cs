// Stand-in for the host program's stock triggers (namespace AutoMate.Triggers.Stock): each names its
// type, its binder, its licence id and its icon. The schedule trigger also describes exclusions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using AutoMate.Triggers.Stock.Binders;
using AutoMate.Triggers.Stock.Binders.Schedule;

namespace AutoMate.Triggers.Stock
{
    /// <summary>Builds the one-colour vector icons of the stock triggers from a 16x16 path.</summary>
    internal static class TriggerIcon
    {
        public static string Create(string color, string geometry)
        {
            return "<DrawingBrush xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">"
                 + "<DrawingBrush.Drawing><GeometryDrawing Brush=\"" + color + "\" Geometry=\"" + geometry + "\" />"
                 + "</DrawingBrush.Drawing></DrawingBrush>";
        }
    }

    public class DatabaseTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.Database;
        public override Type BinderType => typeof(DatabaseBinder);
        public override string LicenseId => "7cf8176e-238b-48a7-90cc-4d04d376de6d";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF3F51B5", "M2,3 C2,0 14,0 14,3 L14,13 C14,16 2,16 2,13 Z");
    }

    public class EventLogTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.EventLog;
        public override Type BinderType => typeof(EventLogBinder);
        public override string LicenseId => "61c9181c-0a26-4a44-951d-c244fb2e46a9";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF795548", "M2,1 L14,1 14,15 2,15 Z M4,4 L12,4 12,5 4,5 Z M4,7 L12,7 12,8 4,8 Z M4,10 L12,10 12,11 4,11 Z");
    }

    public class FileTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.File;
        public override Type BinderType => typeof(FileBinder);
        public override string LicenseId => "e0118dff-848f-4cf5-98b8-6bcb6571068a";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FFFFA000", "M3,1 L10,1 13,4 13,15 3,15 Z");
    }

    public class KeyEventTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.KeyEvent;
        public override Type BinderType => typeof(KeyEventBinder);
        public override string LicenseId => "011bce94-38c3-4c0f-8f7c-f18ff3336456";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF607D8B", "M1,4 L15,4 15,12 1,12 Z M3,6 L5,6 5,8 3,8 Z M7,6 L9,6 9,8 7,8 Z M11,6 L13,6 13,8 11,8 Z M4,9 L12,9 12,10 4,10 Z");
    }

    public class PerformanceTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.Performance;
        public override Type BinderType => typeof(PerformanceBinder);
        public override string LicenseId => "781800e7-b251-4d38-b50d-b9710a10809b";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF43A047", "M1,10 L4,10 4,15 1,15 Z M6,6 L9,6 9,15 6,15 Z M11,2 L14,2 14,15 11,15 Z");
    }

    public class SNMPTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.SNMP;
        public override Type BinderType => typeof(SNMPBinder);
        public override string LicenseId => "7f8b5be9-b49f-4e37-85b8-c56f012497d8";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF00897B", "M6,1 L10,1 10,5 6,5 Z M7.5,5 L8.5,5 8.5,8 7.5,8 Z M2,8 L14,8 14,9 2,9 Z M2,9 L3,9 3,11 2,11 Z M13,9 L14,9 14,11 13,11 Z M0,11 L5,11 5,15 0,15 Z M11,11 L16,11 16,15 11,15 Z");
    }

    public class ScheduleTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.Schedule;
        public override Type BinderType => typeof(ScheduleBinder);
        public override string LicenseId => "70662d26-737c-4146-b151-b3410545a1c7";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF1E88E5", "M8,1 A7,7 0 1 1 7.99,1 Z M7,4 L9,4 9,8 12,8 12,10 7,10 Z");

        /// <summary>
        /// Appends an English description of the exclusion, for example
        /// "Do not trigger on Monday, Friday between 09:00:00 and 17:00:00".
        /// </summary>
        public static void BuildExclusionDescription(ScheduleExclusion exclusion, StringBuilder description)
        {
            DateTimeFormatInfo names = CultureInfo.InvariantCulture.DateTimeFormat;
            var text = new StringBuilder("Do not trigger");

            switch (exclusion.Mode)
            {
                case ExclusionMode.SpecificDate:
                    text.Append(" on ").Append(exclusion.SpecificDate.ToString("d"));
                    break;
                case ExclusionMode.Weekdays:
                    text.Append(" on ").Append(string.Join(", ", exclusion.Weekdays));
                    break;
                case ExclusionMode.SpecificMonthDays:
                    List<int> months = exclusion.Months.Where(m => m >= 1 && m <= 12).Distinct().OrderBy(m => m).ToList();
                    text.Append(" on ").Append(DescribeMonthDay(exclusion)).Append(" of ")
                        .Append(months.Count == 12 ? "every month" : months.Count == 0 ? "no month" : string.Join(", ", months.Select(names.GetMonthName)));
                    break;
                case ExclusionMode.Holidays:
                    text.Append(" on holidays in ").Append(exclusion.HolidayCountry);
                    break;
            }

            if (exclusion.HasStartTime && exclusion.HasEndTime)
                text.Append(" between ").Append(exclusion.StartTime).Append(" and ").Append(exclusion.EndTime);
            else if (exclusion.HasStartTime)
                text.Append(" after ").Append(exclusion.StartTime);
            else if (exclusion.HasEndTime)
                text.Append(" before ").Append(exclusion.EndTime);
            else if (exclusion.Mode == ExclusionMode.None)
                text.Clear().Append("No exclusion");

            description.Append(text);
        }

        /// <summary>The monthly rule of a SpecificMonthDays exclusion, e.g. "day 5" or "the last Friday".</summary>
        private static string DescribeMonthDay(ScheduleExclusion exclusion)
        {
            switch (exclusion.MonthlyRecurrence)
            {
                case MonthlyRecurrenceMode.RecurringDay:
                    return "day " + exclusion.MonthlyRecurringDayIndex;
                case MonthlyRecurrenceMode.LastDay:
                    return "last day";
                case MonthlyRecurrenceMode.RecurringWorkday:
                    return "work day " + exclusion.MonthlyRecurringWorkdayIndex;
                case MonthlyRecurrenceMode.LastWorkday:
                    return "last work day";
                case MonthlyRecurrenceMode.LastRelativeWeekday:
                    return "the last " + exclusion.MonthlyRecurringWeekday;
                default:
                    return "the " + exclusion.MonthlyRecurringWeekdayOccurrence.ToString().ToLowerInvariant() + " " + exclusion.MonthlyRecurringWeekday;
            }
        }
    }

    public class ServiceTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.Service;
        public override Type BinderType => typeof(ServiceBinder);
        public override string LicenseId => "94f1582d-5f95-4fed-862e-664329493cae";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF546E7A", "M5,1 L11,1 15,5 15,11 11,15 5,15 1,11 1,5 Z M8,5 A3,3 0 1 0 8.01,5 Z");
    }

    public class SharePointTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.SharePoint;
        public override Type BinderType => typeof(SharePointBinder);
        public override string LicenseId => "43eb7aee-bfb3-49f8-8d31-a2c15bf34345";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF038387", "M9,1 A6,6 0 1 1 8.99,1 Z M1,5 L9,5 9,13 1,13 Z");
    }

    public class StartupTrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.Startup;
        public override Type BinderType => typeof(StartupBinder);
        public override string LicenseId => "984cbe7f-e49e-4c5b-90eb-3106a7b7cf7d";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FFE53935", "M3,1 L14,8 3,15 Z");
    }

    public class WMITrigger : AutoMate.Triggers.Trigger
    {
        public override TriggerType TriggerType => TriggerType.WMI;
        public override Type BinderType => typeof(WMIBinder);
        public override string LicenseId => "5d265abd-1d32-4289-aef7-8130bd735c7f";
        public override string VectorDrawingBrush => TriggerIcon.Create("#FF8E24AA", "M8,1 L15,8 8,15 1,8 Z");
    }
}
