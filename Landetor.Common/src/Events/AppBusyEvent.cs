/*
 * A Prism event whose bool payload reports whether the application is busy.
 */
namespace Landetor.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class AppBusyEvent : CompositePresentationEvent<bool>
    {
    }

}
