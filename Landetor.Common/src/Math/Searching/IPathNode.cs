namespace Landetor.Common.Math.Searching
{
    /// <summary>
    /// Represents a node in a search path
    /// </summary>
    public interface IPathNode<TUserContext>
    {
        /// <summary>
        /// The answer depends on a caller-supplied context, so one node can be open in one search
        /// and blocked in another.
        /// </summary>
        bool IsWalkable(TUserContext inContext);
    }
}
