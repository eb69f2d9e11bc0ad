using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Landetor.Common.Designer.Scene
{
    [Export(typeof(ISprinklerConnectionSet))]
    [DataContract(Name = "SprinklerConnectionSet", Namespace = "Landetor.Common.Designer.Scene")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SceneSprinklerConnectionSet : ISprinklerConnectionSet
    {
        #region ISprinklerConnectionSet Members

        IList<Guid> _connectorsList;

        /// <summary>
        /// Private setter: the list is made once in the constructor and replaced only by
        /// deserialization, which hands in a fixed-size array, so a List copy is kept.
        /// </summary>
        [DataMember]
        public IList<Guid> ConnectorsList
        {
            get { return _connectorsList; }
            private set { _connectorsList = new List<Guid>(value); }
        }

        /// <summary>
        /// Removes one matching id. For an id not in the list, FirstOrDefault gives Guid.Empty, so
        /// an empty-id entry would be removed instead.
        /// </summary>
        public void DeleteConnector(Guid connectorId)
        {
            var connector = ConnectorsList.FirstOrDefault(el => el == connectorId);
            ConnectorsList.Remove(connector);
        }
        #endregion

        public SceneSprinklerConnectionSet()
        {
            ConnectorsList = new List<Guid>();
        }
    }
}
