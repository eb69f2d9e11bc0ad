/*
 * Holds the region name string used to address the generation region.
 */
namespace Landetor.Module.GeneratorModule
{
    public static class RegionNames
    {
        public static string GenerateRegion = "GenerateRegion";
    }
}
