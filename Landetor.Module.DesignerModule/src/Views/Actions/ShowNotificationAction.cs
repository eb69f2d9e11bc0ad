using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Landetor.Module.DesignerModule.Views.Actions
{
    /// <summary>
    /// Answers a notification request: shows its content under its title in a message box and
    /// calls back once the box is closed.
    /// </summary>
    public class ShowNotificationAction : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            var args = parameter as InteractionRequestedEventArgs;
            if (args == null)
                return;

            MessageBox.Show(System.Convert.ToString(args.Context.Content), args.Context.Title);

            args.Callback();
        }
    }
}
