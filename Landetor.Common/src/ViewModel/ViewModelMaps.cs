using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AutoMapper;
using Landetor.Common.Designer;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// The AutoMapper maps from the catalogue DTOs and enums to the view models. Enum members get
    /// their names from Resource.Common in the UI culture of the moment they are mapped, so the
    /// lists that map again on CultureChangedEvent show the new language.
    /// </summary>
    public static class ViewModelMaps
    {
        private static readonly object _configureLock = new object();
        private static bool _configured;

        /// <summary>
        /// Sets up the static Mapper; the start calls it once, and later calls do nothing.
        /// </summary>
        public static void Configure()
        {
            lock (_configureLock)
            {
                if (_configured)
                {
                    return;
                }
                Mapper.Initialize(cfg =>
                {
                    cfg.CreateMap<SprinklerType, SprinklerTypeVM>()
                        .ConvertUsing(t => new SprinklerTypeVM { SprinklerType = t, Name = getSprinklerTypeName(t) });
                    cfg.CreateMap<ConnectorType, ConnectorTypeVM>()
                        .ConvertUsing(t => new ConnectorTypeVM { ConnectorType = t, Name = Utils.GetConnectorTypeName(t) });
                    cfg.CreateMap<ConnectorSize, ConnectorSizeVM>()
                        .ConvertUsing(s => new ConnectorSizeVM { ConnectorSize = s, Name = Utils.GetConnectorSizeName(s) });
                    // Enum.GetValues lists a value once per name, and several names share a value:
                    // each value is listed once.
                    cfg.CreateMap<SprinklerType[], SprinklerTypesVM>()
                        .ConvertUsing((types, list, context) => fill(new SprinklerTypesVM(), types.Distinct().Select(t => context.Mapper.Map<SprinklerTypeVM>(t))));
                    cfg.CreateMap<ConnectorType[], ConnectorTypesVM>()
                        .ConvertUsing((types, list, context) => fill(new ConnectorTypesVM(), types.Distinct().Select(t => context.Mapper.Map<ConnectorTypeVM>(t))));
                    cfg.CreateMap<ConnectorSize[], ConnectorSizesVM>()
                        .ConvertUsing((sizes, list, context) => fill(new ConnectorSizesVM(), sizes.Distinct().Select(s => context.Mapper.Map<ConnectorSizeVM>(s))));

                    cfg.CreateMap<Producer, ProducerVM>();
                    cfg.CreateMap<DropDose, DropDoseVM>();
                    cfg.CreateMap<Sprinkler, SprinklerVM>();
                    cfg.CreateMap<Sprinkler, SprinklerWithHeadsVM>();
                    cfg.CreateMap<Sprinkler, SprinklerPartialVM>()
                        .ForMember(d => d.DisplayName, o => o.MapFrom(s => s.Producer != null ? s.Name + " (" + s.Producer.Name + ")" : s.Name));
                    cfg.CreateMap<SprinklerHead, SprinklerHeadVM>();
                    cfg.CreateMap<SprinklerHead, SprinklerHeadPartialVM>();
                    cfg.CreateMap<Connector, ConnectorVM>();
                    cfg.CreateMap<Tube, TubeVM>();
                    cfg.CreateMap<Valve, ValveVM>();
                });
                _configured = true;
            }
        }

        private static string getSprinklerTypeName(SprinklerType sprinklerType)
        {
            switch (sprinklerType)
            {
                case SprinklerType.Sprinkler: return Resource.Common.GłowicaDeszczująca;
                case SprinklerType.Rotor: return Resource.Common.Rotor;

                // 0, no type, which the filters use for "any type".
                default: return "";
            }
        }

        private static TList fill<TList, TItem>(TList list, IEnumerable<TItem> items) where TList : Collection<TItem>
        {
            foreach (TItem item in items)
            {
                list.Add(item);
            }
            return list;
        }
    }
}
