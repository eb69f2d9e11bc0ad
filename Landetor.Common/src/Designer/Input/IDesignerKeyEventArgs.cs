/*
 * Carries a key event to designer tools, along with the currently selected scene object.
 */
namespace Landetor.Common.Designer.Input
{
    using System.Windows.Input;
    using Landetor.Common.Designer.Scene;

    public interface IDesignerKeyEventArgs
    {
        ISceneObject SelectedSceneObject { get; set; }
        Key Key { get; set; }
    }
}
