/*
 * Lets each of several controls bind to one PageSize, named by its string parameter. Convert
 * returns true when the bound size equals that named size.
 */
using System;
using System.Windows.Data;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.Converters
{
	public class PageSizeToBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			PageSize psize = (PageSize)value;

			// Enum.Parse is case-sensitive here and throws if the parameter is not a PageSize
			// name.
			PageSize psizeParam = (PageSize)Enum.Parse(typeof(PageSize), (string)parameter);

			return psize == psizeParam;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool isChecked = (bool)value;
			PageSize psizeParam = (PageSize)Enum.Parse(typeof(PageSize), (string)parameter);

			if (isChecked)
			{
				return psizeParam;
			}
			else
			{
				// Unchecking returns Binding.DoNothing, so only the control being checked writes
				// its size to the source.
				return Binding.DoNothing;
			}

		}
	}
}
