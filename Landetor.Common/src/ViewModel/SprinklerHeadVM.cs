/*
 * Holds a full sprinkler head record: Guid Id, name, angle, range, pressure, hourly efficiency and
 * price, plus links to producer, sprinkler and drop dose view models. It is made from a
 * SprinklerHead DTO by GetById, or in bulk by SprinklersHeadsVM.GetList, which opens its own unit
 * of work. Every setter raises PropertyChanged even for an unchanged value, and equality rests on
 * Id alone.
 */
using System;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A catalogue sprinkler head with the producer, sprinkler and drop dose it links, equal to
    /// another with the same Id.
    /// </summary>
    public class SprinklerHeadVM : LandetorEditableVM<SprinklerHeadVM, SprinklerHead>
    {
        private Guid _id;
        private string _name;
        private double _angle;
        private double _range;
        private double _pressure;
        private double _efficiencyPerHour;
        private double _price;
        private ProducerVM _producer;
        private SprinklerVM _sprinkler;
        private DropDoseVM _dropDose;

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

        public double Angle
        {
            get { return _angle; }
            set
            {
                _angle = value;
                RaisePropertyChanged(() => Angle);
            }
        }

        public double Range
        {
            get { return _range; }
            set
            {
                _range = value;
                RaisePropertyChanged(() => Range);
            }
        }

        public double Pressure
        {
            get { return _pressure; }
            set
            {
                _pressure = value;
                RaisePropertyChanged(() => Pressure);
            }
        }

        public double EfficiencyPerHour
        {
            get { return _efficiencyPerHour; }
            set
            {
                _efficiencyPerHour = value;
                RaisePropertyChanged(() => EfficiencyPerHour);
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

        /// <summary>
        /// ProducerVM and DropDoseVM compare by Id, so these links match the entries with the same
        /// Id in a ProducersVM or DropDosesVM list.
        /// </summary>
        public ProducerVM Producer
        {
            get { return _producer; }
            set
            {
                _producer = value;
                RaisePropertyChanged(() => Producer);
            }
        }

        public SprinklerVM Sprinkler
        {
            get { return _sprinkler; }
            set
            {
                _sprinkler = value;
                RaisePropertyChanged(() => Sprinkler);
            }
        }

        public DropDoseVM DropDose
        {
            get { return _dropDose; }
            set
            {
                _dropDose = value;
                RaisePropertyChanged(() => DropDose);
            }
        }

        /// <summary>
        /// Heads are equal when their Ids match, whatever the other fields hold. Two heads both
        /// still at Guid.Empty count as equal, and numeric fields such as Price or Range never
        /// affect a lookup.
        /// </summary>
        public override bool Equals(object obj)
        {
            SprinklerHeadVM other = obj as SprinklerHeadVM;
            return other != null && other.Id == Id;
        }

        /// <summary>
        /// Hashes the same Id that Equals compares. Reassigning Id while the head is a dictionary
        /// key leaves it under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    /// <summary>
    /// GetList fills this list with one mapped SprinklerHeadVM per SprinklerHead returned, keeping
    /// their order.
    /// </summary>
    public class SprinklersHeadsVM : LandetorEditableCollection<SprinklerHeadVM, SprinklerHead, SprinklersHeadsVM>
    {
    }
}
