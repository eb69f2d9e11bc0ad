/*
 * Holds a producer record (Guid Id, name and website), mapped from a Producer DTO by GetById or in
 * bulk by ProducersVM.GetList. Each setter raises PropertyChanged unconditionally.
 */
using System;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A catalogue producer, equal to another with the same Id.
    /// </summary>
    public class ProducerVM : LandetorEditableVM<ProducerVM, Producer>
    {
        private Guid _id;
        private string _name;
        private string _website;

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

        public string Website
        {
            get { return _website; }
            set
            {
                _website = value;
                RaisePropertyChanged(() => Website);
            }
        }

        /// <summary>
        /// Identity is Id alone, so a ProducerVM linked from a connector or a sprinkler head
        /// matches the entry with the same Id in a ProducersVM list.
        /// </summary>
        public override bool Equals(object obj)
        {
            ProducerVM other = obj as ProducerVM;
            return other != null && other.Id == Id;
        }

        /// <summary>
        /// Hashes Id to stay consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    public class ProducersVM : LandetorEditableCollection<ProducerVM, Producer, ProducersVM>
    {
    }
}
