/*
 * Implements the editor for a Windows service trigger, which offers the display names of installed
 * services in a combo box. The constructor binds the combo to a single observable list and fills
 * it, and the driver check box rebuilds that same list with or without device drivers. Validation
 * only requires some text in the combo box, so a typed name that is not in the list is still
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ServiceProcess;
using System.Windows;
using AutoMate.Triggers.Stock;
using AutoMate.Triggers.UI;
using AutoMate.Triggers.UI.WPF;
using AutoMate.Triggers.UI.WPF.Controls;
using AutoMate.Resources.Triggers.Service;

namespace AutoMate.Triggers.Stock.UI.Editors
{
    /// <summary>
    /// Interaction logic for ServiceEditor.xaml
    /// </summary>
    [TriggerEditor(typeof(ServiceTrigger))]
    public partial class ServiceEditor : TriggerEditor
    {
        #region Constructors

        public ServiceEditor()
        {
            InitializeComponent();

            // The field initializer has already created the collection, and it is bound once here;
            // later refreshes must change its contents rather than assign a new list.
            cmbServices.ItemsSource = ServiceNames;
            
            TriggerChanged += ServiceEditor_TriggerChanged;
            TriggerValidating += ServiceEditor_TriggerValidating;

             //Let's initialize the service names
            InitServiceNames(false);
        }

        #endregion

        #region Event Handlers

        void ServiceEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
        {
            //Expand the GeneralGroupBox
            expGeneral.IsExpanded = true;
        }

        void ServiceEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
        {
            args.IsValid = false;

            // Validation checks the combo's text, not its selection, so free text typed into it
            // passes as long as it is non-empty.
            if (!Validate(cmbServices, !string.IsNullOrEmpty(cmbServices.Text), R.ErrorServiceMissingServiceName)) return;

            args.IsValid = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Inits the service names - sorts them.
        /// </summary>
        private void InitServiceNames(bool includeDrivers)
        {
            // Names are gathered in a local list and sorted with the default culture-aware string
            // comparer before being copied, so the bound collection is not re-sorted item by item;
            // duplicate display names are kept.
            List<string> serviceNames = new List<string>();
            foreach (ServiceController s in ServiceController.GetServices())
                serviceNames.Add(s.DisplayName);

            if (includeDrivers)
            {
                foreach (ServiceController s in ServiceController.GetDevices())
                    serviceNames.Add(s.DisplayName);
            }

            serviceNames.Sort();
            ServiceNames.Clear();
            foreach (string s in serviceNames)
                ServiceNames.Add(s);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Readonly because the combo box holds this exact instance as its ItemsSource.
        /// </summary>
        private readonly ObservableCollection<string> ServiceNames = new ObservableCollection<string>();

        #endregion

        private void chkAllDrivers_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The current text is saved and restored so the user's entry survives the list
                // being cleared and refilled.
                string oldServiceName = cmbServices.Text;
                InitServiceNames(chkAllDrivers.IsChecked.Value);
                cmbServices.Text = oldServiceName;
            }
            catch (Exception ex)
            {
                // Errors from querying services are passed to the editor's UI error handler
                // instead of propagating out of the click.
                RaiseUIErrorEventHandler(ex);
            }
        }
    }
}
