using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Layer.Resources;
using CommonServiceLocator;
using System.Globalization;
using Landetor.Common.Events;

namespace Landetor.Common.Designer.Layer
{
    /// <summary>
    /// Defines class LayerManager, which exports ILayerManager interface.
    /// Provides layers handling
    /// Appropriate layers types and names are defined here.
    /// </summary>
    [Export(typeof(ILayerManager)), PartCreationPolicy(CreationPolicy.Shared)]
    public class LayerManager : ILayerManager
    {
        // comparer for ILayer objects
        private class layerComparer : IComparer<ILayer>
        {
            /// <summary>
            /// Layer order is the position in Layers, so sorting with this comparer follows the
            /// order fillLayers adds them.
            /// </summary>
            private LayerManager _lm;
            public layerComparer(LayerManager lm)
            {
                _lm = lm;
            }

            public int Compare(ILayer x, ILayer y)
            {
                // A layer missing from Layers gets index -1 and so sorts before every listed
                // layer.
                int i = _lm.Layers.IndexOf(x);
                int j = _lm.Layers.IndexOf(y);
                return i.CompareTo(j);
            }
        }

        // layers comparer
        private layerComparer _layerComparer;

        // standard constructor
        public LayerManager()
        {
            // set layers language
            LayersStrings.Culture = System.Globalization.CultureInfo.CurrentCulture;

            // Layers must exist before the comparer and fillLayers use it; the comparer reads it
            // on every compare.
            Layers = new ObservableCollection<ILayer>();
            _layerComparer = new layerComparer(this);

            // Layers are added before the culture subscription, so the first culture change
            // already finds every layer to rename.
            fillLayers();

            // subscribe to culture changed event
            var ea = ServiceLocator.Current.GetInstance<IEventAggregator>();
            
            var cp = ea.GetEvent<CultureChangedEvent>();
            // The handler casts each entry to the concrete Layer, so every item in Layers must be
            // a Layer, not just an ILayer.
            cp.Subscribe((culture) =>
            {
                // The culture is set before the names refresh, so RefreshName reads strings in the
                // new language.
                LayersStrings.Culture = culture;

                foreach (var layer in Layers)
                {
                    ((Layer)layer).RefreshName();
                }
            });
        }

        /// <summary>
        /// Create basic layers with types
        /// </summary>
        private void fillLayers()
        {
            // The add order here is the drawing order the layer comparer reports and the order
            // GetLayerForType searches.
            Layers.Add(new Layer("Trawniki", new Type[] { typeof(Scene.IParcel) }));
            Layers.Add(new Layer("Wykopy", new Type[] { typeof(Scene.IDitch) }));
            Layers.Add(new Layer("Przeszkody", new Type[] { typeof(Scene.IObstacle) }));
            Layers.Add(new Layer("Rabaty", new Type[] { typeof(Scene.IFlowerBed) }));
            Layers.Add(new Layer("Zraszacze", new Type[] { typeof(Scene.ISprinkler) }));
            Layers.Add(new Layer("LinieKroplujące", new Type[] { typeof(Scene.IDrippingLine) }));
            Layers.Add(new Layer("SkrzynkiZaworowe", new Type[] { typeof(Scene.IValveBox) }));
            Layers.Add(new Layer("Sekcje", new Type[] { typeof(Scene.ISection) }));

            // handle property changed event on each layer
            foreach (INotifyPropertyChanged layer in Layers)
            {
                // Only layers added here get the handler; a layer added to Layers later raises no
                // LayerVisibilityChanged.
                layer.PropertyChanged += new PropertyChangedEventHandler(layer_PropertyChanged);
            }
        }

        /// <summary>
        /// Raise LayerVisibilityChanged on layer's visibility change
        /// </summary>
        void layer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored, and with no subscribers nothing is raised.
            if (e.PropertyName == "IsVisible" && LayerVisibilityChanged != null)
            {
                LayerVisibilityChanged(this, new LayerEventArgs((ILayer)sender));
            }
        }

        /// <summary>
        /// Returns layer for provided IScebeObject type
        /// Layer is recognized by accepted interfaces
        /// </summary>
        public ILayer GetLayerForType(Type sceneObjectType)
        {
            // get first layer that satisfies the expression
            return Layers.FirstOrDefault(
                (layer) =>
                {
                    // A layer with no types never matches any object type.
                    if (layer.LayerTypes == null)
                    {
                        return false;
                    }

                    foreach (Type layerType in layer.LayerTypes)
                    {
                        // An interface type passed directly has itself in no GetInterface result,
                        // so it is matched by equality.
                        if (sceneObjectType.IsInterface && sceneObjectType == layerType)
                        {
                            return true;
                        }

                        // Matching goes by the simple interface name, so two interfaces with the
                        // same name in different namespaces are treated as the same.
                        if (sceneObjectType.GetInterface(layerType.Name) != null)
                        {
                            return true;
                        }
                    }

                    // With no match in any layer the FirstOrDefault call returns null.
                    return false;
                }
            );
        }

        #region ILayerManager Members

        /// <summary>
        /// Triggered on layer visibility changed
        /// </summary>
        public event EventHandler<LayerEventArgs> LayerVisibilityChanged;

        /// <summary>
        /// Stores list of all layers
        /// </summary>
        public ObservableCollection<ILayer> Layers
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns layers order comparer
        /// </summary>
        public IComparer<ILayer> LayerOrderComparer
        {
            get { return _layerComparer; }
        }

        #endregion
    }
}
