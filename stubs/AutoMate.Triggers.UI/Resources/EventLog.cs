// Stand-in for the host program's resource strings of the EventLog trigger.
namespace AutoMate.Resources.Triggers.EventLog
{
    /// <summary>Text shown by the EventLog trigger editor.</summary>
    public static class R
    {
        public const string TriggersEventGeneralAllSources = "(All Sources)";
        public const string ErrorEventLogMissingLog = "Select an event log.";
        public const string ErrorEventLogMissingSource = "Select an event source.";
        public const string ErrorEventLogMissingCategory = "Enter the event category.";
        public const string ErrorEventLogMissingDescription = "Enter the event description.";
    }
}
