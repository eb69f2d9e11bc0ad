/*
 * Holds a catalogue tube's fields for binding, and each setter raises a change notification for
 * its property. ViewModelMaps maps Tube onto it by property name, so Producer arrives as a
 * ProducerVM. Equality and hashing rest on Id alone, so an item keeps its place in hashed lookups
 * while its name, price or diameter is edited.
 */
using System;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A catalogue tube, equal to another with the same Id.
    /// </summary>
    public class TubeVM : LandetorEditableVM<TubeVM, Tube>
    {
        private Guid _id;
        private string _name;
        private double _pricePerMeter;
        private double _diameter;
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

        public double PricePerMeter
        {
            get { return _pricePerMeter; }
            set
            {
                _pricePerMeter = value;
                RaisePropertyChanged(() => PricePerMeter);
            }
        }

        /// <summary>
        /// Copied from Tube.Diameter, which the DTO gives in millimetres.
        /// </summary>
        public double Diameter
        {
            get { return _diameter; }
            set
            {
                _diameter = value;
                RaisePropertyChanged(() => Diameter);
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
        /// An object of any other type, including a Tube DTO with the same Id, never equals a
        /// TubeVM, because the cast yields null.
        /// </summary>
        public override bool Equals(object obj)
        {
            TubeVM other = obj as TubeVM;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    public class TubesVM : LandetorEditableCollection<TubeVM, Tube, TubesVM>
    {
    }
}
