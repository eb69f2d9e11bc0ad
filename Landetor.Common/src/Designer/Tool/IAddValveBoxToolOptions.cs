/*
 * Holds the valve id option of the add-valve-box tool, with change notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System;
    using System.ComponentModel;

    public interface IAddValveBoxToolOptions : INotifyPropertyChanged, IToolOptions
    {
        Guid ValveId { get; set; }
    }
}
