/*
 * Lets the user place sprinklers in a scene with the mouse. The constructor creates the options
 * and the preview object and links them through a PropertyChanged handler. Activated installs the
 * preview as the scene's designer tool object. Mouse moves then update the preview's position. A
 * left button release builds an ISprinkler from the options and adds it to the scene.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Tool.Resources;
using Landetor.Model.DTO.Core;

namespace Landetor.Common.Designer.Tool
{
  [Export ( typeof ( ITool ) )]
  public class ToolAddSprinkler : ToolBase
  {
    private AddSprinklerToolOptions _toolOptions;
    private AddSprinklerToolObject _toolObject;


    /// <summary>
    /// 本工具的名称
    /// </summary>
    public override string Name
    {
      get {
        return ToolsStrings.ToolAddSprinklerName;
      }
    }


    /// <summary>
    /// 本工具的意义，济绍性文擇，舌关该工具的信慯。 
    /// </summary>
    public override string Description
    {
      get {
        return ToolsStrings.ToolAddSprinklerDescription;
      }
    }

    /// <summary>
    /// 本工具使用的图表资询信慯。
    /// </summary>
    public override string IconUri
    {
      get {
        // Pack URI of an image resource in the Landetor.Common assembly.
        return "/Landetor.Common;component/Resource/Image/Marker_16x16.png";
      }
    }


    /// <summary>
    /// 本工具的快捷键
    /// </summary>
    public override Key ShortcutKey
    {
      get {
        return Key.Z;
      }
    }


    /// <summary>
    /// 助手的选项
    /// </summary>
    public override IToolOptions ToolOptions
    {
      get {
        return _toolOptions;
      }
    }


    public ToolAddSprinkler ()
    {
      _toolOptions = new AddSprinklerToolOptions ();
      // Both objects start with default values, so the preview matches the options until the first
      // change. After that, the handler keeps them in step.
      _toolOptions.PropertyChanged += new PropertyChangedEventHandler ( _toolOptions_PropertyChanged );
      _toolObject = new AddSprinklerToolObject ();
    }


    public override void Activated ( Scene.IScene scene )
    {
      base.Activated ( scene );
      // Until this runs, the scene does not show the preview created in the constructor.
      scene.DesignerToolObject = _toolObject;
    }


    public override void HandleMouseMove ( Landetor.Common.Designer.Scene.IScene scene,
        Landetor.Common.Designer.Input.IDesignerMouseEventArgs args )
    {
      base.HandleMouseMove ( scene, args );
      // The preview only follows the cursor, and nothing is added to the scene here.
      _toolObject.Position = args.Position;
    }


    public override void HandleMouseLeftButtonUp ( Landetor.Common.Designer.Scene.IScene scene,
        Landetor.Common.Designer.Input.IDesignerMouseEventArgs args )
    {
      base.HandleMouseLeftButtonUp ( scene, args );
      // With fresh options, both ids are Guid.Empty, so a click does nothing until a sprinkler and
      // a head have been chosen.
      if ( _toolOptions.SprinklerId == Guid.Empty ||
          _toolOptions.SprinklerHeadId == Guid.Empty )
        return;
      var sprinkler = ServiceLocator.Current.GetInstance<ISprinkler> ();
      sprinkler.Position = args.Position;
      // The head radius is written to both Radius and SprinklerHeadRadius.
      sprinkler.Radius = _toolOptions.SprinklerHeadRadius;
      sprinkler.SprinklerHeadId = _toolOptions.SprinklerHeadId;
      sprinkler.SprinklerHeadRadius = _toolOptions.SprinklerHeadRadius;
      sprinkler.SprinklerId = _toolOptions.SprinklerId;
      sprinkler.EfficiencyPerHour = _toolOptions.EfficiencyPerHour;
      sprinkler.SprinklerType = _toolOptions.SprinklerType;
      sprinkler.SprinklerHeadAngle = _toolOptions.SprinklerHeadAngle;
      // The head angle is written to both SprinklerHeadAngle and Angle.
      sprinkler.Angle = _toolOptions.SprinklerHeadAngle;
      // Runs after every property is assigned, so it works from the final position, radius and
      // angle.
      sprinkler.RecreateUsableArea ();
      scene.Sprinklers.Add ( sprinkler );
    }


    #region 事件处理

    private void _toolOptions_PropertyChanged ( object sender, PropertyChangedEventArgs e )
    {
      // Only the radius, type and angle are mirrored. The preview object has no ids, efficiency or
      // pressure. The name strings must match the option property names exactly. Each branch
      // returns because only one name can match.
      if ( e.PropertyName == "SprinklerHeadRadius" ) {
        _toolObject.SprinklerHeadRadius = _toolOptions.SprinklerHeadRadius;
        return;
      }
      if ( e.PropertyName == "SprinklerType" ) {
        _toolObject.SprinklerType = _toolOptions.SprinklerType;
        return;
      }
      if ( e.PropertyName == "SprinklerHeadAngle" ) {
        _toolObject.SprinklerHeadAngle = _toolOptions.SprinklerHeadAngle;
        return;
      }
    }

    #endregion

  }
}
