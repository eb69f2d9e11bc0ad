namespace Landetor.Model.DTO.Core
{
    using System;

    /// <summary>
    /// Catalogue valve placed in a valve box.
    /// </summary>
    public class Valve
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual double Price { get; set; }
        public virtual Producer Producer { get; set; }
    }
}
