// Stand-in for the third-party DateTime edit box: a text box editing a nullable DateTime shown with a format string.
using System;
using System.Globalization;
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>
    /// Edits a nullable <see cref="DateTime"/> shown with <see cref="Format"/>. Text holding only a time keeps
    /// the date of the current value (today when there is none).
    /// </summary>
    public class DateTimeEditBox : EditBoxBase
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(DateTime?), typeof(DateTimeEditBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged)
            {
                DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            });

        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            nameof(Format), typeof(string), typeof(DateTimeEditBox),
            new FrameworkPropertyMetadata("g", OnEditValueChanged));

        /// <summary>The edited value; null when the text is empty.</summary>
        public DateTime? Value
        {
            get => (DateTime?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>A .NET date/time format string used to show the value, e.g. "g" or "T".</summary>
        public string Format
        {
            get => (string)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        protected override DependencyProperty EditValueProperty => ValueProperty;

        protected override string FormatValue()
        {
            return Value?.ToString(Format, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        protected override bool TryParseText(string text, out object value)
        {
            value = null;
            if (!DateTime.TryParse(text, CultureInfo.CurrentCulture,
                    DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out var parsed))
                return false;

            // With NoCurrentDateDefault a time-only text parses to 1/1/0001; keep the current value's date instead.
            if (parsed.Date == DateTime.MinValue.Date)
                parsed = (Value?.Date ?? DateTime.Today) + parsed.TimeOfDay;
            value = parsed;
            return true;
        }
    }
}
