/*
 * Serves as a base for placing objects that each own a list of sprinkler placings, created empty
 * so callers can add to it without a null check.
 */
using System.Collections.Generic;
using System.Linq;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Placing.Objects
{
    public abstract class BasePlacingObject
    {
        public IList<SprinklerPlacing> Sprinklers { get; set; }

        public BasePlacingObject()
        {
            Sprinklers = new List<SprinklerPlacing>();
        }

        /// <summary>
        /// Sets the sprinkler's Parent to this object before adding it, so the placing can refer
        /// back to its owner.
        /// </summary>
        public SprinklerPlacing AddSprinkler(SprinklerPlacing s)
        {
            s.Parent = this;
            this.Sprinklers.Add(s);
            return s;
        }

        public bool ContainsSprinkler(SprinklerPlacing toFind)
        {
            var found = Sprinklers.FirstOrDefault(el => el == toFind);
            return found != null;
        }
    }
}
