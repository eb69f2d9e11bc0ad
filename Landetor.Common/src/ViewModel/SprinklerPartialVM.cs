using System;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A sprinkler as a chooser shows it: its name followed by its producer's name, equal to
    /// another with the same Id.
    /// </summary>
    public class SprinklerPartialVM : LandetorEditableVM<SprinklerPartialVM, Sprinkler>
    {
        private Guid _id;
        private string _displayName;

        public Guid Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged(() => DisplayName);
            }
        }

        public override bool Equals(object obj)
        {
            SprinklerPartialVM other = obj as SprinklerPartialVM;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    public class SprinklersPartialsVM : LandetorEditableCollection<SprinklerPartialVM, Sprinkler, SprinklersPartialsVM>
    {
    }
}
