/*
 * Holds a ConnectorType value and its display name. Both setters notify on every assignment,
 * repeated values included. Items count as equal when their ConnectorType values compare equal
 * with ==. Contains, IndexOf and Remove on a ConnectorTypesVM list therefore find an entry by
 * type, whatever its name.
 */
using System.Collections.ObjectModel;
using Landetor.Model.DTO.Core;
using Microsoft.Practices.Prism.ViewModel;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A connector type with its localized name, equal to another with the same value.
    /// </summary>
    public class ConnectorTypeVM : NotificationObject
    {
        private ConnectorType _connectorType;
        private string _name;

        public ConnectorType ConnectorType
        {
            get { return _connectorType; }
            set
            {
                _connectorType = value;
                RaisePropertyChanged(() => ConnectorType);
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
            ConnectorTypeVM other = obj as ConnectorTypeVM;
            return other != null && other.ConnectorType == ConnectorType;
        }

        /// <summary>
        /// Stays consistent with Equals by hashing only ConnectorType, so reassigning ConnectorType
        /// while the item is a dictionary key strands it.
        /// </summary>
        public override int GetHashCode()
        {
            return ConnectorType.GetHashCode();
        }
    }

    public class ConnectorTypesVM : ObservableCollection<ConnectorTypeVM>
    {
    }
}
