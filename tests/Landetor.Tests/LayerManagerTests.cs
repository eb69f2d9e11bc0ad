/*
 * Checks LayerManager's fixed list of layers: their drawing order, their names, that they start
 * visible, the ordering comparer, type lookup, and the visibility event. The manager gets its
 * event aggregator from the process-wide CommonServiceLocator. Each test therefore installs a
 * locator before constructing the manager, and the tests share the ServiceLocator collection so
 * they do not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using Landetor.Common.Designer.Layer;
using Landetor.Common.Designer.Scene;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Landetor.Tests
{
    [Collection("ServiceLocator")]
    public class LayerManagerTests
    {
        // The manager takes its event aggregator from the service locator.
        private class EventAggregatorLocator : ServiceLocatorImplBase
        {
            /// <summary>
            /// A locator holds a single aggregator and returns it for every request, whatever type
            /// or key is asked for.
            /// </summary>
            private readonly EventAggregator _eventAggregator = new EventAggregator();

            protected override object DoGetInstance(Type serviceType, string key)
            {
                return _eventAggregator;
            }

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
            {
                return new object[] { _eventAggregator };
            }
        }

        /// <summary>
        /// A new locator per call gives each manager its own aggregator.
        /// </summary>
        private static LayerManager NewLayerManager()
        {
            var locator = new EventAggregatorLocator();
            // The provider must be set before the constructor runs, because the constructor reads
            // it.
            ServiceLocator.SetLocatorProvider(() => locator);
            return new LayerManager();
        }

        [Fact]
        public void LayersComeInTheDrawingOrderWithTheirNamesAndTheComparerFollowsIt()
        {
            var manager = NewLayerManager();

            Assert.Equal(
                new[] { typeof(IParcel), typeof(IDitch), typeof(IObstacle), typeof(IFlowerBed),
                        typeof(ISprinkler), typeof(IDrippingLine), typeof(IValveBox), typeof(ISection) },
                manager.Layers.Select(l => l.LayerTypes.Single()));
            // The names are read from the embedded Layer/Resources/LayersStrings.
            Assert.Equal(
                new[] { "Trawniki", "Wykopy", "Przeszkody", "Rabaty", "Zraszacze", "Linie kroplujące",
                        "Skrzynki zaworowe", "Sekcje" },
                manager.Layers.Select(l => l.Name));
            Assert.True(manager.Layers.All(l => l.IsVisible));

            // The layers are reversed and then sorted with the comparer. Getting the original list
            // back shows that the comparer follows the drawing order.
            var sorted = manager.Layers.Reverse().ToList();
            sorted.Sort(manager.LayerOrderComparer);
            Assert.Equal(manager.Layers, sorted);
        }

        [Fact]
        public void GetLayerForTypeMatchesTheInterfaceOrAClassImplementingIt()
        {
            var manager = NewLayerManager();

            Assert.Same(manager.Layers[1], manager.GetLayerForType(typeof(IDitch)));
            // The Section class is matched through the ISection layer at index 7.
            Assert.Same(manager.Layers[7], manager.GetLayerForType(typeof(Section)));
            // SectionNode belongs to no layer, so the lookup returns null instead of throwing.
            Assert.Null(manager.GetLayerForType(typeof(SectionNode)));
        }

        [Fact]
        public void HidingALayerRaisesLayerVisibilityChanged()
        {
            var manager = NewLayerManager();
            var raised = new List<ILayer>();
            manager.LayerVisibilityChanged += (s, e) => raised.Add(e.Layer);

            // Index 4 is the sprinkler layer. Exactly one event, carrying that layer, is expected.
            manager.Layers[4].IsVisible = false;

            Assert.Equal(new[] { manager.Layers[4] }, raised);
        }
    }
}
