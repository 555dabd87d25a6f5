/*
 * Lets the user pick a Windows event log and one of its sources for an event-log trigger, filling
 * both drop-downs from the local machine's registry and checking the form before it is accepted.
 * The constructor loads the log names once. Each change of log reloads the source list, which
 * always starts with an all-sources entry, and then restores the binder's saved source when it has
 * one. Validation stops at the first empty field.
 */
namespace AutoMate.Triggers.Stock.UI.Editors
{
	using AutoMate.Triggers.UI;
	using AutoMate.Triggers.UI.WPF;
	using System.Windows;
	using AutoMate.Triggers.Stock.Binders;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using System.Collections.ObjectModel;
	using Microsoft.Win32;
	using System.Collections.Generic;
	using AutoMate.Resources.Triggers.Base;
	using R = global::AutoMate.Resources.Triggers.EventLog.R;

	/// <summary>
	/// Interaction logic for EventLogEditor.xaml
	/// </summary>
	[TriggerEditor(typeof(EventLogTrigger))]
	public partial class EventLogEditor : TriggerEditor
	{
		#region members

		private readonly ObservableCollection<string> Logs = new ObservableCollection<string> { };

		private readonly ObservableCollection<string> Sources = new ObservableCollection<string> { };

		#endregion

		#region Constructors

		public EventLogEditor()
		{
			InitializeComponent();
			GetEventLogsFromRegistry();

			cmbLog.ItemsSource = Logs;
			// Selects the Application log only if the registry listing contains that name;
			// otherwise nothing is selected.
			cmbLog.SelectedValue = "Application";

			cmbSource.ItemsSource = Sources;
			cmbSource.SelectedValue = R.TriggersEventGeneralAllSources;

			this.TriggerChanged += new TriggerChangedEventHandler(this.EventLogEditor_TriggerChanged);
			this.TriggerValidating += new TriggerValidatingEventHandler(this.EventLogEditor_TriggerValidating);
		}

		#endregion

		#region Properties

		private EventLogBinder EventLogBinder
		{
			get { return (EventLogBinder)DataBinder; }
		}

		#endregion

		#region event handlers

		private void EventLogEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
		{
			expGeneral.IsExpanded = true;
		}

		private void EventLogEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
		{
			// Starts invalid so each early return below leaves the trigger rejected. Checks run in
			// the order log, source, category, description, and only the first failing control
			// gets its error.
			args.IsValid = false;

			if (!base.Validate(cmbLog, !string.IsNullOrEmpty(cmbLog.Text), R.ErrorEventLogMissingLog))
				return;
			if (!base.Validate(cmbSource, !string.IsNullOrEmpty(cmbSource.Text), R.ErrorEventLogMissingSource))
				return;
			if (!base.Validate(cmbCategory, !string.IsNullOrEmpty(cmbCategory.Text), R.ErrorEventLogMissingCategory))
				return;
			if (!base.Validate(txtDescription, !string.IsNullOrWhiteSpace(txtDescription.Text), R.ErrorEventLogMissingDescription))
				return;

			args.IsValid = true;
		}

		#endregion

		#region methods

		private void GetEventLogsFromRegistry()
		{
			Logs.Clear();

			// Each subkey under the Eventlog service key is one log name, read with read-only
			// access to the subtree.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Eventlog\", RegistryKeyPermissionCheck.ReadSubTree))
			{
				foreach (var name in key.GetSubKeyNames())
					Logs.Add(name);
			}
		}

		private string[] GetEventSourcesFromRegistry(string logName)
		{
			var sources = new List<string>();
			// The subkeys of a log's own key are the sources registered for that log.
			using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Eventlog\" + logName, RegistryKeyPermissionCheck.ReadSubTree))
			{
				foreach (var name in key.GetSubKeyNames())
					sources.Add(name);
			}
			return sources.ToArray();
		}

		#endregion
		#region log/source combobox
		private void cmbLog_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			try
			{
				// The all-sources entry is re-added first on every reload, so index 0 always means
				// every source.
				Sources.Clear();
				Sources.Add(R.TriggersEventGeneralAllSources);

				if (cmbLog.SelectedIndex != -1)
				{
					foreach (var ev in GetEventSourcesFromRegistry(cmbLog.SelectedItem as string))
						Sources.Add(ev);
				}
				// A source saved in the binder wins over the default. It is set as text, so it
				// shows even when it is not among the listed sources.
				if (!string.IsNullOrWhiteSpace(EventLogBinder.Source))
				{
					cmbSource.Text = EventLogBinder.Source;
				}
				else
				{
					cmbSource.SelectedIndex = 0;
				}
			}
			catch 
			{
				// Any failure while reloading falls back to index 0, which is the all-sources
				// entry once that entry has been added.
				cmbSource.SelectedIndex = 0;
			}
		}
		#endregion
	}
}
