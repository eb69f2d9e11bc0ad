/*
 * Routes the window's ribbon clicks straight to the shared IScene. Close buttons deactivate every
 * view in the region named by their Tag, and Cancel broadcasts CancelParallelOperationEvent. The
 * busy overlay and wait cursor follow the flag carried by AppBusyEvent.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Events;

namespace Landetor.Shell
{
    /// <summary>
    /// The main window: the ribbon, the main region and the dialog regions the modules navigate
    /// into. It shows the program busy while AppBusyEvent says so and offers New, Open and Save of
    /// the scene.
    /// </summary>
    [Export]
    public partial class Shell : RibbonWindow
    {
        private const string SceneFileFilter = "Projekt (*.xml)|*.xml";

        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IScene _scene;

        [ImportingConstructor]
        public Shell(IRegionManager regionManager, IEventAggregator eventAggregator, IScene scene)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _scene = scene;
            InitializeComponent();

            // Dispatcher.Invoke applies the change on the window's thread whatever thread
            // publishes. A null Cursor drops the wait cursor so the inherited one applies again.
            _eventAggregator.GetEvent<AppBusyEvent>().Subscribe(busy => Dispatcher.Invoke(() =>
            {
                busyOverlay.Visibility = busy ? Visibility.Visible : Visibility.Collapsed;
                Cursor = busy ? Cursors.Wait : null;
            }));
        }

        private void NewScene_Click(object sender, RoutedEventArgs e)
        {
            _scene.NewScene();
        }

        private void OpenScene_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = SceneFileFilter };
            // ShowDialog returns a nullable bool, and only true opens the file, so a cancelled
            // dialog does nothing.
            if (dialog.ShowDialog(this) == true)
                _scene.OpenFile(dialog.FileName, false);
        }

        private void SaveScene_Click(object sender, RoutedEventArgs e)
        {
            // With DefaultExt set, a name typed without an extension is saved with .xml.
            var dialog = new SaveFileDialog { Filter = SceneFileFilter, DefaultExt = ".xml" };
            if (dialog.ShowDialog(this) == true)
                _scene.SaveToFile(dialog.FileName, false);
        }

        private void CloseDialog_Click(object sender, RoutedEventArgs e)
        {
            // The sender's Tag must hold the region name as a string, or the cast throws.
            IRegion region = _regionManager.Regions[(string)((FrameworkElement)sender).Tag];
            // ActiveViews is copied first because Deactivate changes it during the loop. The views
            // stay in the region, only deactivated.
            foreach (object view in region.ActiveViews.ToList())
                region.Deactivate(view);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            _eventAggregator.GetEvent<CancelParallelOperationEvent>().Publish(true);
        }
    }
}
