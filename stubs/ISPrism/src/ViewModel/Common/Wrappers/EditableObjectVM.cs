// Stand-in for ISPrism (the maker's framework): EditableObjectVM, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Practices.Prism.ViewModel;

namespace ISPrism.ViewModel.Common.Wrappers
{
    /// <summary>
    /// Base of editable rows (IEditableObject, as a DataGrid drives it): BeginEdit keeps the values
    /// of the public settable properties, CancelEdit puts them back and announces each one it
    /// changes, EndEdit keeps the new values and tells the owning
    /// <see cref="EditableObjectCollectionVM{T}"/>.
    /// </summary>
    public abstract class EditableObjectVM : NotificationObject, IEditableObject
    {
        // Null while no edit is open.
        private Dictionary<PropertyInfo, object> _savedValues;

        /// <summary>
        /// Raised by EndEdit of an open edit.
        /// </summary>
        internal event EventHandler EditEnded;

        /// <summary>
        /// A second BeginEdit while an edit is open keeps the first saved values.
        /// </summary>
        public void BeginEdit()
        {
            if (_savedValues != null)
            {
                return;
            }
            _savedValues = new Dictionary<PropertyInfo, object>();
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                {
                    _savedValues[property] = property.GetValue(this, null);
                }
            }
        }

        public void CancelEdit()
        {
            if (_savedValues == null)
            {
                return;
            }
            Dictionary<PropertyInfo, object> savedValues = _savedValues;
            _savedValues = null;
            foreach (KeyValuePair<PropertyInfo, object> saved in savedValues)
            {
                if (!Equals(saved.Key.GetValue(this, null), saved.Value))
                {
                    saved.Key.SetValue(this, saved.Value, null);
                    RaisePropertyChanged(saved.Key.Name);
                }
            }
        }

        public void EndEdit()
        {
            if (_savedValues == null)
            {
                return;
            }
            _savedValues = null;
            EventHandler handler = EditEnded;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
