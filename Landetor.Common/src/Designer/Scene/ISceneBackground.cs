/*
 * Holds the scene's background bitmap and how it is drawn: its rotation, sizing mode, scale, and
 * whether it is clipped to the page.
 */
namespace Landetor.Common.Designer.Scene
{
    using System.ComponentModel;
    using System.Windows.Media.Imaging;

    public interface ISceneBackground : INotifyPropertyChanged
    {
        BitmapImage BackgroundImage { get; set; }
        double BackgroundImageRotation { get; set; }
        BackgroundImageSizeMode BackgroundImageSizeMode { get; set; }
        double BackgroundImageScale { get; set; }
        bool ClipBackgroundImageToPage { get; set; }
    }
}
