// Stand-in for the host program's resource strings of the Service trigger.
namespace AutoMate.Resources.Triggers.Service
{
    /// <summary>Text shown by the Service trigger editor.</summary>
    public static class R
    {
        public const string ErrorServiceMissingServiceName = "Select or enter a service name.";
    }
}
