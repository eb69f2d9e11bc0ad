/*
 * Binds a PageOrientation value to a group of boolean toggles, one per orientation, with each
 * converter parameter naming its toggle's orientation as a string. Convert reports whether the
 * bound value matches the parameter. ConvertBack turns a checked toggle into its orientation. A
 * parameter that names no enum member makes Enum.Parse throw.
 */
using System;
using System.Windows.Data;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.Converters
{
    public class PageOrientationToBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Direct cast, so a null or non-PageOrientation value throws here.
            PageOrientation pageOrientation = (PageOrientation)value;
            PageOrientation orientation = (PageOrientation)Enum.Parse(typeof(PageOrientation), (string)parameter);
            return pageOrientation == orientation;
        }

        /// <summary>
        /// Unchecking writes nothing, so the toggle newly checked keeps its value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool boolVal = (bool)value;
            PageOrientation orientation = (PageOrientation)Enum.Parse(typeof(PageOrientation), (string)parameter);
            if (boolVal)
                return orientation;
            else
                return Binding.DoNothing;
        }

        #endregion
    }
}
