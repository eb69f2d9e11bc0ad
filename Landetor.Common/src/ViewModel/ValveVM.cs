/*
 * Holds a catalogue valve's Id, name, price and producer for binding, and each setter raises a
 * change notification for its own property. ViewModelMaps maps the Valve DTO onto it by property
 * name. Equality and the hash use Id only, so a ValveVM from one load equals the one with the same
 * Id from another load.
 */
using System;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A catalogue valve, equal to another with the same Id.
    /// </summary>
    public class ValveVM : LandetorEditableVM<ValveVM, Valve>
    {
        private Guid _id;
        private string _name;
        private double _price;
        private ProducerVM _producer;

        public Guid Id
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

        public double Price
        {
            get { return _price; }
            set
            {
                _price = value;
                RaisePropertyChanged(() => Price);
            }
        }

        public ProducerVM Producer
        {
            get { return _producer; }
            set
            {
                _producer = value;
                RaisePropertyChanged(() => Producer);
            }
        }

        /// <summary>
        /// Comparing only Id keeps Equals consistent with GetHashCode, which hashes the same Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            ValveVM other = obj as ValveVM;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    public class ValvesVM : LandetorEditableCollection<ValveVM, Valve, ValvesVM>
    {
    }
}
