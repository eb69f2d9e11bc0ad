namespace Landetor.Model.DTO.Core
{
    using System;

    /// <summary>
    /// Catalogue tube; Diameter is in millimetres.
    /// </summary>
    public class Tube
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual double PricePerMeter { get; set; }
        public virtual double Diameter { get; set; }
        public virtual Producer Producer { get; set; }
    }
}
