/*
 * Holds an editable sprinkler's catalogue fields for binding, and each setter stores its value and
 * raises a change notification for its own property. The type, producer and connector size are
 * held as their own view models, which ViewModelMaps fills from the Sprinkler DTO by matching
 * property names. Equality and the hash use only Id, so editing any other field never changes how
 * an item is found in a list or a hashed set.
 */
using System;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A catalogue sprinkler with its type, producer and connector size, equal to another with the
    /// same Id.
    /// </summary>
    public class SprinklerVM : LandetorEditableVM<SprinklerVM, Sprinkler>
    {
        private Guid _id;
        private string _name;
        private string _comments;
        private double _price;
        private SprinklerTypeVM _sprinklerType;
        private ProducerVM _producer;
        private ConnectorSizeVM _connectorSize;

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

        public string Comments
        {
            get { return _comments; }
            set
            {
                _comments = value;
                RaisePropertyChanged(() => Comments);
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
        /// Filled by the SprinklerType map, so Name is the localized text from the moment of
        /// mapping. SprinklerSettingsDetailsVM reads the enum back through this property when
        /// saving.
        /// </summary>
        public SprinklerTypeVM SprinklerType
        {
            get { return _sprinklerType; }
            set
            {
                _sprinklerType = value;
                RaisePropertyChanged(() => SprinklerType);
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
        /// Held as the ConnectorSizeVM wrapper, whose Name comes from Utils.GetConnectorSizeName at
        /// mapping time.
        /// </summary>
        public ConnectorSizeVM ConnectorSize
        {
            get { return _connectorSize; }
            set
            {
                _connectorSize = value;
                RaisePropertyChanged(() => ConnectorSize);
            }
        }

        /// <summary>
        /// Two instances loaded separately with the same Id are equal even when other fields
        /// differ. Items whose Id is still Guid.Empty all compare equal to each other.
        /// </summary>
        public override bool Equals(object obj)
        {
            SprinklerVM other = obj as SprinklerVM;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    public class SprinklersVM : LandetorEditableCollection<SprinklerVM, Sprinkler, SprinklersVM>
    {
    }
}
