/*
 * Holds the preview state of the sprinkler being placed: radius, angle, position and type.
 * ToolAddSprinkler installs it as the scene's designer tool object. That tool updates the position
 * on every mouse move and copies radius, type and angle from its options when they change.
 */
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.Designer.Tool
{
  public class AddSprinklerToolObject : NotificationObject, IAddSprinklerToolObject
  {
    /// <summary>
    /// Holds the head radius copied from the tool options, not a value the user edits here.
    /// </summary>
    private double _radius;
    private double _angle;
    /// <summary>
    /// Holds the latest mouse position from the designer, so the preview follows the cursor.
    /// </summary>
    private Point _position;
    private SprinklerType _type;

    /// <summary>
    /// 喷头半牄
    /// </summary>
    public double SprinklerHeadRadius
    {
      get { return _radius; }
      set {
        _radius = value;
        // Like every setter here, this one notifies on each assignment with no equality check.
        RaisePropertyChanged ( () => SprinklerHeadRadius );
      }
    }


    /// <summary>
    /// 喷头角度
    /// </summary>
    public double SprinklerHeadAngle
    {
      get { return _angle; }
      set {
        _angle = value;
        RaisePropertyChanged ( () => SprinklerHeadAngle );
      }
    }


    /// <summary>
    /// 对象位置
    /// </summary>
    public Point Position
    {
      get { return _position; }
      set {
        _position = value;
        RaisePropertyChanged ( () => Position );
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
