/*
 * Settable cost-printing options; unset values default to false and 0.0.
 */
namespace Landetor.Module.DesignerModule.Views.Printing
{
    public class ScenePaginatorCostsOptions
    {
        public bool PrintTotalCosts { get; set; }
        public double AssemblyCost { get; set; }
    }
}
