// Small local replacement of CommunityToolkit.WinUI.UI's converters and EnumValuesExtension (not
// available here).
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Markup;

namespace CommunityToolkit.WinUI.UI.Converters
{
    internal static class Values
    {
        /// <summary>Converts a value given in XAML (often a string) to the binding's target type.</summary>
        public static object To(Type target, object value)
        {
            if (value is null || target is null || target.IsInstanceOfType(value)) return value;
            var type = Nullable.GetUnderlyingType(target) ?? target;
            try
            {
                if (type.IsEnum) return Enum.Parse(type, value.ToString(), true);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception) { }
            return value;
        }

        public static bool Invert(object parameter) => parameter is bool b ? b : bool.TryParse(parameter as string, out var p) && p;
    }

    /// <summary>True or false to TrueValue or FalseValue; the parameter "True" inverts.</summary>
    public class BoolToObjectConverter : IValueConverter
    {
        public object TrueValue { get; set; }
        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, string language)
        {
            bool flag = value is bool b ? b : bool.TryParse(value as string, out var parsed) && parsed;
            return Values.To(targetType, flag ^ Values.Invert(parameter) ? TrueValue : FalseValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
            => Equals(value, Values.To(value?.GetType(), TrueValue)) ^ Values.Invert(parameter);
    }

    public class BoolToVisibilityConverter : BoolToObjectConverter
    {
        public BoolToVisibilityConverter() { TrueValue = Visibility.Visible; FalseValue = Visibility.Collapsed; }
    }

    public class BoolNegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language) => !(value is bool b && b);
        public object ConvertBack(object value, Type targetType, object parameter, string language) => !(value is bool b && b);
    }

    /// <summary>
    /// TrueValue when the number is above GreaterThan and below LessThan (each ignored while NaN),
    /// else FalseValue; NullValue for null.
    /// </summary>
    public class DoubleToObjectConverter : IValueConverter
    {
        public double GreaterThan { get; set; } = double.NaN;
        public double LessThan { get; set; } = double.NaN;
        public object TrueValue { get; set; }
        public object FalseValue { get; set; }
        public object NullValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is null) return Values.To(targetType, NullValue);
            double d = System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            bool result = !(double.IsNaN(GreaterThan) && double.IsNaN(LessThan))
                && (double.IsNaN(GreaterThan) || d > GreaterThan) && (double.IsNaN(LessThan) || d < LessThan);
            return Values.To(targetType, result ^ Values.Invert(parameter) ? TrueValue : FalseValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language) => throw new NotSupportedException();
    }

    public class DoubleToVisibilityConverter : DoubleToObjectConverter
    {
        public DoubleToVisibilityConverter() { TrueValue = Visibility.Visible; FalseValue = Visibility.Collapsed; NullValue = Visibility.Collapsed; }
    }

    /// <summary>EmptyValue for null (and what IsEmpty counts as empty), else NotEmptyValue.</summary>
    public class EmptyObjectToObjectConverter : IValueConverter
    {
        public object EmptyValue { get; set; }
        public object NotEmptyValue { get; set; }

        protected virtual bool IsEmpty(object value) => value is null;

        public object Convert(object value, Type targetType, object parameter, string language)
            => Values.To(targetType, IsEmpty(value) ^ Values.Invert(parameter) ? EmptyValue : NotEmptyValue);

        public object ConvertBack(object value, Type targetType, object parameter, string language) => throw new NotSupportedException();
    }

    public class EmptyStringToObjectConverter : EmptyObjectToObjectConverter
    {
        protected override bool IsEmpty(object value) => string.IsNullOrEmpty(value?.ToString());
    }

    public class StringVisibilityConverter : EmptyStringToObjectConverter
    {
        public StringVisibilityConverter() { EmptyValue = Visibility.Collapsed; NotEmptyValue = Visibility.Visible; }
    }
}

namespace CommunityToolkit.WinUI.UI
{
    /// <summary>{ui:EnumValues Type=local:MyEnum}: the values of the enum type.</summary>
    [MarkupExtensionReturnType(ReturnType = typeof(Array))]
    public class EnumValuesExtension : MarkupExtension
    {
        public Type Type { get; set; }
        /// <summary>
        /// A missing Type gives an empty array in this stub, whereas Enum.GetValues, which reads
        /// the values here, throws for a null type.
        /// </summary>
        protected override object ProvideValue() => Type is null ? Array.Empty<object>() : Enum.GetValues(Type);
    }
}
