/*
 * Page orientations, where Landscape and Portrait share the values of Horizontal and Vertical.
 */
namespace Landetor.Common.Designer.Scene
{
    public enum PageOrientation
    {
        Unknown,
        Horizontal,
        Vertical,

        Landscape = Horizontal,
        Portrait = Vertical
    }
}
