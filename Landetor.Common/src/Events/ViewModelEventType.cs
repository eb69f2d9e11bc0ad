/*
 * Kinds of view model change. The values start at 1, so a default value of 0 matches no member.
 */
namespace Landetor.Common.Events
{
    public enum ViewModelEventType
    {
        Added = 1,
        Deleted = 2,
        Edited = 3,

        Add = Added,
        InsertObject = Added,
        Delete = Deleted,
        DeleteObject = Deleted,
        Edit = Edited,
        UpdateObject = Edited
    }
}
