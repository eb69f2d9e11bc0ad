/*
 * Prism event whose payload is a CultureInfo handed to subscribers.
 */
using System.Globalization;
using Microsoft.Practices.Prism.Events;

namespace Landetor.Common.Events
{
    public class CultureChangedEvent : CompositePresentationEvent<CultureInfo>
    {
    }
}
