namespace Landetor.Model.DTO.Core
{
    /// <summary>
    /// Kind of sprinkler. No member has value 0: the filters send 0 for "any type".
    /// </summary>
    public enum SprinklerType
    {
        Sprinkler = 1,
        Rotor = 2
    }
}
