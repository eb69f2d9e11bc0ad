namespace Landetor.Common
{
    /// <summary>
    /// Provides The Message Information.
    /// </summary>
    public class Message
    {
        #region Properties
        /// <summary>
        /// Gets and sets the Id of the <see cref="Message"/>.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Gets and sets the Text of <see cref="Message"/>.
        /// </summary>
        public string Text { get; set; }
        #endregion
    }
}
