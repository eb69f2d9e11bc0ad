/*
 * Outcomes a placing run reports: success, or failure adding the start sprinkler.
 */
namespace Landetor.Business.Core.Placing
{
    public enum PlacingResultType
    {
        Success = 0,
        CannotAddStartSprinkler
    }
}
