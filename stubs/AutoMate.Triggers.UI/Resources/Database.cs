// Stand-in for the host program's resource strings of the Database trigger.
namespace AutoMate.Resources.Triggers.Database
{
    /// <summary>Text shown by the Database trigger editor.</summary>
    public static class R
    {
        public const string ErrorDatabaseMissingServer = "Enter the server name.";
        public const string ErrorDatabaseMissingUsername = "Enter the user name.";
        public const string ErrorDatabaseMissingDatabase = "Enter the database name.";
        public const string ErrorDatabaseMissingTable = "Enter the table name.";
        public const string ErrorDatabaseNoMonitor = "Select at least one change to monitor.";
        public const string TestConnectionSuccess = "The connection test succeeded.";
        public const string OracleUserNoPrivilege = "The user does not have the CHANGE NOTIFICATION privilege needed to monitor the table.";
        public const string SQLNotReady = "Service Broker is not enabled on this database. Enable it now?";
    }
}
