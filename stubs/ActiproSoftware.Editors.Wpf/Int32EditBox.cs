// Stand-in for the third-party Int32 edit box: a text box editing a nullable int clamped to [Minimum, Maximum].
using System;
using System.Globalization;
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>Edits a nullable <see cref="int"/>; committed values are clamped to [Minimum, Maximum].</summary>
    public class Int32EditBox : EditBoxBase
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(Int32EditBox),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged, CoerceValueInRange)
            {
                DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            });

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(int), typeof(Int32EditBox),
            new FrameworkPropertyMetadata(int.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(int), typeof(Int32EditBox),
            new FrameworkPropertyMetadata(int.MaxValue, OnRangeChanged));

        /// <summary>The edited value; null when the text is empty.</summary>
        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>The smallest allowed value.</summary>
        public int Minimum
        {
            get => (int)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        /// <summary>The largest allowed value.</summary>
        public int Maximum
        {
            get => (int)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        protected override DependencyProperty EditValueProperty => ValueProperty;

        protected override string FormatValue()
        {
            return Value?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
        }

        protected override bool TryParseText(string text, out object value)
        {
            var ok = int.TryParse(text, NumberStyles.Integer | NumberStyles.AllowThousands,
                CultureInfo.CurrentCulture, out var number);
            value = number;
            return ok;
        }

        private static object CoerceValueInRange(DependencyObject d, object baseValue)
        {
            if (baseValue is not int number)
                return baseValue;
            var box = (Int32EditBox)d;
            return Math.Min(Math.Max(number, box.Minimum), box.Maximum);
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }
}
