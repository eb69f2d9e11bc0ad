/*
 * Declares, with NHibernate's mapping-by-code API, how each of the eight catalogue classes maps to
 * its table; CatalogueStorage.Configure adds all eight mapping types to one ModelMapper and
 * compiles them before it updates the schema. Producer is the shared reference of sprinklers,
 * heads, connectors, tubes and valves. A head refers to its drop dose and its sprinkler, and a
 * sprinkler sees its heads back through an inverse bag. The repositories name these reference
 * properties as strings ("Producer", "Sprinkler", "DropDose") in their referenced-row checks, so
 * renaming one here also means changing those strings.
 */
using Landetor.Model.DTO.Core;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;

namespace Landetor.Business.Core.Repository
{
    // The catalogue's NHibernate mappings. No class and no association loads lazily, so what a
    // repository returns is loaded in full and stays usable after its session has closed and on
    // other threads. A reference column is named after its property (Producer, Sprinkler,
    // DropDose); Guid ids are made by NHibernate, int ids come with the rows of CatalogueSeed.xml.

    internal class ProducerMapping : ClassMapping<Producer>
    {
        public ProducerMapping()
        {
            Lazy(false);
            // GuidComb makes the id when the row is saved, so the caller never sets an id on a new
            // producer.
            Id(x => x.Id, m => m.Generator(Generators.GuidComb));
            Property(x => x.Name);
            Property(x => x.Website);
        }
    }

    internal class SprinklerMapping : ClassMapping<Sprinkler>
    {
        public SprinklerMapping()
        {
            Lazy(false);
            Id(x => x.Id, m => m.Generator(Generators.GuidComb));
            Property(x => x.Name);
            Property(x => x.Comments);
            Property(x => x.Price);
            ManyToOne(x => x.Producer);
            Property(x => x.SprinklerType);
            Property(x => x.ConnectorSize);
            Bag(x => x.AvailableHeads, c =>
            {
                // The key column must be the same Sprinkler column that SprinklerHeadMapping
                // writes for its ManyToOne, or the bag would look up heads through a column that
                // no head sets.
                c.Key(k => k.Column("Sprinkler"));
                // Because the bag is inverse, only the head's Sprinkler property decides the
                // stored link, and adding to or removing from AvailableHeads writes nothing. This
                // is why SprinklerHeadRepository changes both sides together.
                c.Inverse(true);
                c.Lazy(CollectionLazy.NoLazy);
            }, r => r.OneToMany());
        }
    }

    internal class SprinklerHeadMapping : ClassMapping<SprinklerHead>
    {
        public SprinklerHeadMapping()
        {
            Lazy(false);
            Id(x => x.Id, m => m.Generator(Generators.GuidComb));
            Property(x => x.Name);
            Property(x => x.Angle);
            Property(x => x.Range);
            Property(x => x.Pressure);
            Property(x => x.EfficiencyPerHour);
            Property(x => x.Price);
            ManyToOne(x => x.Producer);
            ManyToOne(x => x.DropDose);
            ManyToOne(x => x.Sprinkler);
        }
    }

    internal class DropDoseMapping : ClassMapping<DropDose>
    {
        public DropDoseMapping()
        {
            Lazy(false);
            // An Assigned id is taken as it is set on the object at Save, which is how the seed
            // rows keep the ids given in their file.
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.Name);
        }
    }

    internal class DripperMapping : ClassMapping<Dripper>
    {
        public DripperMapping()
        {
            Lazy(false);
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.Range);
        }
    }

    internal class ConnectorMapping : ClassMapping<Connector>
    {
        public ConnectorMapping()
        {
            Lazy(false);
            Id(x => x.Id, m => m.Generator(Generators.GuidComb));
            Property(x => x.Name);
            Property(x => x.Price);
            ManyToOne(x => x.Producer);
            Property(x => x.TubeInDiameter);
            Property(x => x.TubeOutDiameter);
            Property(x => x.ConnectorType);
            Property(x => x.ConnectorSize);
        }
    }

    internal class TubeMapping : ClassMapping<Tube>
    {
        public TubeMapping()
        {
            Lazy(false);
            Id(x => x.Id, m => m.Generator(Generators.GuidComb));
            Property(x => x.Name);
            Property(x => x.PricePerMeter);
            Property(x => x.Diameter);
            ManyToOne(x => x.Producer);
        }
    }

    internal class ValveMapping : ClassMapping<Valve>
    {
        public ValveMapping()
        {
            Lazy(false);
            Id(x => x.Id, m => m.Generator(Generators.GuidComb));
            Property(x => x.Name);
            Property(x => x.Price);
            ManyToOne(x => x.Producer);
        }
    }
}
