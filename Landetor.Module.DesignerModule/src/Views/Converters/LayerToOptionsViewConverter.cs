using System;
using System.Globalization;
using System.Windows.Data;
using CommonServiceLocator;
using Landetor.Common.Designer.Layer;
using Landetor.Module.DesignerModule.Views.LayerOptions;

namespace Landetor.Module.DesignerModule.Views.Converters
{
    /// <summary>
    /// Looks up the options view for the bound layer; a layer without options gives null.
    /// </summary>
    public class LayerToOptionsViewConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var service = ServiceLocator.Current.GetInstance<LayerOptionsService>();
            return service.GetLayerOptionView(value as ILayer);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
