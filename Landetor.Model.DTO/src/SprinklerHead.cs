namespace Landetor.Model.DTO.Core
{
    using System;

    /// <summary>
    /// Catalogue sprinkler head (nozzle): its arc angle in degrees, range in metres, working
    /// pressure and water use per hour.
    /// </summary>
    public class SprinklerHead
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual double Angle { get; set; }
        public virtual double Range { get; set; }
        public virtual double Pressure { get; set; }
        public virtual double EfficiencyPerHour { get; set; }
        public virtual double Price { get; set; }
        public virtual Producer Producer { get; set; }
        public virtual DropDose DropDose { get; set; }
        public virtual Sprinkler Sprinkler { get; set; }
    }
}
