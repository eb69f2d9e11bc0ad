/*
 * Holds the scene author's name, phone and email, and notifies listeners when they change.
 */
namespace Landetor.Common.Designer.Scene
{
    using System.ComponentModel;

    public interface IAuthorInfo : INotifyPropertyChanged
    {
        string AuthorName { get; set; }
        string Phone { get; set; }
        string Email { get; set; }
    }
}
