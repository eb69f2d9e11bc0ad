/*
 * A ditch is a path object with nothing of its own added. Each import through IDitch gets a new
 * instance, and it serializes under a fixed contract name and namespace.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using ISPrism.ViewModel.Common.Collections;
using Landetor.Common.Designer.Scene.Interfaces;

namespace Landetor.Common.Designer.Scene
{
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [System.ComponentModel.Composition.Export(typeof(IDitch))]
    [DataContract(Name = "Ditch", Namespace = "Landetor.Common.Designer.Scene")]
    public class Ditch : PathObject, IDitch
    {
        #region Constructors
        public Ditch()
        {            
        }
        #endregion
    }
}
