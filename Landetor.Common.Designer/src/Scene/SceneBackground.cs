/*
 * Holds a scene's background image and its display settings (rotation, size mode, scale and page
 * clipping) as bindable properties, each raising a change notification whenever it is set. The
 * image itself is not a data member. Instead, BackgroundImageBytes converts it to and from bytes
 * through the IFileSourceService resolved from the service locator. That service must therefore be
 * registered before an instance is serialized or deserialized. Instances created in code start
 * with scale 1.0, rotation 0 and size mode Scale.
 */
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;
using ISPrism.ViewModel.Common.Collections;
using Microsoft.Practices.Prism.ViewModel;
using System.Runtime.Serialization;
using Landetor.Common.FileSource;
using CommonServiceLocator;

namespace Landetor.Common.Designer.Scene
{
    [DataContract(Name = "SceneBackground", Namespace = "Landetor.Common.Designer.Scene")]
    [Export(typeof(ISceneBackground))]
    public class SceneBackground : NotificationObject, ISceneBackground
    {
        private BitmapImage _backgroundImage;
        private double _backgroundImageRotation;
        private BackgroundImageSizeMode _backgroundImageSizeMode;
        private double _backgroundImageScale;
        private bool _clipBackgroundToPage;

        #region Serialization

        /// <summary>
        /// Serialized in place of the image; the getter passes the current image, which may still
        /// be null, straight to the service and returns whatever it produces.
        /// </summary>
        [DataMember]
        internal byte[] BackgroundImageBytes
        {
            get
            {
                var fileSourceService = ServiceLocator.Current.GetInstance<IFileSourceService>();
                return fileSourceService.ConvertImageToBytes(_backgroundImage); ;
            }
            set
            {
                // A null byte array leaves the current image as it is rather than clearing it.
                if (value != null)
                {
                    var fileSourceService = ServiceLocator.Current.GetInstance<IFileSourceService>();
                    // Assigned through the property, not the field, so bindings are notified of
                    // the restored image.
                    BackgroundImage = fileSourceService.ConvertBytesToImage(value);
                }
            }
        }

        #endregion

        #region BackgroundImage

        /// <summary>
        /// Gets/sets the BitmapImage that represents the background image.
        /// </summary>
        public BitmapImage BackgroundImage
        {
            get { return _backgroundImage; }
            set
            {
                _backgroundImage = value;
                this.RaisePropertyChanged(() => BackgroundImage);
            }
        }

        #endregion

        #region BackgroundImageRotation

        /// <summary>
        /// Gets/sets the rotation of the background image.
        /// </summary>
        [DataMember]
        public double BackgroundImageRotation
        {
            get { return _backgroundImageRotation; }
            set
            {
                _backgroundImageRotation = value;
                this.RaisePropertyChanged(() => BackgroundImageRotation);
            }
        }

        #endregion

        #region BackgroundImageSizeMode
        
        /// <summary>
        /// Gets/sets the sizemode of the background image.
        /// </summary>
        [DataMember]
        public BackgroundImageSizeMode BackgroundImageSizeMode
        {
            get { return _backgroundImageSizeMode; }
            set
            {
                _backgroundImageSizeMode = value;
                this.RaisePropertyChanged(() => BackgroundImageSizeMode);
            }
        }

        #endregion

        #region BackgroundImageScale

        /// <summary>
        /// Gets/sets the scale of the background image if its sizemode is set to "AutoScale".
        /// </summary>
        [DataMember]
        public double BackgroundImageScale
        {
            get { return _backgroundImageScale; }
            set
            {
                _backgroundImageScale = value;
                this.RaisePropertyChanged(() => BackgroundImageScale);
            }
        }

        #endregion

        #region ClipBackgroundImageToPage

        /// <summary>
        /// If set to true, then the background image will be clipped to the page.
        /// </summary>
        [DataMember]
        public bool ClipBackgroundImageToPage
        {
            get { return _clipBackgroundToPage; }
            set
            {
                _clipBackgroundToPage = value;
                this.RaisePropertyChanged(() => ClipBackgroundImageToPage);
            }
        }

        #endregion

        /// <summary>
        /// DataContractSerializer does not run this constructor when deserializing, so these
        /// defaults only apply to instances created in code; deserialized ones take their values
        /// from the stream.
        /// </summary>
        public SceneBackground()
        {
            _backgroundImageScale = 1.0;
            _backgroundImageRotation = 0.0;
            _backgroundImageSizeMode = BackgroundImageSizeMode.Scale;
        }
    }
}
