// Stand-in for Prism 4 MEF extensions (Microsoft.Practices.Prism.MefExtensions), written for this project from its callers.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Starts the program: the catalog (filled by <see cref="ConfigureAggregateCatalog"/>), the
    /// container with a RegionManager (as IRegionManager), an EventAggregator (as IEventAggregator)
    /// and a service locator over the container (as IServiceLocator, and as
    /// ServiceLocator.Current); then the shell, whose regions join that region manager; then every
    /// exported module's Initialize.
    /// </summary>
    public abstract class MefBootstrapper
    {
        protected AggregateCatalog AggregateCatalog { get; set; }

        protected CompositionContainer Container { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            AggregateCatalog = new AggregateCatalog();
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);

            IRegionManager regionManager = new RegionManager();
            IServiceLocator serviceLocator = new MefServiceLocatorAdapter(Container);
            CompositionBatch batch = new CompositionBatch();
            batch.AddExportedValue<IRegionManager>(regionManager);
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue<IServiceLocator>(serviceLocator);
            Container.Compose(batch);

            ServiceLocator.SetLocatorProvider(() => serviceLocator);
            RegionManager.DefaultRegionManager = regionManager;

            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, regionManager);
                InitializeShell();
            }
            InitializeModules();
        }

        /// <summary>
        /// Adds the program's assemblies to <see cref="AggregateCatalog"/>.
        /// </summary>
        protected virtual void ConfigureAggregateCatalog()
        {
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void InitializeModules()
        {
            foreach (IModule module in Container.GetExportedValues<IModule>())
            {
                module.Initialize();
            }
        }
    }
}
