/*
 * Binding converter from a SprinklerType to its display name in the common resources. Only Rotor
 * and Sprinkler are mapped, and any other value throws NotImplementedException naming that value.
 * Converting back yields null.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Landetor.Model.DTO.Core;
using Landetor.Common.Resource;

namespace Landetor.Module.DesignerModule.Views.Converters
{
    public class SprinklerTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, or a value of another type, fails this cast.
            SprinklerType st = (SprinklerType)value;
            switch (st)
            {
                case SprinklerType.Rotor:
                    return Landetor.Common.Resource.Common.Rotor;
                case SprinklerType.Sprinkler:
                    return Landetor.Common.Resource.Common.GłowicaDeszczująca;

                default:
                    throw new NotImplementedException("Unknown sprinkler type: " + st);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
