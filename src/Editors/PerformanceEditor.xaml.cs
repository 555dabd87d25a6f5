/*
 * Lets the user pick a performance counter by category, instance and counter name, read from the
 * local machine or from another computer named in the binder. Three observable collections feed
 * the category combo box and the two list boxes, and they are refilled in place. Selecting a
 * category reloads instances, then counters, and selects the binder's saved values or falls back
 * to the first entry. Before saving, the chosen instance and counter are copied into the binder by
 * hand. Validation checks the fields in a fixed order and stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Forms;
using AutoMate.Resources.Triggers.Performance;
using AutoMate.Triggers.Stock.Binders;
using AutoMate.Triggers.UI;
using AutoMate.Triggers.UI.WPF;
using AutoMate.Triggers.UI.WPF.Controls;

namespace AutoMate.Triggers.Stock.UI.Editors
{
    /// <summary>
    /// Interaction logic for PerformanceEditor.xaml
    /// </summary>
    [TriggerEditor(typeof(PerformanceTrigger))]
    public partial class PerformanceEditor
    {
        /// <summary>
        /// These collections are bound once in the constructor, so every reload clears and refills
        /// them rather than replacing them; a new collection would not reach the controls.
        /// </summary>
        private readonly ObservableCollection<string> Categories = new ObservableCollection<string>();
        private readonly ObservableCollection<string> Counters = new ObservableCollection<string>();
        private readonly ObservableCollection<string> Instances = new ObservableCollection<string>();
        /// <summary>
        /// Set by GetCounters when the remote read throws and it falls back to local counters; read
        /// and reset by the category selection handler's catch so the connection error is reported
        /// once.
        /// </summary>
        private bool RemoteFailed = false;

        /// <summary>
        ///   Default Constructor
        /// </summary>
        public PerformanceEditor()
        {
            InitializeComponent();

            // The controls show these collections for the editor's whole life.
            cmbCategories.ItemsSource = Categories;
            lbxCounters.ItemsSource = Counters;
            lbxInstances.ItemsSource = Instances;
            TriggerChanged += PerformanceEditor_TriggerChanged;
            TriggerChanging += PerformanceEditor_TriggerChanging;
            TriggerValidating += PerformanceEditor_TriggerValidating;
            // Local categories are loaded at construction; an empty machine name selects the local
            // branch in GetCategories.
            GetCategories(string.Empty);
        }

        /// <summary>
        ///   The core object that sets properties and reflects property changes in the UI.
        /// </summary>
        private PerformanceBinder PerformanceBinder
        {
            // Every member that reads this property needs the editor's DataBinder to be a
            // PerformanceBinder, or the cast throws.
            get { return (PerformanceBinder) DataBinder; }
        }

        /// <summary>
        ///   Happens when the containing trigger changes.
        /// </summary>
        private void PerformanceEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
        {
            expGeneral.IsExpanded = true;
            // Help is refreshed for whatever counter and category are selected when a trigger is
            // loaded.
            GetHelp();
        }

        /// <summary>
        ///   Happens before the trigger is saved. The instance and counter lists are refilled by code
        ///   rather than bound, so their selections are copied into the binder here.
        /// </summary>
        private void PerformanceEditor_TriggerChanging(object sender, TriggerChangingEventArgs args)
        {
            var binder = args.Binder as PerformanceBinder;
            // With nothing selected, SelectedItem is null and null is stored in the binder.
            binder.Instance = lbxInstances.SelectedItem as string;
            binder.Counter = lbxCounters.SelectedItem as string;
        }

        /// <summary>
        ///   Happens when the containing trigger validated.
        /// </summary>
        private void PerformanceEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
        {
            // Starts false so that every early return below leaves the trigger invalid.
            args.IsValid = false;

            // A computer name is required only when the trigger targets another computer.
            if (PerformanceBinder.ComputerType == ComputerType.OtherComputer)
                if (!Validate(txtComputer, !string.IsNullOrEmpty(txtComputer.Text), R.ErrorPerformanceMissingComputer))return;

            if (!Validate(cmbCategories, !string.IsNullOrEmpty(cmbCategories.Text), R.ErrorPerformanceMissingCategory))return;
            // Counter and instance failures are both reported against the category combo box, not
            // against the list boxes.
            if (!Validate(cmbCategories, lbxCounters.SelectedIndex != -1, R.ErrorPerformanceMissingCounter))return;

            // An instance is required only when the category has instances; single-instance
            // categories leave the list empty and disabled.
            if (lbxInstances.Items.Count > 0)
            {
                if (!Validate(cmbCategories, lbxInstances.SelectedIndex != -1, R.ErrorPerformanceMissingInstance))return;
            }

            // The threshold fields are only checked for being non-empty; their text is not parsed
            // here.
            if (!Validate(txtThresholdValue, !string.IsNullOrEmpty(txtThresholdValue.Text), R.ErrorPerformanceMissingThresholdValue))return;
            if (!Validate(txtThresholdLength, !string.IsNullOrEmpty(txtThresholdLength.Text), R.ErrorPerformanceMissingThresholdLength)) return;

            args.IsValid = true;
        }

        /// <summary>
        ///   Gets the help text of a performance counter
        /// </summary>
        private string GetCounterHelp(string counterName, string category)
        {
            using (var pc = new PerformanceCounter())
            {
                // GetMachineName returns "." for the local machine, which the System.Diagnostics
                // counter classes read as this computer.
                pc.MachineName = GetMachineName();
                pc.CounterName = counterName;
                pc.CategoryName = category;
                // A multi-instance category needs the selected instance; a single-instance one has none.
                pc.InstanceName = lbxInstances.SelectedItem as string ?? string.Empty;
                // Reading CounterHelp contacts the machine and throws if the category, counter or
                // instance is not found there; GetHelp catches that.
                return pc.CounterHelp;
            }
        }

        /// <summary>
        ///   Gets the application name from a given instance name
        /// </summary>
        public static string GetApplicationNameFromInstance(string instance)
        {
            // Cuts the name at the first '#', then at the first '/'. Example: "w3wp/12#1" becomes
            // "w3wp/12" and then "w3wp"; "chrome#2" becomes "chrome"; a name with neither is
            // returned unchanged. A null instance throws.
            int j;
            var instanceNameNoThreadOrProcess = instance;
            j = instanceNameNoThreadOrProcess.IndexOf("#");
            if (j >= 0) instanceNameNoThreadOrProcess = instanceNameNoThreadOrProcess.Substring(0, j);
            j = instanceNameNoThreadOrProcess.IndexOf("/");
            if (j >= 0) instanceNameNoThreadOrProcess = instanceNameNoThreadOrProcess.Substring(0, j);
            return instanceNameNoThreadOrProcess;
        }

        /// <summary>
        ///   Gets all available categories
        /// </summary>
        private void GetCategories(string machineName)
        {
            List<string> aCategories = new List<string>();

            // Only the remote branch swallows errors, which leaves the list empty; the local
            // branch lets exceptions propagate to the caller.
            if (!string.IsNullOrEmpty(machineName))
            {
                try
                {
                    foreach (PerformanceCounterCategory performanceCounterCategory in PerformanceCounterCategory.GetCategories(machineName))
                        aCategories.Add(performanceCounterCategory.CategoryName);
                }
                catch
                {
                    // do nothing
                }
            }
            else
            {
                foreach (PerformanceCounterCategory performanceCounterCategory in PerformanceCounterCategory.GetCategories())
                    aCategories.Add(performanceCounterCategory.CategoryName);
            }

            // The list is created above, so this block always runs; an unreachable remote machine
            // therefore empties the combo box.
            if (aCategories != null)
            {
                // Sorted with the default string comparer before being copied into the bound
                // collection.
                aCategories.Sort();
                Categories.Clear();
                foreach (string aCategory in aCategories)
                {
                    this.Categories.Add(aCategory);
                }
            }
        }

        /// <summary>
        ///   Get all instances associated with a category
        /// </summary>
        private void GetInstances(string category, bool multiInstancesPerThreadOrProcess)
        {
            string temp = string.Empty;
            List<string> aInstances = new List<string>();
            string machine;
            // The target machine is chosen here the same way GetMachineName chooses it.
            if (PerformanceBinder.ComputerType == ComputerType.OtherComputer)
                machine = PerformanceBinder.Computer;
            else
                machine = ".";

            PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory(category, machine);
            try
            {
                // If the target machine cannot be read, the catch reads the local machine instead.
                // An exception from that local read goes to the caller. RemoteFailed is not set on
                // this path.
                aInstances.AddRange(performanceCounterCategory.GetInstanceNames());
            }
            catch
            {
                PerformanceCounterCategory localInstancesCategory = new PerformanceCounterCategory(category, ".");
                aInstances.AddRange(localInstancesCategory.GetInstanceNames());

                if (aInstances.Count > 0)
                {
                    lbxInstances.IsEnabled = true;
                    aInstances.Sort();
                    Instances.Clear();
                    foreach (string aInstance in aInstances)
                    {
                        // With true, full instance names are kept; with false, they are collapsed
                        // to application names and duplicates are dropped, so "svchost#1" and
                        // "svchost#2" give a single "svchost".
                        if (multiInstancesPerThreadOrProcess)
                            this.Instances.Add(aInstance);
                        else
                        {
                            temp = GetApplicationNameFromInstance(aInstance);

                            if (this.Instances.IndexOf(temp) < 0)
                                this.Instances.Add(temp);
                        }
                    }
                }
                else
                {
                    // A category with no instances disables the list; Instances is not cleared
                    // here, so the caller clears it first.
                    lbxInstances.IsEnabled = false;
                }
            }

            // After the fallback in the catch, this block runs again over the same names;
            // Instances is cleared first, so it ends with the same list.
            if (aInstances.Count > 0)
            {
                lbxInstances.IsEnabled = true;
                aInstances.Sort();
                Instances.Clear();
                foreach (string aInstance in aInstances)
                {
                    if (multiInstancesPerThreadOrProcess)
                        this.Instances.Add(aInstance);
                    else
                    {
                        temp = GetApplicationNameFromInstance(aInstance);

                        if (this.Instances.IndexOf(temp) < 0)
                            this.Instances.Add(temp);
                    }
                }
            }
            else
            {
                lbxInstances.IsEnabled = false;
            }
        }

        /// <summary>
        ///   Get all counters associated with a given category and instance
        /// </summary>
        private void GetCounters(string category, string instance)
        {
            List<string> aCounters = new List<string>();

            PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory(category, GetMachineName());

            try
            {
                // With an instance given, only the counters that exist for that instance are
                // listed.
                if (!string.IsNullOrEmpty(instance))
                {
                    foreach (PerformanceCounter performanceCounter in performanceCounterCategory.GetCounters(instance))
                        aCounters.Add(performanceCounter.CounterName);
                }
                else
                {
                    // Without an instance, the counters of the first instance are listed; a
                    // category with no instances uses the instance-free overload.
                    string[] instances = performanceCounterCategory.GetInstanceNames();
                    if (instances.Length > 0)
                    {
                        foreach (PerformanceCounter performanceCounter in performanceCounterCategory.GetCounters(instances[0]))
                            aCounters.Add(performanceCounter.CounterName);
                    }
                    else
                    {
                        foreach (PerformanceCounter performanceCounter in performanceCounterCategory.GetCounters())
                            aCounters.Add(performanceCounter.CounterName);
                    }
                }
            }
            catch
            {
                PerformanceCounterCategory localCategory = new PerformanceCounterCategory(category, ".");
                // The flag is set before the local read, so if the local read also throws, the
                // exception propagates with the flag set and Counters unchanged.
                RemoteFailed = true;
                if (!string.IsNullOrEmpty(instance))
                {
                    foreach (PerformanceCounter performanceCounter in localCategory.GetCounters(instance))
                        aCounters.Add(performanceCounter.CounterName);
                }
                else
                {
                    string[] instances = localCategory.GetInstanceNames();
                    if (instances.Length > 0)
                    {
                        foreach (PerformanceCounter performanceCounter in localCategory.GetCounters(instances[0]))
                            aCounters.Add(performanceCounter.CounterName);
                    }
                    else
                    {
                        foreach (PerformanceCounter performanceCounter in localCategory.GetCounters())
                            aCounters.Add(performanceCounter.CounterName);
                    }
                }
                // The list is refilled from the local machine before this rethrow, so the
                // caller's handler sees RemoteFailed set and reports a connection error while the
                // counters shown are local ones.
                aCounters.Sort();
                Counters.Clear();
                foreach (string aCounter in aCounters)
                    Counters.Add(aCounter);
                // Rethrowing keeps the original exception, which reaches the selection handler's
                // catch.
                throw;
            }

            // Success path: the counters are sorted and replace the previous contents of the bound
            // collection.
            aCounters.Sort();
            Counters.Clear();
            foreach (string aCounter in aCounters)
            {
                Counters.Add(aCounter);
            }
        }

        /// <summary>
        ///   Get Machine name from the PerformanceCounterBinder
        /// </summary>
        private string GetMachineName()
        {
            string machine;
            // No check on Computer: an empty or null name in OtherComputer mode is returned as it
            // is.
            if (PerformanceBinder.ComputerType == ComputerType.OtherComputer)
                machine = PerformanceBinder.Computer;
            else
                machine = ".";

            return machine;
        }

        /// <summary>
        ///   Category selection changed, so refetch
        /// </summary>
        private void cmbCategories_SelectionChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // A Windows Forms wait cursor is shown while counters are read, because remote
                // reads can be slow.
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                // The index is -1 when GetCategories clears the collection; then nothing is
                // reloaded.
                if (cmbCategories.SelectedIndex != -1)
                {
                    // Cleared here because GetInstances clears the list only when it finds
                    // instances; otherwise the previous category's instances would remain.
                    this.Instances.Clear();

                    if (cmbCategories.SelectedItem != null)
                    {
                        this.GetInstances(cmbCategories.SelectedItem.ToString(), false);
                    }

                    if (!string.IsNullOrWhiteSpace(PerformanceBinder.Instance))
                    {
                        // If the saved instance is not in the new list, no instance is selected,
                        // and GetCounters then falls back to the first instance.
                        lbxInstances.SelectedValue = PerformanceBinder.Instance;
                    }
                    else
                    {
                        lbxInstances.SelectedIndex = 0;
                    }

                    if (cmbCategories.SelectedItem != null)
                    {
                        // A null selected instance passes null, which sends GetCounters down its
                        // first-instance or no-instance path.
                        this.GetCounters((string)cmbCategories.SelectedItem, (string)lbxInstances.SelectedItem);
                    }

                    // The saved counter is preferred so that a loaded trigger keeps its counter;
                    // otherwise the first counter is selected.
                    if (!string.IsNullOrWhiteSpace(PerformanceBinder.Counter))
                    {
                        lbxCounters.SelectedValue = PerformanceBinder.Counter;
                    }
                    else
                    {
                        lbxCounters.SelectedIndex = 0;
                    }
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
            catch
            {
                // Every exception is swallowed here. Only a remote counter failure in
                // OtherComputer mode is shown, as a connection error on the computer box. The flag
                // is cleared so the next failure is reported again.
                if (PerformanceBinder.ComputerType == ComputerType.OtherComputer && RemoteFailed)
                {
                    RemoteFailed = false;
                    Validate(txtComputer, false, R.ErrorPerformanceConnection);
                }

                // The cursor is restored on both the success and failure paths.
                System.Windows.Forms.Cursor.Current = Cursors.Default;                            
            }
        }

        /// <summary>
        ///   Computer name entered, so the categories are read again from that computer
        /// </summary>
        private void txtComputer_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only a non-empty name in OtherComputer mode triggers a reload; local mode keeps the
            // categories loaded at construction.
            if (PerformanceBinder.ComputerType != ComputerType.OtherComputer || string.IsNullOrEmpty(txtComputer.Text))
                return;

            // The chosen category stays selected when the other computer has it too.
            string category = cmbCategories.SelectedItem as string;
            // Refilling clears the bound collection, which drops the current selection; the
            // category is saved just above for that reason.
            GetCategories(txtComputer.Text);
            // Reselecting raises SelectionChanged, so instances and counters are reloaded from the
            // new computer.
            if (category != null && Categories.Contains(category))
                cmbCategories.SelectedItem = category;
        }

        private void lbxCounters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fires on every change, including when the counter list is cleared, and then the help
            // falls back to the no-help text.
            GetHelp();
        }

        /// <summary>
        /// Shows the help text of the selected counter in the binder, or the generic no-help text
        /// when either selection is missing.
        /// </summary>
        private void GetHelp()
        {
            try
            {
                // Both indices are checked, so neither SelectedItem is null when its ToString is
                // called.
                if (lbxCounters.SelectedIndex != -1 && cmbCategories.SelectedIndex != -1)
                    PerformanceBinder.CounterHelp = GetCounterHelp(lbxCounters.SelectedItem.ToString(), cmbCategories.SelectedItem.ToString());
                else
                    PerformanceBinder.CounterHelp = R.CommonNoHelpAvailable;
            }
            catch
            {
                // Any failure to read help, such as an unreachable computer or a counter missing
                // on it, shows the generic text instead of raising an error.
                PerformanceBinder.CounterHelp = R.CommonNoHelpAvailable;
            }
        }
    }
}
