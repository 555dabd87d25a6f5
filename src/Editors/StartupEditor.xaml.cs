/*
 * Implements the editor for a startup trigger. The constructor hooks the trigger-changed and
 * validating events and shows the task-service startup option only when the machine is not in BPA
 * mode, collapsing it otherwise. Validation casts the shared data binder to a startup binder and
 * requires a user list only when the Specific startup type is chosen.
 */
#region Using Directives
using System.CodeDom.Compiler;
using System.Windows;
using AutoMate.Triggers.Stock.Binders;
using AutoMate.Triggers.Stock.Triggers.Startup;
using AutoMate.Triggers.UI;
using AutoMate.Triggers.UI.WPF;
using AutoMate.Utilities.v11;
using R = AutoMate.Resources.Triggers.Startup.R;
#endregion
namespace AutoMate.Triggers.Stock.UI.Editors
{
    /// <summary>
    /// Interaction logic for StartupEditor.xaml
    /// </summary>
    [TriggerEditor(typeof(StartupTrigger))]
    public partial class StartupEditor : TriggerEditor
    {

        #region Constructors

        public StartupEditor()
        {
            InitializeComponent();

            TriggerChanged += StartupEditor_TriggerChanged;
            TriggerValidating += StartupEditor_TriggerValidating;

            //Show the Windows 7+ Task Service Startup in case the machine is not in BPA mode.

            if (!InfoManager.IsBPA)
            {
                // Collapsed rather than hidden in the other branch, so the option takes no layout
                // space in BPA mode.
                rdbTaskServiceStarup.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                rdbTaskServiceStarup.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Casting DataBinder throws InvalidCastException if the editor holds a different binder
        /// type.
        /// </summary>
        private new StartupBinder StartupBinder
        {
            get
            {
                return ((StartupBinder)DataBinder);
            }
        }

        private void StartupEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
        {
            //Expand the GeneralGroupBox
            expGeneral.IsExpanded = true;
        }

        private void StartupEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
        {
            args.IsValid = false;

            // For startup types other than Specific the users text box is ignored, so it may be
            // empty or contain stale text.
            if(StartupBinder.StartupType == StartupTriggerType.Specific)
            {
                if (!Validate(txtUsers, !string.IsNullOrEmpty(txtUsers.Text), R.ErrorStartupMissingUsers)) return;
            }
        
            args.IsValid = true;
        }

        #endregion
    }
}
