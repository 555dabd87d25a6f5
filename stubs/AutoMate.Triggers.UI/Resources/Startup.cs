// Stand-in for the host program's resource strings of the Startup trigger.
namespace AutoMate.Resources.Triggers.Startup
{
    /// <summary>Text shown by the Startup trigger editor.</summary>
    public static class R
    {
        public const string ErrorStartupMissingUsers = "Enter at least one user name.";
    }
}
