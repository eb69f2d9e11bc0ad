/*
 * Defines a designer tool: its name, description, icon, shortcut key, options and availability,
 * plus handlers for mouse buttons, mouse movement and key release. Every handler receives the
 * scene it acts on, and Activated and Deactivated hooks also take the scene.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    using Landetor.Common.Designer.Input;
    using Landetor.Common.Designer.Scene;

    public interface ITool : INotifyPropertyChanged
    {
        string Name { get; }
        string Description { get; }
        string IconUri { get; }
        Key ShortcutKey { get; }

        string NameWithShortcutKey { get; }
        string NameWithDescription { get; }

        IToolOptions ToolOptions { get; }

        bool IsAvailable { get; }

        void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args);
        void HandleMouseLeftButtonDown(IScene scene, IDesignerMouseEventArgs args);
        void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args);
        void HandleMouseRightButtonDown(IScene scene, IDesignerMouseEventArgs args);
        void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args);

        /// <summary>
        /// Only key release is routed to tools; no key-down handler is declared.
        /// </summary>
        void HandleKeyUp(IScene scene, IDesignerKeyEventArgs args);

        void Activated(IScene scene);
        void Deactivated(IScene scene);
    }
}
