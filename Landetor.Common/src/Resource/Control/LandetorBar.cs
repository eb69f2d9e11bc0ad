namespace Landetor.Common.Resource.Control
{
    using System.Windows.Controls;

    /// <summary>
    /// Title bar of the equipment views; shows its content.
    /// </summary>
    public class LandetorBar : ContentControl
    {
    }
}
