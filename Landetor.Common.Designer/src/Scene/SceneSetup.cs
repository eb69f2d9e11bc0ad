/*
 * Holds the page setup for a scene: a scale factor, a page size and an orientation. Each value is
 * serialized by property and raises a change notification on every set. A new instance starts at
 * scale 1, A3 size and landscape orientation.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;
using ISPrism.ViewModel.Common.Collections;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Runtime.Serialization;

namespace Landetor.Common.Designer.Scene
{
    /// <summary>
    /// No creation policy is set on this export, unlike the NonShared scene objects.
    /// </summary>
    [DataContract(Name = "SceneSetup", Namespace = "Landetor.Common.Designer.Scene")]
    [Export(typeof(ISceneSetup))]
    public class SceneSetup : NotificationObject, ISceneSetup
    {
        #region Fields
        PageSize _pageSize;
        PageOrientation _pageOrientation;
        double _scaleSize;
        #endregion //Fields 

        //------------------------------------------------------
        //
        //  Public Properties
        //
        //------------------------------------------------------
        #region Public Properties
        [DataMember]
        public double ScaleSize
        {
            // Any value is accepted, including zero or negative, because the setter does no
            // checking.
            get
            {
                return _scaleSize;
            }
            set
            {
                _scaleSize = value;
                RaisePropertyChanged(() => ScaleSize);
            }
        }
        [DataMember]
        public PageSize PageSize
        {
            get
            {
                
                return _pageSize;
                
            }
            set
            {
                _pageSize = value;
                RaisePropertyChanged(() => PageSize);
            }
        }
        [DataMember]
        public PageOrientation PageOrientation
        {
            get
            {
                return _pageOrientation;
            }
            set
            {
                _pageOrientation = value;
                RaisePropertyChanged(() => PageOrientation);
            }
        }
        #endregion //Public Properties

        //------------------------------------------------------
        //
        //  Constructors
        //
        //------------------------------------------------------
        #region Constructors
        public SceneSetup()
        {
            // A DataContractSerializer does not run this constructor. A deserialized instance
            // therefore keeps these defaults only for members present in the saved data, and any
            // member that is missing stays at its type default, such as a scale of 0.
            _scaleSize = 1;
            _pageSize = PageSize.A3;
            _pageOrientation = PageOrientation.Landscape;
        }
        #endregion //Constructors
    }
}
