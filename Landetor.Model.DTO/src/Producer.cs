namespace Landetor.Model.DTO.Core
{
    using System;

    /// <summary>
    /// Catalogue producer of sprinklers, heads, connectors, tubes and valves.
    /// </summary>
    public class Producer
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Website { get; set; }
    }
}
