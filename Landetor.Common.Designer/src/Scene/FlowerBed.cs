/*
 * A flower bed is a path object with nothing of its own added. Each import through IFlowerBed gets
 * a new instance, and it serializes under a fixed contract name and namespace.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using ISPrism.ViewModel.Common.Collections;
using Landetor.Common.Designer.Scene.Interfaces;

namespace Landetor.Common.Designer.Scene
{
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [System.ComponentModel.Composition.Export(typeof(IFlowerBed))]
    [DataContract(Name = "FlowerBed", Namespace = "Landetor.Common.Designer.Scene")]
    public class FlowerBed : PathObject, IFlowerBed
    {
        #region Constructors
        public FlowerBed()
        {            
        }
        #endregion
    }
}
