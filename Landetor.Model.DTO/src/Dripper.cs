namespace Landetor.Model.DTO.Core
{
    /// <summary>
    /// Catalogue dripper; Range is the spacing between drippers on a dripping line.
    /// </summary>
    public class Dripper
    {
        public virtual int Id { get; set; }
        public virtual double Range { get; set; }
    }
}
