/*
 * Lets a user build a WQL query against the WMI of the local machine or a remote one by working
 * through four lists: namespaces, the classes in the chosen namespace, the properties of the
 * chosen class, and value conditions read from that class's instances. Each list is filled by its
 * own BackgroundWorker, which connects through ConnectServer and passes items to the UI thread
 * with Dispatcher.Invoke. Selection handlers on the UI thread cancel any downstream workers that
 * are still running and write a request into GlobalMessage. A polling worker, bwCheckWorkers,
 * reads those requests and, on the UI thread, waits for the old worker to go idle, clears the
 * dependent lists and restarts it. Choosing values rebuilds WQL, and OK raises SendQuery with the
 * query, the namespace and the namespace list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Management;
using System.IO;
using System.Reflection;
using AutoMate.Triggers;

namespace AutoMate.Triggers.Stock.UI.Controls.WMI
{
    /// <summary>
    /// Interaction logic for QueryBuilder.xaml
    /// </summary>
    public partial class QueryBuilder : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Connection details copied from the editor's info in the constructor and read by
        /// ConnectServer on every connect.
        /// </summary>
        public struct userinfo
        {
            public bool IsRemote { get; internal set; }
            public string machinename { get; internal set; }
            public string machinedomain { get; internal set; }
            public string username { get; internal set; }
            public string password { get; internal set; }
        }
        /// <summary>
        /// The editor that opened this window; LaunchHelp uses it only as the starting point of its
        /// walk up the visual tree.
        /// </summary>
        Editors.WMIEditor MainUI;
        /// <summary>
        /// A field of struct type, so the property assignments in the constructor and in
        /// ConnectServer change this stored copy in place.
        /// </summary>
        userinfo Userinfo = new userinfo();

        /// <summary>
        /// Cleared by SetIndex just before it selects another namespace in code.
        /// listNamespace_SelectionChanged then sees false, sets it back to true and returns. This
        /// way a selection made in code does not start a new class fetch.
        /// </summary>
        volatile bool bFire = true;    // to check selection changed event fire once;

        /// <summary>
        /// Walks the namespace tree recursively from "root"; it is started once, in the
        /// constructor.
        /// </summary>
        BackgroundWorker bwNamespace;
        /// <summary>
        /// Lists the classes of Namespace. The constructor starts it for the namespace it is given,
        /// and the checkClassBW/startClassBW cycle restarts it for each new namespace selection.
        /// </summary>
        BackgroundWorker bwClass;
        /// <summary>
        /// Lists the properties of Class; started only through the Properties slot of
        /// GlobalMessage.
        /// </summary>
        BackgroundWorker bwProperty;
        /// <summary>
        /// Builds value conditions for the selected properties; started only through the Values
        /// slot of GlobalMessage.
        /// </summary>
        BackgroundWorker bwValue;
        /// <summary>
        /// Polling loop that carries out the requests written into GlobalMessage; it runs until
        /// TerminateBackgroundworkers cancels it.
        /// </summary>
        BackgroundWorker bwCheckWorkers;
        /// <summary>
        /// Requests passed to bwCheckWorkers. Check asks for a restart once the worker is idle,
        /// Start restarts it now, Stop cancels it, and Wait means nothing is pending. Numbering
        /// starts at 1, so an array slot left at its default of 0 would match no case.
        /// </summary>
        public enum CtrlBW
        {
            StartClassBW = 1,
            StartPropertyBW,
            StartValueBW,
            StopClassBW,
            StopPropertyBW,
            StopValueBW,
            CheckClassBW,
            CheckPropertyBW,
            CheckValueBW,
            Wait
        }
        /// <summary>
        /// One request slot per group, indexed by Convert.ToInt32(group): Classes is 0, Properties
        /// is 1, Values is 2. The UI thread writes the slots and bwCheckWorkers reads them. The
        /// constructor sets all three to Wait.
        /// </summary>
        public CtrlBW[] GlobalMessage = new CtrlBW[3];
        /// <summary>
        /// Its members in order give the indexes 0, 1 and 2 into GlobalMessage.
        /// </summary>
        public enum group   // control structure
        {
            Classes,
            Properties,
            Values,
        }
        public delegate void FetchListDelegate(string val);
        public delegate void FetchStringListDelegate(List<string> val);
        public delegate void FetchListValDelegate(List<ValueItem> Item);
        public delegate void SetFocusDelegate(TextBox txtbox);
        public delegate void WndDelegate();
        public delegate void SetIndexDelegate( int index, ListView listview, string item );
        /// <summary>
        /// Signature of SendQuery; btnOK_Click passes the built query, the selected namespace and
        /// the full namespace list.
        /// </summary>
        public delegate void WQLready(string query, string nameSpace, ObservableCollection<string> namespaces);
        public event PropertyChangedEventHandler PropertyChanged;
        public event WQLready SendQuery;


        #region  Observable Properties
        string _Title;
        public string strtitle
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("strtitle");
            }
        }
        string _WQL;
        public string WQL
        {
            get { return _WQL; }
            set
            {
                _WQL = value;
                OnPropertyChanged("WQL");
            }
        }

        /// <summary>
        /// Created on first read. The constructor binds listNamespace to the instance that exists
        /// then, and the setter raises no change notification, so replacing the collection later
        /// does not reach the list.
        /// </summary>
        ObservableCollection<string> _Namespaces;
        public ObservableCollection<string> Namespaces
        {
            get
            {
                if (_Namespaces == null) _Namespaces = new ObservableCollection<string>();
                return _Namespaces;
            }
            set
            {
                if (value != _Namespaces) _Namespaces = value;
            }
        }

        /// <summary>
        /// Cleared by startClassBW and filled in batches by AddClass on the UI thread.
        /// </summary>
        ObservableCollection<string> _Classes = null;
        public ObservableCollection<string> Classes
        {
            get
            {
                if (_Classes == null) _Classes = new ObservableCollection<string>();
                return _Classes;
            }
            set
            {
                if (value != _Classes) _Classes = value;
            }
        }

        /// <summary>
        /// Cleared by startClassBW and startPropertyBW; filled one name at a time by AddProperty.
        /// </summary>
        ObservableCollection<string> _Properties;
        public ObservableCollection<string> Properties
        {
            get
            {
                if (_Properties == null) _Properties = new ObservableCollection<string>();
                return _Properties;
            }
            set
            {
                if (value != _Properties) _Properties = value;
            }
        }

        /// <summary>
        /// Copy of the selected property names, taken on the UI thread by
        /// listProperty_SelectionChanged, so that the value worker reads a plain list rather than
        /// the ListView.
        /// </summary>
        List<string> _Properties_Passin;
        public List<string> Properties_Passin
        {
            get
            {
                if (_Properties_Passin == null) _Properties_Passin = new List<string>();
                return _Properties_Passin;
            }
            set
            {
                if (value != _Properties_Passin) _Properties_Passin = value;
            }
        }

        /// <summary>
        /// Bound to listValue in the constructor; cleared by every start method and filled in
        /// batches by AddValue.
        /// </summary>
        ObservableCollection<ValueItem> _Values = null;
        public ObservableCollection<ValueItem> Values
        {
            get
            {
                if (_Values == null) _Values = new ObservableCollection<ValueItem>();
                return _Values;
            }
            set
            {
                if (value != _Values) _Values = value;
            }
        }

        /// <summary>
        /// Copies the handler to a local first, so a subscriber that detaches between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }


        /// <summary>
        /// The namespace path, for example "root\A". It is set from the editor's info and from
        /// namespace selection, and the class, property and value fetches all connect to it.
        /// Setting it raises no change notification.
        /// </summary>
        string _Namespace;
        public string Namespace
        {
            get { return _Namespace; }
            set
            {
                _Namespace = value;
            }
        }
        string _Class;
        public string Class
        {
            get { return _Class; }
            set
            {
                _Class = value;
                OnPropertyChanged("Class");
            }
        }
        string _NamespaceStatus;
        public string NamespaceStatus
        {
            get { return _NamespaceStatus; }
            set
            {
                _NamespaceStatus = value;
                OnPropertyChanged("NamespaceStatus");
            }
        }
        string _ClassStatus;
        public string ClassStatus
        {
            get { return _ClassStatus; }
            set
            {
                _ClassStatus = value;
                OnPropertyChanged("ClassStatus");
            }
        }
        string _PropertyStatus;
        public string PropertyStatus
        {
            get { return _PropertyStatus; }
            set
            {
                _PropertyStatus = value;
                OnPropertyChanged("PropertyStatus");
            }
        }
        string _ValueStatus;
        public string ValueStatus
        {
            get { return _ValueStatus; }
            set
            {
                _ValueStatus = value;
                OnPropertyChanged("ValueStatus");
            }
        }
        string _NamespaceSearch;
        public string NamespaceSearch
        {
            get { return _NamespaceSearch; }
            set
            {
                _NamespaceSearch = value;
                OnPropertyChanged("NamespaceSearch");
            }
        }
        string _ClassSearch;
        public string ClassSearch
        {
            get { return _ClassSearch; }
            set
            {
                _ClassSearch = value;
                OnPropertyChanged("ClassSearch");
            }
        }
        string _PropertySearch;
        public string PropertySearch
        {
            get { return _PropertySearch; }
            set
            {
                _PropertySearch = value;
                OnPropertyChanged("PropertySearch");
            }
        }
        string _ValueSearch;
        public string ValueSearch
        {
            get { return _ValueSearch; }
            set
            {
                _ValueSearch = value;
                OnPropertyChanged("ValueSearch");
            }
        }

        /// <summary>
        /// Cursor names such as "Arrow", "AppStarting" and "Wait", switched by the workers while
        /// they run; the Class, Property and Value cursors below follow the same pattern.
        /// </summary>
        string _gdNamespace_Cursor;
        public string gdNamespace_Cursor
        {
            get { return _gdNamespace_Cursor; }
            set
            {
                _gdNamespace_Cursor = value;
                OnPropertyChanged("gdNamespace_Cursor");
            }
        }

        string _gdClass_Cursor;
        public string gdClass_Cursor
        {
            get { return _gdClass_Cursor; }
            set
            {
                _gdClass_Cursor = value;
                OnPropertyChanged("gdClass_Cursor");
            }
        }

        string _gdProperty_Cursor;
        public string gdProperty_Cursor
        {
            get { return _gdProperty_Cursor; }

            set
            {
                _gdProperty_Cursor = value;
                OnPropertyChanged("gdProperty_Cursor");
            }
        }

        string _gdValue_Cursor;
        public string gdValue_Cursor
        {
            get { return _gdValue_Cursor; }
            set
            {
                _gdValue_Cursor = value;
                OnPropertyChanged("gdValue_Cursor");
            }
        }

        /// <summary>
        /// Per-list progress: Before means not fetched yet or cancelled, Searching means a worker
        /// is filling the list, and Done means it finished.
        /// </summary>
        public enum state
        {
            Before = 1,
            Searching,
            Done
        }
        /// <summary>
        /// Overall state worked out by bwcheckStatus from the four per-list states.
        /// </summary>
        state _Status;
        public state Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        state _UINamespace_State;
        public state UINamespace_State
        {
            get { return _UINamespace_State; }
            set
            {
                _UINamespace_State = value;
                OnPropertyChanged("UINamespace_State");
            }
        }


        state _UIClass_State;
        public state UIClass_State
        {
            get { return _UIClass_State; }
            set
            {
                _UIClass_State = value;
                OnPropertyChanged("UIClass_State");
            }
        }

        state _UIProperty_State;
        public state UIProperty_State
        {
            get { return _UIProperty_State; }
            set
            {
                _UIProperty_State = value;
                OnPropertyChanged("UIProperty_State");
            }
        }
        state _UIValue_State;
        public state UIValue_State
        {
            get { return _UIValue_State; }
            set
            {
                _UIValue_State = value;
                OnPropertyChanged("UIValue_State");
            }
        }


        #endregion

        #region constructors
        /// <summary>
        /// Copies the connection details, puts every list into its starting state, and starts three
        /// workers: the namespace walk, the class fetch for info.nameSpace, and the polling loop.
        /// The property and value workers are created here but are started only by selection
        /// requests.
        /// </summary>
        public QueryBuilder(Editors.WMIEditor QueryEditor, Editors.WMIEditor.userinfo info)
        {

            InitializeComponent();

            try
            {
                // Runs once the window handle exists; an exception from the hookup is swallowed,
                // so the window still opens.
                SourceInitialized += (x, y) =>
                {

                    this.HideMinimizeAndMaximizeButtons();
                };
            }
            catch
            {
            }
            // Bindings in the XAML resolve against this window's own properties, such as WQL, the
            // status strings and the cursors.
            this.DataContext = this;

            listNamespace.ItemsSource = Namespaces;
            listValue.ItemsSource = Values;

            MainUI = QueryEditor;
            // Lets the first class fetch run for this namespace before the namespace list has been
            // filled.
            Namespace = info.nameSpace;

            Userinfo.IsRemote = info.IsRemote;
            Userinfo.machinename = info.machinename;
            Userinfo.machinedomain = info.machinedomain;
            Userinfo.password = info.password;
            Userinfo.username = info.username;
            // This text stays only until bwNamespace_DoWork finishes, which then empties WQL.
            WQL = info.WQL;

            // Every slot must start at Wait; otherwise the polling loop would act on the enum's
            // default value.
            GlobalMessage[Convert.ToInt32(group.Classes)] = CtrlBW.Wait;
            GlobalMessage[Convert.ToInt32(group.Properties)] = CtrlBW.Wait;
            GlobalMessage[Convert.ToInt32(group.Values)] = CtrlBW.Wait;

            // Only the namespace list starts out as Searching; bwClass_DoWork moves the class list
            // to Searching once it runs.
            UINamespace_State = state.Searching;
            UIClass_State = state.Before;
            UIProperty_State = state.Before;
            UIValue_State = state.Before;
            gdNamespace_Cursor = "AppStarting";
            gdClass_Cursor = "Arrow";
            gdProperty_Cursor = "Arrow";
            gdValue_Cursor = "Arrow";

            NamespaceStatus = "Namespace: ";
            ClassStatus = "Class: ";
            PropertyStatus = "Property: ";
            ValueStatus = "Value: ";

            if (!info.IsRemote) this.strtitle = "WMI Query Builder: local machine";
            else this.strtitle = "WMI Query Builder: " + info.machinename;

            // A SortDescription with no property name orders the items themselves, so the
            // namespace, class and property lists appear in ascending string order whatever order
            // they arrive in.
            this.listNamespace.Items.SortDescriptions.Add(new SortDescription());
            this.listClass.Items.SortDescriptions.Add(new SortDescription());
            this.listProperty.Items.SortDescriptions.Add(new SortDescription());
            // Groups the value items by their ItemType property.
            this.listValue.Items.GroupDescriptions.Add(new PropertyGroupDescription("ItemType"));

            InitializeBackgroundworker(ref this.bwNamespace, (this.bwNamespace_DoWork));
            InitializeBackgroundworker(ref this.bwClass, (this.bwClass_DoWork));
            InitializeBackgroundworker(ref this.bwCheckWorkers, bwCheckWorkers_DoWork);
            InitializeBackgroundworker(ref this.bwProperty, (this.bwProperty_DoWork));
            InitializeBackgroundworker(ref this.bwValue, (this.bwValue_DoWork));



            // bwNamespace and bwClass both connect to WMI at the same time; bwCheckWorkers starts
            // last, after every slot has been set to Wait.
            bwNamespace.RunWorkerAsync();
            bwClass.RunWorkerAsync();
            bwCheckWorkers.RunWorkerAsync();


        }
        /// <summary>
        /// Puts the keyboard in the namespace search box as soon as the window loads.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(this.txtSearchNamespace);

        }
        #endregion

        #region Backgroundworker ==================================================================

        /// <summary>
        /// Each worker reports progress and accepts cancellation. The field is passed by ref so the
        /// new instance lands in the caller's field.
        /// </summary>
        internal void InitializeBackgroundworker(ref BackgroundWorker bw, DoWorkEventHandler dowork)
        {


            bw = new BackgroundWorker();

            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += dowork;

        }
        /// <summary>
        /// Status is Searching while any of the four lists is Searching and Done once none is.
        /// Because Before counts as not Searching, a cancelled list also counts as finished. The
        /// workers call this at their start and their end.
        /// </summary>
        void bwcheckStatus()
        {
            if (UINamespace_State == state.Searching || UIClass_State == state.Searching ||
                UIProperty_State == state.Searching || UIValue_State == state.Searching)
            {
                Status = state.Searching;               
            }
            else
            {
                Status = state.Done;
                bStop = true;
            }

        }

        /// <summary>
        /// Each pass reads the three slots in order and runs the matching method on the UI thread
        /// through a synchronous Dispatcher.Invoke. For example, selecting a class sets the
        /// Properties slot to CheckPropertyBW. checkPropertyBW leaves it unchanged while bwProperty
        /// is still busy cancelling, then changes it to StartPropertyBW. On the next pass,
        /// startPropertyBW clears the lists, runs the worker and sets the slot back to Wait.
        /// </summary>
        void bwCheckWorkers_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cancelled only by TerminateBackgroundworkers. The loop has no delay between passes.
            while (!bwCheckWorkers.CancellationPending)
            {
                switch (GlobalMessage[Convert.ToInt32(group.Classes)])
                {
                    case CtrlBW.Wait:
                        break;
                    case CtrlBW.StartClassBW:
                        this.Dispatcher.Invoke(new WndDelegate(startClassBW), null);
                        break;
                    case CtrlBW.StopClassBW:
                        this.Dispatcher.Invoke(new WndDelegate(stopClassBW), null);
                        break;
                    case CtrlBW.CheckClassBW:
                        this.Dispatcher.Invoke(new WndDelegate(checkClassBW), null);
                        break;

                }
                switch (GlobalMessage[Convert.ToInt32(group.Properties)])
                {
                    case CtrlBW.Wait:
                        break;
                    case CtrlBW.StartPropertyBW:
                        this.Dispatcher.Invoke(new WndDelegate(startPropertyBW), null);
                        break;
                    case CtrlBW.StopPropertyBW:
                        this.Dispatcher.Invoke(new WndDelegate(stopPropertyBW), null);
                        break;
                    case CtrlBW.CheckPropertyBW:
                        this.Dispatcher.Invoke(new WndDelegate(checkPropertyBW), null);
                        break;

                }
                switch (GlobalMessage[Convert.ToInt32(group.Values)])
                {
                    case CtrlBW.Wait:
                        break;
                    case CtrlBW.StartValueBW:
                        this.Dispatcher.Invoke(new WndDelegate(startValueBW), null);
                        break;
                    case CtrlBW.StopValueBW:
                        this.Dispatcher.Invoke(new WndDelegate(stopValueBW), null);
                        break;
                    case CtrlBW.CheckValueBW:
                        this.Dispatcher.Invoke(new WndDelegate(checkValueBW), null);
                        break;
                    case CtrlBW.CheckClassBW:
                        break;
                    case CtrlBW.CheckPropertyBW:
                        break;
                }

            }
        }

        /// <summary>
        /// Runs on the UI thread. It clears the class list and both lists that depend on it before
        /// the new fetch begins.
        /// </summary>
        void startClassBW()
        {

            Classes.Clear();
            Properties.Clear();
            Values.Clear();
            try
            {

                // If the worker is still busy, RunWorkerAsync throws. The catch then returns
                // before the slot is reset, so the slot stays StartClassBW and the polling loop
                // tries again on its next pass.
                if (this.bwClass != null)
                {


                    this.bwClass.RunWorkerAsync();

                }
                // Reached only after a successful start, which ends the request.
                GlobalMessage[Convert.ToInt32(group.Classes)] = CtrlBW.Wait;

            }
            catch (Exception)
            {
                return;
            }

        }
        /// <summary>
        /// Same retry pattern as startClassBW: if starting the worker throws, the slot keeps
        /// StartPropertyBW and the start is tried again.
        /// </summary>
        void startPropertyBW()
        {
            Properties.Clear();
            Values.Clear();
            try
            {

                if (this.bwClass != null)
                {

                    bwProperty.RunWorkerAsync();
                }
                GlobalMessage[Convert.ToInt32(group.Properties)] = CtrlBW.Wait;
            }
            catch (Exception)
            {
                return;
            }


        }
        /// <summary>
        /// Same retry pattern as startClassBW, for the value list.
        /// </summary>
        void startValueBW()
        {

            Values.Clear();
            try
            {

                if (this.bwClass != null)
                {

                    bwValue.RunWorkerAsync();
                }
                GlobalMessage[Convert.ToInt32(group.Values)] = CtrlBW.Wait;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// CancelAsync only raises CancellationPending. The worker stops at its next check and
        /// leaves its list marked Before. Writing Wait here also wipes any pending request for this
        /// group, which is why the selection handlers call the stop methods before they write a new
        /// request.
        /// </summary>
        void stopClassBW()
        {

            if (this.bwClass != null)
            {
                bwClass.CancelAsync();
            }
            GlobalMessage[Convert.ToInt32(group.Classes)] = CtrlBW.Wait;
        }
        void stopPropertyBW()
        {

            if (this.bwProperty != null)
            {
                bwProperty.CancelAsync();
            }
            GlobalMessage[Convert.ToInt32(group.Properties)] = CtrlBW.Wait;
        }

        void stopValueBW()
        {

            if (this.bwValue != null)
            {

                bwValue.CancelAsync();
            }
            GlobalMessage[Convert.ToInt32(group.Values)] = CtrlBW.Wait;
        }
        /// <summary>
        /// Lets a cancelled worker finish before it is restarted: while it is busy the slot keeps
        /// CheckClassBW and the loop asks again on its next pass.
        /// </summary>
        void checkClassBW()
        {
            if (this.bwClass != null)
            {
                if (this.bwClass.IsBusy) return;
            }

            GlobalMessage[Convert.ToInt32(group.Classes)] = CtrlBW.StartClassBW;
        }
        void checkPropertyBW()
        {
            if (this.bwProperty != null)
            {
                if (this.bwProperty.IsBusy) return;
            }

            GlobalMessage[Convert.ToInt32(group.Properties)] = CtrlBW.StartPropertyBW;
        }

        void checkValueBW()
        {
            if (this.bwValue != null)
            {
                if (this.bwValue.IsBusy) return;
            }

            GlobalMessage[Convert.ToInt32(group.Values)] = CtrlBW.StartValueBW;
        }
        #endregion

        #region Namespace Method ======================================================================
        /// <summary>
        /// Runs on the worker thread. After the tree walk it selects the namespace the window was
        /// opened with, restores the cursor, and shows the count only if the walk was not
        /// cancelled.
        /// </summary>
        void bwNamespace_DoWork(object sender, DoWorkEventArgs e)
        {
            this.UINamespace_State = state.Searching;
            NamespaceStatus = "Namespace: ";
            bwcheckStatus();
            // The result is false only when the walk was cancelled; WMI failures along the way
            // still give true.
            bool RC = GetWmiNameSpaces("root", e);
            // Selects the starting namespace through SetIndex with bFire cleared, so no second
            // class fetch begins; bwClass already loads this namespace.
            this.SetMatchingIndex(this.listNamespace, this.Namespace);
            this.gdNamespace_Cursor = "Arrow";
            this.UINamespace_State = state.Done;
            bwcheckStatus();

            // Clears the query text given at construction, so OK sends nothing until a class or
            // value selection builds a new query.
            this.WQL = string.Empty;
            if (RC) NamespaceStatus = "Namespace: (" + Namespaces.Count.ToString() + ")";
        }

        /// <summary>
        /// Selects the first item equal to item, using an exact, case-sensitive match; a value item
        /// matches on its condition text. If nothing matches, nothing happens.
        /// </summary>
        private void SetMatchingIndex(ListView listview, string item)
        {
            for (int i=0; i < listview.Items.Count; i++)
            {
                if (((listview.Items[i] as ValueItem)?.Child ?? listview.Items[i] as string) == item)
                {
                    listview.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new SetIndexDelegate(SetIndex),i, listview, item);
                    return;
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread, through SetMatchingIndex. The index is a position in the list's
        /// filtered and sorted view; the item at that position is then scrolled into sight.
        /// </summary>
        private void SetIndex(int index, ListView listview, string item)
        {
            // Only a change of the namespace selection raises the handler that sets bFire back.
            bFire = listview != listNamespace || listview.SelectedIndex == index;
            listview.SelectedIndex = index;
            listview.ScrollIntoView(listview.Items[index]);
        }


        /// <summary>
        /// Builds a connected scope for \\machine\root. A remote connection sends the stored user
        /// name and password; a local one leaves the credentials unset. Every attempt uses packet
        /// privacy, impersonation, enabled privileges and a 5-second timeout.
        /// </summary>
        private void ConnectServer(out ManagementScope Scope, string root)
        {
            // Each call has its own options, since the workers connect at the same time.
            ConnectionOptions ConnOpts = new ConnectionOptions();
            ConnOpts.Authentication = AuthenticationLevel.PacketPrivacy;
            ConnOpts.Impersonation = ImpersonationLevel.Impersonate;
            ConnOpts.EnablePrivileges = true;
            ConnOpts.Timeout = new TimeSpan(0, 0, 0, 5);

            // "." stands for the local machine in a WMI path; the value is written back into
            // Userinfo, so every later connect reuses it.
            if (!Userinfo.IsRemote)
            {
                Userinfo.machinename = ".";
            }
            else
            {
                ConnOpts.Password = Userinfo.password;
                ConnOpts.Username = Userinfo.username;

            }

            // A domain, if given, is sent as an NTLM authority, so "dom" becomes "ntlmdomain:dom";
            // an empty domain sends no authority.
            if (String.IsNullOrEmpty(Userinfo.machinedomain))
            {
                ConnOpts.Authority = null;
            }
            else
            {
                ConnOpts.Authority = "ntlmdomain:" + Userinfo.machinedomain;
            }



            // For example, machine "host1" and root "root\A" give "\\host1\root\A"; a local
            // connection gives "\\.\root\A".
            string schema = @"\\" + Userinfo.machinename + @"\" + root;

            Scope = new ManagementScope(schema, ConnOpts);
            // Callers catch ManagementException and, unless their worker is cancelling, treat it
            // as an empty result.
            Scope.Connect();
        }

        /// <summary>
        /// Depth-first walk of the namespace tree. For each __namespace instance under root it adds
        /// root\Name to the list, then descends into it. It returns false only on cancellation, and
        /// in that case it has already set e.Cancel and marked the list Before.
        /// </summary>
        private bool GetWmiNameSpaces(string root, DoWorkEventArgs e)
        {


            try
            {


                ManagementScope Scope;
                ConnectServer(out Scope, root);



                using ManagementClass nsClass = new ManagementClass(Scope, new ManagementPath("__namespace"), null);
                // The enumeration uses a 3-second timeout, separate from the 5-second connection
                // timeout.
                nsClass.Options.Timeout = new TimeSpan(0, 0, 0, 3);


                using ManagementObjectCollection nsInstances = nsClass.GetInstances();

                // Checked after the slow enumeration call, so a cancellation asked for while it
                // was waiting takes effect before anything is added.
                if (this.bwNamespace.CancellationPending)
                {
                    e.Cancel = true;
                    this.UINamespace_State = state.Before;
                    return false;
                }

                foreach (ManagementObject ns in nsInstances)
                {
                    if (!this.bwNamespace.CancellationPending)
                    {

                        // Child paths build up level by level: "root" gives "root\A", and "root\A"
                        // gives "root\A\B". Each parent is added before its children are walked.
                        string nsPath = root + @"\" + ns["Name"].ToString();
                        listNamespace.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                          new FetchListDelegate(this.AddNamespace), nsPath);
                        //Recursive call

                        GetWmiNameSpaces(nsPath, e);
                        // The child's return value is not used; a cancellation inside it is seen
                        // here through e.Cancel, which unwinds every level.
                        if (e.Cancel) return false;
                    }
                    else
                    {
                        e.Cancel = true;
                        this.UINamespace_State = state.Before;
                        return false;
                    }
                }
            }
            catch (ManagementException)
            {
                // When nothing is being cancelled, a namespace that cannot be opened or listed
                // ends only its own level. The caller then carries on with the next sibling.
                if (this.bwNamespace.CancellationPending)
                {
                    e.Cancel = true;
                    this.UINamespace_State = state.Before;
                    return false;
                }
                //catching annoying "Generic Failure" messages

            }
            return true;
        }
        /// <summary>
        /// Called on the UI thread for each namespace found, so the count in the status text grows
        /// while the walk is still running.
        /// </summary>
        private void AddNamespace(string ns)
        {
            Namespaces.Add(ns);
            NamespaceStatus = "Namespace: (" + Namespaces.Count.ToString() + ")";
        }
        #endregion
        #region Classes Method ========================================================================

        /// <summary>
        /// Restarts the class fetch for a namespace the user picks. It returns early when the
        /// selection is empty, when bFire shows the selection was made in code, or while a class
        /// restart is already pending; in that last case the newer selection is not recorded in
        /// Namespace.
        /// </summary>
        private void listNamespace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each early return also sets bFire back to true, so only the one selection made in
            // code is skipped.
            if ((listNamespace.SelectedValue == null || !bFire)
                || GlobalMessage[Convert.ToInt32(group.Classes)] == CtrlBW.CheckClassBW)
            {

                bFire = true;
                return;

            }

            // The stop calls come first, because each one writes Wait into its own slot; the class
            // request is written after them and so survives.
            if (this.UIClass_State == state.Searching) this.stopClassBW();
            if (this.UIProperty_State == state.Searching) this.stopPropertyBW();
            if (this.UIValue_State == state.Searching) this.stopValueBW();

            // Updated before the request is written, so the restarted bwClass, and later the
            // property and value fetches, connect to this namespace.
            this.Namespace = listNamespace.SelectedValue.ToString();
            GlobalMessage[Convert.ToInt32(group.Classes)] = CtrlBW.CheckClassBW;
            ClassStatus = "Class: ";
            PropertyStatus = "Property: ";
            ValueStatus = "Value: ";

        }
        /// <summary>
        /// Runs on the worker thread and brackets the fetch with Searching and Done. The count is
        /// shown only if the fetch was not cancelled.
        /// </summary>
        void bwClass_DoWork(object sender, DoWorkEventArgs e)
        {
            this.UIClass_State = state.Searching;
            this.gdClass_Cursor = "AppStarting";
            ClassStatus = "Class: ";
            bwcheckStatus();
            bool RC = FetchClassesFromWMI(e);
            if (RC) ClassStatus = "Class: (" + Classes.Count.ToString() + ")";
            this.gdClass_Cursor = "Arrow";
            this.UIClass_State = state.Done;
            bwcheckStatus();        
        }

        /// <summary>
        /// Reads every class definition in Namespace with the meta_class query and keeps the names
        /// of classes that have a qualifier named "dynamic" or "static". Other classes are left
        /// out. It returns false only on cancellation.
        /// </summary>
        private bool FetchClassesFromWMI(DoWorkEventArgs e)
        {

            try
            {
                // Checked before connecting, so a stop asked for between scheduling and start
                // costs no connection.
                if (this.bwClass.CancellationPending)
                {
                    e.Cancel = true;
                    this.UIClass_State = state.Before;
                    return false;
                }
                ManagementScope Scope;
                ConnectServer(out Scope, this.Namespace);


                WqlObjectQuery query = new WqlObjectQuery("select * from meta_class");

                using ManagementObjectSearcher searcher = new ManagementObjectSearcher(Scope, query, null);
                // The enumeration uses a 3-second timeout, as the namespace walk does.
                searcher.Options.Timeout = new TimeSpan(0, 0, 0, 3);



                using ManagementObjectCollection retCollection = searcher.Get();

                List<string> classList = new List<string>();
                foreach (ManagementObject WmiClass in retCollection)
                {

                    if (this.bwClass.CancellationPending)
                    {
                        e.Cancel = true;
                        this.UIClass_State = state.Before;
                        return false;
                    }
                    foreach (QualifierData qd in WmiClass.Qualifiers)
                    {
                        if (!this.bwClass.CancellationPending)
                        {
                            // Each matching qualifier adds the class's __CLASS name to the current
                            // batch.
                            if (qd.Name.Equals("dynamic") || qd.Name.Equals("static"))
                            {
                                string name = WmiClass["__CLASS"].ToString();

                                classList.Add(name);
                            }

                        }
                        else
                        {
                            e.Cancel = true;
                            this.UIClass_State = state.Before;
                            return false;
                        }
                    }
                    // Names go to the UI in batches: once a class leaves 41 or more names pending,
                    // the batch is flushed.
                    if (classList.Count > 40)
                    {
                        // Invoke blocks until AddClass has copied the names into Classes, with a
                        // one-day timeout. Clearing the batch right after therefore loses nothing.
                        listClass.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new TimeSpan(1, 0, 0, 0),
                        new FetchStringListDelegate(this.AddClass), classList);
                        classList.Clear();

                    }
                }

                // Flushes the last partial batch, for example the final 7 of 48 names.
                if (classList.Count > 0)
                {
                    listClass.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new TimeSpan(1, 0, 0, 0),
                    new FetchStringListDelegate(this.AddClass), classList);
                    classList.Clear();
                }
            }
            catch (ManagementException)
            {
                if (this.bwClass.CancellationPending)
                {
                    e.Cancel = true;
                    this.UIClass_State = state.Before;
                    return false;
                }
                //catching annoying "Generic Failure" messages
            }
            return true;

        }

        /// <summary>
        /// Runs on the UI thread and copies a whole batch into Classes, then updates the count
        /// once.
        /// </summary>
        private void AddClass(List<string> cs)
        {
            foreach (string s in cs)
            {
                Classes.Add(s);
            }
            ClassStatus = "Class: (" + Classes.Count.ToString() + ")";
        }
        private void AddClass(string cs)
        {
            Classes.Add(cs);
            ClassStatus = "Class: (" + Classes.Count.ToString() + ")";
        }

        #endregion

        #region Properties Method ====================================================================

        /// <summary>
        /// Starts the property fetch for the class the user picks, unless nothing is selected or a
        /// property restart is already pending. Running property and value fetches are stopped
        /// first, for the same reason as in listNamespace_SelectionChanged.
        /// </summary>
        private void listClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listClass.SelectedValue == null || GlobalMessage[Convert.ToInt32(group.Properties)] == CtrlBW.CheckPropertyBW)
            {
                return;
            }
            if (this.UIProperty_State == state.Searching) this.stopPropertyBW();
            if (this.UIValue_State == state.Searching) this.stopValueBW();

            GlobalMessage[Convert.ToInt32(group.Properties)] = CtrlBW.CheckPropertyBW;
            PropertyStatus = "Property: ";
            ValueStatus = "Value: ";
            // Resets the query to the bare form built from the Class property, for example "SELECT
            // * \r\n\tFROM C", so earlier WHERE conditions are dropped.
            WQL = "SELECT * \r\n\tFROM " + this.Class;

        }

        /// <summary>
        /// Runs on the worker thread and follows the same Searching/Done bracket as bwClass_DoWork.
        /// </summary>
        void bwProperty_DoWork(object sender, DoWorkEventArgs e)
        {
            this.UIProperty_State = state.Searching;
            this.gdProperty_Cursor = "AppStarting";
            PropertyStatus = "Property: ";
            bwcheckStatus();
            bool RC = FetchPropertiesFromWMI(e);
            if (RC) PropertyStatus = "Property: (" + Properties.Count.ToString() + ")";
            this.gdProperty_Cursor = "Arrow";
            this.UIProperty_State = state.Done;
            bwcheckStatus();
        }

        /// <summary>
        /// Lists the property names of the definition of Class in Namespace. Each name is sent on
        /// its own to the UI at Render priority. It returns false only on cancellation.
        /// </summary>
        private bool FetchPropertiesFromWMI(DoWorkEventArgs e)
        {
            try
            {
                if (this.bwProperty.CancellationPending)
                {
                    e.Cancel = true;
                    this.UIProperty_State = state.Before;
                    return false;
                }
                ManagementScope Scope;
                ConnectServer(out Scope, this.Namespace);

                using ManagementClass classInstance = new ManagementClass(Scope,
                                                new ManagementPath(this.Class), null);
                // Asks WMI to include amended qualifiers when it reads the class definition.
                classInstance.Options.UseAmendedQualifiers = true;


                // Cancellation is checked before each name is sent, so a stop ends the list
                // part-way through.
                foreach (PropertyData data in classInstance.Properties)
                {
                    if (!this.bwProperty.CancellationPending)
                    {

                        listProperty.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new TimeSpan(1, 0, 0, 0),
                      new FetchListDelegate(this.AddProperty), data.Name);

                    }
                    else
                    {
                        e.Cancel = true;
                        this.UIProperty_State = state.Before;
                        return false;
                    }

                }
            }
            catch (ManagementException)
            {
                if (this.bwProperty.CancellationPending)
                {
                    e.Cancel = true;
                    this.UIProperty_State = state.Before;
                    return false;
                }
                //catching annoying "Generic Failure" messages
            }
            return true;

        }
        /// <summary>
        /// Runs on the UI thread once per property name.
        /// </summary>
        private void AddProperty(string pt)
        {
            Properties.Add(pt);
            PropertyStatus = "Property: (" + Properties.Count.ToString() + ")";
        }

        #endregion

        #region value Method =========================================================================

        /// <summary>
        /// Requests a fresh value fetch for the current property selection. The list can hold
        /// several selected properties, and all of them are copied.
        /// </summary>
        private void listProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listProperty.SelectedValue == null || GlobalMessage[Convert.ToInt32(group.Values)] == CtrlBW.CheckValueBW)
            {
                return;
            }

            if (this.UIValue_State == state.Searching) this.stopValueBW();
            // Snapshot made here, on the UI thread, because bwValue reads Properties_Passin from
            // its own thread. For example, selecting A and then B gives ["A", "B"].
            Properties_Passin = listProperty.SelectedItems.Cast<string>().ToList();
            // Written after stopValueBW, which would otherwise overwrite the request with Wait.
            GlobalMessage[Convert.ToInt32(group.Values)] = CtrlBW.CheckValueBW;
            ValueStatus = "Value: ";

        }
        /// <summary>
        /// Runs on the worker thread; the cursor shows Wait until the first instance arrives.
        /// </summary>
        void bwValue_DoWork(object sender, DoWorkEventArgs e)
        {
            gdValue_Cursor = "Wait";
            this.UIValue_State = state.Searching;
            ValueStatus = "Value: ";
            bwcheckStatus();
            bool RC = FetchValuesFromWMI(e);
            if (RC) ValueStatus = "Value: (" + Values.Count.ToString() + ")";
            this.gdValue_Cursor = "Arrow";
            this.UIValue_State = state.Done;
            bwcheckStatus();
        }

        /// <summary>
        /// Runs "select * from &lt;class&gt;" and, for each instance, makes one condition per
        /// selected non-array property whose value is not null. The instances are labelled "Object 1", "Object 2" and so on
        /// in the order they are enumerated. String, date-time and reference properties are quoted,
        /// with backslashes and quotes escaped, and trailing whitespace is trimmed, so Name "svc "
        /// gives "Name = 'svc'"; other types give, for example,
        /// "ProcessId = 4". Items go to the UI in batches of 41 at ApplicationIdle priority.
        /// </summary>
        private bool FetchValuesFromWMI(DoWorkEventArgs e)
        {
            try
            {
                // Checked before connecting, so a cancelled request does not query the instances.
                if (this.bwValue.CancellationPending)
                {
                    e.Cancel = true;
                    this.UIValue_State = state.Before;
                    return false;
                }
                ManagementScope Scope;
                ConnectServer(out Scope, this.Namespace);
                // Every property of every instance is requested; only the properties in
                // Properties_Passin are used.
                string querystring = "select * from " + this.Class;

                using ManagementObjectSearcher searcher = new ManagementObjectSearcher(Scope, new WqlObjectQuery(querystring), null);
                using ManagementObjectCollection instances = searcher.Get();
                // Instance numbers start at 1 and give the group label of each condition.
                int i = 1;
                List<ValueItem> valueItemList = new List<ValueItem>();
                foreach (ManagementObject instance in instances)
                {
                    if (this.bwValue.CancellationPending)
                    {
                        e.Cancel = true;
                        this.UIValue_State = state.Before;
                        return false;
                    }
                    // Switches from Wait to AppStarting once instances start arriving.
                    gdValue_Cursor = "AppStarting";

                    //always set the parent                    
                    string instanceLabel = string.Format("Object {0}", i);

                    //loop thru all the selected properties
                    foreach (string key in Properties_Passin)
                    {
                        if (!this.bwValue.CancellationPending)
                        {
                            // Array properties and null values give no condition, but the instance
                            // still uses up its number.
                            if (instance.Properties[key].IsArray || instance.GetPropertyValue(key) == null)
                            {
                                continue;

                            }
                            // Compared against the name of the CIM type, so only String, DateTime
                            // and Reference values are quoted.
                            if (new[] { "String", "DateTime", "Reference" }.Contains(instance.Properties[key].Type.ToString()))
                            {
                                // Backslashes are doubled before quotes are escaped, so a value
                                // C:\x gives 'C:\\x' and O'Neil gives 'O\'Neil'.
                                string condition = key + " = '" + instance.GetPropertyValue(key).ToString().TrimEnd().Replace(@"\", @"\\").Replace("'", @"\'") + "'";
                                ValueItem item = new ValueItem(condition, instanceLabel);
                                valueItemList.Add(item);

                            }
                            else
                            {
                                // Other types are written unquoted through ToString; a boolean
                                // gives, for example, "Enabled = True".
                                string condition = key + " = " + instance.GetPropertyValue(key).ToString().TrimEnd();
                                ValueItem item = new ValueItem(condition, instanceLabel);
                                valueItemList.Add(item);
                            }

                        }
                        else
                        {
                            e.Cancel = true;
                            this.UIValue_State = state.Before;
                            return false;
                        }

                        // Checked after every property, not once per instance, so one instance's
                        // conditions can be split across two batches.
                        if (valueItemList.Count > 40)
                        {
                            listValue.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new TimeSpan(1, 0, 0, 0),
                              new FetchListValDelegate(this.AddValue), valueItemList);
                            valueItemList.Clear();

                        }
                    }
                    // Counts every instance that was enumerated, including those that produced no
                    // condition.
                    i++;
                }
                // Flushes the last partial batch; Invoke is synchronous, so clearing the batch
                // afterwards is harmless.
                if (valueItemList.Count > 0)
                {
                    listValue.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new TimeSpan(1, 0, 0, 0),
                              new FetchListValDelegate(this.AddValue), valueItemList);
                    valueItemList.Clear();

                }
            }
            catch (ManagementException)
            {
                if (this.bwValue.CancellationPending)
                {
                    e.Cancel = true;
                    this.UIValue_State = state.Before;
                    return false;
                }
                //catching annoying "Generic Failure" messages
            }
            return true;

        }

        /// <summary>
        /// Runs on the UI thread; the list's grouping places each added item in its group.
        /// </summary>
        private void AddValue(List<ValueItem> arg)
        {
            foreach (ValueItem item in arg)
            {
                Values.Add(item);
            }
            ValueStatus = "Value: (" + Values.Count.ToString() + ")";

        }



        #endregion

        #region Build WQL  ==================================================

        /// <summary>
        /// Rebuilds WQL from the selected conditions, joined with AND; the last connector is cut
        /// off, and with no selection there is no WHERE. For example, the selections "A = 1" and
        /// "B = 2" give "SELECT * \r\n\tFROM C\r\n\tWHERE A = 1\r\n\tAND B = 2".
        /// </summary>
        private void listValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilt in full on every change, so removing a selection also removes its condition.
            WQL = "SELECT * \r\n\tFROM " + Class;
            if (listValue.SelectedItems == null || listValue.SelectedItems.Count == 0)
            {
            }
            else
            {
                WQL += "\r\n\tWHERE ";
                string connector = "\r\n\tAND ";
                foreach (ValueItem selectedValue in listValue.SelectedItems)
                {
                    WQL += selectedValue.Child + connector;
                }

                WQL = WQL.Substring(0, WQL.Length - connector.Length);
            }
        }

        #endregion Build WQL

        #region Filter ==================================================

        /// <summary>
        /// Shows only the strings that contain txt, ignoring case; for example, "ab" keeps
        /// "root\xAbc". Whitespace-only text shows everything. Each call replaces the previous
        /// filter, and the list is refreshed by the assignment.
        /// </summary>
        void FilterListView(ListView listview, string txt)
        {
            if (listview == null)  return;

            // Lowercased once here; the filter closure captures the result and checks each item
            // against it.
            string textFilter = txt.ToLower();
            listview.Items.Filter = item =>
            {
                bool RC = true;
              
                if (String.IsNullOrWhiteSpace(textFilter)) return RC;
				else if (((string) item)?.ToLower().IndexOf(textFilter) < 0) RC = false;
                return RC;
            };
        }
        /// <summary>
        /// Same matching as FilterListView, applied to each ValueItem's condition text in Child.
        /// </summary>
        void FilterListValue(ListView listview, string txt)
        {
            if (listview == null)  return;

            string textFilter = txt.ToLower();
            listview.Items.Filter = item =>
            {
                bool RC = true;
             
                if (String.IsNullOrWhiteSpace(textFilter)) return RC;
				else if(((ValueItem) item).Child.ToLower()?.IndexOf(textFilter) < 0) RC = false;
                return RC;
            };
        }
        #endregion Filter

        #region Buttons =========================================================
        /// <summary>
        /// Sends the query only when both Namespace and WQL are non-empty, then stops the workers
        /// and closes.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {


            // The single & evaluates both checks. Right after the namespace walk WQL is empty, so
            // OK sends nothing until a class or value has been chosen.
            if (!String.IsNullOrEmpty(Namespace) & !String.IsNullOrEmpty(WQL))
                SendQuery(WQL, Namespace, Namespaces);

            // Stops the workers before closing; OnClosing then calls the same method a second
            // time.
            TerminateBackgroundworkers();
            Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            TerminateBackgroundworkers();
            Close();
        }
        
        /// <summary>
        /// For each worker that is busy: detaches its DoWork handler, asks it to cancel, and
        /// disposes it. The running DoWork keeps going until its next CancellationPending check and
        /// then leaves its list marked Before. Idle workers are left as they are.
        /// </summary>
        private void TerminateBackgroundworkers()
        {
            if (this.bwNamespace != null)
            {
                if (this.bwNamespace.IsBusy)
                {
                    this.bwNamespace.DoWork -= new DoWorkEventHandler(this.bwNamespace_DoWork);
                    this.bwNamespace.CancelAsync();

                    this.bwNamespace.Dispose();
                }
            }
            if (this.bwClass != null)
            {
                if (this.bwClass.IsBusy)
                {
                    this.bwClass.DoWork -= new DoWorkEventHandler(this.bwClass_DoWork);
                    this.bwClass.CancelAsync();

                    this.bwClass.Dispose();
                }
            }
            if (this.bwProperty != null)
            {
                if (this.bwProperty.IsBusy)
                {
                    this.bwProperty.DoWork -= new DoWorkEventHandler(this.bwProperty_DoWork);
                    this.bwProperty.CancelAsync();

                    this.bwProperty.Dispose();
                }
            }
            if (this.bwValue != null)
            {
                if (this.bwValue.IsBusy)
                {
                    this.bwValue.DoWork -= new DoWorkEventHandler(this.bwValue_DoWork);
                    this.bwValue.CancelAsync();
                    this.bwValue.Dispose();
                }
            }

            // Cancelling the polling loop ends it at the top of its next pass.
            if (this.bwCheckWorkers != null)
            {
                if (this.bwCheckWorkers.IsBusy)
                {
                    this.bwCheckWorkers.DoWork -= new DoWorkEventHandler(this.bwCheckWorkers_DoWork);
                    this.bwCheckWorkers.CancelAsync();
                    this.bwCheckWorkers.Dispose();
                }
            }

        }
        void WaitForTerminate()
        {
            bool t = false;
            while (!t)
            {
                if (UINamespace_State != state.Searching)
                    if (UIClass_State != state.Searching)
                        if (UIProperty_State != state.Searching)
                            if (UIValue_State != state.Searching)
                                t = true;
            }
        }
        /// <summary>
        /// Stops the workers on any close, including the window's own close button.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            TerminateBackgroundworkers();
        }



        #endregion
        public volatile bool bStop = false;

        /// <summary>
        /// On Return, selects the namespace whose text equals the search text exactly. SetIndex
        /// makes that selection with bFire cleared, so it does not start a class fetch by itself.
        /// </summary>
        private void txtSearchNamespace_KeyUp(object sender, KeyEventArgs e)
        {

            // SetMatchingIndex walks the list's filtered view, so only an item that is still
            // visible can match.
            if (e.Key == Key.Return)
            {
                this.SetMatchingIndex(this.listNamespace, this.txtSearchNamespace.Text);
            }
            else if (e.Key == Key.Down)
            {
                // Down selects the first visible item, which starts a class fetch through the
                // selection handler, and moves focus into the list; with an empty list the focus
                // stays in the box.
                if (this.listNamespace.HasItems)
                {
                    this.listNamespace.Focus();
                    this.listNamespace.SelectedIndex = 0;
                }
                else
                {
                    this.txtSearchNamespace.Focus();
                }
            }
            // Every key release, Return and Down included, reapplies the filter with the current
            // text.
            FilterListView(listNamespace, txtSearchNamespace.Text);
        }

        /// <summary>
        /// Same keys as the namespace search: Return selects an exact match, Down enters the list,
        /// and every key release refilters. Here a selection made by Return starts a property fetch
        /// as usual.
        /// </summary>
        private void txtSearchClass_KeyUp(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                this.SetMatchingIndex(this.listClass, this.txtSearchClass.Text);

            }
            else if (e.Key == Key.Down)
            {
                if (this.listClass.HasItems)
                {
                    this.listClass.Focus();
                    this.listClass.SelectedIndex = 0;
                }
                else
                {
                    this.txtSearchClass.Focus();
                }
            }
            FilterListView(listClass, txtSearchClass.Text);
        }

        /// <summary>
        /// Same keys as the other search boxes; Return or Down selects a property, which requests a
        /// value fetch.
        /// </summary>
        private void txtSearchProperty_KeyUp(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                this.SetMatchingIndex(this.listProperty, this.txtSearchProperty.Text);

            }
            else if (e.Key == Key.Down)
            {
                if (this.listProperty.HasItems)
                {
                    this.listProperty.SelectedIndex = 0;
                    this.listProperty.Focus();
                }
                else
                {
                    this.txtSearchProperty.Focus();
                }
            }
            FilterListView(listProperty, txtSearchProperty.Text);
        }

        /// <summary>
        /// Same keys as the other search boxes. Matching and filtering use each value item's
        /// condition text, and any selection rebuilds WQL.
        /// </summary>
        private void txtSearchValue_KeyUp(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                this.SetMatchingIndex(this.listValue, this.txtSearchValue.Text);
            }
            else if (e.Key == Key.Down)
            {
                if (this.listValue.HasItems)
                {
                    this.listValue.SelectedIndex = 0;
                    this.listValue.Focus();
                }
                else
                {
                    this.txtSearchValue.Focus();
                }
            }
            // Uses FilterListValue because this list holds ValueItem objects, not strings.
            FilterListValue(listValue, txtSearchValue.Text);
        }

        /// <summary>
        /// Up on the first item returns to the search box. Right focuses the class list's selected
        /// item, or its first item if none is selected. This only happens once its containers
        /// exist; an item filtered out or scrolled out of a virtualised list has none, and then
        /// only the list gets the focus.
        /// </summary>
        private void listNamespace_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (this.listNamespace.SelectedIndex == 0)
                {
                    this.txtSearchNamespace.Focus();

                }
            }
            else if (e.Key == Key.Right)
            {
                if (this.listClass.HasItems)
                {
                    if (this.listClass.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        ListViewItem li;
                        if (this.listClass.SelectedItem != null)
                            li = (ListViewItem)this.listClass.ItemContainerGenerator.ContainerFromItem(this.listClass.SelectedItem);
                        else
                            li = (ListViewItem)this.listClass.ItemContainerGenerator.ContainerFromIndex(0);

                        this.listClass.Focus();
                        li?.Focus();
                    }
                }
            }

        }

        /// <summary>
        /// Up on the first item returns to the class search box. Right and Left move focus to the
        /// property and namespace lists, following the rules described for
        /// listNamespace_PreviewKeyDown.
        /// </summary>
        private void listClass_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (this.listClass.SelectedIndex == 0)
                {
                    this.txtSearchClass.Focus();
                }
            }
            else if (e.Key == Key.Right)
            {
                if (this.listProperty.HasItems)
                {
                    if (this.listProperty.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        ListViewItem li;
                        if (this.listProperty.SelectedItem != null)
                            li = (ListViewItem)this.listProperty.ItemContainerGenerator.ContainerFromItem(this.listProperty.SelectedItem);
                        else
                            li = (ListViewItem)this.listProperty.ItemContainerGenerator.ContainerFromIndex(0);

                        this.listProperty.Focus();
                        li?.Focus();
                    }
                }
            }
            else if (e.Key == Key.Left)
            {
                if (this.listNamespace.HasItems)
                {
                    if (this.listNamespace.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        ListViewItem li;
                        if (this.listNamespace.SelectedItem != null)
                            li = (ListViewItem)this.listNamespace.ItemContainerGenerator.ContainerFromItem(this.listNamespace.SelectedItem);
                        else
                            li = (ListViewItem)this.listNamespace.ItemContainerGenerator.ContainerFromIndex(0);

                        this.listNamespace.Focus();
                        li?.Focus();
                    }
                }
            }

        }

        /// <summary>
        /// Up on the first item returns to the property search box. Right and Left move focus to
        /// the value and class lists, following the same rules.
        /// </summary>
        private void listProperty_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (this.listProperty.SelectedIndex == 0)
                {
                    this.txtSearchProperty.Focus();

                }
            }
            else if (e.Key == Key.Right)
            {
                if (this.listValue.HasItems)
                {
                    if (this.listValue.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        ListViewItem li;
                        if (this.listValue.SelectedItem != null)
                            li = (ListViewItem)this.listValue.ItemContainerGenerator.ContainerFromItem(this.listValue.SelectedItem);
                        else
                            li = (ListViewItem)this.listValue.ItemContainerGenerator.ContainerFromIndex(0);
                        this.listValue.Focus();
                        li?.Focus();
                    }
                }
            }
            else if (e.Key == Key.Left)
            {
                if (this.listClass.HasItems)
                {
                    if (this.listClass.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        ListViewItem li;
                        if (this.listClass.SelectedItem != null)
                            li = (ListViewItem)this.listClass.ItemContainerGenerator.ContainerFromItem(this.listClass.SelectedItem);
                        else
                            li = (ListViewItem)this.listClass.ItemContainerGenerator.ContainerFromIndex(0);
                        this.listClass.Focus();
                        li?.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Up on the first item returns to the value search box. Left moves focus to the property
        /// list; there is no Right, as this is the last list.
        /// </summary>
        private void listValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (this.listValue.SelectedIndex == 0)
                {
                    this.txtSearchValue.Focus();

                }
            }
            else if (e.Key == Key.Left)
            {
                if (this.listProperty.HasItems)
                {
                    if (this.listProperty.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        ListViewItem li;
                        if (this.listProperty.SelectedItem != null)
                            li = (ListViewItem)this.listProperty.ItemContainerGenerator.ContainerFromItem(this.listProperty.SelectedItem);
                        else
                            li = (ListViewItem)this.listProperty.ItemContainerGenerator.ContainerFromIndex(0);

                        this.listProperty.Focus();
                        li?.Focus();
                    }
                }
            }

        }

        /// <summary>
        /// The topic id is not empty, so LaunchHelp shows a topic rather than the contents.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            LaunchHelp("WMI_Trigger.htm");
        }

        /// <summary>
        /// Finds the nearest TriggerEditPane above MainUI and picks the help file by whether its
        /// suite is Server. topicId only decides between opening a topic and opening the table of
        /// contents; the topic opened is always the fixed query-builder page.
        /// </summary>
        public void LaunchHelp(string topicId)
        {
            AutoMate.Triggers.UI.WPF.TriggerEditPane typedParent = null;
            // Walks up the visual tree one parent at a time until it finds a TriggerEditPane or
            // runs out of parents.
            DependencyObject parent = VisualTreeHelper.GetParent(this.MainUI);
            while (parent != null)
            {
                if (parent is AutoMate.Triggers.UI.WPF.TriggerEditPane)
                {
                    typedParent = (AutoMate.Triggers.UI.WPF.TriggerEditPane)parent;
                    break;
                }
                else
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
            }

            // Appended to the help file path, giving a path of the form
            // file::\Advanced\WMI_Query_Builder.htm.
            string topic = @"::\Advanced\WMI_Query_Builder.htm";
            // The help file sits in the folder that holds this assembly.
            string fileLocation = Path.Combine(ApplicationPath, typedParent.UILibrary.Suite == HostSuite.Server ? "bpa.chm" : "am.chm");
            string helpPath = fileLocation + topic;

            // A non-empty topicId opens that fixed topic; an empty or whitespace-only one opens
            // the table of contents.
            if (!string.IsNullOrWhiteSpace(topicId))
            {
                System.Windows.Forms.Help.ShowHelp(null, fileLocation, System.Windows.Forms.HelpNavigator.Topic, helpPath);
            }
            else
            {
                System.Windows.Forms.Help.ShowHelp(null, fileLocation, System.Windows.Forms.HelpNavigator.TableOfContents);
            }
        }

        /// <summary>
        /// The folder that contains the assembly running this code.
        /// </summary>
        protected string ApplicationPath
        {
            get { return Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName; }
        }
    }
}
