/*
 * Reads and books Exchange calendar appointments for CalendarProviderBase, and checks logins. Each
 * operation first gets an ExchangeService from the abstract GetService, using the credential and
 * service URL of its own request, so subclasses decide how the service is built. Authenticate and
 * both booking methods turn any exception into a failed result that carries the exception message.
 * OnGetCalendar does not catch, so its errors reach the caller. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Landetor.Domain;
using Microsoft.Exchange.WebServices.Data;

namespace Landetor.Exchange.Interop
{
    public abstract class ExchangeCalendarProviderBase : CalendarProviderBase
    {
        /// <summary>
        /// Called once at the start of every operation in this class, so each call works on a
        /// service built from that request's credential and URL.
        /// </summary>
        protected abstract ExchangeService GetService(NetworkCredential credential, string serviceUrl);

        public override AuthenticationResult Authenticate(NetworkCredential credential, string serviceUrl)
        {
            AuthenticationResult result = new AuthenticationResult();
            try
            {
                ExchangeService service = GetService(credential, serviceUrl);
                //Just does something to prove we logged in.
                NameResolutionCollection resolutionCollection = service.ResolveName(credential.UserName);
                result.Success = true;
                result.Message = "Authenticated.";
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }

        protected override Calendar OnGetCalendar(CalendarRequest request)
        {
            // This method has no try block, so binding or query failures propagate instead of
            // becoming a result object.
            ExchangeService service = GetService(request.Credential, request.ServiceUrl);

            //Part of the Microsoft Exchange API, this class allows us to query for a clients appointments
            //https://msdn.microsoft.com/en-us/library/exchange/microsoft.exchange.webservices.data.mailbox(v=exchg.80).aspx
            CalendarFolder calendar = CalendarFolder.Bind(service, new FolderId(WellKnownFolderName.Calendar, new Mailbox(request.CalendarId)));
            // StartDate and EndDate are read through Value, so a request with either one null
            // throws InvalidOperationException here.
            var appointments = calendar.FindAppointments(new CalendarView(request.StartDate.Value, request.EndDate.Value));
            Calendar result = new Calendar();
            result.Appointments = new List<Landetor.Domain.Appointment>();
            foreach (var appointment in appointments)
            {
                // Id is a new Guid on every read, so the same Exchange appointment gets a
                // different Id each time the calendar is fetched. It cannot be used to match
                // appointments across calls.
                result.Appointments.Add(new Landetor.Domain.Appointment
                {
                    Subject = appointment.Subject,
                    StartTime = appointment.Start,
                    EndTime = appointment.End,
                    Id = Guid.NewGuid()
                }
                );
            }
            return result;
        }

        protected override AppointmentResponse OnBookDirect(AppointmentRequest appointmentRequest)
        {
            AppointmentResponse result = new AppointmentResponse();
            try
            {
                ExchangeService service = GetService(appointmentRequest.Credential, appointmentRequest.ServiceUrl);

                // The && short-circuits, so IsBusy is never called when IgnoreBusyData is true.
                // When the slot is busy, the method returns before anything is created in
                // Exchange.
                if (!appointmentRequest.IgnoreBusyData && IsBusy(appointmentRequest))
                {
                    result.Success = false;
                    result.Message = string.Format("The calender for {0} is booked during the requested time.", appointmentRequest.CalendarId);
                    return result;
                }

                // The appointment is created through the service's own account, and CalendarId is
                // only added as a required attendee. Save with no arguments uses the library
                // defaults for the target folder and for sending invitations.
                Microsoft.Exchange.WebServices.Data.Appointment meeting = new Microsoft.Exchange.WebServices.Data.Appointment(service);

                meeting.Subject = appointmentRequest.Subject;
                meeting.Start = appointmentRequest.StartTime;
                meeting.End = appointmentRequest.EndTime;
                meeting.RequiredAttendees.Add(appointmentRequest.CalendarId);
                meeting.Save();

                result.Success = true;
                result.Message = string.Format("The appointment has been booked.");
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }

        protected override AppointmentResponse OnBookViaAgent(AppointmentRequest appointmentRequest)
        {
            AppointmentResponse result = new AppointmentResponse();
            try
            {
                ExchangeService service = GetService(appointmentRequest.Credential, appointmentRequest.ServiceUrl);
                //Allows for sending and receiving email through the exchange server
                //https://msdn.microsoft.com/en-us/library/exchange/microsoft.exchange.webservices.data.emailmessage(v=exchg.80).aspx
                EmailMessage email = new EmailMessage(service);
                // Nothing is booked in Exchange here. A plain-text email built by
                // GetBodyFromRequest goes to the booking agent, and SendAndSaveCopy also keeps a
                // copy in the sender's Sent Items.
                email.Subject = "Meeting Request";
                email.Body = new MessageBody();
                email.Body.BodyType = BodyType.Text;
                email.Body.Text = GetBodyFromRequest(appointmentRequest);
                email.ToRecipients.Add(appointmentRequest.BookingAgentEmail);
                email.SendAndSaveCopy();

                // Success only means the email was sent, not that the appointment exists.
                result.Success = true;
                result.Message = string.Format("The appointment request for {0} has been sent to the booking agent ({1}).", appointmentRequest.CalendarId, appointmentRequest.BookingAgentEmail);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }
    }
}
