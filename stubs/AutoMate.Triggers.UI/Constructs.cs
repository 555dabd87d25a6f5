// Stand-in for the host program's constructs and licensing (AutoMate.Constructs.v11): the construct
// that stands for a trigger in a task, and the licence key check, which here always refuses.
using System;

using AutoMate.Triggers;

namespace AutoMate.Constructs.v11
{
    /// <summary>A trigger as a step of a task.</summary>
    public abstract class TriggerConstruct
    {
        public TriggerType TriggerType { get; internal set; }
    }

    /// <summary>
    /// The construct of one trigger class. Each trigger gets its own construct type, since callers key
    /// their tables by the construct's type.
    /// </summary>
    public class TriggerConstruct<TTrigger> : TriggerConstruct where TTrigger : Trigger
    {
    }
}

namespace AutoMate.Constructs.v11.Licensing
{
    /// <summary>
    /// The licence key of the installation. No licence server is reachable here, so no component is
    /// ever active.
    /// </summary>
    public class LicenseKeyInfo
    {
        public bool IsComponentActive(string componentId)
        {
            return false;
        }
    }
}
