// Stand-in for the host program's resource strings of the Performance trigger.
namespace AutoMate.Resources.Triggers.Performance
{
    /// <summary>Text shown by the Performance trigger editor.</summary>
    public static class R
    {
        public const string ErrorPerformanceMissingComputer = "Enter the computer name.";
        public const string ErrorPerformanceMissingCategory = "Select a performance category.";
        public const string ErrorPerformanceMissingCounter = "Select a counter.";
        public const string ErrorPerformanceMissingInstance = "Select an instance.";
        public const string ErrorPerformanceMissingThresholdValue = "Enter the threshold value.";
        public const string ErrorPerformanceMissingThresholdLength = "Enter the threshold length.";
        public const string ErrorPerformanceConnection = "Could not connect to the computer.";
        public const string CommonNoHelpAvailable = "No help available.";
    }
}
