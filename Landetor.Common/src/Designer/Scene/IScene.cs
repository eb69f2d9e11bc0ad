namespace Landetor.Common.Designer.Scene
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;

    using Landetor.Common.Designer.Scene.Interfaces;
    using Landetor.Common.Designer.Tool;

    /// <summary>
    /// Root of a plan: typed collections of objects, the selection, the active tool's object, and
    /// the page, background, print and accounting settings.
    /// </summary>
    public interface IScene : INotifyPropertyChanged
    {
        string Name { get; set; }
        string Notes { get; set; }

        /// <summary>Scene Author Info</summary>
        IAuthorInfo AuthorInfo { get; }

        /// <summary>Obtains only selectable scene objects</summary>
        /// <returns>Returns a List of selectable Scene objects (Sprinklers, FlowerBeds, etc.)</returns>
        IList<ISelectableObject> GetSelectableObjects();

        /// <summary>Collection of all Parcel objects in the scene</summary>
        ObservableCollection<IParcel> Parcels { get; }

        /// <summary>Collection of all FlowerBed objects in the scene</summary>
        ObservableCollection<IFlowerBed> FlowerBeds { get; }

        /// <summary>Collection of all Sprinkler objects in the scene</summary>
        ObservableCollection<ISprinkler> Sprinklers { get; }

        /// <summary>Collection of all DrippingLine objects in the scene</summary>
        ObservableCollection<IDrippingLine> DrippingLines { get; }

        /// <summary>Collection of all Section objects in the scene</summary>
        ObservableCollection<ISection> Sections { get; }

        /// <summary>Collection of all valve box objects in the scene</summary>
        ObservableCollection<IValveBox> ValveBoxes { get; }

        /// <summary>Collection of all Ditch objects in the scene</summary>
        ObservableCollection<IDitch> Ditches { get; }

        /// <summary>Collection of all Obstacle objects in the scene</summary>
        ObservableCollection<IObstacle> Obstacles { get; }

        /// <summary>Currently selected object</summary>
        ISceneObject SelectedSceneObject { get; set; }

        void NewScene();
        /// <summary>
        /// Bulk adders exist only for these four kinds. Parcels, flower beds, valve boxes and
        /// obstacles have only their collections here.
        /// </summary>
        void AddSprinklers(IEnumerable<ISprinkler> sprinklers);
        void AddDrippingLines(IEnumerable<IDrippingLine> drippingLines);
        void AddSections(IEnumerable<ISection> sections);
        void AddDitches(IEnumerable<IDitch> ditches);
        /// <summary>
        /// Takes a page point, the same kind of value as IDesignerMouseEventArgs.Position.
        /// </summary>
        ISprinkler FindSprinkler(Point pt);
        /// <summary>
        /// Takes any ISceneObject, so one call serves every collection above.
        /// </summary>
        void RemoveObject(ISceneObject objectToRemove);

        /// <summary>
        /// Save and open take the same binaryMode flag, which selects between two file formats.
        /// </summary>
        void SaveToFile(string path, bool binaryMode);
        void OpenFile(string path, bool binaryMode);

        /// <summary>
        /// Preview object of the active tool, such as an IParcelToolObject. It is settable so the
        /// tool in use can swap it.
        /// </summary>
        IToolObject DesignerToolObject { get; set; }

        /// <summary>
        /// Matches sprinklers by sprinklerId and gives them the new SprinklerType.
        /// </summary>
        void UpdateSprinklers(Guid sprinklerId, Model.DTO.Core.SprinklerType newSprinklerType);

        /// <summary>
        /// Matches by sprinklerHeadId and pushes the new head angle, efficiency, pressure, range,
        /// sprinkler id and type in one call.
        /// </summary>
        void UpdateSprinklersHeads(Guid sprinklerHeadId, 
                                   double newangle,
                                   double newefficiency,
                                   double newpressure, 
                                   double newrange,
                                   Guid newSprinklerId,
                                   Model.DTO.Core.SprinklerType newSprinklerType);

        /// <summary>
        /// These settings objects have getters only, so callers edit their properties instead of
        /// replacing them.
        /// </summary>
        ISceneBackground SceneBackground { get; }

        ISceneSetup SceneSetup { get; }

        ISceneAccounting SceneAccounting { get; }

        IScenePrintSetup ScenePrintSetup { get; }
    }
}
