/*
 * Loads the trigger UI library once, from this assembly and an optional email UI assembly in the
 * application folder. It indexes every loaded trigger by its TriggerType, its construct class and
 * its trigger class. Each trigger's vector drawing XAML is parsed into a brush at load time. Brush
 * lookups hand out clones and fall back to a transparent brush. License ids are mapped to trigger
 * classes, and activation checks go through those ids to the library after SetTriggerLicensing has
 * passed it the active set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

using AutoMate.Triggers;
using AutoMate.Constructs.v11;
using AutoMate.Triggers.UI;
using AutoMate.Constructs.v11.Licensing;

namespace AutoMate.Triggers.Stock.UI
{
    public class TriggerUISingleton
    {
        private static TriggerUISingleton m_Instance;

        private readonly TriggerUILibrary m_TriggerUILibrary;

        public static TriggerUISingleton Instance
        {
            get
            {
                // Created lazily on first access; the private constructor does all the loading, so
                // the first call pays for scanning assemblies and parsing XAML.
                if (m_Instance == null)
                {
                    m_Instance = new TriggerUISingleton();
                }

                return m_Instance;
            }
        }

        private readonly Dictionary<Type, Brush> m_TriggerBrushes = new Dictionary<Type, Brush>();
        private readonly Dictionary<Type, Brush> m_TriggerConstructTypeBrushes = new Dictionary<Type, Brush>();
        /// <summary>
        /// Maps each TriggerType to its construct class; these keys are what GetLoadedTriggerTypes
        /// returns.
        /// </summary>
        private readonly Dictionary<TriggerType, Type> m_TriggerTypeConstructs = new Dictionary<TriggerType, Type>();

        private readonly Dictionary<TriggerType, Trigger> m_TriggerTypeTriggers = new Dictionary<TriggerType, Trigger>();
        /// <summary>
        /// Maps a trigger class to its license id, filled from TriggerLicenseIds.
        /// </summary>
        private readonly Dictionary<Type, string> m_TriggerGuids = new Dictionary<Type, string>();

        private TriggerUISingleton()
        {
            m_TriggerUILibrary = new TriggerUILibrary();
            m_TriggerUILibrary.LoadAssembly(Assembly.GetExecutingAssembly());

            //Look for Triggers that do not get laoded through the attributes

            string foldername;

            //Loads from the relative search path if set, otherwise from the base directory.
            foldername = string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath) ? AppDomain.CurrentDomain.BaseDirectory : AppDomain.CurrentDomain.RelativeSearchPath;

            // Only the top level of the folder is searched; when the email UI assembly is absent,
            // only this assembly's triggers are loaded.
            string emailUIDLLFullname = Directory.GetFiles(foldername, "AutoMate.Triggers.Email.UI.dll", SearchOption.TopDirectoryOnly).FirstOrDefault();

            if (!string.IsNullOrEmpty(emailUIDLLFullname))
                m_TriggerUILibrary.LoadAssembly(Assembly.LoadFile(emailUIDLLFullname));

            foreach (Trigger trig in m_TriggerUILibrary.LoadedTriggers)
            {
                TriggerConstruct construct = m_TriggerUILibrary.CreateConstruct(trig);
                Type type = construct.GetType();
                // Dictionary.Add throws on a duplicate key, so two loaded triggers whose
                // constructs share a TriggerType make the constructor throw.
                m_TriggerTypeConstructs.Add(construct.TriggerType, type);

                m_TriggerTypeTriggers.Add(construct.TriggerType, trig);

                Brush drawing = Brushes.Transparent;
                try
                {
                    if (!string.IsNullOrWhiteSpace(trig.VectorDrawingBrush))
                    {
                        // A non-Brush result from the cast is null, and the brush stays transparent.
                        drawing = XamlReader.Parse(trig.VectorDrawingBrush) as Brush ?? Brushes.Transparent;
                    }

                }
                catch
                {
                    //Parse errors are ignored; the brush stays transparent.
                }

                // The same parsed brush is stored under both the construct class and the trigger
                // class, so either lookup path returns a copy of one brush.
                m_TriggerConstructTypeBrushes.Add(type, drawing);
                m_TriggerBrushes.Add(trig.GetType(), drawing);
            }

            foreach (string licenseId in m_TriggerUILibrary.TriggerLicenseIds)
            {
                Trigger trigfromLicense = m_TriggerUILibrary.GetTriggerFromLicenseId(licenseId);
                // Add also throws here if two license ids resolve to the same trigger class.
                m_TriggerGuids.Add(trigfromLicense.GetType(), licenseId);
            }
        }

        public Brush GetTriggerDrawingBrush(TriggerConstruct triggerConstruct)
        {
            Brush drawing = Brushes.Transparent;

            // A null construct yields the transparent brush instead of an exception.
            if (triggerConstruct != null)
                drawing = GetTriggerDrawingBrush(triggerConstruct.GetType());

            return drawing;
        }

        public Brush GetTriggerDrawingBrush(Type triggerConstructType)
        {
            Brush drawing = Brushes.Transparent;

            if (m_TriggerConstructTypeBrushes.ContainsKey(triggerConstructType))
                drawing = m_TriggerConstructTypeBrushes[triggerConstructType].Clone();

            return drawing;
        }

        public Brush GetTriggerDrawingBrush(TriggerType triggerType)
        {
            Brush drawing = Brushes.Transparent;

            if (m_TriggerTypeConstructs.ContainsKey(triggerType))
            {
                // Resolves the TriggerType to a construct class and then reuses the
                // construct-class lookup; an unknown type at either step gives transparent.
                drawing = GetTriggerDrawingBrush(m_TriggerTypeConstructs[triggerType]);
            }

            return drawing;
        }

        public Brush GetTriggerDrawingBrush(Trigger trigger)
        {
            Brush drawing = Brushes.Transparent;
            if (m_TriggerBrushes.ContainsKey(trigger.GetType()))
            {
                //Clone - the stored brushes are shared, so each caller gets its own copy.
                drawing = m_TriggerBrushes[trigger.GetType()].Clone();
            }

            return drawing;
        }

        public IEnumerable<TriggerType> GetLoadedTriggerTypes()
        {
            // Returns the dictionary's live key collection.
            return m_TriggerTypeConstructs.Keys;
        }

        public IEnumerable<Trigger> GetLoadedTriggers()
        {
            return m_TriggerUILibrary.LoadedTriggers;
        }

        public TriggerConstruct CreateTriggerConstruct(Trigger trigger)
        {
            return m_TriggerUILibrary.CreateConstruct(trigger);
        }

        public IBinder CreateAndInitializeBinder(TriggerConstruct triggerConstruct)
        {
            return m_TriggerUILibrary.CreateAndInitializeBinder(triggerConstruct);
        }

        public Trigger GetTriggerFromBinderType(Type binderType)
        {
            return m_TriggerUILibrary.GetTriggerFromBinderType(binderType);
        }

        public ITriggerEditPane GetEditor(TriggerConstruct triggerConstruct)
        {
            // The editor is looked up by the construct's runtime type, so a null construct throws
            // here.
            return m_TriggerUILibrary.GetEditor(triggerConstruct.GetType());
        }

        public string GetTriggerGuid(Trigger trigger)
        {
            // Stays null when the trigger class has no license id.
            string guid = null;

            Type type = trigger.GetType();
            if (m_TriggerGuids.ContainsKey(type))
                guid = m_TriggerGuids[type];

            return guid;
        }

        public string GetTriggerGuid(TriggerType triggerType)
        {
            if (m_TriggerTypeTriggers.ContainsKey(triggerType))
                return GetTriggerGuid(m_TriggerTypeTriggers[triggerType]);
            else
                return null;
        }

        public void SetTriggerLicensing(LicenseKeyInfo theLicenseKeyInfo)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string guid in m_TriggerUILibrary.TriggerLicenseIds)
            {
                // Collects only the ids that the key marks active, one per line, and passes the
                // whole list to the library in a single call.
                if (theLicenseKeyInfo.IsComponentActive(guid))
                {
                    sb.AppendLine(guid);
                }
            }

            m_TriggerUILibrary.SetActiveTriggerLicenseIds(sb.ToString());
        }

        public bool IsTriggerActive(Trigger trigger)
        {
            string guid = GetTriggerGuid(trigger);
            // For a trigger class with no license id, the guid is null and is passed on as it is.
            return m_TriggerUILibrary.IsTriggerActive(guid);
        }

        public bool IsTriggerConstructActive(TriggerType triggerType)
        {
            // An unknown trigger type counts as inactive.
            if (m_TriggerTypeTriggers.ContainsKey(triggerType))
                return IsTriggerActive(m_TriggerTypeTriggers[triggerType]);
            else
                return false;
        }
    }
}
