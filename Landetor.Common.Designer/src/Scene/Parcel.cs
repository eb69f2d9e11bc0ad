/*
 * Exports a parcel for MEF and data-contract serialization that adds nothing to PathObject's point
 * list, bounds and move/rotate logic; each import gets a new instance.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Landetor.Common.Math;
using Landetor.Common.Designer.Scene.Interfaces;
using ISPrism.ViewModel.Common.Collections;
using System.Runtime.Serialization;

namespace Landetor.Common.Designer.Scene
{
    [Export(typeof(IParcel))]
    [DataContract(Name = "Parcel", Namespace = "Landetor.Common.Designer.Scene")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class Parcel : PathObject, IParcel
    {
        public Parcel()
        {
        }
    }
}
