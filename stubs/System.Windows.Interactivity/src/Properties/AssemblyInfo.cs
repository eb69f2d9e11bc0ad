// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
