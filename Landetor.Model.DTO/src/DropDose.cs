namespace Landetor.Model.DTO.Core
{
    /// <summary>
    /// Drop dose group of a sprinkler head. Two instances with the same Id are equal, so heads
    /// loaded separately still group together.
    /// </summary>
    public class DropDose
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as DropDose;

            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
