/*
 * A MEF-exported settings view model for parcel scene objects, taking all of its behaviour from
 * the generic path-object settings base specialised for IParcel.
 */
using System.Windows;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer;
using System.ComponentModel.Composition;
namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    
    public class ParcelSettingsVM : PathObjectSettingsBaseVM<IParcel>
    {
 
        public ParcelSettingsVM()
        {
        }
     
    }
}
