/*
 * Event arguments naming the layer involved; the layer is set once, in the constructor.
 */
namespace Landetor.Common.Designer.Layer
{
    using System;

    public class LayerEventArgs : EventArgs
    {
        public ILayer Layer { get; private set; }
        public LayerEventArgs(ILayer layer)
        {
            Layer = layer;
        }
    }
}
