/*
 * Paper sizes, with Unknown as 0; the numeric order of the values does not follow paper size.
 */
namespace Landetor.Common.Designer.Scene
{
    public enum PageSize
    {
        Unknown,
        A3,
        A4,
        A0
    }
}
