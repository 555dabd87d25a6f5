// Stand-in for the host program's editor pane (AutoMate.Triggers.UI.WPF): the element that holds a
// trigger editor in the host's window and drives it: load, commit, close.
using System;
using System.Windows;
using System.Windows.Controls;

namespace AutoMate.Triggers.UI.WPF
{
    public class TriggerEditPane : Border, ITriggerEditPane
    {
        public TriggerEditPane(TriggerEditor editor)
        {
            Editor = editor;
            Child = editor;
            editor.UIError += (sender, args) => ShowError(args.Error);
        }

        public TriggerEditor Editor { get; private set; }

        public TriggerUILibrary UILibrary { get; internal set; }

        public void LoadBinder(IBinder binder)
        {
            Editor.Load(binder);
        }

        /// <summary>Raises TriggerValidating, then TriggerChanging when the editor is valid; returns whether it was.</summary>
        public bool Commit()
        {
            try
            {
                return Editor.Commit();
            }
            catch (Exception ex)
            {
                ShowError(ex);
                return false;
            }
        }

        public void Close()
        {
            Editor.Destroy();
        }

        private static void ShowError(Exception error)
        {
            MessageBox.Show(error.Message, "Trigger", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
