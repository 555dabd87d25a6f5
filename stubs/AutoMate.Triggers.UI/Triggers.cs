// Stand-in for the host program's trigger framework (namespace AutoMate.Triggers): the base types that
// the stock triggers, their binders and the trigger libraries share. Only the members the editors and
// TriggerUISingleton use are here.
using System;

namespace AutoMate.Triggers
{
    /// <summary>One value per stock trigger.</summary>
    public enum TriggerType
    {
        Database,
        EventLog,
        File,
        KeyEvent,
        Performance,
        SNMP,
        Schedule,
        Service,
        SharePoint,
        Startup,
        WMI
    }

    /// <summary>The product suite that hosts the triggers; the desktop suite is the default.</summary>
    public enum HostSuite
    {
        Desktop,
        Server
    }

    /// <summary>The data a trigger's editor shows and edits.</summary>
    public interface IBinder
    {
    }

    /// <summary>A trigger as the host knows it: its type, the binder its editor edits, its licence id and its icon.</summary>
    public abstract class Trigger
    {
        public abstract TriggerType TriggerType { get; }

        /// <summary>The IBinder type that holds this trigger's settings.</summary>
        public abstract Type BinderType { get; }

        /// <summary>The id under which the licence enables this trigger.</summary>
        public abstract string LicenseId { get; }

        /// <summary>The trigger's icon as a XAML brush; empty is the blank placeholder.</summary>
        public virtual string VectorDrawingBrush
        {
            get { return string.Empty; }
        }
    }

    /// <summary>A set of triggers loaded for one suite.</summary>
    public abstract class TriggerLibrary
    {
        public HostSuite Suite { get; set; }
    }
}
