/*
 * Talks to an Exchange Web Services endpoint through the generated ExchangeServiceBinding proxy to
 * check credentials, read calendar items in a date range, and book appointments. Each operation
 * builds its own binding through GetService from the credential and URL on its argument, so no
 * connection state is kept between calls. Authenticate and both booking methods turn any exception
 * into a result with Success false and the exception text, while OnGetCalendar lets exceptions
 * reach its caller. Booking either creates a calendar item directly, optionally after a busy
 * check, or sends a plain-text message to a booking agent; both scan the per-item response
 * messages with GetItemError.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Landetor.Domain;
using Landetor.Exchange.WebServices.ExchangeInterface;

namespace Landetor.Exchange.WebServices
{
    public class CalendarProvider : CalendarProviderBase
    {
        /// <summary>
        /// Checks a credential by sending one ResolveNames call for the user's own name; the result
        /// reports success once that call returns without throwing, and the response content is not
        /// examined.
        /// </summary>
        public override AuthenticationResult Authenticate(NetworkCredential credential, string serviceUrl)
        {
            AuthenticationResult result = new AuthenticationResult();
            try
            {
                ResolveNamesType resolveNamesType = new ResolveNamesType();
                resolveNamesType.ReturnFullContactData = true;
                resolveNamesType.UnresolvedEntry = credential.UserName;
                ExchangeServiceBinding binding = GetService(credential, serviceUrl);
                ResolveNamesResponseType response = binding.ResolveNames(resolveNamesType);
                result.Success = true;
                result.Message = "Authenticated.";
            }
            catch (Exception ex)
            {
                // Any failure, such as a rejected credential or an unreachable URL, becomes an
                // unsuccessful result carrying the exception message instead of a thrown
                // exception.
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// StartDate and EndDate must both have values, because .Value on an empty nullable throws
        /// InvalidOperationException, and nothing here catches it.
        /// </summary>
        protected override Calendar OnGetCalendar(CalendarRequest request)
        {
            Calendar result = new Calendar();
            result.Appointments = new List<Appointment>();
            // The binding is disposed as soon as the single FindItem call inside GetAppointments
            // has returned.
            using (ExchangeServiceBinding service = GetService(request.Credential, request.ServiceUrl))
            {
                result.Appointments.AddRange(GetAppointments(request.CalendarId, service, request.StartDate.Value, request.EndDate.Value));
            }
            return result;
        }

        /// <summary>
        /// Sends one FindItem with a CalendarViewType window, so the server returns the individual
        /// occurrences between startDate and endDate; source is the mailbox address whose calendar
        /// is searched.
        /// </summary>
        private List<Appointment> GetAppointments(string source, ExchangeServiceBinding binding, DateTime startDate, DateTime endDate)
        {
            FindItemType request = new FindItemType
                               {
                                   ItemShape = new ItemResponseShapeType
                                                   {
                                                       BaseShape = DefaultShapeNamesType.AllProperties
                                                   },
                                   Item = new CalendarViewType
                                              {
                                                  StartDate = startDate,
                                                  EndDate = endDate
                                              },
                                   Traversal = ItemQueryTraversalType.Shallow,
                                   ParentFolderIds = new BaseFolderIdType[]
                                                         { 
                                                             new DistinguishedFolderIdType
                                                             {
                                                                 // Giving the distinguished calendar folder a Mailbox
                                                                 // targets the calendar of the address in source
                                                                 // rather than that of the authenticated account.
                                                                 Id = DistinguishedFolderIdNameType.calendar,
                                                                 Mailbox = new EmailAddressType
                                                                              {
                                                                                  EmailAddress = source
                                                                              }
                                                             }
                                                         }
                               };
            FindItemResponseType response = binding.FindItem(request);
            List<Appointment> appointments = new List<Appointment>();
            // Any response message with ResponseClass Error aborts the whole read by throwing its
            // text, so a partial list is never returned.
            foreach (FindItemResponseMessageType message in response.ResponseMessages.Items)
            {
                if (message.ResponseClass == ResponseClassType.Error)
                {
                    throw new InvalidOperationException(message.MessageText);
                }
                // A missing RootFolder or an empty view adds nothing for that message, so an empty
                // calendar yields an empty list.
                if (message.RootFolder != null && message.RootFolder.TotalItemsInView > 0)
                {
                    // The casts assume the root folder holds an array of real items whose elements
                    // are all CalendarItemType; any other element type throws
                    // InvalidCastException.
                    foreach (CalendarItemType item in ((ArrayOfRealItemsType)message.RootFolder.Item).Items)
                    {
                        // Id is a new Guid on every read, so the same Exchange item gets a
                        // different Id each time the calendar is fetched.
                        appointments.Add(new Appointment
                                             {
                                                 Subject = item.Subject,
                                                 StartTime = item.Start,
                                                 EndTime = item.End,
                                                 Id = Guid.NewGuid()
                                             });
                    }
                }
            }
            return appointments;
        }

        /// <summary>
        /// Books by creating an appointment in the authenticated account's calendar with
        /// request.CalendarId as its only required attendee, so the invitation reaches that
        /// address.
        /// </summary>
        protected override AppointmentResponse OnBookDirect(AppointmentRequest appointmentRequest)
        {
            AppointmentResponse result = new AppointmentResponse();
            try
            {
                // The && short-circuits, so IsBusy runs only when IgnoreBusyData is false; a busy
                // answer returns before anything is sent to the server.
                if (!appointmentRequest.IgnoreBusyData && IsBusy(appointmentRequest))
                {
                    result.Success = false;
                    result.Message = string.Format("The calender for {0} is booked during the requested time.", appointmentRequest.CalendarId);
                    return result;
                }

                // StartSpecified and EndSpecified are set because the XML serializer omits a
                // value-type field whose matching Specified flag is false.
                CalendarItemType newAppointment = new CalendarItemType
                {
                    ItemClass = "IPM.Appointment",
                    Subject = appointmentRequest.Subject,
                    Start = appointmentRequest.StartTime,
                    StartSpecified = true,
                    End = appointmentRequest.EndTime,
                    EndSpecified = true,
                    RequiredAttendees = new AttendeeType[1]
                };
                AttendeeType attendee = new AttendeeType();
                {
                    attendee.Mailbox = new EmailAddressType() { EmailAddress = appointmentRequest.CalendarId };
                }
                newAppointment.RequiredAttendees[0] = attendee;

                // No Mailbox is given, so the item is saved in the calendar of the account whose
                // credential is used.
                DistinguishedFolderIdType calendar = new DistinguishedFolderIdType()
                {
                    Id = DistinguishedFolderIdNameType.calendar
                };

                NonEmptyArrayOfAllItemsType items = new NonEmptyArrayOfAllItemsType()
                {
                    Items = new ItemType[1] { newAppointment }
                };

                // SendOnlyToAll sends the invitations to the attendees without keeping a copy in
                // Sent Items.
                CreateItemType createRequest = new CreateItemType
                {
                    SendMeetingInvitations = CalendarItemCreateOrDeleteOperationType.SendOnlyToAll,
                    SendMeetingInvitationsSpecified = true,
                    SavedItemFolderId = new TargetFolderIdType()
                    {
                        Item = calendar
                    },
                    Items = items
                };
                ExchangeServiceBinding binding = GetService(appointmentRequest.Credential, appointmentRequest.ServiceUrl);
                CreateItemResponseType response = binding.CreateItem(createRequest);
                // An error in any per-item response message is reported as a failed result.
                ResponseMessageType itemError = GetItemError(response);
                if (itemError != null)
                {
                    result.Success = false;
                    result.Message = itemError.MessageText;
                    return result;
                }
                result.Success = true;
                result.Message = "The appointment has been booked.";
            }
            catch (Exception ex)
            {
                // Exceptions from IsBusy, the network or the server all end here as an
                // unsuccessful result with the exception message.
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Instead of creating a calendar entry, sends a plain-text message to BookingAgentEmail
        /// whose body is built by GetBodyFromRequest.
        /// </summary>
        protected override AppointmentResponse OnBookViaAgent(AppointmentRequest appointmentRequest)
        {
            AppointmentResponse result = new AppointmentResponse();
            try
            {
                // SendAndSaveCopy sends the message and stores a copy in the SavedItemFolderId
                // folder, which is set to Sent Items just below.
                CreateItemType request = new CreateItemType
                                                           {
                                                               MessageDisposition = MessageDispositionType.SendAndSaveCopy,
                                                               MessageDispositionSpecified = true,
                                                               SavedItemFolderId = new TargetFolderIdType(),
                                                               Items = new NonEmptyArrayOfAllItemsType()
                                                           };

                DistinguishedFolderIdType folder = new DistinguishedFolderIdType();
                folder.Id = DistinguishedFolderIdNameType.sentitems;
                request.SavedItemFolderId.Item = folder;

                MessageType meetingRequest = new MessageType();
                meetingRequest.Subject = "Meeting Request";
                meetingRequest.Body = new BodyType() { BodyType1 = BodyTypeType.Text, Value = GetBodyFromRequest(appointmentRequest) };
                meetingRequest.ItemClass = "IPM.Note";
                // Sender and the single recipient are both the agent address; CalendarId shows up
                // only in the success text and in whatever GetBodyFromRequest writes into the
                // body.
                meetingRequest.Sender = new SingleRecipientType { Item = new EmailAddressType { EmailAddress = appointmentRequest.BookingAgentEmail } };
                meetingRequest.ToRecipients = new EmailAddressType[1];
                meetingRequest.ToRecipients[0] = new EmailAddressType() { EmailAddress = appointmentRequest.BookingAgentEmail };
                meetingRequest.Sensitivity = SensitivityChoicesType.Normal;
                request.Items.Items = new ItemType[1];
                request.Items.Items[0] = meetingRequest;

                ExchangeServiceBinding binding = GetService(appointmentRequest.Credential, appointmentRequest.ServiceUrl);
                CreateItemResponseType response = binding.CreateItem(request);
                ResponseMessageType itemError = GetItemError(response);
                if (itemError != null)
                {
                    result.Success = false;
                    result.Message = itemError.MessageText;
                    return result;
                }

                result.Success = true;
                // Success here means only that the server accepted the message for sending, not
                // that any appointment exists yet.
                result.Message = string.Format("The appointment request for {0} has been sent to the booking agent ({1}).", 
                    appointmentRequest.CalendarId, appointmentRequest.BookingAgentEmail);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// The first per-item error message in the response, or null when every item succeeded.
        /// </summary>
        private static ResponseMessageType GetItemError(CreateItemResponseType response)
        {
            // Messages are checked in order and only the first error is returned; warnings count
            // as success because only ResponseClassType.Error is matched.
            foreach (ResponseMessageType message in response.ResponseMessages.Items)
            {
                if (message.ResponseClass == ResponseClassType.Error)
                {
                    return message;
                }
            }
            return null;
        }

        private ExchangeServiceBinding GetService(NetworkCredential credential, string serviceUrl)
        {
            // A new binding is built on every call and nothing is cached; the URL and credential
            // are used exactly as passed in.
            return new ExchangeServiceBinding()
            {
                Url = serviceUrl,
                Credentials = credential
            };
        }
    }
}
