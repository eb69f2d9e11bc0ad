using System.ComponentModel.Composition;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Input;
using System.Windows;
using Landetor.Common.Designer.Tool.Resources;
using CommonServiceLocator;
using System.Windows.Input;

namespace Landetor.Common.Designer.Tool
{
    /// <summary>
    /// Defines tool class ToolParcel - used to create new parcel on scene.
    /// </summary>
    [Export(typeof(ITool))]
    public class ToolParcel : ToolBase
    {
        /// <summary>
        /// Returns tool's name.
        /// </summary>
        public override string Name
        {
            // The name and description come from the tool resource strings, so they follow the
            // current resource culture.
            get { return ToolsStrings.ToolParcelName; }
        }

        /// <summary>
        /// Returns parcel's description.
        /// </summary>
        public override string Description
        {
            get { return ToolsStrings.ToolParcelDescription; }
        }

        /// <summary>
        /// Set icon to the tool.
        /// </summary>
        public override string IconUri
        {
            get { return "/Landetor.Common;component/Resource/Image/Marker_16x16.png"; }
        }

        /// <summary>
        /// Set short-cut for the tool.
        /// </summary>
        public override Key ShortcutKey
        {
            get { return Key.P; }
        }

        /// <summary>
        /// Sets Parcel tool to unavailable.
        /// </summary>
        public override bool IsAvailable
        {
            // This tool always reports itself as unavailable, whatever its other settings.
            get { return false; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ToolParcel()
            : base()
        {

        }

        /// <summary>
        /// Default mouse left button up mouse event handler.
        /// </summary>
        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            // The input handlers below add nothing to the base behaviour; they only pass the call
            // on.
            base.HandleMouseLeftButtonUp(scene, args);
        }

        /// <summary>
        /// Default mouse move event handler.
        /// </summary>
        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);
        }

        /// <summary>
        /// Default mouse right button up event handler.
        /// </summary>
        public override void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseRightButtonUp(scene, args);
        }

        /// <summary>
        /// Default activation event handler.
        /// </summary>
        public override void Activated(IScene scene)
        {
            // Activation sets no designer tool object here, unlike tools that draw a preview.
            base.Activated(scene);
        }
    }
}
