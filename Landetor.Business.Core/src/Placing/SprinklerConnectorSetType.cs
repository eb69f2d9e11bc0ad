namespace Landetor.Business.Core.Placing
{
    /// <summary>
    /// The two ways a sprinkler can be joined to its tube. Clasp and Default name WithClasp, and
    /// FastConnector names FastConnectors.
    /// </summary>
    public enum SprinklerConnectorSetType
    {
        WithClasp = 0,
        FastConnectors,
        Clasp = WithClasp,
        FastConnector = FastConnectors,
        Default = WithClasp
    }
}
