/*
 * Edits a SharePoint trigger by moving the password between the binder and the password box by
 * hand and checking the form before the trigger is accepted. TriggerChanging copies the typed
 * password into the binder. TriggerChanged copies the binder's password back into the box and
 * opens the general section when a trigger is loaded. TriggerValidating then checks the text boxes
 * along with the scope, event flags and user mode held by the binder.
 */
namespace AutoMate.Triggers.Stock.UI.Editors
{
	using AutoMate.Triggers.UI;
	using AutoMate.Triggers.UI.WPF;
	using System.Windows;
	using AutoMate.Triggers.Stock.Binders;
	using AutoMate.Triggers.Stock.UI.Controls.WMI;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using System.Management;
	using System;
	using System.Collections.Generic;
	using AutoMate.Resources.Triggers.Base;
	using R = global::AutoMate.Resources.Triggers.SharePoint.R;

	/// <summary>
	/// Interaction logic for SharePointEditor.xaml
	/// </summary>
	[TriggerEditor(typeof(SharePointTrigger))]
	public partial class SharePointEditor : TriggerEditor
	{
		#region Constructors

		public SharePointEditor()
		{
			InitializeComponent();

			this.TriggerChanged += new TriggerChangedEventHandler(this.SharePointEditor_TriggerChanged);
			this.TriggerChanging += new TriggerChangingEventHandler(this.SharePointEditor_TriggerChanging);
			this.TriggerValidating += new TriggerValidatingEventHandler(this.SharePointEditor_TriggerValidating);
		}
		#endregion

		#region event handlers

		private void SharePointEditor_TriggerChanging(object sender, TriggerChangingEventArgs args)
		{
			var binder = args.Binder as SharePointBinder;
			// WPF's PasswordBox.Password is not a bindable property, so it is written to the
			// binder here instead of through data binding.
			binder.Password = txtPassword.Password;
		}

		private void SharePointEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
		{
			var binder = args.Binder as SharePointBinder;
			// This is the reverse of the copy in TriggerChanging, so a loaded trigger shows its
			// stored password.
			txtPassword.Password = binder.Password;
			expGeneral.IsExpanded = true;
		}
		private void SharePointEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
		{
			// Starts invalid, so each early return leaves the trigger rejected. The site URL is
			// always required, and the list name is required only when the scope is List.
			args.IsValid = false;
			var binder = args.Binder as SharePointBinder;
			if (!base.Validate(txtSiteURL, !string.IsNullOrWhiteSpace(txtSiteURL.Text), R.ErrorSharePointMissingSiteURL))
				return;

			if (binder.Scope == ScopeType.List)
				if (!base.Validate(txtList, !string.IsNullOrWhiteSpace(txtList.Text), R.ErrorSharePointMissingList))
					return;

			// At least one watched event must be chosen. When every flag is false, ValidatePlain
			// is given false so it always fails, and the error is shown on the Item Added check
			// box.
			if (!binder.ItemAdded &&
					!binder.ItemUpdated &&
					!binder.ItemDeleted &&
					!binder.ItemCheckedIn &&
					!binder.ItemCheckedOut &&
					!binder.ItemUncheckedOut &&
					!binder.ItemFileMoved &&
					!binder.ItemAttachmentAdded &&
					!binder.ItemAttachmentDeleted &&
					!binder.FieldAdded &&
					!binder.FieldUpdated &&
					!binder.FieldDeleted &&
					!binder.EmailReceived &&
					!binder.WorkflowStarted &&
					!binder.WorkflowPostponed &&
					!binder.WorkflowCompleted &&
					!binder.ListAdded &&
					!binder.ListDeleted &&
					!binder.GroupAdded &&
					!binder.GroupUpdated &&
					!binder.GroupDeleted &&
					!binder.GroupUserAdded &&
					!binder.GroupUserDeleted &&
					!binder.RoleDefinitionAdded &&
					!binder.RoleDefinitionUpdated &&
					!binder.RoleDefinitionDeleted &&
					!binder.RoleAssignmentAdded &&
					!binder.RoleAssignmentDeleted)
				if (!base.ValidatePlain(chbItemAdded, false, R.ErrorSharePointNoWatch))
					return;

			//users
			if (binder.UserMode == FileUserMode.UseSpecific)
				if (!base.Validate(txtUsername, !(string.IsNullOrEmpty(txtUsername.Text)), R.ErrorSharePointMissingUsername))
					return;

			// Reached only when the site URL, the list (for List scope), a watched event and, for
			// a specific user, a user name are all present.
			args.IsValid = true;
		}
		private void chbItemAdded_LostFocus(object sender, RoutedEventArgs e)
		{
			// Clears the no-event error placed on this check box during validation once the box
			// loses focus.
			base.ClearPlainValidation(chbItemAdded);
		}

		private void txtUsername_TextChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
		{
			// A user name containing @, such as admin@corp, already carries its domain, so the
			// domain box is disabled. Removing the @ enables it again.
			txtDomain.IsEnabled = !(txtUsername.Text.Contains("@"));
		}

		#endregion
	}
}
