// Stand-in for the host program's resource strings of the WMI trigger.
namespace AutoMate.Resources.Triggers.WMI
{
    /// <summary>Text shown by the WMI trigger editor.</summary>
    public static class R
    {
        public const string ErrorWMIMissingWQL = "Enter the WQL query.";
        public const string ErrorWMIMissingNamespace = "Select or enter the WMI namespace.";
        public const string ErrorWMIMissingMachine = "Enter the remote computer name.";
        public const string ErrorWMIMissingUsername = "Enter the user name.";
        public const string ErrorWMIMissingInterval = "Enter the polling interval.";
        public const string ErrorWMIBadInterval = "The interval must be a whole number.";
    }
}
