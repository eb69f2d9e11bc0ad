/*
 * Holds the scene's drawing scale, paper size and page orientation, with change notification.
 */
namespace Landetor.Common.Designer.Scene
{
    using System.ComponentModel;

    public interface ISceneSetup : INotifyPropertyChanged
    {
        double ScaleSize { get; set; }

        PageSize PageSize { get; set; }

        PageOrientation PageOrientation { get; set; }
    }
}
