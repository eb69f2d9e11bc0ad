/*
 * Declares the storage contract for settings; Fetch takes no key and returns a single Settings
 * object.
 */
namespace Landetor.Domain.Configuration
{
    /// <summary>
    /// Defines a settings repository.
    /// </summary>
    public interface ISettingsRepository : Common.IRepository
    {
        void Insert(Settings settings);

        void Update(Settings settings);

        void Delete(Settings settings);

        Settings Fetch();
    }
}
