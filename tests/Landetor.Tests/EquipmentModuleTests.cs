using System;
using System.Linq;
using Landetor.Business.Core.Repository;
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
        private readonly EventAggregator _events = new EventAggregator();

        public EquipmentModuleTests(CatalogueStorageFixture fixture)
        {
            fixture.Clean();
        }

        [Fact]
        public void ProducerAddedThroughTheDialogShowsInTheProducerList()
        {
            var list = new ProducersListVM(_producers, _events);
            var add = new AddProducerVM(_producers, _events) { ProducerName = "Hunter", ProducerWebsite = "hunter.example" };

            Assert.True(add.AddProducerCommand.Execute(null));
            Assert.Equal("hunter.example", list.Producers.Single(p => p.Name == "Hunter").Website);
        }

        [Fact]
        public void SprinklersFilterByTheChosenProducerAndTheBlankEntryShowsAll()
        {
            Producer hunter = _producers.AddProducer("Hunter", null);
            Producer toro = _producers.AddProducer("Toro", null);
            _sprinklers.AddSprinkler("PGP", null, SprinklerType.Rotor, 40, hunter.Id, ConnectorSize.FI75);
            _sprinklers.AddSprinkler("Spray", null, SprinklerType.Sprinkler, 10, toro.Id, ConnectorSize.FI50);
            // The scene is reached only by a row edit.
            var list = new SprinklersListVM(_sprinklers, _producers, _events, null);

            list.FilterSprinklerProducer = list.ProducersListWithEmpty.Single(p => p.Id == toro.Id);
            list.FilterSprinklersCommand.Execute(null);
            Assert.Equal("Spray", list.Sprinklers.Single().Name);

            list.FilterSprinklerProducer = list.ProducersListWithEmpty[0];
            list.FilterSprinklersCommand.Execute(null);
            Assert.Equal(2, list.Sprinklers.Count);
        }

        [Fact]
        public void ValveRowEditIsStoredAndDeleteRemovesTheRow()
        {
            Producer hunter = _producers.AddProducer("Hunter", null);
            Valve valve = _valves.AddValve("DV 100", 90, Guid.Empty);
            var list = new ValvesListVM(_valves, _producers, _events);
            ValveVM row = list.Valves.Single();

            // As the grid does when a row is committed.
            row.BeginEdit();
            row.Price = 95;
            row.Producer = list.ProducersList.Single();
            row.EndEdit();
            Valve stored = _valves.GetById(valve.Id);
            Assert.Equal(95, stored.Price);
            Assert.Equal(hunter.Id, stored.Producer.Id);
            // The list's own edit event does not reload it.
            Assert.Same(row, list.Valves.Single());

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

            add.SelectedProducer = null;
            Assert.True(add.AddValveCommand.Execute(null));
            Assert.Equal("DV 100", list.Valves.Single().Name);
        }
    }
}
