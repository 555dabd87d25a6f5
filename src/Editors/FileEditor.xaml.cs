/*
 * Backs the file trigger's editor, keeping its binder in step with the controls and checking input
 * before the trigger is accepted. The constructor attaches the handlers: the password is copied
 * between binder and control when the trigger changes. Validation runs its checks in a fixed order
 * and stops at the first that fails, so only one error shows at a time. Two small handlers toggle
 * the domain box and clear the no-watch error.
 */
using System.Linq;
using System.Windows.Controls;
using AutoMate.Resources.Triggers.File;
using AutoMate.Triggers.Stock.Binders;
using AutoMate.Triggers.UI;
using AutoMate.Triggers.UI.WPF;
using R = AutoMate.Resources.Triggers.File.R;

namespace AutoMate.Triggers.Stock.UI.Editors {
    /// <summary>
    /// Interaction logic for FileEditor.xaml
    /// </summary>
    [TriggerEditorAttribute(typeof(FileTrigger))]
    public partial class FileEditor : TriggerEditor {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FileEditor"/> class.
        /// </summary>
        public FileEditor() {
            InitializeComponent();


            TriggerChanged += FileEditor_TriggerChanged;
            TriggerChanging += FileEditor_TriggerChanging;
            TriggerValidating += FileEditor_TriggerValidating;
        }

        #endregion Construction

        #region Methods

        private void FileEditor_TriggerChanging(object sender, TriggerChangingEventArgs args) {
            var fileTriggerEditorData = args.Binder as FileBinder;

            // The password is written into the binder by hand here and read back in
            // FileEditor_TriggerChanged, so both directions must be kept in step.
            fileTriggerEditorData.Password = txtPassword.Password;
        }

        private void FileEditor_TriggerChanged(object sender, TriggerChangedEventArgs args) {
            var fileTriggerEditorData = args.Binder as FileBinder;
            txtPassword.Password = fileTriggerEditorData.Password;
            expGeneral.IsExpanded = true;
        }

        private void FileEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args) {
            // Starts as invalid so that every early return below rejects the trigger; only
            // reaching the end sets it to true.
            args.IsValid = false;

            var fileTriggerEditorData = args.Binder as FileBinder;

            if (!Validate(txtFolder, !string.IsNullOrWhiteSpace(txtFolder.Text), R.ErrorFileSystemMissingFolder))
                return;

            // Fires only when nothing would be watched: no file or folder event flag is set and
            // all four threshold boxes are blank. Filling any box, even with text that later fails
            // to parse, skips this error.
            if (fileTriggerEditorData.FileAdded == false
                && fileTriggerEditorData.FileRemoved == false
                && fileTriggerEditorData.FileRenamed == false
                && fileTriggerEditorData.FileModified == false
                && fileTriggerEditorData.FolderAdded == false
                && fileTriggerEditorData.FolderRemoved == false
                && fileTriggerEditorData.FolderRenamed == false
                && fileTriggerEditorData.FolderModified == false
                && string.IsNullOrWhiteSpace(txtFileCount.Text)
                && string.IsNullOrWhiteSpace(txtFolderCount.Text)
                && string.IsNullOrWhiteSpace(txtFileSize.Text)
                && string.IsNullOrWhiteSpace(txtFolderSize.Text)) {
                // Passing false makes this check fail on purpose, so the no-watch message is
                // attached to the file-added checkbox; chbFileAdded_LostFocus clears it.
                if (!ValidatePlain(chbFileAdded, false, R.ErrorFileSystemNoWatch))
                    return;
            }

            // Shared out target for the four TryParse calls below; blank boxes skip their check,
            // while filled ones must parse as an int, so "250" passes and "2.5" fails.
            var result = 0;
            if (!string.IsNullOrWhiteSpace(txtFileCount.Text))
                if (!Validate(txtFileCount, int.TryParse(txtFileCount.Text,out result), R.ErrorFileSystemMissingFileCount))
                    return;

            if (!string.IsNullOrWhiteSpace(txtFolderCount.Text))
                if (!Validate(txtFolderCount, int.TryParse(txtFolderCount.Text, out result), R.ErrorFileSystemMissingFolderCount))
                    return;

            if (!string.IsNullOrWhiteSpace(txtFileSize.Text))
                if (!Validate(txtFileSize, int.TryParse(txtFileSize.Text, out result), R.ErrorFileSystemMissingFileSize))
                    return;

            if (!string.IsNullOrWhiteSpace(txtFolderSize.Text))
                if (!Validate(txtFolderSize, int.TryParse(txtFolderSize.Text, out result), R.ErrorFileSystemMissingFolderSize))
                    return;

            // A username is demanded only in custom-user mode.
            if (fileTriggerEditorData.UserMode == FileUserMode.CustomUser) {
                if (!Validate(txtUsername, !string.IsNullOrEmpty(txtUsername.Text), R.ErrorFileMissingUsername))
                    return;
            }

            args.IsValid = true;
        }

        /// <summary>
        /// Recomputed on every text change, so deleting the '@' enables the domain box again.
        /// </summary>
        private void txtUsername_TextChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<string> e) {
            //disable domain box if username uses '@'
            txtDomain.IsEnabled = !txtUsername.Text.Contains(@"@");
        }

        private void chbFileAdded_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            ClearPlainValidation(chbFileAdded);
        }

        #endregion Methods
    }
}
