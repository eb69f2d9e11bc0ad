namespace Landetor.Common.Math.Searching
{
    /// <summary>
    /// Used with the fast heap
    /// </summary>
    public interface IIndexedObject
    {
        /// <summary>
        /// Settable so the heap can record where the object currently sits.
        /// </summary>
        int Index { get; set; }
    }
}
