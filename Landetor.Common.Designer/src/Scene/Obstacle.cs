/*
 * An obstacle is a path object with one extra flag, IsTransparent. The flag is serialized and
 * raises a change notification on every set, even when the value is unchanged.
 */
using Landetor.Common.Designer.Scene.Interfaces;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using ISPrism.ViewModel.Common.Collections;
using System.Windows.Ink;
using System.Windows;

namespace Landetor.Common.Designer.Scene
{
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [System.ComponentModel.Composition.Export(typeof(IObstacle))]
    [DataContract(Name = "Obstacle", Namespace = "Landetor.Common.Designer.Scene")]
    public class Obstacle : PathObject, IObstacle
    {
        /// <summary>
        /// The DataMember is on the field, not the property, so deserialization writes the value
        /// straight in without going through the setter or raising a notification.
        /// </summary>
        [DataMember(Name = "IsTransparent")]
        bool _isTransparent;
        public bool IsTransparent
        {
            get
            {
                return _isTransparent;
            }
            set
            {
                _isTransparent = value;
                RaisePropertyChanged(() => IsTransparent);
            }
        }
    }
}
