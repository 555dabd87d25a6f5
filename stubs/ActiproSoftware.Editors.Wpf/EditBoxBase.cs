// Stand-in for the third-party edit box controls: the text-commit logic the Int32 and DateTime edit boxes share.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>
    /// A text box that edits a typed, nullable value. The text shows the value; when the user commits the text
    /// (focus leaves or Enter is pressed) it is parsed into the value. Empty text gives null, text that does not
    /// parse restores the text of the current value.
    /// </summary>
    public abstract class EditBoxBase : TextBox
    {
        /// <summary>The dependency property that holds the edited value.</summary>
        protected abstract DependencyProperty EditValueProperty { get; }

        /// <summary>Returns the text for the current value ("" when the value is null).</summary>
        protected abstract string FormatValue();

        /// <summary>Parses non-empty, trimmed text into a value; false when the text is not valid.</summary>
        protected abstract bool TryParseText(string text, out object value);

        /// <summary>Shows the current value in the text.</summary>
        protected void UpdateText()
        {
            var text = FormatValue();
            if (Text != text)
            {
                Text = text;
                CaretIndex = text.Length;
            }
        }

        /// <summary>Parses the text into the value, then shows the (possibly coerced or restored) value again.</summary>
        protected void CommitText()
        {
            var text = (Text ?? string.Empty).Trim();
            if (text == FormatValue())
            {
                UpdateText();
                return;
            }

            if (text.Length == 0)
                SetCurrentValue(EditValueProperty, null);
            else if (TryParseText(text, out var value))
                SetCurrentValue(EditValueProperty, value);

            UpdateText();
        }

        /// <summary>Refreshes the text when the value changes from code or a binding.</summary>
        protected static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EditBoxBase)d).UpdateText();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                CommitText();
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            CommitText();
            base.OnLostKeyboardFocus(e);
        }
    }
}
