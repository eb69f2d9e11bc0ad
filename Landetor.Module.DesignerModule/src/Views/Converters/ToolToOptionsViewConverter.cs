/*
 * Holds two WPF converters. One turns a tool into its options view through ToolOptionsService; the
 * other turns an item and its ItemsControl into the item's 1-based position as text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CommonServiceLocator;
using Landetor.Common.Designer.Tool;
using Landetor.Common;

namespace Landetor.Module.DesignerModule.Views.Converters
{
    public class ToolToOptionsViewConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var service = ServiceLocator.Current.GetInstance<ToolOptions.ToolOptionsService>();
            // A value that is not an ITool is passed on as null.
            return service.GetToolOptionsView(value as ITool);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    public class ItemsControlItemIndexConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object item = values[0];
            ItemsControl itemsControl = values[1] as ItemsControl;

            if (itemsControl == null)
            {
                return "";
            }

            // IndexOf gives -1 when the item is absent, so the result is then 0; the third item
            // gives 3.
            int index = itemsControl.Items.IndexOf(item) + 1;

            string format = parameter as string;
            if (String.IsNullOrWhiteSpace(format))
            {
                return index.ToString();
            }

            // For example, the format "{0}." turns index 3 into "3."; a parameter that is not a
            // string falls back to the bare number.
            return String.Format(format, index);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
