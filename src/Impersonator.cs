using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace AutoMate.Triggers.Stock.UI
{
    /// <summary>
    /// Runs the current thread as another Windows user until disposed.
    /// </summary>
    public class Impersonator : IDisposable
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT  = 0;

        private IntPtr _token;

        /// <param name="user">"domain\user", "user@domain" or a plain user name</param>
        /// <param name="password">the user's password</param>
        public Impersonator(string user, string password)
        {
            string name   = user ?? string.Empty;
            string domain = null;

            // A UPN ("user@domain") is passed whole with no domain.
            int slash = name.IndexOf('\\');
            if (slash >= 0)
            {
                domain = name.Substring(0, slash);
                name   = name.Substring(slash + 1);
            }

            if (!LogonUser(name, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out _token))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            if (!ImpersonateLoggedOnUser(_token))
            {
                int error = Marshal.GetLastWin32Error();
                CloseHandle(_token);
                _token = IntPtr.Zero;
                throw new Win32Exception(error);
            }
        }

        /// <summary>
        /// Returns the thread to its own identity and releases the logon token.
        /// </summary>
        public void Dispose()
        {
            if (_token == IntPtr.Zero)
                return;

            RevertToSelf();
            CloseHandle(_token);
            _token = IntPtr.Zero;
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
                                             int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ImpersonateLoggedOnUser(IntPtr hToken);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool RevertToSelf();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);
    }
}
