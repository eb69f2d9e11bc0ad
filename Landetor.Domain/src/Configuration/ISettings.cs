namespace Landetor.Domain.Configuration
{
    /// <summary>
    /// Defines configuration.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Gets or sets a flag indicating whether or not a booking agent 
        /// should be used.
        /// </summary>
        /// <value>
        /// <c>true</c> if to use the booking agent; otherwise, <c>false</c>.
        /// </value>
        bool UseBookingAgent { get; set; }

        /// <summary>
        /// Gets or sets the booking agent's email address.
        /// </summary>
        /// <value>
        /// The booking agent email address.
        /// </value>
        string BookingAgentEmail { get; set; }

        /// <summary>
        /// Gets or sets the URI of the remote calendar provider's service end 
        /// point.
        /// </summary>
        /// <value>
        /// The remote calendar provider's service end point.
        /// </value>
        string CalendarProviderUri { get; set; }

        /// <summary>
        /// Gets or sets the user name used to access the remote calendar 
        /// provider's service end point.
        /// </summary>
        /// <value>
        /// The user name used to access the remote calendar provider.
        /// </value>
        string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password used to access the remote calendar 
        /// provider's service end point.
        /// </summary>
        /// <value>
        /// The password used to access the remote calendar provider.
        /// </value>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets how many times the invalid logon monitor should 
        /// attempt to download invalid logons from a remote calendar 
        /// provider.
        /// </summary>
        /// <value>
        /// How many times to attempt to download authorization information 
        /// from a remote calendar provider.
        /// </value>
        int RetryCount { get; set; }

        /// <summary>
        /// Gets or sets how long the invalid logon monitor should pause 
        /// before polling a remote calendar provider for invalid logons.
        /// </summary>
        /// <value>
        /// How long to wait before polling a remote calendar provider.
        /// </value>
        int RetryInterval { get; set; }

        /// <summary>
        /// Gets or sets how long a user will be locked out for after 
        /// exceeding the number of logon attempt allowed.
        /// </summary>
        /// <value>
        /// How long a user will be locked out for exceeding the invalid logon
        /// count.
        /// </value>
        int LockoutDuration { get; set; }

        /// <summary>
        /// Gets or sets the settings identifier.
        /// </summary>
        /// <value>
        /// The settings identifier.
        /// </value>
        int SettingsId { get; set; }

        /// <summary>
        /// Gets or sets the name of the assembly that a calendar provider 
        /// resides in.
        /// </summary>
        /// <value>
        /// The name of the calendar provider assembly.
        /// </value>
        string AssemblyName { get; set; }

        /// <summary>
        /// Gets or sets the type name of a calendar provider.
        /// </summary>
        /// <value>
        /// The calendar provider assembly type.
        /// </value>
        string AssemblyType { get; set; }

        /// <summary>
        /// Gets or sets the server time zone.
        /// </summary>
        /// <value>
        /// The server time zone.
        /// </value>
        string ServerTimeZone { get; set; }
    }
}
