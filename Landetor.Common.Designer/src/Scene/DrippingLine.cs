/*
 * A path object that holds several alternative point lists, called variants, and makes one of them
 * the base class's current points at a time. AddVariant stores a copy of the given points.
 * SetVariantAsCurrent swaps the active list and raises DrippingLineVariantChanged with the old and
 * new lists. The next and previous calls step through the variants with wrap-around, but only once
 * a variant has been made current. Moving and rotating change every variant, and also change the
 * base points when the current list is not one of the variants.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using ISPrism.ViewModel.Common.Collections;
using Landetor.Common.Designer.Scene.Interfaces;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Landetor.Common.Designer.Scene
{
    [System.ComponentModel.Composition.Export(typeof(IDrippingLine))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [DataContract(Name = "DrippingLine", Namespace = "Landetor.Common.Designer.Scene")]
    public class DrippingLine : PathObject, IDrippingLine
    {
        /// <summary>
        /// Serialized as a plain auto-property, and it raises no change notification when set.
        /// </summary>
        [DataMember]
        public int DripperId { get; set; }
        /// <summary>
        /// The data contract member is named "Variants" rather than after the field, so saved data
        /// depends on that name and not on the field's name.
        /// </summary>
        [DataMember(Name="Variants")]
       private List<ObservableCollectionEx<Point>> _variants;
        public int VariantsCount
        {
            get
            {
                return _variants.Count;
            }
        }
        /// <summary>
        /// Stays -1 until SetVariantAsCurrent succeeds. While it is negative, the next and previous
        /// calls return without doing anything.
        /// </summary>
        int _currentVariant;
        #region Constructors
        public DrippingLine()
        {
            _variants = new List<ObservableCollectionEx<Point>>();
            _currentVariant = -1;
        }
        #endregion

        #region IDrippingLine Members

        /// <summary>
        /// The points are copied into a new collection and appended at the end, so later changes to
        /// the caller's sequence do not reach the stored variant. Adding a variant does not make it
        /// current.
        /// </summary>
        public void AddVariant(IEnumerable<Point> variantPoints)
        {
            var variant = new ObservableCollectionEx<Point>();
            foreach(var variantPoint in variantPoints)
            {
                variant.Add(variantPoint);
            }
            _variants.Add(variant);
        }

        public void SetVariantAsCurrent(int variantIndex)
        {
            // An index at or past the count is ignored and no event is raised. For example, with 2
            // variants, index 2 returns with nothing changed.
            if (variantIndex >= _variants.Count)
            {
                return;
            }
            // The old list is captured before _points is replaced, so the handler receives both.
            // The current points and the chosen variant are then the same collection object.
            var oldVariant = _points;
            var newVariant = _variants[variantIndex];
            _points = newVariant;
            _currentVariant = variantIndex;
            onDrippingLineVariantChanged(oldVariant, newVariant);
        }

        public void SetNextVariantAsCurrent()
        {
            if (_currentVariant < 0)
            {
                return;
            }
            // Worked example with 3 variants and current 2: the index becomes 3, wraps to 0, and
            // variant 0 is made current.
            _currentVariant++;
            if (_currentVariant >= VariantsCount)
            {
                _currentVariant = 0;
            }
            SetVariantAsCurrent(_currentVariant);
        }

        public void SetPrevVariantAsCurrent()
        {
            if (_currentVariant < 0)
            {
                return;
            }
            // Worked example with 3 variants and current 0: the index becomes -1, wraps to 2, and
            // the last variant is made current.
            _currentVariant--;
            if (_currentVariant < 0)
            {
                _currentVariant = VariantsCount - 1;
            }
            SetVariantAsCurrent(_currentVariant);
        }

        public override void AddOffset(Vector offset, IScene scene)
        {
            // The base move is skipped when the current points are the same object as one of the
            // variants, because the loop below already shifts that list.
            if (!_variants.Exists(v => ReferenceEquals(v, _points)))
            {
                base.AddOffset(offset, scene);
            }
            foreach (var variant in _variants)
            {
                using (new CollectionChangedSuppressor<Point>(variant))
                {
                    for (int i = 0; i < variant.Count; ++i)
                    {
                        // Point is a value type, so each shifted point must be written back by
                        // index for the stored element to change.
                        variant[i] = variant[i] + offset;
                    }
                }
            }
        }

        public override void Rotate(System.Windows.Media.RotateTransform transform)
        {
            if (!_variants.Exists(v => ReferenceEquals(v, _points)))
            {
                base.Rotate(transform);
            }
            foreach (var variant in _variants)
            {
                using (new CollectionChangedSuppressor<Point>(variant))
                {
                    for (int i = 0; i < variant.Count; ++i)
                    {
                        // RotateTransform.Transform turns the point by the transform's Angle
                        // around its CenterX and CenterY.
                        variant[i] = transform.Transform(variant[i]);
                    }
                }
            }
        }

        #endregion

        #region IDrippingLine Events
        public event DrippingLineVariantChangedHandler DrippingLineVariantChanged;
        void onDrippingLineVariantChanged(ObservableCollection<Point> oldVariant, ObservableCollection<Point> newVariant)
        {
            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave it null. Handlers run synchronously after the state has been
            // updated.
            var handler = DrippingLineVariantChanged;
            if (handler != null)
            {
                handler(oldVariant, newVariant);
            }
        }
        #endregion // IDrippingLine Events
    }
}
