using System;
using System.ComponentModel.Composition;
using System.Linq;
using Landetor.Common.Designer.Layer;

namespace Landetor.Module.DesignerModule.Views.LayerOptions
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public class LayerSceneObjectViewExportAttribute : ExportAttribute, ILayerOptionsViewInfo
    {
        /// <summary>
        /// The given type is exposed as MEF metadata and matched against a layer's LayerTypes by
        /// LayerOptionsService.
        /// </summary>
        public LayerSceneObjectViewExportAttribute(Type layerSceneObjectType)
            : base(typeof(ILayerOptionsView))
        {
            LayerSceneObjectType = layerSceneObjectType; 
        }

        public Type LayerSceneObjectType { get; set; }
    }

    /// <summary>
    /// service that is aggregated on all ILayerOptionsViews implementations in this module
    /// ILayerOptionsViews must define LayerSceneObjectViewExport exported as ILayerOptionsView
    /// </summary>
    [Export]
    public class LayerOptionsService
    {
        /// <summary>
        /// Recomposition replaces this array when parts are added or removed, so lookups always
        /// read the current property.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        public Lazy<ILayerOptionsView, ILayerOptionsViewInfo>[] RegisteredLayerOptionViews
        {
            get;
            set;
        }

        /// <summary>
        /// returns view for the layer. 
        /// </summary>
        public object GetLayerOptionView(ILayer layer)
        {
            // No layer or no layer types means no options view; callers get null and must handle
            // it.
            if (layer == null || layer.LayerTypes == null) { return null; }


            var layerTypes = layer.LayerTypes;
            // The first registered view whose metadata type is among the layer's types wins, so
            // import order decides when several match.
            var view = RegisteredLayerOptionViews.FirstOrDefault(el => layerTypes.Contains(el.Metadata.LayerSceneObjectType));

            if (view != null)
            {
                // Setting Layer before returning lets the shared view rebind to this layer on
                // every lookup.
                view.Value.Layer = layer;//notify that view has selected
                return view.Value;
            }

            return null;
        }

    }
}
