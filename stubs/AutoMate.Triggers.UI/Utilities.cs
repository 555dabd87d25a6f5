// Stand-in for the host program's utilities (AutoMate.Utilities.v11): the suite the host runs as and
// the version of Windows it runs on.
using System;

namespace AutoMate.Utilities.v11
{
    public enum OS
    {
        Unknown,
        WinXP,
        WinVista,
        Win7,
        Win8,
        Win10
    }

    public static class InfoManager
    {
        /// <summary>False: the host is the desktop suite, not the server suite.</summary>
        public static bool IsBPA
        {
            get { return false; }
        }
    }

    public static class SystemInfo
    {
        public static OS GetOS()
        {
            OperatingSystem system = Environment.OSVersion;
            if (system.Platform != PlatformID.Win32NT)
                return OS.Unknown;

            Version version = system.Version;
            if (version.Major == 5)
                return OS.WinXP;
            if (version.Major == 6)
                return version.Minor == 0 ? OS.WinVista : version.Minor == 1 ? OS.Win7 : OS.Win8;
            return version.Major >= 10 ? OS.Win10 : OS.Unknown;
        }
    }
}
