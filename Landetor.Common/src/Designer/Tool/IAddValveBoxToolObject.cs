/*
 * Exposes the valve id and position of the add-valve-box tool, with change notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    public interface IAddValveBoxToolObject : INotifyPropertyChanged, IToolObject
    {
        Guid ValveId { get; }

        Point Position { get; }
    }
}
