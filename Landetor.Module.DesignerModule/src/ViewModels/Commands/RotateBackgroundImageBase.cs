/*
 * Commands that rotate the scene's background image by a fixed step. The base class adds its
 * stored angle to BackgroundImageRotation on each Execute, and the two subclasses fix that step at
 * +90 and -90 degrees.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using Landetor.Common.Designer;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Input;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
    public abstract class RotateBackgroundImageBase : ICommand
    {
        protected DesignerVM _viewModel;
        protected double _angle;

        public RotateBackgroundImageBase( DesignerVM viewModel, double angle)
        {
            _viewModel = viewModel;
            _angle = angle;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            // The step is added to the current rotation, so two right rotations starting from 0
            // request 90 and then 180.
            _viewModel.Scene.SceneBackground.BackgroundImageRotation += _angle;
        }
    }

    public class RotateRightBackgroundImageBase : RotateBackgroundImageBase
    {
        /// <summary>
        /// A positive step turns right and the matching left command uses -90.
        /// </summary>
        public RotateRightBackgroundImageBase( DesignerVM viewModel )
            : base(viewModel, 90)
        {

        }
    }

    public class RotateLeftBackgroundImageBase : RotateBackgroundImageBase
    {
        public RotateLeftBackgroundImageBase(DesignerVM viewModel)
            : base(viewModel, -90)
        {

        }
    }
}
