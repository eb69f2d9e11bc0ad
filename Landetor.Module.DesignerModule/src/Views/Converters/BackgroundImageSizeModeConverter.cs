/*
 * Maps a background image size mode to a bool for a toggle. Normal gives false and any other mode
 * gives true. Converting back, true gives Stretch and false gives Normal.
 */
using System;
using System.Windows.Data;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.Converters
{
	public class BackgroundImageSizeModeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null value throws NullReferenceException on unboxing, and a non-enum value throws
			// InvalidCastException.
			BackgroundImageSizeMode bimode = (BackgroundImageSizeMode)value;

			if (bimode == BackgroundImageSizeMode.Normal)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool isChecked = (bool)value;

			if (isChecked)
			{
				return BackgroundImageSizeMode.Stretch;
			}
			else
			{
				return BackgroundImageSizeMode.Normal;
			}

		}
	}
}
