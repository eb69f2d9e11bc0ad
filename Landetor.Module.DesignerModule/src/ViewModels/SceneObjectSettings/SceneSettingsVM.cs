/*
 * Settings view model for the scene as a whole, holding the scene passed in by MEF. It listens to
 * the sprinkler, flower bed, section and dripping line collections. A change in any of them raises
 * a property change for Scene, so bindings that read through it re-evaluate.
 */
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer.Scene;
using System.ComponentModel.Composition;
using System.Collections.Specialized;
using Landetor.Common.Designer.Scene.Interfaces;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    public class SceneSettingsVM : NotificationObject
    {
        private IScene _scene;

        public IScene Scene { get { return _scene; } }

        [ImportingConstructor]
        public SceneSettingsVM(IScene scene)
        {
            _scene = scene;

            _scene.Sprinklers.CollectionChanged += Sprinklers_CollectionChanged;
            _scene.FlowerBeds.CollectionChanged += FlowerBeds_CollectionChanged;
            _scene.Sections.CollectionChanged += Sections_CollectionChanged;
            _scene.DrippingLines.CollectionChanged += DrippingLines_CollectionChanged;
        }

        private void DrippingLines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Scene is re-raised although its reference is unchanged, so bindings on paths through
            // it, such as Scene.Sprinklers.Count, read fresh values.
            RaisePropertyChanged(() => Scene);
        }

        private void Sections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => Scene);
        }

        private void FlowerBeds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => Scene);
        }

        private void Sprinklers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => Scene);
        }
    }
}
