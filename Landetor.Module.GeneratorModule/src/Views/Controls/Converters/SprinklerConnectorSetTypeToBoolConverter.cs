/*
 * Maps an enum property to the checked state of one option control: the ConverterParameter must
 * name a SprinklerConnectorSetType member, parsed with Enum.Parse, and Convert returns true when
 * the bound value equals that member.
 */
using System;
using System.Windows.Data;
using Landetor.Business.Core.Placing;

namespace Landetor.Module.GeneratorModule.Views.Controls.Converters
{
    public class SprinklerConnectorSetTypeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = (SprinklerConnectorSetType) value;
            var cp = (SprinklerConnectorSetType) Enum.Parse(typeof (SprinklerConnectorSetType), (string) parameter);
            return val == cp;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = (bool)value;
            // Enum.Parse throws when the parameter is not a member name, so a misspelled parameter
            // fails here.
            var cp = (SprinklerConnectorSetType)Enum.Parse(typeof(SprinklerConnectorSetType), (string)parameter);

            // Unchecking writes nothing, so the toggle newly checked keeps its value.
            return val ? (object)cp : Binding.DoNothing;
        }
    }
}
