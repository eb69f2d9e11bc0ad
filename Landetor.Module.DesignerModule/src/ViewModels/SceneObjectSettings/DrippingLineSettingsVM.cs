/*
 * Settings view model for a dripping line, built on the generic path-object settings base. When
 * the edited object is replaced, the DrippingLineVariantChanged handler moves from the old object
 * to the new one. When the variant changes, the point-collection listener moves from the old point
 * list to the new one, and sceneObjectChanged runs. That method adds notifications for the derived
 * LineLength and HasManyVariants on top of the base notifications. The two commands step the
 * current variant forward or back and do nothing when no object is set.
 */
using Landetor.Common.Designer.Scene;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using Landetor.Common.Designer;
using System.Collections.ObjectModel;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    public class DrippingLineSettingsVM : PathObjectSettingsBaseVM<IDrippingLine>
    {
        public override ISceneObject SceneObject
        {
            get { return base.SceneObject; }
            set
            {
                // Unsubscribe before the base setter replaces _sceneObject; otherwise the previous
                // line would keep calling into this view model.
                if (_sceneObject != null)
                    _sceneObject.DrippingLineVariantChanged -= _sceneObject_DrippingLineVariantChanged;

                base.SceneObject = value;

                if (_sceneObject != null)
                    _sceneObject.DrippingLineVariantChanged += _sceneObject_DrippingLineVariantChanged;
            }
        }

        void _sceneObject_DrippingLineVariantChanged(ObservableCollection<Point> oldVariant, ObservableCollection<Point> newVariant)
        {
            if (oldVariant != null)
                oldVariant.CollectionChanged -= Points_CollectionChanged;

            if (newVariant != null)
                newVariant.CollectionChanged += Points_CollectionChanged;

            // Refresh after switching variants, because the points behind LineLength were replaced
            // as a whole, not edited one by one.
            sceneObjectChanged();
        }

        public double LineLength
        {
            get
            {
                if (_sceneObject == null)
                    return 0;

                return Utils.PathLength(_sceneObject.Points);
            }
        }

        public bool HasManyVariants
        {
            get
            {
                if (_sceneObject == null)
                    return false;

                // True only for two or more variants: VariantsCount 1 gives false, 2 gives true.
                return _sceneObject.VariantsCount > 1;
            }
        }

        public ICommand NextVariantCommand
        {
            get;
            private set;
        }

        public ICommand PrevVariantCommand
        {
            get;
            private set;
        }

        public DrippingLineSettingsVM()
        {
            createCommands();
        }

        private void createCommands()
        {
            NextVariantCommand = new DelegateCommand(() =>
            {
                if(_sceneObject == null)
                    return;

                _sceneObject.SetNextVariantAsCurrent();
            });

            PrevVariantCommand = new DelegateCommand(() =>
            {
                if(_sceneObject == null)
                    return;

                _sceneObject.SetPrevVariantAsCurrent();
            });
        }

        protected override void sceneObjectChanged()
        {
            base.sceneObjectChanged();

            RaisePropertyChanged(() => LineLength);
            RaisePropertyChanged(() => HasManyVariants);
        }
    }
}
