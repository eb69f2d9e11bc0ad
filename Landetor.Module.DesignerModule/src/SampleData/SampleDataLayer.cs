/*
 * Sample-data layer whose members keep their defaults: Name and LayerTypes are never assigned and
 * stay null, IsVisible starts false, and PropertyChanged is not raised here.
 */
using System;
using Landetor.Common.Designer.Layer;
using System.ComponentModel;

namespace Landetor.Module.DesignerModule.SampleData
{
    public class SampleDataLayer : ILayer
    {
        #region ILayer Members

        public string Name { get; }

        public bool IsVisible { get; set; }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public Type[] LayerTypes { get; }
    }
}
