/*
 * Settings view model for a ditch, exported through MEF, that adds a length computed from the
 * ditch's points and announces it again whenever the base class handles a new scene object.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    public class DitchSettingsVM : PathObjectSettingsBaseVM<IDitch>
    {
        public double DitchLength
        {
            get
            {
                // Zero when no object is set; otherwise recomputed from the points on every read,
                // never cached.
                if (_sceneObject == null)
                    return 0;
                return Utils.PathLength(_sceneObject.Points);
            }
        }

        public DitchSettingsVM()
            : base()
        {
            this.createCommands();
        }

        private void createCommands()
        {
        }

        #region Protected Methods

        protected override void sceneObjectChanged()
        {
 	         base.sceneObjectChanged();
             RaisePropertyChanged(() => DitchLength);
        }

        #endregion
    }
}
