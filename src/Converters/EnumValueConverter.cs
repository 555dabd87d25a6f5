using System;
using System.Globalization;
using System.Windows.Data;

namespace AutoMate.Triggers.Stock.UI.Converters
{
    /// <summary>
    /// Binds an enum property of a binder to a control. With no parameter the enum value is the index
    /// of a combo box whose items follow the enum's order. With the name of an enum member as the
    /// parameter it is the IsChecked of the radio button that stands for that member.
    /// </summary>
    public class EnumValueConverter : IValueConverter
    {
        public static readonly EnumValueConverter Instance = new EnumValueConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return parameter == null ? -1 : (object)false;

            if (parameter == null)
                return System.Convert.ToInt32(value);

            return value.Equals(Enum.Parse(value.GetType(), (string)parameter));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Type enumType = Nullable.GetUnderlyingType(targetType) ?? targetType;

            if (parameter == null)
            {
                int index = (int)value;
                return index < 0 ? Binding.DoNothing : Enum.ToObject(enumType, index);
            }

            // Only the radio button being checked sets the value; the one being unchecked leaves it.
            return true.Equals(value) ? Enum.Parse(enumType, (string)parameter) : Binding.DoNothing;
        }
    }
}
