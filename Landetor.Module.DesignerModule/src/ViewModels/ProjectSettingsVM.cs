/*
 * View model for project settings that receives the scene through MEF constructor injection and
 * exposes it read-only for binding.
 */
using System.ComponentModel.Composition;
using CommonServiceLocator;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.ViewModels
{
    [Export]
    public class ProjectSettingsVM : NotificationObject
    {
        private IScene          _scene;

        public IScene Scene
        {
            get { return _scene; }
        }

        [ImportingConstructor]
        public ProjectSettingsVM(IScene scene)
        {
            _scene = scene;
        }
    }
}
