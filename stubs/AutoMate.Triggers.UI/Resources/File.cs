// Stand-in for the host program's resource strings of the File trigger.
namespace AutoMate.Resources.Triggers.File
{
    /// <summary>Text shown by the File trigger editor.</summary>
    public static class R
    {
        public const string ErrorFileSystemMissingFolder = "Enter the folder to watch.";
        public const string ErrorFileSystemNoWatch = "Select at least one change to watch.";
        public const string ErrorFileSystemMissingFileCount = "Enter a whole number for the file count.";
        public const string ErrorFileSystemMissingFolderCount = "Enter a whole number for the folder count.";
        public const string ErrorFileSystemMissingFileSize = "Enter a whole number for the file size.";
        public const string ErrorFileSystemMissingFolderSize = "Enter a whole number for the folder size.";
        public const string ErrorFileMissingUsername = "Enter the user name.";
    }
}
