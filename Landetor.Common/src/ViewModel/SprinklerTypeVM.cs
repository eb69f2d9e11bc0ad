/*
 * Wraps a SprinklerType value and its display name for binding, and each setter raises a change
 * notification for its own property. Equality and the hash use only the enum value. A wrapper
 * mapped before a culture change therefore equals the one mapped after it. SprinklerTypesVM is an
 * observable list of these wrappers.
 */
using System.Collections.ObjectModel;
using Landetor.Model.DTO.Core;
using Microsoft.Practices.Prism.ViewModel;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A sprinkler type with its localized name, equal to another with the same value.
    /// </summary>
    public class SprinklerTypeVM : NotificationObject
    {
        private SprinklerType _sprinklerType;
        private string _name;

        public SprinklerType SprinklerType
        {
            get { return _sprinklerType; }
            set
            {
                _sprinklerType = value;
                RaisePropertyChanged(() => SprinklerType);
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
        /// Name is ignored, so a selection kept across a re-mapped list still matches its item in
        /// the new list.
        /// </summary>
        public override bool Equals(object obj)
        {
            SprinklerTypeVM other = obj as SprinklerTypeVM;
            return other != null && other.SprinklerType == SprinklerType;
        }

        public override int GetHashCode()
        {
            return SprinklerType.GetHashCode();
        }
    }

    public class SprinklerTypesVM : ObservableCollection<SprinklerTypeVM>
    {
    }
}
