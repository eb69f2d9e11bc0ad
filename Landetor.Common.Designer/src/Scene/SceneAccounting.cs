/*
 * Holds a per-meter ditch price and saves it through data contract serialization. The class is
 * exported to the composition container as ISceneAccounting.
 */
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.Designer.Scene
{
  [DataContract ( Namespace = "Landetor.Common.Designer.Scene", Name = "SceneAccounting" )]
  [Export ( typeof ( ISceneAccounting ) )]
  public class SceneAccounting : NotificationObject, ISceneAccounting
  {
    private double _ditchPricePerMeter;

    /// <summary>
    /// 奇璁价帝
    /// </summary>
    [DataMember]
    public double DitchPricePerMeter
    {
      get { return _ditchPricePerMeter; }
      set {
        _ditchPricePerMeter = value;
        // The setter raises a change notification on every assignment, even if the value is
        // unchanged.
        RaisePropertyChanged ( () => DitchPricePerMeter );
      }
    }

  }
}
