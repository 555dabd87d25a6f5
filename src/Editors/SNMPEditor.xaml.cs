/*
 * Implements the editing surface for an SNMP trap trigger: the constructor subscribes to the
 * trigger-changed and trigger-validating events, and the combo box handlers write the sentinel
 * "Any" into binder fields whenever their "Any" mode is chosen. Validation reads both the combo
 * box indices and those binder values, and stops at the first failing field. The IP range fields
 * are flagged by turning their borders red, and the border is reset to transparent as soon as the
 * text changes or focus leaves. A translate button looks up the entered enterprise OID in the MIB
 * browser and shows its symbolic name.
 */
using System.CodeDom.Compiler;
using AutoMate.Constructs.v11;
using System;
using System.Windows;
using System.Windows.Controls;
using AutoMate.Triggers.Stock;
using AutoMate.Triggers.Stock.Binders;
using AutoMate.Triggers.Stock.Binders.SNMP;
using AutoMate.Triggers.Stock.UI.Controls.SNMP;
using AutoMate.Triggers.UI;
using AutoMate.Triggers.UI.WPF;
using AutoMate.Triggers.UI.WPF.Controls;
using AutoMate.Utilities.v11;
using R = AutoMate.Resources.Triggers.SNMP.R;
using System.Windows.Media;

namespace AutoMate.Triggers.Stock.UI.Editors
{
    /// <summary>
    /// Interaction logic for SNMPEditor.xaml
    /// </summary>
    [TriggerEditor(typeof(SNMPTrigger))]
    public partial class SNMPEditor : TriggerEditor
    {

        #region Constructors

        public SNMPEditor()
        {
            InitializeComponent();

            TriggerChanged += SNMPEditor_TriggerChanged;
            TriggerValidating += SNMPEditor_TriggerValidating;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the inherited member and casts the shared DataBinder, so it throws
        /// InvalidCastException if the editor is bound to any other binder type.
        /// </summary>
        private new SNMPBinder SNMPBinder
        {
            get
            {
                return ((SNMPBinder)DataBinder);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs on every trigger change, so the general section always opens expanded, even if the
        /// user had collapsed it.
        /// </summary>
        private void SNMPEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
        {
            //Expand the GeneralGroupBox
            expGeneral.IsExpanded = true;
        }

        private void SNMPEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
        {
            // Starts as invalid so that every early return below leaves the trigger rejected; only
            // reaching the end marks it valid.
            args.IsValid = false;

            // The Any handler stores "Any" in IPStart and IPEnd, so if the user picks Any and then
            // switches to index 1 without typing, the sentinel is still there and is reported as a
            // missing address here.
            if (cmbAgentIP.SelectedIndex == 1)
            {
                if (SNMPBinder.IPStart == "Any")
                {
                    txtIPFrom.FailValidation(R.ErrorSNMPMissingIP);
                    // The border is highlighted in addition to the text box; TextChanged and
                    // LostFocus on the box reset it.
                    brdrIPFrom.BorderBrush = Brushes.Red;            
                    return;                    
                }

                if (SNMPBinder.IPEnd == "Any")
                {
                    txtIPTo.FailValidation(R.ErrorSNMPMissingIP);
                    brdrIPTo.BorderBrush = Brushes.Red;
                    
                    return;                    
                }
            }

            // Index 1 is the only choice that needs typed text here; for other choices the text
            // box content is not checked.
            if(cmbCommunity.SelectedIndex == 1)
            {
                if (!Validate(txtCommunity, !string.IsNullOrEmpty(txtCommunity.Text), R.ErrorSNMPMissingCommunity)) return;
            }

            if(cmbEnterpriseOID.SelectedIndex == 1)
            {
                if (!Validate(txtSpecificOID, !string.IsNullOrEmpty(txtSpecificOID.Text), R.ErrorSNMPMissingSpecificOID)) return;
            }

            //the 7th case index(Specific Trap Type) has hard coded values. No OID
            if(cmbTrapTypes.SelectedIndex == 7 && cmbTrapSpecificTypes.SelectedIndex == 1)
            {
                if (!Validate(txtTrapCode, !string.IsNullOrEmpty(txtTrapCode.Text), R.ErrorSNMPMissingTrapCode)) return;
            }

            //Validate Credentials, they have to be populated or it doesnt make sense at all.
            foreach (SNMPCredentialBinding cred in SNMPBinder.CredentialBindings)
            {
                if(string.IsNullOrEmpty(cred.User))
                {
                    if (!ValidatePlain(gridAuthentications, false, R.SpcifyUser)) return;
                }

                if(string.IsNullOrEmpty(cred.AuthenticationPassword))
                {
                    if (!ValidatePlain(gridAuthentications, false, R.SpecifyAuthPass)) return;
                }

                // A missing privacy password is accepted only when the row's encryption is None,
                // e.g. a row with no encryption and an empty privacy password passes.
                if(string.IsNullOrEmpty(cred.PrivacyPassword))
                {
                    if (cred.EncryptionAlgorithm != EncryptionTypes.None)
                    {
                        if (!ValidatePlain(gridAuthentications, false, R.SpecifyPrPass)) return;
                    }
                }
            }

            args.IsValid = true;
        }

        #endregion

        #region Private Methods

        private void btnTranslate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Blank or whitespace input leaves the previous translation on screen unchanged.
                if (!string.IsNullOrWhiteSpace(txtSpecificOID.Text))
                {
                    string oidNotation = MibBrowserSingleton.Instance.GetOIDStringNotation(txtSpecificOID.Text);

                    //In some cases when the OID string notation is not found it returns the OID string or a combination. For instance, when translating OID 1.2.1.1 it returns back '1.2.1.1' or 'SNMPv2::ceosLanEthernetController.1'
                    if (!string.IsNullOrWhiteSpace(oidNotation) && !oidNotation.EndsWith(txtSpecificOID.Text))
                        txtTranslate.Text = oidNotation;
                    else
                        txtTranslate.Text = string.Empty;
                }
            }
            catch
            {
                //An exception can occur if the MIB file was not loaded, do nothing
            }
        }

        private void cmbCommunity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Store a value to avoid empty community name
            if (SNMPBinder.SNMPCommunity == SNMPCommunity.Any)
            {
                SNMPBinder.Community = "Any";
            }
        }

        private void cmbAgentIP_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both ends of the range get the sentinel; validation later treats it as "not entered"
            // when a specific range is chosen.
            if(SNMPBinder.SNMPAgent == SNMPAgent.Any)
            {
                SNMPBinder.IPStart = "Any";
                SNMPBinder.IPEnd = "Any";
            }
        }

        private void cmbEnterpriseOID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Store a value to avoid empty OID/value pair
            if (SNMPBinder.SNMPEnterpriseOID == SNMPEnterpriseOID.Any)
            {
                SNMPBinder.Enterprise = "Any";
            }
        }

        private void cmbTrapSpecificTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Store a value to avoid empty OID/value pair
            if (SNMPBinder.SNMPCode == SNMPCode.Any)
            {
                SNMPBinder.SpecificType = "Any";
            }
        }

        /// <summary>
        /// These four handlers clear the red error border set during validation, once the user
        /// edits or leaves the field.
        /// </summary>
        private void txtIPTo_LostFocus(object sender, RoutedEventArgs e)
        {
            brdrIPTo.BorderBrush = Brushes.Transparent;
        }

        private void txtIPFrom_LostFocus(object sender, RoutedEventArgs e)
        {
            brdrIPFrom.BorderBrush = Brushes.Transparent;
        }

        private void txtIPTo_TextChanged(object sender, TextChangedEventArgs e)
        {
            brdrIPTo.BorderBrush = Brushes.Transparent;
        }

        private void txtIPFrom_TextChanged(object sender, TextChangedEventArgs e)
        {
            brdrIPFrom.BorderBrush = Brushes.Transparent;
        }
        #endregion
    }
}
