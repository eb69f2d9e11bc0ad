/*
 * Holds a drop dose group with an int Id and a name, made from a DropDose DTO through the base
 * class's mapping helpers. Setters raise PropertyChanged on every assignment.
 */
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A drop dose group, equal to another with the same Id.
    /// </summary>
    public class DropDoseVM : LandetorEditableVM<DropDoseVM, DropDose>
    {
        private int _id;
        private string _name;

        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Items are equal when their Ids match, with Name ignored. Items still holding the default
        /// Id 0 all compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            DropDoseVM other = obj as DropDoseVM;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    /// <summary>
    /// GetList gives one item per DropDose returned.
    /// </summary>
    public class DropDosesVM : LandetorEditableCollection<DropDoseVM, DropDose, DropDosesVM>
    {
    }
}
