/*
 * Shared region name constants, so that callers refer to identical strings.
 */
namespace Landetor.Common
{
    public static class RegionNames
    {
        public const string MainRegion = "MainRegion";
        public const string RibbonTabRegion = "RibbonTabRegion";
        public const string RibbonHomeTabRegion = "RibbonHomeTabRegion";
    }
}
