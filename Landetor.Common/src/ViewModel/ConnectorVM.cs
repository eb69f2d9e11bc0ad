/*
 * Holds one connector record, made from a Connector DTO by the base class's GetById or in bulk by
 * ConnectorsVM.GetList. It carries plain values (name, price, inner and outer tube diameters) plus
 * links to producer, type and size view models. Each setter raises PropertyChanged on every
 * assignment, and identity rests on Id alone.
 */
using System;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A catalogue connector, equal to another with the same Id.
    /// </summary>
    public class ConnectorVM : LandetorEditableVM<ConnectorVM, Connector>
    {
        private Guid _id;
        private string _name;
        private double _price;
        private ProducerVM _producer;
        private double _tubeInDiameter;
        private double _tubeOutDiameter;
        /// <summary>
        /// These links are view models whose own Equals compares by value, so a ConnectorTypesVM or
        /// ConnectorSizesVM list can locate the entry that matches this connector's.
        /// </summary>
        private ConnectorTypeVM _connectorType;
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

        public double TubeInDiameter
        {
            get { return _tubeInDiameter; }
            set
            {
                _tubeInDiameter = value;
                RaisePropertyChanged(() => TubeInDiameter);
            }
        }

        public double TubeOutDiameter
        {
            get { return _tubeOutDiameter; }
            set
            {
                _tubeOutDiameter = value;
                RaisePropertyChanged(() => TubeOutDiameter);
            }
        }

        public ConnectorTypeVM ConnectorType
        {
            get { return _connectorType; }
            set
            {
                _connectorType = value;
                RaisePropertyChanged(() => ConnectorType);
            }
        }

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
        /// Compares Id only, so two instances loaded separately for the same record are equal even
        /// when their other fields differ. Any two whose Id is still Guid.Empty are equal too.
        /// </summary>
        public override bool Equals(object obj)
        {
            ConnectorVM other = obj as ConnectorVM;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    /// <summary>
    /// GetList fills this list inside a unit of work on the named session factory, mapping each
    /// Connector to a ConnectorVM in the order returned.
    /// </summary>
    public class ConnectorsVM : LandetorEditableCollection<ConnectorVM, Connector, ConnectorsVM>
    {
    }
}
