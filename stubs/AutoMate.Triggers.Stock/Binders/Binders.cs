// Stand-in for the host program's stock trigger binders (namespace AutoMate.Triggers.Stock.Binders): the
// settings each editor shows and edits. SNMP and schedule binders are in their own files.
namespace AutoMate.Triggers.Stock.Binders
{
    using AutoMate.Triggers.Stock.Triggers.Startup;

    public enum DatabaseType { SqlServer, Oracle }

    public enum EventEntryType { Any, Error, Warning, Information, SuccessAudit, FailureAudit }

    public enum FileUserMode { NoUser, DefaultUser, CustomUser, UseSpecific = CustomUser }

    public enum KeySequenceType { HotKey, AutoKeys }

    public enum ComputerType { LocalComputer, OtherComputer }

    public enum PerformanceOperator { GreaterThan, LessThan, EqualTo }

    public enum ThresholdInterval { Seconds, Minutes, Hours }

    public enum ServiceStateType { Started, Stopped, Paused }

    public enum ScopeType { Site, List }

    public class DatabaseBinder : NotifyingObject, IBinder
    {
        public DatabaseType DatabaseType { get; set => SetProperty(ref field, value); }
        public string Server { get; set => SetProperty(ref field, value); }
        public string Username { get; set => SetProperty(ref field, value); }
        public string Password { get; set => SetProperty(ref field, value); }
        public string Database { get; set => SetProperty(ref field, value); }
        public string Table { get; set => SetProperty(ref field, value); }
        public bool UseWindowsAuthentication { get; set => SetProperty(ref field, value); }
        public int NotificationPort { get; set => SetProperty(ref field, value); }

        public bool Insert
        {
            get;
            set
            {
                if (SetProperty(ref field, value))
                    OnPropertyChanged(nameof(Monitor));
            }
        }

        /// <summary>True when a row change is watched, which is when inserts are.</summary>
        public bool Monitor
        {
            get { return Insert; }
        }
    }

    public class EventLogBinder : NotifyingObject, IBinder
    {
        public string Log { get; set => SetProperty(ref field, value); } = "Application";
        /// <summary>Starts as the editor's "all sources" entry.</summary>
        public string Source { get; set => SetProperty(ref field, value); } = AutoMate.Resources.Triggers.EventLog.R.TriggersEventGeneralAllSources;
        public string Category { get; set => SetProperty(ref field, value); }
        public string Description { get; set => SetProperty(ref field, value); }
        public EventEntryType EntryType { get; set => SetProperty(ref field, value); }
    }

    public class FileBinder : NotifyingObject, IBinder
    {
        public string Folder { get; set => SetProperty(ref field, value); }
        public bool FileAdded { get; set => SetProperty(ref field, value); }
        public bool FileRemoved { get; set => SetProperty(ref field, value); }
        public bool FileRenamed { get; set => SetProperty(ref field, value); }
        public bool FileModified { get; set => SetProperty(ref field, value); }
        public bool FolderAdded { get; set => SetProperty(ref field, value); }
        public bool FolderRemoved { get; set => SetProperty(ref field, value); }
        public bool FolderRenamed { get; set => SetProperty(ref field, value); }
        public bool FolderModified { get; set => SetProperty(ref field, value); }
        public string FileCount { get; set => SetProperty(ref field, value); }
        public string FolderCount { get; set => SetProperty(ref field, value); }
        public string FileSize { get; set => SetProperty(ref field, value); }
        public string FolderSize { get; set => SetProperty(ref field, value); }
        public string Include { get; set => SetProperty(ref field, value); }
        public string Exclude { get; set => SetProperty(ref field, value); }
        public string Username { get; set => SetProperty(ref field, value); }
        public string Password { get; set => SetProperty(ref field, value); }
        public string Domain { get; set => SetProperty(ref field, value); }
        public FileUserMode UserMode { get; set => SetProperty(ref field, value); }
    }

    public class KeyEventBinder : NotifyingObject, IBinder
    {
        public KeySequenceType SequenceType { get; set => SetProperty(ref field, value); }
        public string HotKey { get; set => SetProperty(ref field, value); }
        public string AutoKeys { get; set => SetProperty(ref field, value); }
        public string Process { get; set => SetProperty(ref field, value); }
        public bool IsProcessRequired { get; set => SetProperty(ref field, value); }
    }

    public class PerformanceBinder : NotifyingObject, IBinder
    {
        public ComputerType ComputerType { get; set => SetProperty(ref field, value); }
        public string Computer { get; set => SetProperty(ref field, value); }
        public string Category { get; set => SetProperty(ref field, value); }
        public string Instance { get; set => SetProperty(ref field, value); }
        public string Counter { get; set => SetProperty(ref field, value); }
        public string ThresholdValue { get; set => SetProperty(ref field, value); }
        public string ThresholdLength { get; set => SetProperty(ref field, value); }
        public string CounterHelp { get; set => SetProperty(ref field, value); }
        public PerformanceOperator Operator { get; set => SetProperty(ref field, value); }
        public ThresholdInterval ThresholdInterval { get; set => SetProperty(ref field, value); }
    }

    public class ServiceBinder : NotifyingObject, IBinder
    {
        public ServiceStateType ServiceState { get; set => SetProperty(ref field, value); }
        public string ServiceName { get; set => SetProperty(ref field, value); }
    }

    public class SharePointBinder : NotifyingObject, IBinder
    {
        public string SiteURL { get; set => SetProperty(ref field, value); }
        public string List { get; set => SetProperty(ref field, value); }
        public string Username { get; set => SetProperty(ref field, value); }
        public string Password { get; set => SetProperty(ref field, value); }
        public string Domain { get; set => SetProperty(ref field, value); }
        public ScopeType Scope { get; set => SetProperty(ref field, value); }
        public FileUserMode UserMode { get; set => SetProperty(ref field, value); } = FileUserMode.DefaultUser;
        public bool ItemAdded { get; set => SetProperty(ref field, value); }
        public bool ItemUpdated { get; set => SetProperty(ref field, value); }
        public bool ItemDeleted { get; set => SetProperty(ref field, value); }
        public bool ItemCheckedIn { get; set => SetProperty(ref field, value); }
        public bool ItemCheckedOut { get; set => SetProperty(ref field, value); }
        public bool ItemUncheckedOut { get; set => SetProperty(ref field, value); }
        public bool ItemFileMoved { get; set => SetProperty(ref field, value); }
        public bool ItemAttachmentAdded { get; set => SetProperty(ref field, value); }
        public bool ItemAttachmentDeleted { get; set => SetProperty(ref field, value); }
        public bool FieldAdded { get; set => SetProperty(ref field, value); }
        public bool FieldUpdated { get; set => SetProperty(ref field, value); }
        public bool FieldDeleted { get; set => SetProperty(ref field, value); }
        public bool EmailReceived { get; set => SetProperty(ref field, value); }
        public bool WorkflowStarted { get; set => SetProperty(ref field, value); }
        public bool WorkflowPostponed { get; set => SetProperty(ref field, value); }
        public bool WorkflowCompleted { get; set => SetProperty(ref field, value); }
        public bool ListAdded { get; set => SetProperty(ref field, value); }
        public bool ListDeleted { get; set => SetProperty(ref field, value); }
        public bool GroupAdded { get; set => SetProperty(ref field, value); }
        public bool GroupUpdated { get; set => SetProperty(ref field, value); }
        public bool GroupDeleted { get; set => SetProperty(ref field, value); }
        public bool GroupUserAdded { get; set => SetProperty(ref field, value); }
        public bool GroupUserDeleted { get; set => SetProperty(ref field, value); }
        public bool RoleDefinitionAdded { get; set => SetProperty(ref field, value); }
        public bool RoleDefinitionUpdated { get; set => SetProperty(ref field, value); }
        public bool RoleDefinitionDeleted { get; set => SetProperty(ref field, value); }
        public bool RoleAssignmentAdded { get; set => SetProperty(ref field, value); }
        public bool RoleAssignmentDeleted { get; set => SetProperty(ref field, value); }
    }

    public class StartupBinder : NotifyingObject, IBinder
    {
        public StartupTriggerType StartupType { get; set => SetProperty(ref field, value); }
        public string Users { get; set => SetProperty(ref field, value); }
    }

    public class WMIBinder : NotifyingObject, IBinder
    {
        public string WQL { get; set => SetProperty(ref field, value); }
        public string Namespace { get; set => SetProperty(ref field, value); } = "root\\CIMV2";
        public string RemoteComputer { get; set => SetProperty(ref field, value); }
        public string UserName { get; set => SetProperty(ref field, value); }
        public string Password { get; set => SetProperty(ref field, value); }

        /// <summary>Polling interval in seconds, as typed.</summary>
        public string Interval { get; set => SetProperty(ref field, value); } = "60";
        public bool UseRemote { get; set => SetProperty(ref field, value); }
        public bool SpecificUser { get; set => SetProperty(ref field, value); }
    }
}

namespace AutoMate.Triggers.Stock.Triggers.Startup
{
    public enum StartupTriggerType { AnyUser, Specific, TaskServiceStartup }
}
