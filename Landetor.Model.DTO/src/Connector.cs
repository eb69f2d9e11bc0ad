namespace Landetor.Model.DTO.Core
{
    using System;

    /// <summary>
    /// Catalogue fitting joining tubes (TubeInDiameter, TubeOutDiameter) or a tube and a
    /// sprinkler (ConnectorSize). Two instances with the same Id are equal, so results of
    /// separate queries can be merged.
    /// </summary>
    public class Connector
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual double Price { get; set; }
        public virtual Producer Producer { get; set; }
        public virtual double TubeInDiameter { get; set; }
        public virtual double TubeOutDiameter { get; set; }
        public virtual ConnectorType ConnectorType { get; set; }
        public virtual ConnectorSize ConnectorSize { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Connector;

            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
