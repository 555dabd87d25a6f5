// Stand-in for the host program's trigger UI framework (AutoMate.Triggers.UI): the library that finds
// trigger editors in assemblies and hands out constructs, binders and editor panes, and the event
// types the editors raise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using AutoMate.Constructs.v11;
using AutoMate.Triggers.UI.WPF;

namespace AutoMate.Triggers.UI
{
    /// <summary>Marks a TriggerEditor as the editor of a trigger class.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TriggerEditorAttribute : Attribute
    {
        public TriggerEditorAttribute(Type triggerType)
        {
            TriggerType = triggerType;
        }

        public Type TriggerType { get; private set; }
    }

    /// <summary>The pane a host shows a trigger's editor in.</summary>
    public interface ITriggerEditPane
    {
        TriggerUILibrary UILibrary { get; }

        /// <summary>Shows the binder's values in the editor.</summary>
        void LoadBinder(IBinder binder);

        /// <summary>Validates the editor and, when it is valid, saves its values into the binder.</summary>
        bool Commit();

        /// <summary>Tells the editor that it is going away.</summary>
        void Close();
    }

    public class TriggerEventArgs : EventArgs
    {
        public IBinder Binder { get; set; }
    }

    public class TriggerChangedEventArgs : TriggerEventArgs
    {
    }

    public class TriggerChangingEventArgs : TriggerEventArgs
    {
    }

    public class TriggerValidatingEventArgs : TriggerEventArgs
    {
        public bool IsValid { get; set; }
    }

    public class TriggerUIErrorEventArgs : EventArgs
    {
        public Exception Error { get; set; }
    }

    public delegate void TriggerChangedEventHandler(object sender, TriggerChangedEventArgs args);

    public delegate void TriggerChangingEventHandler(object sender, TriggerChangingEventArgs args);

    public delegate void TriggerValidatingEventHandler(object sender, TriggerValidatingEventArgs args);

    public delegate void TriggerUIErrorEventHandler(object sender, TriggerUIErrorEventArgs args);

    /// <summary>
    /// The triggers whose editors were found in the loaded assemblies, with their licence state.
    /// </summary>
    public class TriggerUILibrary : TriggerLibrary
    {
        private readonly List<Trigger> m_Triggers = new List<Trigger>();
        private readonly Dictionary<Type, Type> m_EditorTypes = new Dictionary<Type, Type>();
        private readonly HashSet<string> m_ActiveLicenseIds = new HashSet<string>();

        public IEnumerable<Trigger> LoadedTriggers
        {
            get { return m_Triggers; }
        }

        public IEnumerable<string> TriggerLicenseIds
        {
            get { return m_Triggers.Select(t => t.LicenseId).Where(id => !string.IsNullOrEmpty(id)); }
        }

        /// <summary>
        /// Registers each trigger named by a [TriggerEditor] class of the assembly, with that class as
        /// its editor. A trigger already registered keeps its first editor.
        /// </summary>
        public void LoadAssembly(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                TriggerEditorAttribute attribute = type.GetCustomAttribute<TriggerEditorAttribute>();
                if (attribute == null || m_EditorTypes.ContainsKey(attribute.TriggerType))
                    continue;

                m_EditorTypes.Add(attribute.TriggerType, type);
                m_Triggers.Add((Trigger)Activator.CreateInstance(attribute.TriggerType));
            }
        }

        public TriggerConstruct CreateConstruct(Trigger trigger)
        {
            Type constructType = typeof(TriggerConstruct<>).MakeGenericType(trigger.GetType());
            TriggerConstruct construct = (TriggerConstruct)Activator.CreateInstance(constructType);
            construct.TriggerType = trigger.TriggerType;
            return construct;
        }

        public IBinder CreateAndInitializeBinder(TriggerConstruct construct)
        {
            return (IBinder)Activator.CreateInstance(GetTriggerFromConstructType(construct.GetType()).BinderType);
        }

        public Trigger GetTriggerFromBinderType(Type binderType)
        {
            return m_Triggers.FirstOrDefault(t => t.BinderType == binderType);
        }

        public Trigger GetTriggerFromLicenseId(string licenseId)
        {
            return m_Triggers.FirstOrDefault(t => t.LicenseId == licenseId);
        }

        /// <summary>A new pane holding a new editor of the construct's trigger.</summary>
        public ITriggerEditPane GetEditor(Type constructType)
        {
            Type triggerType = GetTriggerFromConstructType(constructType).GetType();
            TriggerEditor editor = (TriggerEditor)Activator.CreateInstance(m_EditorTypes[triggerType]);
            return new TriggerEditPane(editor) { UILibrary = this };
        }

        /// <summary>Takes the active licence ids, one per line.</summary>
        public void SetActiveTriggerLicenseIds(string licenseIds)
        {
            m_ActiveLicenseIds.Clear();
            foreach (string id in licenseIds.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                m_ActiveLicenseIds.Add(id.Trim());
        }

        public bool IsTriggerActive(string licenseId)
        {
            return licenseId != null && m_ActiveLicenseIds.Contains(licenseId);
        }

        private Trigger GetTriggerFromConstructType(Type constructType)
        {
            Type triggerType = constructType.GetGenericArguments()[0];
            return m_Triggers.First(t => t.GetType() == triggerType);
        }
    }
}
