/*
 * Backs the key event trigger's editor. It checks the key entry that matches the chosen sequence
 * type and, when the binder requires one, a process name. The process combo box is bound once to
 * an observable collection. That collection is rebuilt from a WMI query of running processes each
 * time the drop-down opens. The browse button appends a file picked from disk to the same
 * collection and selects it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using AutoMate.Resources.Triggers.KeyEvent;
using AutoMate.Triggers.Stock.Binders;
using AutoMate.Triggers.UI;
using AutoMate.Triggers.UI.WPF;
using AutoMate.Utilities.v11;
using Microsoft.Win32;
using R = AutoMate.Resources.Triggers.KeyEvent.R;

namespace AutoMate.Triggers.Stock.UI.Editors {
    /// <summary>
    /// Provides editing capabilities for the Key Event Trigger
    /// </summary>
    [TriggerEditorAttribute(typeof(KeyEventTrigger))]
    public partial class KeyEventEditor : TriggerEditor {
        #region Fields

        /// <summary>
        /// Set once as the combo box's ItemsSource in the constructor, so changing its contents in
        /// place updates the list without rebinding.
        /// </summary>
        private readonly ObservableCollection<string> ProcessNames = new ObservableCollection<string>();

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyEventEditor"/> class.
        /// </summary>
        public KeyEventEditor() {
            InitializeComponent();
            if (!InfoManager.IsBPA) {
                expBehavior.Visibility = Visibility.Visible;
            }
            else {
                expBehavior.Visibility = Visibility.Collapsed;
            }

            cmbProcesses.ItemsSource = ProcessNames;
            TriggerChanged += KeyEventEditor_TriggerChanged;
            TriggerValidating += KeyEventEditor_TriggerValidating;
        }

        #endregion Construction

        #region Properties

        private KeyEventBinder KeyEventBinder {
            // Direct cast, so a DataBinder of any other type throws InvalidCastException on first
            // use.
            get { return (KeyEventBinder)DataBinder; }
        }

        #endregion Properties

        #region Methods

        private void KeyEventEditor_TriggerChanged(object sender, TriggerChangedEventArgs args) {
            expGeneral.IsExpanded = true;
        }

        private void KeyEventEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args) {
            // Starts invalid so each early return rejects the trigger; a sequence type other than
            // HotKey or AutoKeys needs no key text.
            args.IsValid = false;

            if (KeyEventBinder.SequenceType == KeySequenceType.HotKey) {
                if (!Validate(txtHotKey, !string.IsNullOrEmpty(txtHotKey.Text), R.ErrorKeyEventMissingHotKey))
                    return;
            }
            else if (KeyEventBinder.SequenceType == KeySequenceType.AutoKeys) {
                if (!Validate(txtAutoKeys, !string.IsNullOrEmpty(txtAutoKeys.Text), R.ErrorKeyEventMissingAutoKeys))
                    return;
            }

            if (KeyEventBinder.IsProcessRequired) {
                if (!Validate(cmbProcesses, !string.IsNullOrEmpty(cmbProcesses.Text), R.ErrorKeyEventMissingProcessName))
                    return;
            }

            args.IsValid = true;
        }

        private void InitProcessNames() {
            List<string> procList = new List<string>();

            try {
                // Queries the local machine's CIMV2 namespace; processes whose ExecutablePath is
                // null are left out.
                ManagementScope scope = new ManagementScope(@"\\.\root\CIMV2");
                ObjectQuery query = new ObjectQuery("Select * from Win32_Process");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query)) {
                    using (ManagementObjectCollection processCol = searcher.Get()) {
                        foreach (ManagementObject p in processCol) {
                            if (p["ExecutablePath"] != null) {
                                procList.Add(p["ExecutablePath"].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception) {
                /* ignore */
            }

            // Any WMI failure is swallowed, so the list may be empty or partial, and the previous
            // entries are still cleared below.
            procList.Sort(StringComparer.InvariantCultureIgnoreCase);
            ProcessNames.Clear();
            // Sorted, then deduplicated ignoring case, so several processes started from one
            // executable appear once, as do paths differing only in letter case.
            foreach (string s in procList.Distinct(StringComparer.InvariantCultureIgnoreCase))
                ProcessNames.Add(s);
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e) {
            OpenFileDialog fileDialog = new OpenFileDialog {
                DefaultExt = R.TriggersKeyGeneralBrowseDefaultExtension,
                Filter = R.TriggersKeyGeneralBrowseFilter,
                Multiselect = false
            };

            if (fileDialog.ShowDialog() == true) {
                // Appended at the end so Count - 1 selects it. The next drop-down opening clears
                // the collection, so the entry is listed again only if the query finds that
                // executable running.
                ProcessNames.Add(fileDialog.FileName);
                cmbProcesses.SelectedIndex = ProcessNames.Count - 1;
                cmbProcesses.Text = fileDialog.FileName;
            }
        }

        private void cmbProcesses_DropDownOpened(object sender, RoutedEventArgs e) {
            // Rebuilt on every opening, so the list reflects the processes running at that moment.
            InitProcessNames();
        }

        #endregion Methods
    }
}
