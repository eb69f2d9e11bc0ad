namespace Landetor.Model.DTO.Core
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Catalogue sprinkler body; the heads that fit it are listed in AvailableHeads.
    /// </summary>
    public class Sprinkler
    {
        private IList<SprinklerHead> _availableHeads = new List<SprinklerHead>();

        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Comments { get; set; }
        public virtual double Price { get; set; }
        public virtual Producer Producer { get; set; }
        public virtual SprinklerType SprinklerType { get; set; }
        public virtual ConnectorSize ConnectorSize { get; set; }

        /// <summary>
        /// Heads that fit this sprinkler; an empty list, never null, until heads are added.
        /// </summary>
        public virtual IList<SprinklerHead> AvailableHeads
        {
            get { return _availableHeads; }
            set { _availableHeads = value; }
        }
    }
}
