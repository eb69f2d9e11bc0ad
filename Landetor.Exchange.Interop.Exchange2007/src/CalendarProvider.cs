/*
 * Builds an Exchange Web Services client targeting Exchange 2007 SP1 by overriding the base
 * provider's service factory with the caller's credential and endpoint.
 */
namespace Landetor.Exchange.Interop.Exchange2007
{
    using System.Net;

    using Microsoft.Exchange.WebServices.Data;

    public class CalendarProvider : ExchangeCalendarProviderBase
    {
        protected override ExchangeService GetService(NetworkCredential credential, string serviceUrl)
        {
            // The fixed version caps requests at the Exchange 2007 SP1 schema.
            var exchangeService = new ExchangeService(ExchangeVersion.Exchange2007_SP1)
                                      {
                                          Credentials = credential, 
                                          Url = new System.Uri(serviceUrl),
                                      };

             return exchangeService;
        }
    }
}
