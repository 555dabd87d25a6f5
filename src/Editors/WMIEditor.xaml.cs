/*
 * Edits a WMI trigger: the WQL query, the namespace it runs in, a local or remote connection with
 * optional credentials, and a polling interval. The namespace drop-down starts with a fixed list.
 * On construction a background worker walks the local machine's namespace tree and adds each
 * namespace it finds, passing every add to the UI thread. A query builder dialog can fill in the
 * query and namespace and merge in more namespaces. When the editor is destroyed, a walk that is
 * still running is asked to cancel.
 */
namespace AutoMate.Triggers.Stock.UI.Editors
{
	using AutoMate.Triggers.UI;
	using AutoMate.Triggers.UI.WPF;
	using System.Windows;
	using AutoMate.Triggers.Stock.Binders;
	using AutoMate.Triggers.Stock.UI.Controls.WMI;
	using System.Windows.Controls;
	using System.ComponentModel;
	using System.Windows.Threading;
	using System.Management;
	using System.Collections.ObjectModel;
	using System;
	using AutoMate.Resources.Triggers.Base;
	using R = global::AutoMate.Resources.Triggers.WMI.R;

	/// <summary>
	/// Interaction logic for WMIEditor.xaml
	/// </summary>
	[TriggerEditor(typeof(WMITrigger))]
	public partial class WMIEditor : TriggerEditor
	{
		#region members

		/// <summary>
		/// Holds the connection details handed to the QueryBuilder dialog. On a local connection
		/// only IsRemote, nameSpace and WQL are filled, and the other strings stay null.
		/// </summary>
		public struct userinfo
		{
			public bool IsRemote { get; set; }
			public string machinename { get; internal set; }
			public string machinedomain { get; internal set; }
			public string username { get; internal set; }
			public string password { get; internal set; }
			public string nameSpace { get; internal set; }
			public string WQL { internal get; set; }
		}

		/// <summary>
		/// Assigned through the ref parameter of InvokeBackgroundworker. The destroy handler reads
		/// it to cancel the walk.
		/// </summary>
		private BackgroundWorker bwNamespace;
		private ObservableCollection<string> _namespaces;
		/// <summary>
		/// The signature used to pass one namespace path from the worker thread to FilterNamespace
		/// on the UI thread.
		/// </summary>
		private delegate void FetchListDelegate(string val);

		private ObservableCollection<string> Namespaces
		{
			get { return _namespaces; }
			set 
			{
				_namespaces = value;
			}
		}

		#endregion

		#region Constructors
		public WMIEditor()
		{
			InitializeComponent();

			base.TriggerChanged += this.WMIEditor_TriggerChanged;
			base.TriggerChanging += this.WMIEditor_TriggerChanging;
			base.TriggerValidating += this.WMIEditor_TriggerValidating;
			base.EditorDestroying += this.WMIEditor_EditorDestroying;
			this.Namespaces = new ObservableCollection<string>();

			// The collection is bound before the seed entries are added and before the worker
			// starts, so every later addition appears in the drop-down.
			cmbNamespace.ItemsSource = this.Namespaces;
			Namespaces.Add("root\\subscription");
			Namespaces.Add("root\\subscription\\ms_409");
			Namespaces.Add("root\\DEFAULT");
			Namespaces.Add("root\\DEFAULT\\ms_409");
			Namespaces.Add("root\\MicrosoftDfs");
			Namespaces.Add("root\\MicrosoftDfs\\ms_409");
			Namespaces.Add("root\\CIMV2");
			Namespaces.Add("root\\CIMV2\\Security");
			Namespaces.Add("root\\CIMV2\\Security\\MicrosoftTpm");
			Namespaces.Add("root\\CIMV2\\ms_409");
			Namespaces.Add("root\\CIMV2\\TerminalServices");
			Namespaces.Add("root\\CIMV2\\TerminalServices\\ms_409");
			Namespaces.Add("root\\CIMV2\\Applications");
			Namespaces.Add("root\\CIMV2\\Applications\\Games");
			Namespaces.Add("root\\Cli");
			Namespaces.Add("root\\Cli\\MS_409");
			Namespaces.Add("root\\nap");
			Namespaces.Add("root\\SECURITY");
			Namespaces.Add("root\\RSOP");
			Namespaces.Add("root\\RSOP\\User");
			Namespaces.Add("root\\RSOP\\User\\ms_409");
			Namespaces.Add("root\\RSOP\\Computer");
			Namespaces.Add("root\\RSOP\\Computer\\ms_409");
			Namespaces.Add("root\\WMI");
			Namespaces.Add("root\\WMI\\ms_409");
			Namespaces.Add("root\\directory");
			Namespaces.Add("root\\directory\\LDAP");
			Namespaces.Add("root\\directory\\LDAP\\ms_409");
			Namespaces.Add("root\\Policy");
			Namespaces.Add("root\\Policy\\ms_409");
			Namespaces.Add("root\\ServiceModel");
			Namespaces.Add("root\\SecurityCenter");
			Namespaces.Add("root\\MSAPPS12");
			Namespaces.Add("root\\Microsoft");
			Namespaces.Add("root\\Microsoft\\SqlServer");
			Namespaces.Add("root\\Microsoft\\SqlServer\\ServerEvents");
			Namespaces.Add("root\\Microsoft\\SqlServer\\ServerEvents\\SQLEXPRESS");
			Namespaces.Add("root\\Microsoft\\SqlServer\\ComputerManagement");
			Namespaces.Add("root\\Microsoft\\SqlServer\\ComputerManagement\\ms_409");
			Namespaces.Add("root\\Microsoft\\HomeNet");
			Namespaces.Add("root\\aspnet");

			InvokeBackgroundworker(ref bwNamespace, bwNamespace_DoWork);
		}
		#endregion

		#region utility

		/// <summary>
		/// Takes the field by ref so the new worker is stored in the caller's field before it
		/// starts. RunWorkerAsync runs DoWork at once on a thread-pool thread.
		/// </summary>
		internal void InvokeBackgroundworker(ref BackgroundWorker bw, DoWorkEventHandler dowork)
		{
			bw = new BackgroundWorker();
			bw.WorkerReportsProgress = true;
			bw.WorkerSupportsCancellation = true;
			bw.DoWork += dowork;

			bw.RunWorkerAsync();
		}

		#endregion

		#region event handlers

		private void bwNamespace_DoWork(object sender, DoWorkEventArgs e)
		{
			// Starts the recursive walk at root. If any level sets e.Cancel, the worker ends as
			// cancelled.
			GetWmiNameSpaces("root", e);
		}

		private void WMIEditor_TriggerChanging(object sender, TriggerChangingEventArgs args)
		{
			var binder = args.Binder as WMIBinder;
			// PasswordBox.Password cannot be data-bound, so the password is copied into the binder
			// by hand.
			binder.Password = txtPassword.Password;
		}

		private void WMIEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
		{
			var binder = args.Binder as WMIBinder;
			txtPassword.Password = binder.Password;
			expGeneral.IsExpanded = true;
		}

		private void WMIEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
		{
			// Starts invalid and stops at the first failing check. The order is WQL, namespace,
			// then for a remote connection the machine name and, if a specific user is checked,
			// the user name, and finally the interval.
			args.IsValid = false;

			if (!base.Validate(txtWQL, !string.IsNullOrEmpty(txtWQL.Text), R.ErrorWMIMissingWQL))
				return;

			if (!base.Validate(cmbNamespace, !string.IsNullOrEmpty(cmbNamespace.Text), R.ErrorWMIMissingNamespace))
				return;

			//users
			if (radUseRemote.IsChecked == true)
			{
				if (!base.Validate(txtRemoteComputer, !(string.IsNullOrEmpty(txtRemoteComputer.Text)), R.ErrorWMIMissingMachine))
					return;


				if (chkSpecificUser.IsChecked == true)
				{
					if (!base.Validate(txtUserName, !(string.IsNullOrEmpty(txtUserName.Text)), R.ErrorWMIMissingUsername))
						return;
				}
			}

			if (!base.Validate(txtInterval, !(string.IsNullOrEmpty(txtInterval.Text)), R.ErrorWMIMissingInterval))
				return;

			var interval = 0;

			// The interval must parse as a 32-bit integer after trimming. For example, " 30 "
			// passes, while "3.5" or "30s" fail with the bad-interval error.
			if (!base.Validate(txtInterval, Int32.TryParse(txtInterval.Text.Trim(), out interval), R.ErrorWMIBadInterval))
				return;

			args.IsValid = true;
		}

		#endregion

		#region worker methods

		private void GetWmiNameSpaces(string root, DoWorkEventArgs e)
		{
			try
			{
				// \\.\ names the local machine, so the walk covers only local namespaces. For
				// example, root becomes \\.\root.
				string path = @"\\.\" + root;
				var scope = new ManagementScope(path);
				// The instances of the __namespace class under a scope are its direct child
				// namespaces. The three-second timeout bounds each of these queries.
				using var nsClass = new ManagementClass(scope, new ManagementPath("__namespace"), null);
				nsClass.Options.Timeout = new TimeSpan(0, 0, 3);
				using var instances = nsClass.GetInstances();
				foreach (ManagementObject o in instances)
				{
					// if pending cancel requested, don't execute 
					if (!bwNamespace.CancellationPending)
					{
						string ns = root + @"\" + o["Name"].ToString();
						// The collection is bound to the combo box, so it is changed only on the
						// UI thread. Invoke blocks the worker until the add has finished.
						cmbNamespace.Dispatcher.Invoke(
						DispatcherPriority.Normal,
							new FetchListDelegate(FilterNamespace),
							ns);

						// The walk is depth-first: all of root\CIMV2's children are visited before
						// root\WMI. A cancel found at any depth returns through every level above
						// it.
						GetWmiNameSpaces(ns, e);
						// if cancel requested 
						if (e.Cancel)
						{
							// return and abort all remaining processing 
							return;
						}
					}
					else
					{
						//Set the cancel parameter to true.
						e.Cancel = true;
						return;
					}
				}
			}
			catch (ManagementException)
			{
				// A query error while a cancel is pending counts as a cancel. Otherwise the rest
				// of this namespace is skipped, and the caller goes on with the next sibling.
				if (bwNamespace.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
			}
			catch
			{
				//swallow it
			}
		}

		private void FilterNamespace(string ns)
		{
			// Namespaces already present, such as the seeded ones, are skipped so each appears
			// only once.
			if (!Namespaces.Contains(ns))
			{
				Namespaces.Add(ns);
			}
		}

		#endregion

		#region query builder events

		private void btnQueryBuilder_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			userinfo userinfo = new userinfo();

			if (radUseLocal.IsChecked == true)
			{
				userinfo.IsRemote = false;
			}
			else
			{
				// For a remote connection the machine name and the user name are both required
				// here, whether or not the specific-user box is checked.
				if (radUseRemote.IsChecked == true)
					if (!base.Validate(txtRemoteComputer, !(string.IsNullOrEmpty(txtRemoteComputer.Text)), R.ErrorWMIMissingMachine))
						return;
				if (radUseRemote.IsChecked == true)
					if (!base.Validate(txtUserName, !(string.IsNullOrEmpty(txtUserName.Text)), R.ErrorWMIMissingUsername))
						return;

				userinfo.IsRemote = true;
				userinfo.machinename = txtRemoteComputer.Text;
				userinfo.username = txtUserName.Text;
				userinfo.password = txtPassword.Password;
			}

			userinfo.nameSpace = cmbNamespace.SelectedText;
			userinfo.WQL = txtWQL.Text;

			QueryBuilder qb = new QueryBuilder(this, userinfo);
			qb.SendQuery += OnQueryReceived;
			// ShowDialog blocks until the dialog closes, so OnQueryReceived is subscribed only
			// while the dialog is open.
			qb.ShowDialog();
			qb.SendQuery -= OnQueryReceived;
		}

		/// <summary>
		/// Takes the query and namespace chosen in the dialog and merges the dialog's namespace
		/// list into the drop-down without duplicates.
		/// </summary>
		public void OnQueryReceived(string Query, string nameSpace, ObservableCollection<String> newNamespaces)
		{
			this.txtWQL.Text = Query;
			cmbNamespace.SelectedText = nameSpace;
			foreach (string ns in newNamespaces)
			{
				if (!Namespaces.Contains(ns))
					Namespaces.Add(ns);
			}
		}

		#endregion

		#region editor events
		private void WMIEditor_EditorDestroying(object sender, EventArgs args)
		{
			// Only a running walk is cancelled. CancelAsync sets CancellationPending, which
			// GetWmiNameSpaces checks before each child namespace and after query errors.
			if (this.bwNamespace.IsBusy)
			{
				this.bwNamespace.DoWork -= new DoWorkEventHandler(bwNamespace_DoWork);
				this.bwNamespace.CancelAsync();
				this.bwNamespace.Dispose();
			}
		}
		#endregion
	}
}
