/*
 * Trigger action that, when fired, navigates a named region to a named view, using the two names
 * set on it in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;


namespace Landetor.Module.DesignerModule.Views.ToolOptions
{
    public class OpenWindowAction : TriggerAction<FrameworkElement>
    {
        public string TargetRegionName { get; set; }
        public string ContentViewName { get; set; }

        protected override void Invoke(object parameter)
        {
            // The region manager is resolved from the global service locator on each invocation,
            // so the locator must be configured before the trigger first fires.
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>(); 
            
            regionManager.RequestNavigate(TargetRegionName, ContentViewName);
        }
    }
}
