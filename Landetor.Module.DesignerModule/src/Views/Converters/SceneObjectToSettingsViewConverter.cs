using System;
using System.Globalization;
using System.Windows.Data;
using CommonServiceLocator;
using Landetor.Common.Designer.Scene;
using Landetor.Module.DesignerModule.Views.SceneObjectSettings;

namespace Landetor.Module.DesignerModule.Views.Converters
{
    /// <summary>
    /// Looks up the settings view for the bound scene object; with no object selected the
    /// scene's own settings view is shown.
    /// </summary>
    public class SceneObjectToSettingsViewConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var service = ServiceLocator.Current.GetInstance<SceneObjectSettingsService>();
            return service.GetObjectSettingsView(value as ISceneObject);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
