/*
 * Tests the catalogue repositories and the view model lists built on them against the database the
 * class fixture configures. xUnit makes a new instance, with new repositories, for each test, and
 * its constructor empties the catalogue tables first, so every test starts with no producers,
 * sprinklers, heads, connectors, tubes or valves. Adds run both inside and outside a unit of work,
 * the way the various view models call them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ISPrism.ViewModel.Common;
using Landetor.Business.Core.Repository;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;
using Xunit;

namespace Landetor.Tests
{
    /// <summary>
    /// Classes in the same named collection never run in parallel with each other, so no other test
    /// can fill or empty these tables while one of these runs.
    /// </summary>
    [Collection("CatalogueStorage")]
    public class CatalogueStorageTests : IClassFixture<CatalogueStorageFixture>
    {
        private readonly ProducerRepository _producers = new ProducerRepository();
        private readonly SprinklerRepository _sprinklers = new SprinklerRepository();
        private readonly SprinklerHeadRepository _heads = new SprinklerHeadRepository();
        private readonly DropDoseRepository _dropDoses = new DropDoseRepository();
        private readonly DripperRepository _drippers = new DripperRepository();
        private readonly ConnectorRepository _connectors = new ConnectorRepository();
        private readonly TubeRepository _tubes = new TubeRepository();
        private readonly ValveRepository _valves = new ValveRepository();

        /// <summary>
        /// Runs before every test. The fixture's deletes do not touch drop doses or drippers, so
        /// tests can read rows already stored there (GetAllOrdered()[0], GetAll()[0], GetById(1)).
        /// </summary>
        public CatalogueStorageTests(CatalogueStorageFixture fixture)
        {
            fixture.Clean();
        }

        /// <summary>
        /// Disposing the returned unit of work ends it; each using block below groups the calls
        /// made inside it.
        /// </summary>
        private static UnitOfWork UnitOfWork()
        {
            return SessionHelper.UnitOfWorkFactory.GetUnitOfWork(CatalogueStorage.SessionFactoryName);
        }

        [Fact]
        public async Task SprinklerWithHeadIsLoadedInFullOutsideTheUnitOfWorkAndOnAWorkerThread()
        {
            // Declared outside the using block so that its Id and Producer can be read after the
            // unit of work has ended.
            Sprinkler sprinkler;
            // As AddProducerVM and AddSprinklerVM: each add in a unit of work.
            using (UnitOfWork())
            {
                Producer producer = _producers.AddProducer("Hunter", "hunter.example");
                sprinkler = _sprinklers.AddSprinkler("PGP", "rotor", SprinklerType.Rotor, 40, producer.Id, ConnectorSize.FI75);
            }
            DropDose dropDose = _dropDoses.GetAllOrdered()[0];
            // As AddSprinklerHeadVM: no unit of work open.
            SprinklerHead head = _heads.AddSprinklerHead("PGP-4", 180, 9.5, 2.5, 0.4, 3, sprinkler.Producer.Id, sprinkler.Id, dropDose.Id);
            Assert.NotNull(head);

            // As the sprinkler generator: read on a worker thread, no unit of work.
            Sprinkler loaded = await Task.Run(() => _sprinklers.GetById(sprinkler.Id));
            // Every navigation read below runs after GetById has returned, so the producer, the
            // heads and each head's drop dose, sprinkler and producer have to be usable outside
            // any session.
            SprinklerHead loadedHead = loaded.AvailableHeads.Single();
            Assert.Equal("Hunter", loaded.Producer.Name);
            Assert.Equal(new[] { 9.5, 180 }, new[] { loadedHead.Range, loadedHead.Angle });
            Assert.Equal(dropDose, loadedHead.DropDose);
            Assert.Equal(loaded.Id, loadedHead.Sprinkler.Id);
            Assert.Equal("Hunter", loadedHead.Producer.Name);
            // An unknown id gives null, not an exception.
            Assert.Null(_sprinklers.GetById(Guid.NewGuid()));
            Assert.True(_drippers.GetAll()[0].Range > 0);
        }

        [Fact]
        public void GetByCriteriaTakesNoneAsAnyAndFiltersByTheValuesSet()
        {
            Producer hunter, toro;
            Sprinkler pgp, spray;
            using (UnitOfWork())
            {
                hunter = _producers.AddProducer("Hunter", null);
                toro = _producers.AddProducer("Toro", null);
                pgp = _sprinklers.AddSprinkler("PGP", null, SprinklerType.Rotor, 40, hunter.Id, ConnectorSize.FI75);
                spray = _sprinklers.AddSprinkler("Spray", null, SprinklerType.Sprinkler, 10, toro.Id, ConnectorSize.FI50);
                _heads.AddSprinklerHead("PGP-4", 180, 9, 2.5, 0.4, 3, hunter.Id, pgp.Id, 1);
                _heads.AddSprinklerHead("Spray-8", 90, 2.4, 2, 0.2, 1, Guid.Empty, spray.Id, 0);
                _connectors.AddConnector("Kolanko 25", 2, hunter.Id, 25, 25, ConnectorType.Kolanko, ConnectorSize.Unknown);
                _connectors.AddConnector("Trójnik 25", 3, toro.Id, 25, 32, ConnectorType.Trojnik, ConnectorSize.FI50);
                _tubes.AddTube("PE 25", 1.5, 25, hunter.Id);
                _tubes.AddTube("PE 32", 2, 32, Guid.Empty);
                _valves.AddValve("DV 100", 90, hunter.Id);
                _valves.AddValve("PGV", 80, toro.Id);
            }

            // Null name, zero type, Guid.Empty producer and ConnectorSize.Unknown all mean "any",
            // so both sprinklers come back, PGP first.
            Assert.Equal(new[] { "PGP", "Spray" }, _sprinklers.GetByCriteria(null, 0, Guid.Empty, ConnectorSize.Unknown).Select(s => s.Name));
            Assert.Equal("PGP", _sprinklers.GetByCriteria("", SprinklerType.Rotor, Guid.Empty, ConnectorSize.NONE).Single().Name);
            // "spr" matches "Spray" although the case differs, so the name filter ignores case.
            Assert.Equal("Spray", _sprinklers.GetByCriteria("spr", 0, Guid.Empty, 0).Single().Name);
            Assert.Equal(2, _heads.GetByCriteria(null, 0, Guid.Empty, Guid.Empty, 0).Count);
            Assert.Equal("Spray-8", _heads.GetByCriteria(null, 90, Guid.Empty, Guid.Empty, 0).Single().Name);
            // The last argument filters by drop dose id: only PGP-4 was added with id 1; Spray-8
            // was added with 0.
            Assert.Equal("PGP-4", _heads.GetByCriteria(null, 0, Guid.Empty, Guid.Empty, 1).Single().Name);
            // As GenerateSectionsVM calls it: named subsets of the filters.
            Assert.Equal(2, _connectors.GetByCriteria().Count);
            Assert.Equal("Trójnik 25", _connectors.GetByCriteria(tubeOutDiameter: 32).Single().Name);
            // The test expects a filter by TwoOutputJoint to find the connector that was added as
            // Kolanko.
            Assert.Equal("Kolanko 25", _connectors.GetByCriteria(connectorType: ConnectorType.TwoOutputJoint).Single().Name);
            Assert.Equal(2, _tubes.GetByCriteria(null, Guid.Empty, 0).Count);
            // Filtering tubes by Hunter's id leaves only PE 25, since PE 32 was added with
            // Guid.Empty as its producer.
            Assert.Equal("PE 25", _tubes.GetByCriteria(null, hunter.Id, 0).Single().Name);
            Assert.Equal(2, _valves.GetByCriteria(null, Guid.Empty).Count);
            Assert.Equal("PGV", _valves.GetByCriteria("pg", Guid.Empty).Single().Name);
        }

        [Fact]
        public void UpdateReplacesTheFieldsAndUnknownIdsGiveNull()
        {
            // Added outside any unit of work; the update below then runs inside one.
            Producer hunter = _producers.AddProducer("Hunter", null);
            Connector connector = _connectors.AddConnector("Kolanko", 2, hunter.Id, 25, 25, ConnectorType.Kolanko, ConnectorSize.Unknown);

            using (UnitOfWork())
            {
                // Passing Guid.Empty as the producer clears it, which is why stored.Producer is
                // null further down.
                Assert.NotNull(_connectors.UpdateConnector(connector.Id, "Kolanko 32", 2.5, Guid.Empty, 32, 32, ConnectorType.Kolanko, ConnectorSize.FI50));
                Assert.Null(_connectors.UpdateConnector(Guid.NewGuid(), "x", 1, Guid.Empty, 1, 1, ConnectorType.Unknown, ConnectorSize.Unknown));
                // An unknown producer id gives null and leaves the connector as it was: the stored
                // values checked below are still those from the first update.
                Assert.Null(_connectors.UpdateConnector(connector.Id, "x", 1, Guid.NewGuid(), 1, 1, ConnectorType.Unknown, ConnectorSize.Unknown));
                // Adds that name an unknown producer return null and store nothing, so tubes and
                // sprinklers stay empty.
                Assert.Null(_tubes.AddTube("PE 25", 1.5, 25, Guid.NewGuid()));
                Assert.Null(_sprinklers.AddSprinkler("PGP", null, SprinklerType.Rotor, 40, Guid.NewGuid(), ConnectorSize.FI75));
            }

            Connector stored = _connectors.GetById(connector.Id);
            Assert.Equal(new object[] { "Kolanko 32", 2.5, 32.0, ConnectorSize.FI50 }, new object[] { stored.Name, stored.Price, stored.TubeInDiameter, stored.ConnectorSize });
            Assert.Null(stored.Producer);
            Assert.Empty(_tubes.GetAll());
            Assert.Empty(_sprinklers.GetAll());
        }

        [Fact]
        public void DeletingAProducerThatASprinklerRefersToKeepsBoth()
        {
            Producer hunter = _producers.AddProducer("Hunter", null);
            Sprinkler pgp = _sprinklers.AddSprinkler("PGP", null, SprinklerType.Rotor, 40, hunter.Id, ConnectorSize.FI75);

            // Deleting a producer that a sprinkler still refers to leaves both rows in place, and
            // the sprinkler's producer still reads back.
            using (UnitOfWork())
            {
                _producers.DeleteById(hunter.Id);
            }
            Assert.Equal(hunter.Id, _sprinklers.GetById(pgp.Id).Producer.Id);
            Assert.NotNull(_producers.GetById(hunter.Id));

            // Once the sprinkler is gone within the same unit of work, deleting the producer
            // removes it.
            using (UnitOfWork())
            {
                _sprinklers.DeleteById(pgp.Id);
                _producers.DeleteById(hunter.Id);
            }
            Assert.Empty(_producers.GetAll());
        }

        [Fact]
        public void GetListMapsTheStoredValuesAndTheEnumNames()
        {
            Producer hunter = _producers.AddProducer("Hunter", "hunter.example");
            Sprinkler pgp = _sprinklers.AddSprinkler("PGP", "rotor", SprinklerType.Sprinkler, 40, hunter.Id, ConnectorSize.FI50);
            _heads.AddSprinklerHead("PGP-4", 180, 9, 2.5, 0.4, 3, hunter.Id, pgp.Id, 1);
            _connectors.AddConnector("Trójnik", 3, hunter.Id, 25, 32, ConnectorType.Trojnik, ConnectorSize.FI75);

            // GetList takes the session factory name and a loader delegate; the Single() calls
            // expect exactly the one row each test added.
            SprinklerVM sprinkler = SprinklersVM.GetList(_sprinklers.SessionFactoryName, () => _sprinklers.GetAll()).Single();
            Assert.Equal(new object[] { pgp.Id, "PGP", "rotor", 40.0, "Hunter" },
                new object[] { sprinkler.Id, sprinkler.Name, sprinkler.Comments, sprinkler.Price, sprinkler.Producer.Name });
            // The enum values stored with the sprinkler come back as display names: Sprinkler as
            // the first name here and FI50 as "1/2'".
            Assert.Equal(new[] { "Głowica deszczująca", "1/2'" }, new[] { sprinkler.SprinklerType.Name, sprinkler.ConnectorSize.Name });

            ConnectorVM connector = ConnectorsVM.GetList(_connectors.SessionFactoryName, () => _connectors.GetAll()).Single();
            Assert.Equal(new[] { "Trójnik", "3/4'" }, new[] { connector.ConnectorType.Name, connector.ConnectorSize.Name });
            // The connector was added as Trojnik, and the view model is expected to report
            // ThreeOutputJoint.
            Assert.Equal(ConnectorType.ThreeOutputJoint, connector.ConnectorType.ConnectorType);

            SprinklerWithHeadsVM withHeads = SprinklersWithHeadsListVM.GetList(_sprinklers.SessionFactoryName, () => _sprinklers.GetAll()).Single();
            Assert.Equal("PGP-4", withHeads.AvailableHeads.Single().Name);
            SprinklerHeadPartialVM head = LandetorEditableVM<SprinklerHeadPartialVM, SprinklerHead>.GetById(_heads.SessionFactoryName, () => _heads.GetAll()[0]);
            Assert.Equal(new[] { "Hunter", _dropDoses.GetById(1).Name }, new[] { head.ProducerName, head.DropDoseName });
            // A loader that returns null gives a null view model rather than an empty one.
            Assert.Null(ProducerVM.GetById(_producers.SessionFactoryName, () => _producers.GetById(Guid.NewGuid())));

            // Each enum value once, every one with a name.
            ConnectorTypesVM types = AutoMapper.Mapper.Map<ConnectorType[], ConnectorTypesVM>((ConnectorType[])Enum.GetValues(typeof(ConnectorType)));
            // Enum.GetValues yields one entry per name, so an underlying value shared by two names
            // would appear twice; Distinct reduces the expected list to one entry per value.
            Assert.Equal(Enum.GetValues(typeof(ConnectorType)).Cast<ConnectorType>().Distinct(), types.Select(t => t.ConnectorType));
            Assert.Equal("Rotor", AutoMapper.Mapper.Map<SprinklerType[], SprinklerTypesVM>(new[] { SprinklerType.Rotor }).Single().Name);
        }
    }
}
