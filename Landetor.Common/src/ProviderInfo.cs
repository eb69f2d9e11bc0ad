/*
 * Holds a provider's id, name and path, raising PropertyChanged only when one of those three
 * values actually changes. BeginEdit snapshots the three values into a private cache, CancelEdit
 * writes them back through the setters so listeners hear the restore, and EndEdit drops the
 * snapshot. Bytes takes part in neither notifications nor the edit snapshot.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace Landetor.Common
{
    /// <summary>
    /// Represents a script or application configured to run on the server.
    /// </summary>
    public class ProviderInfo : IProviderInfo, INotifyPropertyChanged, IEditableObject
    {
        #region Attributes
        private const string NAME = "Name";
        private const string PATH = "Path";
        private const string ID = "Id";
        private string _name = string.Empty;
        private string _path = string.Empty;
        private Guid _id = Guid.Empty;
        /// <summary>
        /// Backing delegate for PropertyChanged, kept explicit so the add and remove accessors can
        /// be synchronized.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Snapshot made by BeginEdit; null before the first edit and after EndEdit.
        /// </summary>
        private ProviderInfo _cache;
        #endregion

        #region Event Handlers
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _propertyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _propertyChanged -= value; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Provides The Unique Id For The Provider.
        /// </summary>
        [Key]
        public Guid Id
        {
            get { return _id; }
            set
            {
                // Skipping equal values keeps redundant assignments, such as CancelEdit restoring
                // an unchanged field, from raising PropertyChanged.
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged(ID);
                }
            }
        }
        /// <summary>
        /// Provides The Name Of The Provider.
        /// </summary>
        [Required]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(NAME);
                }
            }
        }
        /// <summary>
        /// Provides The Path Of The Provider.
        /// </summary>
        public string Path
        {
            get { return _path; }
            set
            {
                if (_path != value)
                {
                    _path = value;
                    OnPropertyChanged(PATH);
                }
            }
        }
        public byte[] Bytes { get; set; }
        #endregion
        #region Methods
        public void BeginEdit()
        {
            // The snapshot is a fresh instance with no subscribers, so filling it raises no
            // notifications.
            _cache = new ProviderInfo();
            _cache.Path = Path;
            _cache.Name = Name;
            _cache.Id = Id;
        }

        /// <summary>
        /// Requires a prior BeginEdit with no EndEdit in between, since it reads _cache.
        /// </summary>
        public void CancelEdit()
        {
            Name = _cache.Name;
            Path = _cache.Path;
            Id = _cache.Id;
        }

        public void EndEdit()
        {
            _cache = null;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
