// Stand-in for Prism 4 (Microsoft.Practices.Prism): NotificationObject, written for this project from its callers.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Microsoft.Practices.Prism.ViewModel
{
    /// <summary>
    /// Base class of view models and scene objects: raises PropertyChanged by name or by a property
    /// expression. Serializable (the event is not), because scene classes derived from it are
    /// data-contract serialized.
    /// </summary>
    [Serializable]
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the property named by an expression such as <c>() => Name</c>.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            MemberExpression member = propertyExpression.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property.", "propertyExpression");
            }
            RaisePropertyChanged(member.Member.Name);
        }
    }
}
