using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.Globalization;
using System.Threading;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using Landetor.Business.Core.Repository;
using Landetor.Common.Events;
using Landetor.Common.ViewModel;

namespace Landetor.Shell
{
    /// <summary>
    /// Puts the program's parts into the MEF catalog, creates and shows the shell window, then
    /// initialises every module and tells the parts the culture to use.
    /// </summary>
    public class Bootstrapper : MefBootstrapper
    {
        protected override void ConfigureAggregateCatalog()
        {
            base.ConfigureAggregateCatalog();
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Bootstrapper).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Landetor.Common.Designer.Scene.Scene).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Landetor.Business.Core.Placing.SprinklerPlacingService).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Landetor.Module.DesignerModule.DesignerModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Landetor.Module.EquipmentModule.EquipmentModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Landetor.Module.GeneratorModule.GeneratorModule).Assembly));
        }

        protected override DependencyObject CreateShell()
        {
            return Container.GetExportedValue<Shell>();
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();
            Application.Current.MainWindow = (Window)Shell;
            Application.Current.MainWindow.Show();
        }

        /// <summary>
        /// The catalogue storage (from the "Landetor" connection string of App.config) and the
        /// view model maps are set up before any module reads the catalogue.
        /// </summary>
        protected override void InitializeModules()
        {
            CatalogueStorage.Configure(ConfigurationManager.ConnectionStrings["Landetor"].ConnectionString);
            ViewModelMaps.Configure();
            base.InitializeModules();

            var culture = new CultureInfo("pl-PL");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            Container.GetExportedValue<IEventAggregator>().GetEvent<CultureChangedEvent>().Publish(culture);
        }
    }
}
