/*
 * Contract for a calendar backend: authenticate with a credential and service URL, fetch
 * calendars, book appointments.
 */
using System.Net;

namespace Landetor.Domain
{
    public interface ICalendarProvider
    {
        AuthenticationResult Authenticate(NetworkCredential credential, string serviceUrl);

        Calendar GetCalendar(CalendarRequest request);
        AppointmentResponse BookAppointment(AppointmentRequest appointmentRequest);
    }
}
