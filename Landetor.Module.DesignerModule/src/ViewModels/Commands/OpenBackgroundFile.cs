/*
 * Lets the user choose an image or PDF file and shows it as the scene background. Execute raises
 * the view model's open-file interaction request with a dialog context, and its callback hands the
 * chosen name to openFile. openFile loads the bitmap either directly or by converting a PDF
 * through the file source service, then assigns it to the scene background. Exceptions thrown
 * while loading are caught and discarded.
 */
using System;
using System.Windows.Input;
using ISPrism.ViewModel.Common.Interactivity;
using System.IO;
using System.Windows.Media.Imaging;
using CommonServiceLocator;
using Landetor.Common.FileSource;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
    /// <summary>
    /// Shows image background on scene and allows to open image file
    /// </summary>
    public class OpenBackgroundFile : ICommand
    {
        protected DesignerVM _viewModel;

        public OpenBackgroundFile(DesignerVM viewModel)
        {
            _viewModel =  viewModel;
        }

        #region ICommand Members


        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // The callback receives the dialog context after the interaction completes and
            // forwards only its FileName.
            _viewModel.OpenFileRequest.Raise(
                new OpenFileContext
                {
                    Title = "Wybierz plik tła",
                    Filter = "Pliki graficzne|*.jpg;*.png;*.gif|Pliki pdf|*.pdf|Wszystkie pliki|*.*",
                    DefaultExt = "*.jpg",
                }, call => openFile(call.FileName));
        }

        #endregion

        private void openFile(string fileName)
        {
            // An empty name or a path that does not exist on disk returns at once, so a dialog
            // closed without a selection changes nothing.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return;

            try
            {
                BitmapImage img = null;
                // The PDF path is chosen only by how the name ends, ignoring case, so "plan.PDF"
                // is converted rather than decoded as a bitmap.
                if (fileName.EndsWith("pdf", StringComparison.OrdinalIgnoreCase))
                {
                    IFileSourceService fsService = ServiceLocator.Current.GetInstance<IFileSourceService>();
                    img = fsService.ConvertPDF2Jpeg(fileName);
                }
                else
                {

                    img = new BitmapImage();
                    img.BeginInit();
                    img.UriSource = new Uri(fileName, UriKind.Absolute);
                    // OnLoad reads the whole file during EndInit, so the bitmap no longer needs
                    // the file once loading finishes.
                    img.CacheOption = BitmapCacheOption.OnLoad;
                    img.EndInit();
                    // Freezing makes the bitmap read-only so it can be used from other threads.
                    img.Freeze();
                }
                // Assignment is the last step, so the background is replaced only when loading
                // succeeded.
                _viewModel.Scene.SceneBackground.BackgroundImage = img;
            }
            catch (Exception)
            {
            }

        }
    }
}
