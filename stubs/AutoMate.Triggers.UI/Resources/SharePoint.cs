// Stand-in for the host program's resource strings of the SharePoint trigger.
namespace AutoMate.Resources.Triggers.SharePoint
{
    /// <summary>Text shown by the SharePoint trigger editor.</summary>
    public static class R
    {
        public const string ErrorSharePointMissingSiteURL = "Enter the site URL.";
        public const string ErrorSharePointMissingList = "Enter the list name.";
        public const string ErrorSharePointNoWatch = "Select at least one event to watch.";
        public const string ErrorSharePointMissingUsername = "Enter the user name.";
    }
}
