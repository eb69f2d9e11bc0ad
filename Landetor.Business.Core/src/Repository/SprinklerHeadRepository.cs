/*
 * Adds, changes, searches and deletes sprinkler heads, and keeps each sprinkler's AvailableHeads
 * in step with the head's Sprinkler reference. Only that reference is stored, because the bag is
 * inverse. Add and Update go through set, which resolves the producer, sprinkler and drop dose ids
 * before it touches the head; any unknown id makes the call return null with nothing changed.
 * Remove, called by DeleteById, takes the head out of its sprinkler's list before deleting it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Landetor.Model.DTO.Core;
using NHibernate;
using NHibernate.Criterion;

namespace Landetor.Business.Core.Repository
{
    /// <summary>
    /// Sprinkler heads, stored in the catalogue database. A head is also kept in the
    /// AvailableHeads of its sprinkler.
    /// </summary>
    [Export(typeof(ISprinklerHeadRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SprinklerHeadRepository : RepositoryBase<SprinklerHead, Guid>, ISprinklerHeadRepository
    {
        public SprinklerHead AddSprinklerHead(string headName, double angle, double range, double pressure, double efficiency,
                                              double price, Guid producerId, Guid sprinklerId, int dropDoseId)
        {
            return Execute(session =>
            {
                SprinklerHead head = new SprinklerHead();
                // A null return does not fail the unit of work; the unsaved head is simply
                // dropped.
                if (!set(session, head, headName, angle, range, pressure, efficiency, price, producerId, sprinklerId, dropDoseId))
                {
                    return null;
                }
                session.Save(head);
                return head;
            });
        }

        public SprinklerHead UpdateSprinklerHead(Guid id, string name, double angle, double range, double pressure, double efficiency, double price, Guid producerId, Guid sprinklerId, int dropDoseId)
        {
            return Execute(session =>
            {
                SprinklerHead head = session.Get<SprinklerHead>(id);
                // The loaded head is tracked by the session, so its changes are written when the
                // unit of work commits, without a Save.
                if (head == null || !set(session, head, name, angle, range, pressure, efficiency, price, producerId, sprinklerId, dropDoseId))
                {
                    return null;
                }
                return head;
            });
        }

        /// <summary>
        /// An empty name, angle 0, Guid.Empty and drop dose 0 filter nothing; the name matches any
        /// part of the head's name, in any case, the angle matches exactly.
        /// </summary>
        public IList<SprinklerHead> GetByCriteria(string filterHeadName, double filterHeadAngle, Guid producerId, Guid sprinklerId, int dropDoseId)
        {
            return Execute(session =>
            {
                IQueryOver<SprinklerHead, SprinklerHead> query = session.QueryOver<SprinklerHead>();
                if (!string.IsNullOrEmpty(filterHeadName))
                {
                    // Example: "jet" matches "Jet 90" and "MiniJET" alike, anywhere in the name
                    // and in any case.
                    query.WhereRestrictionOn(x => x.Name).IsInsensitiveLike(filterHeadName, MatchMode.Anywhere);
                }
                if (filterHeadAngle != 0)
                {
                    // Angle 0 cannot be searched for, since 0 means no filter. Any other angle
                    // must equal the stored value exactly.
                    query.Where(x => x.Angle == filterHeadAngle);
                }
                if (producerId != Guid.Empty)
                {
                    query.Where(x => x.Producer.Id == producerId);
                }
                if (sprinklerId != Guid.Empty)
                {
                    query.Where(x => x.Sprinkler.Id == sprinklerId);
                }
                if (dropDoseId != 0)
                {
                    query.Where(x => x.DropDose.Id == dropDoseId);
                }
                return query.OrderBy(x => x.Name).Asc.List();
            });
        }

        protected override void Remove(ISession session, SprinklerHead item)
        {
            if (item.Sprinkler != null)
            {
                // Keeps the sprinkler loaded in this session from still listing a deleted head.
                item.Sprinkler.AvailableHeads.Remove(item);
            }
            session.Delete(item);
        }

        /// <summary>
        /// False, leaving the head unchanged, when an id names no row. A head that moves to
        /// another sprinkler leaves the AvailableHeads of the one before.
        /// </summary>
        private static bool set(ISession session, SprinklerHead head, string name, double angle, double range, double pressure, double efficiency, double price, Guid producerId, Guid sprinklerId, int dropDoseId)
        {
            Producer producer;
            Sprinkler sprinkler;
            DropDose dropDose;
            // The lookups stop at the first failure. Guid.Empty for the producer or sprinkler, and
            // 0 for the drop dose, each resolve to no reference, which clears that reference.
            if (!TryGetReference(session, producerId, out producer) || !TryGetReference(session, sprinklerId, out sprinkler)
                || !TryGetReference(session, dropDoseId, out dropDose))
            {
                return false;
            }
            head.Name = name;
            head.Angle = angle;
            head.Range = range;
            head.Pressure = pressure;
            head.EfficiencyPerHour = efficiency;
            head.Price = price;
            head.Producer = producer;
            head.DropDose = dropDose;
            // The sprinklers are compared by reference. This works because the session returns one
            // instance per id, so an unchanged sprinkler id gives the same object and skips this
            // block.
            if (head.Sprinkler != sprinkler)
            {
                // Example: a head on sprinkler A updated with B's id leaves A.AvailableHeads,
                // joins B's and then points at B. With Guid.Empty it only leaves A, and its
                // Sprinkler becomes null.
                if (head.Sprinkler != null)
                {
                    head.Sprinkler.AvailableHeads.Remove(head);
                }
                if (sprinkler != null)
                {
                    sprinkler.AvailableHeads.Add(head);
                }
                head.Sprinkler = sprinkler;
            }
            return true;
        }
    }
}
