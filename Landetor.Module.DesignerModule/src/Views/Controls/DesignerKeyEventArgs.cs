/*
 * Carries a designer key press to tools: the pressed key plus the scene object that was selected,
 * both filled in by whoever raises the event.
 */
using System;
using System.Windows;
using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;
using System.Windows.Input;

namespace Landetor.Module.DesignerModule.Views.Controls
{
    public class DesignerKeyEventArgs : EventArgs, IDesignerKeyEventArgs
    {
        #region IDesignerKeyEventArgs Members

        public ISceneObject SelectedSceneObject { get; set; }

        public Key Key { get; set; }

        #endregion
    }
}
