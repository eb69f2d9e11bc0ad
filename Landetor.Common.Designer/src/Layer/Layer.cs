/*
 * Holds one layer's resource key and its list of types, and exposes a localized display name and a
 * visibility flag that both raise change notifications. The name is read from the layer resource
 * strings using the stored key and the resource culture. Calling RefreshName again re-reads it.
 */
using System;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer.Layer.Resources;

namespace Landetor.Common.Designer.Layer
{
    [Export(typeof(ILayer))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class Layer : NotificationObject, ILayer
    {
        #region ILayer Members
        string _name;
        string _code;
        public string Name
        {
            get
            {               
                return _name;
            }
            private set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }
        bool _isVisible;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        public Type[] LayerTypes
        {
            get;
            private set;
        }
        #endregion ILayer Members
        #region Constructors
        internal Layer(string layerCode, Type[] layerTypes)
        {
            _code = layerCode;
            // A new layer starts visible. The field is set directly, so no change notification is
            // raised during construction.
            _isVisible = true;
            LayerTypes = layerTypes;
            RefreshName();
        }
        #endregion //Constructors
        #region implementation
        internal void RefreshName()
        {
            // ResourceManager.GetString returns null when the key has no entry, and Name is then
            // null.
            Name = LayersStrings.ResourceManager.GetString(_code, LayersStrings.Culture);
        }
        #endregion //implementation
    }
}
