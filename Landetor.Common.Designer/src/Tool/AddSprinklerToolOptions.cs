/*
 * Holds the settings the user chooses for the add-sprinkler tool: equipment and head ids, radius,
 * angle, efficiency, pressure and type. ToolAddSprinkler subscribes to its PropertyChanged event
 * and copies radius, type and angle into the preview object. On each left click the tool also
 * copies these values onto a new sprinkler.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.Designer.Tool
{
  public class AddSprinklerToolOptions : NotificationObject, IAddSprinklerToolOptions
  {
    /// <summary>
    /// Both ids start as Guid.Empty. The tool ignores clicks until both are set to real values.
    /// </summary>
    private Guid _sprinklerId;
    private Guid _sprinklerHeadId;
    /// <summary>
    /// One radius feeds two places on a placed sprinkler: Radius and SprinklerHeadRadius.
    /// </summary>
    private double _radius;
    private double _efficiency;
    private SprinklerType _type;
    /// <summary>
    /// One angle feeds two places on a placed sprinkler: Angle and SprinklerHeadAngle.
    /// </summary>
    private double _sprinklerHeadAngle;
    private double _sprinklerHeadPressure;

    /// <summary>
    /// 设备Id
    /// </summary>
    public Guid SprinklerId
    {
      get { return _sprinklerId; }
      set {
        _sprinklerId = value;
        RaisePropertyChanged ( () => SprinklerId );
      }
    }


    /// <summary>
    /// 喷头Id
    /// </summary>
    public Guid SprinklerHeadId
    {
      get { return _sprinklerHeadId; }
      set {
        _sprinklerHeadId = value;
        RaisePropertyChanged ( () => SprinklerHeadId );
      }
    }


    /// <summary>
    /// 喷头半牄
    /// </summary>
    public double SprinklerHeadRadius
    {
      get { return _radius; }
      set {
        _radius = value;
        // The lambda makes the event carry the name "SprinklerHeadRadius". ToolAddSprinkler
        // compares against that exact string, so renaming this property breaks the mirroring
        // silently.
        RaisePropertyChanged ( () => SprinklerHeadRadius );
      }
    }


    /// <summary>
    /// 喷头角度
    /// </summary>
    public double SprinklerHeadAngle
    {
      get { return _sprinklerHeadAngle; }
      set {
        _sprinklerHeadAngle = value;
        RaisePropertyChanged ( () => SprinklerHeadAngle );
      }
    }


    /// <summary>
    /// 每小时效率％
    /// </summary>
    public double EfficiencyPerHour
    {
      get { return _efficiency; }
      set {
        _efficiency = value;
        RaisePropertyChanged ( () => EfficiencyPerHour );
      }
    }


    /// <summary>
    /// 喷头压力
    /// </summary>
    public double SprinklerHeadPressure
    {
      get { return _sprinklerHeadPressure; }
      set {
        _sprinklerHeadPressure = value;
        RaisePropertyChanged ( () => SprinklerHeadPressure );
      }
    }


    /// <summary>
    /// 喷头类型
    /// </summary>
    public SprinklerType SprinklerType
    {
      get { return _type; }
      set {
        _type = value;
        RaisePropertyChanged ( () => SprinklerType );
      }
    }
  }
}
