// Stand-in for the host program's editor controls (AutoMate.Triggers.UI.WPF.Controls): WPF controls with
// the event signatures the editors' handlers take. The ones the editors validate drop the validation
// mark as soon as the user changes them.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AutoMate.Triggers.UI.WPF.Controls
{
    public class TextBox : System.Windows.Controls.TextBox
    {
        private string m_OldText = string.Empty;

        /// <summary>Raised with the old and the new text on every change of the text.</summary>
        public new event RoutedPropertyChangedEventHandler<string> TextChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ValidationMark.Clear(this);

            var args = new RoutedPropertyChangedEventArgs<string>(m_OldText, Text);
            m_OldText = Text;
            if (TextChanged != null)
                TextChanged(this, args);
        }
    }

    /// <summary>Shows the key combination pressed in it, such as "Ctrl+Shift+F5"; Backspace or Delete alone clears it.</summary>
    public class HotKeyTextBox : TextBox
    {
        public HotKeyTextBox()
        {
            IsReadOnly = true;
            IsReadOnlyCaretVisible = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            e.Handled = true;
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            ModifierKeys modifiers = Keyboard.Modifiers;

            if ((key == Key.Back || key == Key.Delete) && modifiers == ModifierKeys.None)
            {
                Text = string.Empty;
                return;
            }

            if (key == Key.Tab && modifiers == ModifierKeys.None)
            {
                e.Handled = false;
                return;
            }

            switch (key)
            {
                case Key.LeftCtrl: case Key.RightCtrl: case Key.LeftAlt: case Key.RightAlt:
                case Key.LeftShift: case Key.RightShift: case Key.LWin: case Key.RWin:
                    return;
            }

            string text = string.Empty;
            if ((modifiers & ModifierKeys.Control) != 0) text += "Ctrl+";
            if ((modifiers & ModifierKeys.Alt) != 0) text += "Alt+";
            if ((modifiers & ModifierKeys.Shift) != 0) text += "Shift+";
            if ((modifiers & ModifierKeys.Windows) != 0) text += "Win+";
            Text = text + key;
        }
    }

    /// <summary>WPF's PasswordBox is sealed, so this control wraps one.</summary>
    public class PasswordBox : UserControl
    {
        private readonly System.Windows.Controls.PasswordBox m_Box = new System.Windows.Controls.PasswordBox();

        public PasswordBox()
        {
            Content = m_Box;
        }

        public string Password
        {
            get { return m_Box.Password; }
            set { m_Box.Password = value ?? string.Empty; }
        }
    }

    public class ComboBox : System.Windows.Controls.ComboBox
    {
        /// <summary>Raised with the item left and the item selected on every change of the selection.</summary>
        public new event RoutedPropertyChangedEventHandler<object> SelectionChanged;

        public new event RoutedEventHandler DropDownOpened;

        /// <summary>The current text of the combo box, typed or selected.</summary>
        public string SelectedText
        {
            get { return Text; }
            set { Text = value; }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            ValidationMark.Clear(this);

            object oldItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
            if (SelectionChanged != null)
                SelectionChanged(this, new RoutedPropertyChangedEventArgs<object>(oldItem, SelectedItem));
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            if (DropDownOpened != null)
                DropDownOpened(this, new RoutedEventArgs());
        }
    }

    /// <summary>The host's trigger behaviour settings; an empty panel here.</summary>
    public class BehaviorControl : StackPanel
    {
    }
}
