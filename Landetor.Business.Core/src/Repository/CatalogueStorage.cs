using System.IO;
using System.Xml.Linq;
using ISPrism.ViewModel.Common;
using Landetor.Model.DTO.Core;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Driver;
using NHibernate.Mapping.ByCode;
using NHibernate.Tool.hbm2ddl;

namespace Landetor.Business.Core.Repository
{
    /// <summary>
    /// The catalogue database: PostgreSQL through NHibernate. Configure brings the schema up to
    /// the mappings, adds the rows of CatalogueSeed.xml that are missing and registers the session
    /// factory with SessionHelper.UnitOfWorkFactory under <see cref="SessionFactoryName"/>.
    /// </summary>
    public static class CatalogueStorage
    {
        /// <summary>
        /// The name of the catalogue's session factory, which every repository gives as its
        /// SessionFactoryName.
        /// </summary>
        public const string SessionFactoryName = "Landetor";

        public static void Configure(string connectionString)
        {
            Configuration configuration = new Configuration();
            configuration.DataBaseIntegration(db =>
            {
                db.Dialect<PostgreSQL83Dialect>();
                db.Driver<NpgsqlDriver>();
                db.ConnectionString = connectionString;
            });
            ModelMapper mapper = new ModelMapper();
            mapper.AddMappings(new[]
            {
                typeof(ProducerMapping), typeof(SprinklerMapping), typeof(SprinklerHeadMapping), typeof(DropDoseMapping),
                typeof(DripperMapping), typeof(ConnectorMapping), typeof(TubeMapping), typeof(ValveMapping)
            });
            configuration.AddMapping(mapper.CompileMappingForAllExplicitlyAddedEntities());

            SchemaUpdate schemaUpdate = new SchemaUpdate(configuration);
            schemaUpdate.Execute(false, true);
            if (schemaUpdate.Exceptions.Count > 0)
            {
                throw schemaUpdate.Exceptions[0];
            }
            ISessionFactory sessionFactory = configuration.BuildSessionFactory();
            SessionHelper.UnitOfWorkFactory.RegisterSessionFactory(SessionFactoryName, sessionFactory);
            applySeed();
        }

        /// <summary>
        /// Adds each dripper and drop dose of the data file whose id is not stored yet.
        /// </summary>
        private static void applySeed()
        {
            using (UnitOfWork unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(SessionFactoryName))
            using (Stream stream = typeof(CatalogueStorage).Assembly.GetManifestResourceStream(typeof(CatalogueStorage), "CatalogueSeed.xml"))
            {
                ISession session = unitOfWork.Session;
                XElement catalogue = XElement.Load(stream);
                foreach (XElement row in catalogue.Elements("dripper"))
                {
                    int id = (int)row.Attribute("id");
                    if (session.Get<Dripper>(id) == null)
                    {
                        session.Save(new Dripper { Id = id, Range = (double)row.Attribute("range") });
                    }
                }
                foreach (XElement row in catalogue.Elements("dropDose"))
                {
                    int id = (int)row.Attribute("id");
                    if (session.Get<DropDose>(id) == null)
                    {
                        session.Save(new DropDose { Id = id, Name = (string)row.Attribute("name") });
                    }
                }
            }
        }
    }
}
