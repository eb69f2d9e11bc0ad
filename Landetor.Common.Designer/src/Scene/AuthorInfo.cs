/*
 * Holds an author's name, phone and email as a data-contract serializable object. Each setter
 * stores the new value and then raises a property-changed notification for that property, so bound
 * views read the new value.
 */
namespace Landetor.Common.Designer.Scene
{
    using Microsoft.Practices.Prism.ViewModel;

    using System.Runtime.Serialization;

    /// <summary>
    /// The contract namespace is a fixed string, so serialized data keeps the same contract
    /// identity even if the CLR namespace of the class changes.
    /// </summary>
    [DataContract(Name = nameof(AuthorInfo), Namespace = "Landetor.Common.Designer.Scene")]
    public class AuthorInfo : NotificationObject, IAuthorInfo
    {
        #region Serialized props

        private string _authorName;

        [DataMember]

        public string AuthorName
        {
            get
            {
                return _authorName;
            }
            set
            {
                // The notification is raised on every assignment, even when the value is
                // unchanged.
                _authorName = value;
                RaisePropertyChanged(() => AuthorName);
            }
        }
        private string _phone;

        [DataMember]
        public string Phone
        {
            get { return _phone; }
            set
            {
                _phone = value;
                RaisePropertyChanged(() => Phone);
            }
        }
        private string _email;

        [DataMember]
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }
        #endregion
    }
}
