using ISPrism.ViewModel.Common;
using Landetor.Business.Core.Repository;
using Landetor.Common.ViewModel;

namespace Landetor.Tests
{
    /// <summary>
    /// Configures the catalogue storage against the tests' database and the view model maps, as
    /// the shell's start does; Clean empties the tables the catalogue tests fill.
    /// </summary>
    public class CatalogueStorageFixture
    {
        // The tests' connection-string setting: the role and database that .ci/run creates.
        public const string ConnectionString = "Server=localhost;Port=5432;Database=landetor_test;User Id=landetor;Password=landetor";

        public CatalogueStorageFixture()
        {
            CatalogueStorage.Configure(ConnectionString);
            ViewModelMaps.Configure();
        }

        public void Clean()
        {
            using (UnitOfWork unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(CatalogueStorage.SessionFactoryName))
            {
                foreach (string entity in new[] { "SprinklerHead", "Sprinkler", "Connector", "Tube", "Valve", "Producer" })
                {
                    unitOfWork.Session.CreateQuery("delete from " + entity).ExecuteUpdate();
                }
            }
        }
    }
}
