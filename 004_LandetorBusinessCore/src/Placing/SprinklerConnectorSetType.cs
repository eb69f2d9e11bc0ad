namespace Landetor.Business.Core.Placing
{
    /// <summary>
    /// The two ways a sprinkler can be joined to its tube.
    /// </summary>
    public enum SprinklerConnectorSetType
    {
        WithClasp = 0,
        FastConnectors
    }
}
