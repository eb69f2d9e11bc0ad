/*
 * Pairs a ConnectorSize value with a display name for binding. Each setter raises PropertyChanged
 * through Prism's NotificationObject, even when the value is unchanged. Equality and hashing use
 * ConnectorSize alone, so Name never affects a lookup in a ConnectorSizesVM list.
 */
using System.Collections.ObjectModel;
using Landetor.Model.DTO.Core;
using Microsoft.Practices.Prism.ViewModel;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A connector size with its localized name, equal to another with the same value.
    /// </summary>
    public class ConnectorSizeVM : NotificationObject
    {
        private ConnectorSize _connectorSize;
        private string _name;

        public ConnectorSize ConnectorSize
        {
            get { return _connectorSize; }
            set
            {
                _connectorSize = value;
                RaisePropertyChanged(() => ConnectorSize);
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

        public override bool Equals(object obj)
        {
            ConnectorSizeVM other = obj as ConnectorSizeVM;
            return other != null && other.ConnectorSize == ConnectorSize;
        }

        /// <summary>
        /// Hashes the same member that Equals compares, so equal items hash alike. Changing
        /// ConnectorSize while the item is a hash key leaves it under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            return ConnectorSize.GetHashCode();
        }
    }

    public class ConnectorSizesVM : ObservableCollection<ConnectorSizeVM>
    {
    }
}
