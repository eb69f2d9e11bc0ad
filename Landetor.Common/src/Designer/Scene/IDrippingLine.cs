/*
 * Defines a dripping line as a path object that keeps several point variants, one of them current,
 * which can be chosen by index or by stepping forward and back.
 */
namespace Landetor.Common.Designer.Scene
{
    using System.Collections.Generic;
    using System.Windows;

    using Landetor.Common.Designer.Scene.Interfaces;

    /// <summary>Event arg.</summary>
    /// <param name="oldVariant">Old variant points collection.</param>
    /// <param name="newVariant">New variant points collection.</param>
    public delegate void DrippingLineVariantChangedHandler(System.Collections.ObjectModel.ObservableCollection<Point> oldVariant, System.Collections.ObjectModel.ObservableCollection<Point> newVariant);

    public interface IDrippingLine : IPathObject
    {
        /// <summary>
        /// Handlers receive both the old and the new variant point collections.
        /// </summary>
        event DrippingLineVariantChangedHandler DrippingLineVariantChanged;

        int DripperId { get; set; }

        int VariantsCount { get; }

        void AddVariant(IEnumerable<Point> variantPoints);

        /// <summary>
        /// Selects a variant by its position in the variant list; VariantsCount gives how many
        /// variants there are.
        /// </summary>
        void SetVariantAsCurrent(int variantIndex);

        void SetNextVariantAsCurrent();

        void SetPrevVariantAsCurrent();
    }
}
