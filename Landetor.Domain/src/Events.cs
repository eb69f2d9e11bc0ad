/*
 * Declares the calendar-changed event delegate and the Running, Stopped and Paused states for two
 * monitors.
 */
namespace Landetor.Domain
{
    public delegate void CalendarChangedEventHandler(
        object sender, CalendarChangedEventArgs e);

    public enum CalendarMonitorStatus
    {
        Running, Stopped, Paused
    }

    public enum InvalidLogonMonitorStatus
    {
        Running, Stopped, Paused
    }
}
