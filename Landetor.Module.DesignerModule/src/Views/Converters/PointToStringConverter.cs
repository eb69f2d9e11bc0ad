/*
 * Binding converter that shows a point as "(x; y)" with two decimals in the current thread's
 * number format, not the culture argument. For example, (1.5, 2) becomes (1.50; 2.00) under an
 * English culture. Converting back yields null.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace Landetor.Module.DesignerModule.Views.Converters
{
    public class PointToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Point p = (Point)value;
            return string.Format("({0:N2}; {1:N2})", p.X, p.Y);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
