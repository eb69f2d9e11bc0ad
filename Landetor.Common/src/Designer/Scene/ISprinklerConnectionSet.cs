/*
 * Lists the connector ids attached to a sprinkler and lets one be removed by its id.
 */
namespace Landetor.Common.Designer.Scene
{
    using System;
    using System.Collections.Generic;

    public interface ISprinklerConnectionSet
    {
        IList<Guid> ConnectorsList { get; }

        void DeleteConnector(Guid connectorId);
    }
}
