// Stand-in for the host program's resource strings of the Schedule trigger.
namespace AutoMate.Resources.Triggers.Schedule
{
    /// <summary>Text shown by the Schedule trigger editor.</summary>
    public static class R
    {
        public const string ErrorScheduleEndDate = "The end date must be after the start date.";
        public const string TriggersScheduleGeneralValidationNoWeekDay1 = "Select at least one day of the week.";
        public const string TriggersScheduleGeneralValidationNoMonth1 = "Select at least one month.";
        public const string TriggersScheduleGeneralValidationNoTime1 = "Add at least one date and time.";
        public const string TriggersScheduleGeneralValidationNoHolidays1 = "Add at least one holiday country.";
        public const string TriggersScheduleGeneralValidationTimePast1 = "The date and time must be in the future.";
        public const string TriggersScheduleTitle = "Schedule";
        public const string TriggersScheduleExcludeDetailSpecificTime = "During a specific time";
        public const string TriggersScheduleExcludeDetailWindowTitle = "Exclusion";
        public const string TriggersScheduleExcludeDetailValidationNoDates1 = "Select a date to exclude.";
        public const string TriggersScheduleExcludeDetailValidationNoDaysofWeek3 = "Select at least one day of the week.";
        public const string TriggersScheduleExcludeDetailValidationNoMonths2 = "Select at least one month.";
        public const string TriggersScheduleExcludeDetailValidationNoCountry4 = "Select a country.";
        public const string TriggersScheduleExcludeDetailValidationStartEndTime1 = "The start time must not be after the end time.";
        public const string TriggersScheduleAllMonths = "(All Months)";
        public const string CommonNone = "None";
    }
}
