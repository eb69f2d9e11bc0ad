/*
 * Drives the equipment catalogue's view models against real repositories over a shared database,
 * which the fixture empties before every test. A typical test builds a list view model first, then
 * adds an item through an add-dialog view model that shares the same EventAggregator. It then
 * checks that the list shows the item without being rebuilt. Rows are edited through the
 * BeginEdit/EndEdit pair a data grid uses, and the test reads the item back from the repository to
 * prove it was stored. Deletes go through the list's command. SceneCalls stands in for the
 * designer scene and records what the list tells it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Landetor.Business.Core.Repository;
using Landetor.Common.Designer.Scene;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;
using Landetor.Module.EquipmentModule.ViewModels;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Landetor.Tests
{
    // The catalogue tests share the database and empty it: they do not run in parallel.
    [Collection("CatalogueStorage")]
    public class EquipmentModuleTests : IClassFixture<CatalogueStorageFixture>
    {
        private readonly ProducerRepository _producers = new ProducerRepository();
        private readonly SprinklerRepository _sprinklers = new SprinklerRepository();
        private readonly ValveRepository _valves = new ValveRepository();
        private readonly SprinklerHeadRepository _heads = new SprinklerHeadRepository();
        private readonly DropDoseRepository _dropDoses = new DropDoseRepository();
        private readonly ConnectorRepository _connectors = new ConnectorRepository();
        private readonly TubeRepository _tubes = new TubeRepository();
        /// <summary>
        /// One aggregator is shared by every list and dialog in a test. Without it, a list could
        /// not learn of an item added by a separate dialog object.
        /// </summary>
        private readonly EventAggregator _events = new EventAggregator();

        public EquipmentModuleTests(CatalogueStorageFixture fixture)
        {
            // This runs before each test, because xUnit constructs the class per test while
            // creating the fixture only once. Every test therefore starts from an empty catalogue.
            fixture.Clean();
        }

        [Fact]
        public void ProducerAddedThroughTheDialogShowsInTheProducerList()
        {
            var list = new ProducersListVM(_producers, _events);
            var add = new AddProducerVM(_producers, _events) { ProducerName = "Hunter", ProducerWebsite = "hunter.example" };

            // The command's Execute returns a bool telling whether the item was stored.
            Assert.True(add.AddProducerCommand.Execute(null));
            Assert.Equal("hunter.example", list.Producers.Single(p => p.Name == "Hunter").Website);
        }

        [Fact]
        public void SprinklersFilterByTheChosenProducerAndTheBlankEntryShowsAll()
        {
            // The data is stored directly before the list is built, so the list reads it when it
            // is constructed.
            Producer hunter = _producers.AddProducer("Hunter", null);
            Producer toro = _producers.AddProducer("Toro", null);
            _sprinklers.AddSprinkler("PGP", null, SprinklerType.Rotor, 40, hunter.Id, ConnectorSize.FI75);
            _sprinklers.AddSprinkler("Spray", null, SprinklerType.Sprinkler, 10, toro.Id, ConnectorSize.FI50);
            // The scene is reached only by a row edit.
            var list = new SprinklersListVM(_sprinklers, _producers, _events, null);

            // The Id match picks the Toro entry. Filtering by it leaves only "Spray", the one
            // sprinkler stored with toro.Id.
            list.FilterSprinklerProducer = list.ProducersListWithEmpty.Single(p => p.Id == toro.Id);
            list.FilterSprinklersCommand.Execute(null);
            Assert.Equal("Spray", list.Sprinklers.Single().Name);

            // Index 0 of ProducersListWithEmpty is the blank entry. Filtering with it brings back
            // both sprinklers.
            list.FilterSprinklerProducer = list.ProducersListWithEmpty[0];
            list.FilterSprinklersCommand.Execute(null);
            Assert.Equal(2, list.Sprinklers.Count);
        }

        [Fact]
        public void ValveRowEditIsStoredAndDeleteRemovesTheRow()
        {
            Producer hunter = _producers.AddProducer("Hunter", null);
            // The valve is stored with Guid.Empty as its producer. The edit below gives it a real
            // one.
            Valve valve = _valves.AddValve("DV 100", 90, Guid.Empty);
            var list = new ValvesListVM(_valves, _producers, _events);
            ValveVM row = list.Valves.Single();

            // As the grid does when a row is committed.
            row.BeginEdit();
            row.Price = 95;
            // ProducersList holds only Hunter here, so Single() picks him.
            row.Producer = list.ProducersList.Single();
            row.EndEdit();
            // The valve is read back from the repository rather than from the row, to prove that
            // EndEdit wrote the change.
            Valve stored = _valves.GetById(valve.Id);
            Assert.Equal(95, stored.Price);
            Assert.Equal(hunter.Id, stored.Producer.Id);
            // The list's own edit event does not reload it.
            Assert.Same(row, list.Valves.Single());

            // The command takes the row as its parameter. It removes the valve both from storage
            // and from the list's collection.
            list.DeleteValveCommand.Execute(row);
            Assert.Null(_valves.GetById(valve.Id));
            Assert.Empty(list.Valves);
        }

        [Fact]
        public void AddIsTrueOnlyWhenTheRepositoryStoresTheValve()
        {
            var list = new ValvesListVM(_valves, _producers, _events);
            var add = new AddValveVM(_valves, _producers, _events) { ValveName = "DV 100", ValvePrice = 90 };

            // A producer that is not stored: the repository returns null.
            add.SelectedProducer = new ProducerVM { Id = Guid.NewGuid() };
            Assert.False(add.AddValveCommand.Execute(null));

            // With no producer selected, the add succeeds, so a producer is optional for a valve.
            add.SelectedProducer = null;
            Assert.True(add.AddValveCommand.Execute(null));
            Assert.Equal("DV 100", list.Valves.Single().Name);
        }

        [Fact]
        public void SprinklerHeadAddedThroughTheDialogIsEditedAndDeletedInTheList()
        {
            Producer hunter = _producers.AddProducer("Hunter", null);
            _sprinklers.AddSprinkler("PGP", null, SprinklerType.Rotor, 40, hunter.Id, ConnectorSize.FI75);
            var scene = new SceneCalls();
            // The proxy's transparent IScene is handed to the list. Row edits report to it, and
            // the call arguments can be checked afterwards.
            var list = new SprinklersHeadsListVM(_heads, _sprinklers, _producers, _dropDoses, _events, scene.Scene);
            var add = new AddSprinklerHeadVM(_heads, _sprinklers, _producers, _dropDoses, _events) { HeadName = "PGP-4", HeadAngle = 180, HeadRange = 9 };
            // The dialog's sprinkler list holds only the PGP sprinkler stored above.
            add.SelectedSprinkler = add.SprinklersList.Single();

            Assert.True(add.AddSprinklerHeadCommand.Execute(null));
            SprinklerHeadVM row = list.SprinklersHeads.Single();
            // The row resolves the sprinkler the head was added with, not just its id.
            Assert.Equal("PGP", row.Sprinkler.Name);

            row.BeginEdit();
            row.Range = 10.5;
            row.EndEdit();
            // Range 9 from the dialog became 10.5 after the edit and is stored.
            Assert.Equal(10.5, _heads.GetById(row.Id).Range);
            // The scene's sprinklers of that head take the new range and the sprinkler's type.
            Assert.Equal(new object[] { row.Id, 180.0, 0.0, 0.0, 10.5, row.Sprinkler.Id, SprinklerType.Rotor }, scene.Calls["UpdateSprinklersHeads"]);

            list.DeleteSprinklerHeadCommand.Execute(row);
            Assert.Null(_heads.GetById(row.Id));
            Assert.Empty(list.SprinklersHeads);
        }

        [Fact]
        public void ConnectorAddedThroughTheDialogIsEditedAndDeletedInTheList()
        {
            var list = new ConnectorsListVM(_connectors, _producers, _events);
            var add = new AddConnectorVM(_connectors, _producers, _events) { ConnectorName = "Kolanko 25", TubeInDiameter = 25, TubeOutDiameter = 25 };
            // The entries of ConnectorTypesList wrap the enum value, so the entry is chosen by its
            // ConnectorType.
            add.ConnectorType = add.ConnectorTypesList.Single(t => t.ConnectorType == ConnectorType.Kolanko);

            Assert.True(add.AddConnectorCommand.Execute(null));
            ConnectorVM row = list.Connectors.Single();
            Assert.Equal(ConnectorType.Kolanko, row.ConnectorType.ConnectorType);

            row.BeginEdit();
            row.Price = 2.5;
            row.EndEdit();
            // The price edit is read back from storage. The next line checks that the row object
            // was kept rather than rebuilt.
            Assert.Equal(2.5, _connectors.GetById(row.Id).Price);
            Assert.Same(row, list.Connectors.Single());

            list.DeleteConnectorCommand.Execute(row);
            Assert.Null(_connectors.GetById(row.Id));
            Assert.Empty(list.Connectors);
        }

        [Fact]
        public void TubeAddedThroughTheDialogIsEditedAndDeletedInTheList()
        {
            var list = new TubesListVM(_tubes, _producers, _events);
            var add = new AddTubeVM(_tubes, _producers, _events) { TubeName = "PE 25", TubeDiameter = 25 };

            // The tube dialog stores only a name and a diameter here, and the add still succeeds.
            Assert.True(add.AddTubeCommand.Execute(null));
            TubeVM row = list.Tubes.Single();
            Assert.Equal(25, row.Diameter);

            row.BeginEdit();
            row.PricePerMeter = 1.5;
            row.EndEdit();
            // The per-metre price, set only through the row edit, reaches storage.
            Assert.Equal(1.5, _tubes.GetById(row.Id).PricePerMeter);
            Assert.Same(row, list.Tubes.Single());

            list.DeleteTubeCommand.Execute(row);
            Assert.Null(_tubes.GetById(row.Id));
            Assert.Empty(list.Tubes);
        }

        /// <summary>
        /// A scene that only keeps the arguments of the last call of each method: the designer's
        /// scene needs WPF's PresentationCore, which Mono lacks.
        /// </summary>
        private class SceneCalls : RealProxy
        {
            /// <summary>
            /// Calls are keyed by method name alone, so a repeated call or another overload with
            /// the same name overwrites the earlier arguments.
            /// </summary>
            public readonly Dictionary<string, object[]> Calls = new Dictionary<string, object[]>();

            /// <summary>
            /// Passing IScene to the base makes the transparent proxy implement that interface.
            /// </summary>
            public SceneCalls() : base(typeof(IScene)) { }

            /// <summary>
            /// The cast holds because the proxy was built for IScene. Each call of any IScene
            /// member on it comes to Invoke.
            /// </summary>
            public IScene Scene { get { return (IScene)GetTransparentProxy(); } }

            public override IMessage Invoke(IMessage msg)
            {
                // Only method calls reach a proxy made for an interface, so the message is taken
                // as a call message.
                IMethodCallMessage call = (IMethodCallMessage)msg;
                Calls[call.MethodName] = call.Args;
                // The reply carries a null result and no out arguments, so the scene does nothing
                // besides recording the call.
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
