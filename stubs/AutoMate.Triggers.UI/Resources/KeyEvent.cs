// Stand-in for the host program's resource strings of the KeyEvent trigger.
namespace AutoMate.Resources.Triggers.KeyEvent
{
    /// <summary>Text shown by the KeyEvent trigger editor.</summary>
    public static class R
    {
        public const string ErrorKeyEventMissingHotKey = "Enter a hot key.";
        public const string ErrorKeyEventMissingAutoKeys = "Enter the keys to watch for.";
        public const string ErrorKeyEventMissingProcessName = "Select or enter a process name.";
        public const string TriggersKeyGeneralBrowseDefaultExtension = "exe";
        public const string TriggersKeyGeneralBrowseFilter = "Programs (*.exe)|*.exe|All files (*.*)|*.*";
    }
}
