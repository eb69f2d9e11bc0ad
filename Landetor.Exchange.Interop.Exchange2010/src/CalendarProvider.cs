/*
 * Overrides the base provider's service factory to build an Exchange Web Services client for the
 * Exchange 2010 schema, signed in with the given credential.
 */
using System;
using System.Net;
using Microsoft.Exchange.WebServices.Data;

namespace Landetor.Exchange.Interop.Exchange2010
{
	public class CalendarProvider : ExchangeCalendarProviderBase
	{
		protected override ExchangeService GetService(NetworkCredential credential, string serviceUrl)
		{
			var ret = new ExchangeService(ExchangeVersion.Exchange2010);
			ret.Credentials = credential;
			// A null or malformed serviceUrl makes the Uri constructor throw here, so no client is
			// returned.
			ret.Url = new Uri(serviceUrl);
			return ret;
		}
	}
}
