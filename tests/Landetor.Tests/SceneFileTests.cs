/*
 * Saves a sprinkler connection set into memory and reads it back with the serializer settings the
 * scene uses for its files. It then checks that the read-back set can still add and delete
 * connectors. DataContractSerializer does not run constructors when reading, so the list has to be
 * usable without them.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Landetor.Common.Designer.Scene;
using Xunit;

namespace Landetor.Tests
{
    public class SceneFileTests
    {
        [Fact]
        public void ConnectionSetReadFromAFileTakesAndDropsConnectors()
        {
            // The serializer that Scene.SaveToFile and OpenFile use.
            var serializer = new DataContractSerializer(typeof(SceneSprinklerConnectionSet), null, int.MaxValue, false, true, null);
            // saved goes through the file. added exists only after reading.
            Guid saved = Guid.NewGuid(), added = Guid.NewGuid();
            var set = new SceneSprinklerConnectionSet();
            set.ConnectorsList.Add(saved);
            var file = new MemoryStream();
            serializer.WriteObject(file, set);
            // The stream is rewound so that reading starts at the beginning of what was written.
            file.Position = 0;

            var opened = (SceneSprinklerConnectionSet)serializer.ReadObject(file);
            opened.ConnectorsList.Add(added);
            opened.DeleteConnector(saved);
            Assert.Equal(new[] { added }, opened.ConnectorsList);
        }
    }
}
