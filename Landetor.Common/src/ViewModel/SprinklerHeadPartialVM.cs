/*
 * Holds a sprinkler head's name together with its producer's and drop dose's names as plain
 * strings, instead of the linked view models that SprinklerHeadVM carries. It is made from a
 * SprinklerHead DTO through the base class's GetById. It has no Id and overrides neither Equals
 * nor GetHashCode, so two instances are equal only when they are the same object.
 */
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A sprinkler head as the designer names it: its name with its producer's and drop dose's
    /// names.
    /// </summary>
    public class SprinklerHeadPartialVM : LandetorEditableVM<SprinklerHeadPartialVM, SprinklerHead>
    {
        private string _name;
        private string _producerName;
        private string _dropDoseName;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string ProducerName
        {
            get { return _producerName; }
            set
            {
                _producerName = value;
                RaisePropertyChanged(() => ProducerName);
            }
        }

        public string DropDoseName
        {
            get { return _dropDoseName; }
            set
            {
                _dropDoseName = value;
                RaisePropertyChanged(() => DropDoseName);
            }
        }
    }
}
