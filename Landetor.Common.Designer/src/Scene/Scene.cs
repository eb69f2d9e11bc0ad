/*
 * Holds one shared design scene: its name, notes and author, eight collections of placed objects,
 * the page, background, cost and print settings, and the current tool and selection. Callers add,
 * update, find and remove objects through its methods, and GetSelectableObjects flattens all the
 * collections into one list. SaveToFile writes the whole object graph with DataContractSerializer
 * as text or binary XML. OpenFile reads a second Scene from a file and copies its data into this
 * instance through the private setters, so this object and its collections stay the same
 * instances. The tool and the selection are not data members and are never saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml;

using Microsoft.Practices.Prism.ViewModel;

using Landetor.Model.DTO.Core;
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Scene.Interfaces;

using ISPrism.ViewModel.Common.Collections;
using System.IO;

namespace Landetor.Common.Designer.Scene
{
    /// <summary>
    /// Klasa implementuje interfejs <b>IScene</b>,
    /// dostarcza obiekt zawierający informacje o obecnej zawartości projektowej sceny, 
    /// udostępnia metody związane z manipulacją informacji,
    /// </summary>
    [Export(typeof(IScene))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [DataContract(Name = "Scene", Namespace = "Landetor.Common.Designer.Scene")]
    [KnownType(typeof(ScenePrintSetup))]
    [KnownType(typeof(SceneAccounting))]
    [KnownType(typeof(SceneBackground))]
    [KnownType(typeof(SceneSetup))]
    
    [KnownType(typeof(AuthorInfo))]
    
    [KnownType(typeof(Parcel))]
    [KnownType(typeof(FlowerBed))]
    [KnownType(typeof(SceneSprinkler))]
    [KnownType(typeof(DrippingLine))]
    [KnownType(typeof(Section))]
    [KnownType(typeof(ValveBox))]
    [KnownType(typeof(Ditch))]
    [KnownType(typeof(Obstacle))]
    public class Scene : NotificationObject, IScene, IExtensibleDataObject
    {
        private string _name;
        private string _notes;
        private IAuthorInfo _authorInfo;

        /// <summary>
        /// The first three collections are plain ObservableCollection, while the last five are
        /// ObservableCollectionEx, whose bulk changes here are wrapped in a
        /// CollectionChangedSuppressor. On a constructed scene each one is created in the
        /// constructor and kept afterwards, and loads copy items into it.
        /// </summary>
        private ObservableCollection<IParcel> _parcels;
        private ObservableCollection<IFlowerBed> _flowerBeds;
        private ObservableCollection<IObstacle> _obstacles;
        private ObservableCollectionEx<ISprinkler> _sprinklers;
        private ObservableCollectionEx<IDrippingLine> _drippingLines;
        private ObservableCollectionEx<ISection> _sections;
        private ObservableCollectionEx<IValveBox> _valveBoxes;
        private ObservableCollectionEx<IDitch> _ditches;

        /// <summary>
        /// These fields are not data members, so the active tool and the selection live only in
        /// memory and SaveToFile does not write them.
        /// </summary>
        private IToolObject _designerToolObject;
        private ISceneObject _selectedSceneObject;

        /// <summary>
        /// Field initializers run for a constructed scene but not for one built by
        /// DataContractSerializer, which skips constructors and initializers. That is why the
        /// settings setters check for null before they copy.
        /// </summary>
        private SceneBackground _sceneBackground = new SceneBackground();
        private SceneSetup _sceneSetup = new SceneSetup();
        private SceneAccounting _sceneAccounting = new SceneAccounting();
        private ScenePrintSetup _scenePrintSetup = new ScenePrintSetup();

        /// <summary>
        /// The serializer fills this with elements it does not recognise and writes them back on
        /// save, because SaveToFile creates the serializer with extension data kept.
        /// </summary>
        private ExtensionDataObject _extensibleData;
        
        #region Serializable Properties

        /// <summary>
        /// Pobiera i ustawia nazwę sceny
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Pobiera i ustawia notatki do sceny
        /// </summary>
        [DataMember]
        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                RaisePropertyChanged(() => Notes);
            }
        }

        /// <summary>
        /// Pobiera informacje o autorze pliku
        /// </summary>
        [DataMember]
        public IAuthorInfo AuthorInfo
        {
            get { return _authorInfo; }
            // The setter is private; only the constructor, OpenFile and the serializer assign it.
            private set
            {
                _authorInfo = value;
                RaisePropertyChanged(() => AuthorInfo);
            }
        }

        /// <summary>
        /// Pobiera i ustawia kolekcję dodanych działek
        /// </summary>
        [DataMember]
        public ObservableCollection<IParcel> Parcels
        {
            get { return _parcels; }
            private set
            {
                // There are two cases. On a live scene both the field and the value are non-null,
                // so the items are copied into the existing collection and its reference stays the
                // same. On a freshly deserialized scene the field is still null, so the incoming
                // collection is adopted as it is. A null value also takes the second branch and
                // sets the field to null.
                if (_parcels != null && value != null)
                {
                    _parcels.Clear();

                    foreach (var parcel in value)
                        _parcels.Add(parcel);
                }
                else
                    _parcels = value;
                RaisePropertyChanged(() => Parcels);
            }
        }

        /// <summary>
        /// Pobiera i ustawia kolekcję dodanych rabat
        /// </summary>
        [DataMember]
        public ObservableCollection<IFlowerBed> FlowerBeds
        {
            get { return _flowerBeds; }

            private set
            {
                // Uses the same copy-or-adopt rule as Parcels.
                if (_flowerBeds != null && value != null)
                {
                    _flowerBeds.Clear();

                    foreach (var flowerBed in value)
                        _flowerBeds.Add(flowerBed);
                }
                else
                    _flowerBeds = value;
                RaisePropertyChanged(() => FlowerBeds);
            }
        }

        /// <summary>
        /// Pobiera i ustawia kolekcję dodanych przeszkód
        /// </summary>
        [DataMember]
        public ObservableCollection<IObstacle> Obstacles
        {
            get { return _obstacles; }
            private set
            {
                // Uses the same copy-or-adopt rule as Parcels.
                if (_obstacles != null && value != null)
                {
                    _obstacles.Clear();

                    foreach (var obstacle in value)
                        _obstacles.Add(obstacle);
                }
                else
                    _obstacles = value;
                RaisePropertyChanged(() => Obstacles);
            }
        }

        /// <summary>
        /// Pobiera i ustawia kolekcję dodanych zraszaczy
        /// </summary>
        [DataMember]
        public ObservableCollection<ISprinkler> Sprinklers
        {
            get { return _sprinklers; }
            private set
            {
                // The copy runs inside a CollectionChangedSuppressor over the live collection,
                // which is disposed after the last Add. The adopt branch wraps the incoming items
                // in a new ObservableCollectionEx because the property exposes the base type but
                // the field holds the extended one.
                if (_sprinklers != null && value != null)
                {
                    using (new CollectionChangedSuppressor<ISprinkler>(this._sprinklers))
                    {
                        _sprinklers.Clear();
                        foreach (var sprinkler in value)
                            _sprinklers.Add(sprinkler);
                    }
                }
                else
                    _sprinklers = new ObservableCollectionEx<ISprinkler>(value);

                RaisePropertyChanged(() => Sprinklers);
            }
        }

        /// <summary>
        /// Pobiera i ustawia kolekcję dodanych linii kroplujących
        /// </summary>
        [DataMember]
        public ObservableCollection<IDrippingLine> DrippingLines
        {
            get { return _drippingLines; }
            private set
            {
                // Uses the same suppressed copy-or-wrap pattern as Sprinklers.
                if (_drippingLines != null && value != null)
                {
                    using (new CollectionChangedSuppressor<IDrippingLine>(this._drippingLines))
                    {
                        _drippingLines.Clear();

                        foreach (var drippingLine in value)
                            _drippingLines.Add(drippingLine);
                    }
                }
                else
                    _drippingLines = new ObservableCollectionEx<IDrippingLine>(value);

                RaisePropertyChanged(() => DrippingLines);
            }
        }

        /// <summary>
        /// Pobiera i ustawia kolekcję dodanych wykopów
        /// </summary>
        [DataMember]
        public ObservableCollection<IDitch> Ditches
        {
            get { return _ditches; }
            private set
            {
                // Uses the same suppressed copy-or-wrap pattern as Sprinklers.
                if (_ditches != null && value != null)
                {
                    using (new CollectionChangedSuppressor<IDitch>(this._ditches))
                    {
                        _ditches.Clear();

                        foreach (var ditch in value)
                            _ditches.Add(ditch);
                    }
                }
                else
                    _ditches = new ObservableCollectionEx<IDitch>(value);

                RaisePropertyChanged(() => Ditches);
            }
        }

        /// <summary>
        /// Pobiera i ustawia kolekcję dodanych sekcji
        /// </summary>
        [DataMember]
        public ObservableCollection<ISection> Sections
        {
            get { return _sections; }
            private set
            {
                // Uses the same suppressed copy-or-wrap pattern as Sprinklers.
                if (_sections != null && value != null)
                {
                    using (new CollectionChangedSuppressor<ISection>(this._sections))
                    {
                        _sections.Clear();

                        foreach (var section in value)
                            _sections.Add(section);
                    }
                }
                else
                    _sections = new ObservableCollectionEx<ISection>(value);

                RaisePropertyChanged(() => Sections);
            }
        }

        /// <summary>
        /// Pobiera i ustawia kolekcję dodanych skrzynek zaworowych
        /// </summary>
        [DataMember]
        public ObservableCollection<IValveBox> ValveBoxes
        {
            get { return _valveBoxes; }
            private set
            {
                // Uses the same suppressed copy-or-wrap pattern as Sprinklers.
                if (_valveBoxes != null && value != null)
                {
                    using (new CollectionChangedSuppressor<IValveBox>(this._valveBoxes))
                    {
                        _valveBoxes.Clear();

                        foreach (var valveBox in value)
                            _valveBoxes.Add(valveBox);
                    }
                }
                else
                    _valveBoxes = new ObservableCollectionEx<IValveBox>(value);

                RaisePropertyChanged(() => ValveBoxes);
            }
        }

        #endregion

        /// <summary>
        /// Pobiera i ustawia obecnie aktywny element w narzędzi 
        /// </summary>
        public IToolObject DesignerToolObject
        {
            get { return _designerToolObject; }
            set
            {
                _designerToolObject = value;
                RaisePropertyChanged(() => DesignerToolObject);
            }
        }

        /// <summary>
        /// Pobiera i ustawia obecnie wybrany obiekt
        /// </summary>
        public ISceneObject SelectedSceneObject
        {
            get { return _selectedSceneObject; }
            set
            {
                // Every assignment raises PropertyChanged, including the null assignments made by
                // NewScene, RemoveObject and OpenFile.
                _selectedSceneObject = value;
                RaisePropertyChanged(() => SelectedSceneObject);
            }
        }

        /// <summary>
        /// Pobiera ustawienia tła
        /// </summary>
        [DataMember]
        public ISceneBackground SceneBackground
        {
            get { return _sceneBackground; }
            private set 
            {
                // Only a concrete SceneBackground is accepted; null or any other ISceneBackground
                // implementation leaves the current settings unchanged. The five values are copied
                // into the existing object rather than replacing it, so anything holding the old
                // reference sees the loaded values.
                var otherData = value as SceneBackground;
                if (otherData == null) return;
                
                // The field is null only on a scene built by the serializer, where the field
                // initializer did not run.
                if (_sceneBackground == null)
                    _sceneBackground = new SceneBackground();

                _sceneBackground.BackgroundImage = otherData.BackgroundImage;
                _sceneBackground.BackgroundImageRotation = otherData.BackgroundImageRotation;
                _sceneBackground.BackgroundImageScale = otherData.BackgroundImageScale;
                _sceneBackground.BackgroundImageSizeMode = otherData.BackgroundImageSizeMode;
                _sceneBackground.ClipBackgroundImageToPage = otherData.ClipBackgroundImageToPage;
            }
        }

        /// <summary>
        /// Pobiera ustawienia kosztów wykonania projektu
        /// </summary>
        [DataMember]
        public ISceneAccounting SceneAccounting
        {
            get { return _sceneAccounting; }
            private set 
            {
                // Null input is ignored. Otherwise only DitchPricePerMeter is copied into the
                // existing accounting object, and then PropertyChanged is raised.
                if (value == null) return;

                if (_sceneAccounting == null)
                    _sceneAccounting = new SceneAccounting();

                _sceneAccounting.DitchPricePerMeter = value.DitchPricePerMeter;
                RaisePropertyChanged(() => SceneAccounting);
            }
        }

        /// <summary>
        /// Pobiera ustawienia sceny
        /// </summary>
        [DataMember]
        public ISceneSetup SceneSetup
        {
            get { return _sceneSetup; }
            private set 
            {
                // Copies page orientation, page size and scale into the kept instance; null input
                // keeps the current values.
                if (value == null) return;

                if (_sceneSetup == null)
                    _sceneSetup = new SceneSetup();

                _sceneSetup.PageOrientation = value.PageOrientation;
                _sceneSetup.PageSize = value.PageSize;
                _sceneSetup.ScaleSize = value.ScaleSize;
                RaisePropertyChanged(() => SceneSetup);
            }
        }

        /// <summary>
        /// Pobiera ustawienia drukowania projektowanego instalacji
        /// </summary>
        [DataMember]
        public IScenePrintSetup ScenePrintSetup
        {
            get { return _scenePrintSetup; }
            private set
            {
                // Copies assembly cost, contractor name and print description into the kept
                // instance; null input keeps the current values.
                if (value == null) return;

                if (_scenePrintSetup == null)
                    _scenePrintSetup = new ScenePrintSetup();

                _scenePrintSetup.AssemblyCost = value.AssemblyCost;
                _scenePrintSetup.ContractorName = value.ContractorName;
                _scenePrintSetup.PrintDescription = value.PrintDescription;
                RaisePropertyChanged(() => ScenePrintSetup);
            }
        }

        /// <summary>
        /// Pobiera lub ustawia blok danych zawierający dodatkowe atrybuty przypisane do obiektu
        /// Takie jak na przykład dane zawarte w wersji nowszej aplikacji co pozwala uniknąć 
        /// utraty danych podczas zapisywania obiektu przez aplikację w starszej wersji
        /// </summary>
        public virtual ExtensionDataObject ExtensionData
        {
            get { return _extensibleData; }
            set { _extensibleData = value; }
        }

        /// <summary>
        /// Metoda inicjalizuje domyślne wartości podstawowych pól
        /// </summary>
        public Scene()
        {
            // All eight collections are created first because createTestParcel below adds to the
            // fields directly.
            _parcels = new ObservableCollection<IParcel>();
            _flowerBeds = new ObservableCollection<IFlowerBed>();
            _obstacles = new ObservableCollection<IObstacle>();
            _sprinklers = new ObservableCollectionEx<ISprinkler>();
            _drippingLines = new ObservableCollectionEx<IDrippingLine>();
            _sections = new ObservableCollectionEx<ISection>();
            _valveBoxes = new ObservableCollectionEx<IValveBox>();
            _ditches = new ObservableCollectionEx<IDitch>();
            
            Name = "Przykładowa nazwa działki";
            Notes = "Przykładowe notatki";
            AuthorInfo = new AuthorInfo 
            {
                AuthorName="Przykładowy Autor",
                Email = "autor@poczta.example",
                Phone = "000000"
            };

            // Each constructed scene starts with one sample parcel and two flower beds, which
            // NewScene clears.
            createTestParcel();
        }

        /// <summary>
        /// Metoda zwraca wszystkie obiekty na scenie
        /// </summary>
        public IList<ISelectableObject> GetSelectableObjects()
        {
            // Builds a new list on each call, so changes to the returned list do not touch the
            // scene. The order is parcels, flower beds, sprinklers, dripping lines, sections,
            // valve boxes, ditches, obstacles. AddRange accepts the typed collections through
            // interface covariance, so each element interface must be an ISelectableObject.
            List<ISelectableObject> selectableObjects = new List<ISelectableObject>();

            selectableObjects.AddRange(_parcels);
            selectableObjects.AddRange(_flowerBeds);
            selectableObjects.AddRange(_sprinklers);
            selectableObjects.AddRange(_drippingLines);
            selectableObjects.AddRange(_sections);
            selectableObjects.AddRange(_valveBoxes);
            selectableObjects.AddRange(_ditches);
            selectableObjects.AddRange(_obstacles);

            return selectableObjects;
        }

        /// <summary>
        /// Metoda rozpoczyna nowy projekt poprzez wyczyszczenie obecnego
        /// </summary>
        public void NewScene()
        {
            // Only the object collections and the selection are reset; the name, notes, author and
            // settings objects keep their values.
            _parcels.Clear();
            _sprinklers.Clear();
            _flowerBeds.Clear();
            _drippingLines.Clear();
            _sections.Clear();
            _valveBoxes.Clear();
            _ditches.Clear();
            _obstacles.Clear();

            SelectedSceneObject = null;
        }

        /// <summary>
        /// Metoda pozwala dodać zbiór zraszaczy na scenę
        /// </summary>
        public void AddSprinklers(IEnumerable<ISprinkler> sprinklers)
        {
            // All items are added inside one suppressor scope over the sprinkler collection. A
            // null sequence throws at the foreach.
            using (new CollectionChangedSuppressor<ISprinkler>(this._sprinklers))
            {
                foreach (var sprinkler in sprinklers)
                    _sprinklers.Add(sprinkler);
                
            }
        }
        /// <summary>
        /// Metoda pozwala dodać zbiór linii kroplujących na scenę
        /// </summary>
        public void AddDrippingLines(IEnumerable<IDrippingLine> drippingLines)
        {
            using (new CollectionChangedSuppressor<IDrippingLine>(this._drippingLines))
            {
                foreach (var drippingLine in drippingLines)
                    _drippingLines.Add(drippingLine);
            }
        }
        /// <summary>
        /// Metoda pozwala dodać zbiór sekcji na scenę
        /// </summary>
        public void AddSections(IEnumerable<ISection> sections)
        {
            using (new CollectionChangedSuppressor<ISection>(this._sections))
            {
                foreach (var section in sections)
                {
                    // The name is taken from the count before each Add, so numbering continues
                    // from the current size. With two sections present, adding two more names them
                    // Section 3 and Section 4. Any name a section already had is overwritten.
                    section.Name = "Section " + (_sections.Count + 1);
                    _sections.Add(section);
                }
            }
        }
        /// <summary>
        /// Metoda pozwala dodać zbiór wykopów na scenę
        /// </summary>
        public void AddDitches(IEnumerable<IDitch> ditches)
        {
            using (new CollectionChangedSuppressor<IDitch>(this._ditches))
            {
                foreach (var ditch in ditches)
                    _ditches.Add(ditch);
            }
        }

        /// <summary>
        /// Metoda aktualizuje zraszacze zawierające podane ID
        /// </summary>
        /// <param name="sprinklerId">ID zraszacza</param>
        /// <param name="newSprinklerType">nowa wartość</param>
        public void UpdateSprinklers(Guid sprinklerId, SprinklerType newSprinklerType)
        {
            // Every sprinkler whose SprinklerId equals the argument is changed, so one call may
            // update many placed items. If none match, nothing changes.
            foreach (var sprinkler in Sprinklers.Where(el => el.SprinklerId == sprinklerId))
                sprinkler.SprinklerType = newSprinklerType;
        }
        /// <summary>
        /// Metoda aktualizuje zraszacze zawierające podane ID dyszy
        /// </summary>
        /// <param name="sprinklerHeadId">ID dyszy zraszacza</param>
        /// <param name="newSprinklerType">nowa wartość</param>
        public void UpdateSprinklersHeads(Guid sprinklerHeadId, double newangle, double newefficiency,
            double newpressure, double newrange, Guid newSprinklerId, SprinklerType newSprinklerType)
        {
            // Every sprinkler using the given head gets new efficiency, angle and radius from
            // newefficiency, newangle and newrange. SprinklerId and SprinklerType are replaced
            // together, and only when the id differs, so a sprinkler moved to another id also
            // takes the given type.
            foreach (var sprinkler in Sprinklers.Where(el => el.SprinklerHeadId== sprinklerHeadId))
            {
                sprinkler.EfficiencyPerHour = newefficiency;
                sprinkler.SprinklerHeadAngle = newangle;
                sprinkler.SprinklerHeadRadius = newrange;
                if (sprinkler.SprinklerId != newSprinklerId)
                {
                    sprinkler.SprinklerId = newSprinklerId;
                    sprinkler.SprinklerType = newSprinklerType;
                }
            }

        }

        /// <summary>
        /// Metoda usuwa ze sceny instancję obiektu
        /// </summary>
        /// <param name="objToRemove"></param>
        public void RemoveObject(ISceneObject objToRemove)
        {
            if (objToRemove == null)
                return;

            // The as casts yield null for collections of other types, and Remove(null) finds
            // nothing there, so only matching collections change. The |= operator does not
            // short-circuit, so every collection is tried, and an object implementing several of
            // these interfaces is removed from all of them.
            bool isDelete = _drippingLines.Remove(objToRemove as IDrippingLine);
            isDelete |= _flowerBeds.Remove(objToRemove as IFlowerBed);
            isDelete |= _parcels.Remove(objToRemove as IParcel);
            isDelete |= _sections.Remove(objToRemove as ISection);
            isDelete |= _sprinklers.Remove(objToRemove as ISprinkler);
            isDelete |= _valveBoxes.Remove(objToRemove as IValveBox);
            isDelete |= _ditches.Remove(objToRemove as IDitch);
            isDelete |= _obstacles.Remove(objToRemove as IObstacle);

            // The selection is cleared whenever anything was removed, whether or not it was the
            // selected object. If nothing was removed, the selection stays as it is.
            if (isDelete)
                SelectedSceneObject = null;
        }
        
        /// <summary>
        /// Metoda zapisuje aktualną scene do pliku
        /// </summary>
        /// <param name="path">ścieżka</param>
        public void SaveToFile(string path, bool binaryMode)
        {
            // FileMode.Create overwrites any existing file at the path.
            using (var destStream = new FileStream(path, FileMode.Create))
            {
                // These settings are passed only to the text writer; the binary writer is created
                // without them.
                var settings = new XmlWriterSettings { Indent = true };

                XmlWriter dataWriter = null;
                if (binaryMode)
                    dataWriter = XmlDictionaryWriter.CreateBinaryWriter(destStream);
                else
                    dataWriter = XmlWriter.Create(destStream, settings);

                // The arguments mean: no extra known types, since the class attributes list them;
                // no item limit; extension data kept, so unknown elements are written back; and
                // preserveObjectReferences on. With that last one, an object shared by several
                // members is written once and referenced by id, so OpenFile must read with the
                // same settings.
                var serializer = new DataContractSerializer(typeof(Scene), null, int.MaxValue, false, true, null);
                serializer.WriteObject(dataWriter, this);
                
                // Closing the writer flushes buffered output before the using block disposes the
                // file stream.
                dataWriter.Close();
            }
        }
        /// <summary>
        /// Metoda wczytuje scenę z pliku
        /// </summary>
        /// <param name="path">ścieżka da pliku</param>
        public void OpenFile(string path, bool binaryMode)
        {
            // binaryMode must match the mode SaveToFile used, since the binary and text XML
            // formats cannot read each other.
            using (var sourceStream = new FileStream(path, FileMode.OpenOrCreate))
            {
                XmlReader dataReader = null;

                if (binaryMode)
                    dataReader = XmlDictionaryReader.CreateBinaryReader(sourceStream, XmlDictionaryReaderQuotas.Max);
                else
                    dataReader = XmlReader.Create(sourceStream);

                var serializer = new DataContractSerializer(typeof(Scene), null, int.MaxValue, false, true, null);
                // The serializer builds a separate Scene without running its constructor, so any
                // member missing from the file stays null there. If ReadObject throws, nothing has
                // been copied yet and this scene keeps its data.
                var loadedScene = (Scene)serializer.ReadObject(dataReader);

                // czyścimy obecnie zaznaczany obiekt aby nie przekazac go do nowych
                SelectedSceneObject = null;

                #region Ładujemy dane do serializowanych pól

                // Assigning through the private setters runs their copy logic: settings are copied
                // into the existing objects, while AuthorInfo and ExtensionData are taken by
                // reference.
                Notes = loadedScene.Notes;
                Name = loadedScene.Name;
                AuthorInfo = loadedScene.AuthorInfo;
                SceneBackground = loadedScene.SceneBackground;
                SceneAccounting = loadedScene.SceneAccounting;
                ScenePrintSetup = loadedScene.ScenePrintSetup;
                SceneSetup = loadedScene.SceneSetup;
                ExtensionData = loadedScene.ExtensionData;
                
                // A collection absent from the file stays null on the loaded scene, so the live
                // one is cleared instead of keeping old items. Otherwise the setter copies the
                // loaded items into the existing collection.
                if (loadedScene.Parcels != null)
                    Parcels = loadedScene.Parcels;
                else
                    Parcels.Clear();

                if (loadedScene.FlowerBeds != null)
                    FlowerBeds = loadedScene.FlowerBeds;
                else
                    FlowerBeds.Clear();

                if (loadedScene.Sprinklers != null)
                    Sprinklers = loadedScene.Sprinklers;
                else
                    Sprinklers.Clear();

                if (loadedScene.DrippingLines != null)
                    DrippingLines = loadedScene.DrippingLines;
                else
                    DrippingLines.Clear();

                if (loadedScene.Sections != null)
                    Sections = loadedScene.Sections;
                else
                    Sections.Clear();

                if (loadedScene.ValveBoxes != null)
                    ValveBoxes = loadedScene.ValveBoxes;
                else
                    ValveBoxes.Clear();

                if (loadedScene.Ditches != null)
                    Ditches = loadedScene.Ditches;
                else
                    Ditches.Clear();

                if (loadedScene.Obstacles != null)
                    Obstacles = loadedScene.Obstacles;
                else
                    Obstacles.Clear();
                #endregion

                // The reader is closed before the using block disposes the file stream.
                dataReader.Close();
            }
        }
        /// <summary>
        /// Metoda znajduje zraszacz znajdujący się w danym punkcie
        /// </summary>
        /// <param name="pt">punkt</param>
        /// <returns>znaleziony zraszacz lub null gdy nie znaleziono</returns>
        public ISprinkler FindSprinkler(Point pt)
        {
            // Returns the first sprinkler, in collection order, whose Position lies within 0.001
            // of pt by Euclidean distance. For pt (10, 10), a sprinkler at (10.0005, 10) is 0.0005
            // away and matches, while one at (10.002, 10) does not; if none match, the result is
            // null.
            foreach (var sprinkler in _sprinklers)
            {
                if ((sprinkler.Position - pt).Length < 0.001)
                    return sprinkler;
            }
            return null;
        }

        /// <summary>
        /// Metoda uzywana do tworzenia próbnej zawartości sceny 
        /// </summary>
        private void createTestParcel()
        {
            // Adds a six-point parcel outline and two four-point flower beds straight to the
            // fields, bypassing the setters and PropertyChanged. The second bed shares the
            // parcel's (5, 10) and (12.5, 17.5) corners.
            var parcel = new Parcel();
            parcel.Points.Add(new Point(5, 5));
            parcel.Points.Add(new Point(20, 5));
            parcel.Points.Add(new Point(20, 25));
            parcel.Points.Add(new Point(15, 25));
            parcel.Points.Add(new Point(12.5, 17.5));
            parcel.Points.Add(new Point(5, 10));
            _parcels.Add(parcel);

            var flowerBed = new FlowerBed();
            flowerBed.Points.Add(new Point(7.5, 3));
            flowerBed.Points.Add(new Point(15, 3));
            flowerBed.Points.Add(new Point(17.5, 5));
            flowerBed.Points.Add(new Point(7.5, 5));
            _flowerBeds.Add(flowerBed);

            flowerBed = new FlowerBed();
            flowerBed.Points.Add(new Point(5, 10));
            flowerBed.Points.Add(new Point(12.5, 17.5));
            flowerBed.Points.Add(new Point(11, 18.5));
            flowerBed.Points.Add(new Point(4, 11.5));
            _flowerBeds.Add(flowerBed);
        }
    }
   
}
