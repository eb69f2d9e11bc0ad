/*
 * Hosts all scene object visuals as its visual children, grouped by layer in a list sorted by the
 * layer manager's comparer. CreateVisuals builds each visual, gives it the current scale and
 * pixel-to-meter matrix, and files it under the layer the manager assigns to its scene object
 * type. Only visuals on visible layers are attached to the visual and logical trees, and child
 * enumeration skips hidden layers in the same way, so layer order becomes drawing order.
 * Transform-provider events push new translation, scale or pixel matrices to every stored visual,
 * whether its layer is hidden or not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Landetor.Common.Designer.Layer;

using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Scene.Interfaces;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
    /// <summary>
    /// Visual representation of scene.
    /// Works as container for all visuals and invoke drawing when needed.
    /// </summary>
    [Export]
    public class SceneVisual : FrameworkElement, ISceneBoundInfo
    {
        private IDesignerTransformProvider _transformProvider;
        private ILayerManager _layerManager;
        /// <summary>
        /// Each value holds all visuals of its layer, including those not currently attached
        /// because the layer is hidden.
        /// </summary>
        private SortedList<ILayer,IList<BaseVisual>> _sceneObjectsVisuals;  

        /// <summary>
        /// Starts from a zero-size rectangle at the origin and unions every stored visual's bounds,
        /// hidden layers included; the result therefore always contains (0,0), and with no visuals
        /// it is that empty rectangle.
        /// </summary>
        public Rect SceneBoundRect
        {
            get
            {

                Rect r = new Rect();
                foreach (var list in _sceneObjectsVisuals)
                {
                    foreach (var visual in list.Value)
                    {
                        r.Union(VisualTreeHelper.GetDescendantBounds(visual));
                    }
                }

                return r;
            }

        }
        /// <summary>
        /// Subscribes to layer visibility changes and to the three transform changes so that stored
        /// visuals follow them.
        /// </summary>
        [ImportingConstructor]
        public SceneVisual(IDesignerTransformProvider scaleProvider,ILayerManager layerManager)
        {           
            RenderTransform = Transform.Identity;
            _layerManager = layerManager;
            _layerManager.LayerVisibilityChanged += new EventHandler<LayerEventArgs>(_layerManager_LayerVisibilityChanged);
            // The comparer sets the key order that GetVisualChild walks, and therefore the order
            // in which layers draw.
            _sceneObjectsVisuals = new SortedList<ILayer,IList<BaseVisual>>(_layerManager.LayerOrderComparer);
            _transformProvider = scaleProvider;
            _transformProvider.SceneScaleChanged += new EventHandler(_scaleProvider_SceneScaleChanged);
            _transformProvider.SceneTranslationChanged += new EventHandler(_transformProvider_SceneTranslationChanged);
            _transformProvider.PixelToMeterChanged += new EventHandler(_transformProvider_PixelToMeterChanged);
        }



        /// <summary>
        /// Attaches or detaches every stored visual of the layer to match its new visibility; a
        /// layer with no stored visuals is ignored.
        /// </summary>
        void _layerManager_LayerVisibilityChanged(object sender, LayerEventArgs e)
        {
            if (!_sceneObjectsVisuals.ContainsKey(e.Layer))
                return;

            IList<BaseVisual> visuals = _sceneObjectsVisuals[e.Layer];
            if (e.Layer.IsVisible)
            {
                foreach (var visual in visuals)
                {
                    AddVisualChild(visual);
                    base.AddLogicalChild(visual);
                }
               
            }
            else
            {

                foreach (var visual in visuals)
                {
                    this.RemoveVisualChild(visual);
                    base.RemoveLogicalChild(visual);
                }
            }
        }

        /// <summary>
        /// Translation is applied through each visual's own Transform, while scale goes to
        /// SceneTransform, which the visuals apply to their points when they redraw.
        /// </summary>
        void _transformProvider_SceneTranslationChanged(object sender, EventArgs e)
        {
            foreach (var visuals in _sceneObjectsVisuals)
            {
                foreach (var visual in visuals.Value)
                    visual.Transform = _transformProvider.SceneToVisualTranslation;
            }
        }       

        void _scaleProvider_SceneScaleChanged(object sender, EventArgs e)
        {
            foreach (var visuals in _sceneObjectsVisuals)
            {
                foreach (var visual in visuals.Value)
                    visual.SceneTransform = _transformProvider.SceneToVisualScale;
            }
        }
        /// <summary>
        /// Uses the inverse of the pixel-to-meter factor on both axes; a factor of 50 gives a scale
        /// of 0.02.
        /// </summary>
        void _transformProvider_PixelToMeterChanged(object sender, EventArgs e)
        {
            Matrix m = new Matrix();
            m.Scale(1.0 / _transformProvider.PixelToMeterScale, 1.0 / _transformProvider.PixelToMeterScale);

            foreach (var visuals in _sceneObjectsVisuals)
            {
                foreach (var visual in visuals.Value)
                    visual.PixelScaleMatrix = m;
            }

        }

        #region IVisualChild Members

        /// <summary>
        /// Maps a flat index onto the visible layers in sorted order by subtracting each layer's
        /// count; with visible layers of 3 and 2 visuals, index 4 becomes 1 and returns the second
        /// visual of the second layer. An index past the total returns null.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            foreach (var node in _sceneObjectsVisuals)
            {
                if (!node.Key.IsVisible) continue;

                if (index < node.Value.Count)
                    return node.Value[index];
                index -= node.Value.Count;
            }
            return null;

        }
        /// <summary>
        /// Must agree with GetVisualChild: both count only the layers that are visible at the time
        /// of the call.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return _sceneObjectsVisuals.Sum(list => list.Key.IsVisible ? list.Value.Count : 0);
            }
        }

        #endregion

        private void addSceneObjectVisual(BaseVisual visual)
        {
            // A visual whose scene object type maps to no layer is dropped without being stored.
            ILayer layer = _layerManager.GetLayerForType(visual.SceneObject.GetType());
            if (layer == null)
                return;

            // ContainsKey uses the layer comparer, so two layers it ranks equal share one list.
            if (!_sceneObjectsVisuals.ContainsKey(layer))
                _sceneObjectsVisuals[layer] = new List<BaseVisual>();



            _sceneObjectsVisuals[layer].Add(visual);

            // Visuals on hidden layers are only stored; the visibility handler attaches them once
            // the layer is shown.
            if (layer.IsVisible)
            {

                AddVisualChild(visual);
                base.AddLogicalChild(visual);
            }


        }

        private void deleteSceneObjectVisual(BaseVisual visual)
        {
            // The layer is looked up again from the scene object's type, so the visual is found
            // only if that type still maps to the layer it was filed under. Unlike
            // RemoveSceneObjectVisuals, this does not dispose the visual.
            ILayer layer = _layerManager.GetLayerForType(visual.SceneObject.GetType());
            if (layer == null || !_sceneObjectsVisuals.ContainsKey(layer))
                return;


            _sceneObjectsVisuals[layer].Remove(visual);
            RemoveVisualChild(visual);
            base.RemoveLogicalChild(visual);
        }
        /// <summary>
        /// Removes and disposes each visual in the type's layer whose scene object implements an
        /// interface with the same simple name as the given type; a class type matches nothing,
        /// because only interfaces are searched.
        /// </summary>
        public void RemoveSceneObjectVisuals(Type typeOfSceneObject)
        {
            ILayer layer = _layerManager.GetLayerForType(typeOfSceneObject);
            if (layer == null || !_sceneObjectsVisuals.ContainsKey(layer))
                return;

            var visuals = _sceneObjectsVisuals[layer];
            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // visual into the current slot.
            for (int i = 0; i < visuals.Count; )
            {
                if (visuals[i].SceneObject.GetType().GetInterface(typeOfSceneObject.Name) != null)
                {
                    RemoveVisualChild(visuals[i]);
                    base.RemoveLogicalChild(visuals[i]);
                    visuals[i].Dispose();
                    visuals.RemoveAt(i);
                }
                else
                    ++i;
            }

        }

        /// <summary>
        /// Matches by reference and returns the first hit, or null when the type has no layer or no
        /// stored visual holds the object.
        /// </summary>
        public BaseVisual FindBySceneObject(ISceneObject obj)
        {
            ILayer layer = _layerManager.GetLayerForType(obj.GetType());
            if (layer == null || !_sceneObjectsVisuals.ContainsKey(layer))
                return null;

            var visuals = _sceneObjectsVisuals[layer];
            return visuals.FirstOrDefault(el => el.SceneObject == obj);
        }


        /// <summary>
        /// Creates one visual per element through the factory and gives it the current scale and
        /// pixel matrix before storing it, so it draws at the right size straight away. A null
        /// sequence does nothing.
        /// </summary>
        public void CreateVisuals<VisualType, IType>(IEnumerable<IType> elems, Func<IType, VisualType> createVisual)
            where VisualType : BaseVisual
        {
            if (elems != null)
            {
                Matrix m = new Matrix();
                m.Scale(1.0 / _transformProvider.PixelToMeterScale, 1.0 / _transformProvider.PixelToMeterScale);
                
                foreach (IType el in elems)
                {
                    VisualType v = createVisual(el);
                    v.SceneTransform = _transformProvider.SceneToVisualScale;
                    v.PixelScaleMatrix  = m;

                    addSceneObjectVisual(v);
                }
            }

        }

    } 
}
