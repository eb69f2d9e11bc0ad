using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Win32;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using ISPrism.ViewModel.Common.Interactivity;

namespace Landetor.Module.DesignerModule.Views.Actions
{
    /// <summary>
    /// Answers an open-file request: shows a file dialog with the context's title, filter and
    /// default extension, puts the chosen path in FileName and calls back. A cancelled dialog
    /// calls back with FileName left empty.
    /// </summary>
    public class OpenFileDialogAction : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            var args = parameter as InteractionRequestedEventArgs;
            if (args == null)
                return;

            var context = args.Context as OpenFileContext;
            if (context != null)
            {
                var dialog = new OpenFileDialog
                {
                    Title = context.Title,
                    Filter = context.Filter,
                    DefaultExt = context.DefaultExt
                };
                if (dialog.ShowDialog() == true)
                {
                    context.FileName = dialog.FileName;
                }
            }

            args.Callback();
        }
    }
}
