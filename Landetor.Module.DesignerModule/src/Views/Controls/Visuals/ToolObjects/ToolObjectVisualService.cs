using System;
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Tool;
using System.Linq;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    /// <summary>
    /// Manages creation of visual implementations for tool object.
    /// </summary>
    [Export]
    public class ToolObjectVisualService
    {
        /// <summary>
        /// All the tool-object visual infos  - stored in MEF assemblies
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        public Lazy<IToolObjectVisual, IToolObjectVisualInfo>[] RegisteredToolObjectVisualInfos { get; set; }

        /// <summary>
        /// Creates the visual given the tool-object.
        /// </summary>
        /// <param name="transformProvider"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public IToolObjectVisual CreateVisual(IDesignerTransformProvider transformProvider, IToolObject obj)
        {
            // find a tool-object, which interface is implemented
            var info = RegisteredToolObjectVisualInfos.FirstOrDefault(
                el =>
                    {
                        // Matches by interface name only, so two interfaces with the same simple
                        // name in different namespaces would match each other.
                        var interf = obj.GetType().GetInterface(el.Metadata.ToolObjectType.Name);
                        return interf != null;
                    });

            // Registration order decides the winner when a tool object implements several
            // registered interfaces.
            if (info != null)
            {
                // The MEF instance, built by the parameterless constructor, serves only to find
                // the concrete type; a fresh instance is built through the two-argument
                // constructor.
                var res = (IToolObjectVisual)System.Activator.CreateInstance(info.Value.GetType(), transformProvider, obj);
                return res;
            }

            // Null when no registered visual matches the object's interfaces.
            return null;
        }
    }
}
