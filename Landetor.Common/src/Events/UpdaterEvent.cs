/*
 * A Prism event that publishes the state of a version check: in progress, new version available,
 * no new version, or error.
 */
namespace Landetor.Common.Events
{
    using Microsoft.Practices.Prism.Events;
   

    public enum VersionCheckResult
    {
        InProgress,
        NewVersionAvailable,
        NoNewVersion,
        Error
    }

    public class UpdaterEvent : CompositePresentationEvent<VersionCheckResult>
    { }

}
