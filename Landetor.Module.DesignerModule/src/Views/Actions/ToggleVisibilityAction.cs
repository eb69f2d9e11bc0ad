/*
 * Toggles its target element between Collapsed and Visible each time its trigger fires.
 */
using System.Windows.Interactivity;
using System.Windows;

namespace Landetor.Module.DesignerModule.Views.Actions
{
    public class ToggleVisibilityAction : TargetedTriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            // Hidden counts as shown here, so a Hidden target becomes Collapsed rather than
            // Visible.
            if (this.Target.Visibility == Visibility.Collapsed)
            {
                this.Target.Visibility = Visibility.Visible;
            }
            else
            {
                this.Target.Visibility = Visibility.Collapsed;
            }
        }
    }
}
