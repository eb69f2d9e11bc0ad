namespace Landetor.Domain.Configuration
{
    /// <summary>
    /// The initial login to be inserted into an empty Landetor database.
    /// </summary>
    public interface IAdministratorAccount
    {
        /// <summary>
        /// Contact address for the first administrator inserted into an empty database.
        /// </summary>
        string EmailAddress { get; set; }

        string FirstName { get; set; }

        string LastName { get; set; }

        string UserName { get; set; }
    }
}
