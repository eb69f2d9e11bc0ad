namespace Landetor.Model.DTO.Core
{
    /// <summary>
    /// Thread size of a sprinkler inlet or a fitting's sprinkler outlet. Unknown (0) is "no size"
    /// and the "any size" filter; NONE and Undefined are the same value.
    /// </summary>
    public enum ConnectorSize
    {
        Unknown = 0,
        FI50 = 1,
        FI75 = 2,
        SrpinklerFastConnector1 = 3,

        NONE = Unknown,
        Undefined = Unknown
    }
}
