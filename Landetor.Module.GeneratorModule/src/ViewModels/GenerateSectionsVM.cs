/*
 * Generates irrigation sections for the scene from the settings exposed as bindable properties.
 * When the command runs, generateSections asks CreateGenerationTasks for background tasks and then
 * waits for all of them. There is one task for each parcel that has sprinklers, plus one for each
 * dripping line when connecting them is enabled, and each task runs a SprinklerSectioningService.
 * A continuation then runs CreateSectionsFromTaskResults. It renumbers segments and joints across
 * all results, picks connectors for joints and connection sets for sprinklers from the connector
 * repository, and replaces the scene's sections. A single CancellationTokenSource is shared
 * between a run, the cancel-event handler and the result step. AppBusyEvent marks when the work
 * starts and ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ISPrism.ViewModel.Common;
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Landetor.Business.Core.Placing;
using Landetor.Business.Core.Placing.Objects;
using Landetor.Business.Core.Repository;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Events;
using Landetor.Common.Math;
using Landetor.Model.DTO.Core;

namespace Landetor.Module.GeneratorModule.ViewModels
{
    /// <summary>
    /// Exported through MEF; the importing constructor below receives the scene, the event
    /// aggregator and the four repositories.
    /// </summary>
    [Export]
    public class GenerateSectionsVM : NotificationObject
    {
        /// <summary>
        /// The scene is both input and output: parcels, sprinklers, obstacles, valve boxes and
        /// dripping lines are read from it, and CreateSectionsFromTaskResults clears its sections
        /// and adds the new ones.
        /// </summary>
        private IScene _scene;
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Copied into each task's SprinklerSectioningArgs by createSectioningArgs when the tasks
        /// are built, so changing it mid-run does not reach tasks already created.
        /// </summary>
        private double _maxEfficiencyPerHour;

        public double MaxEfficiencyPerHour
        {
            get { return _maxEfficiencyPerHour; }
            set
            {
                _maxEfficiencyPerHour = value;
                RaisePropertyChanged(() => MaxEfficiencyPerHour);
            }
        }

        /// <summary>
        /// Copied into the sectioning args in the same way as MaxEfficiencyPerHour; the constructor
        /// starts it at 3.0.
        /// </summary>
        private double _waterSourcePressure;

        public double WaterSourcePressure
        {
            get { return _waterSourcePressure; }
            set
            {
                _waterSourcePressure = value;
                RaisePropertyChanged(() => WaterSourcePressure);
            }
        }

        /// <summary>
        /// Forwarded to the args as DefaultTubeDiameter; the constructor starts it at 25.
        /// </summary>
        private int _defaultTubeDiameter;

        public int DefaultTubeDiameter
        {
            get { return _defaultTubeDiameter; }
            set
            {
                _defaultTubeDiameter = value;
                RaisePropertyChanged(() => DefaultTubeDiameter);
            }
        }

        /// <summary>
        /// getValveBoxesForBounds reads this field directly: false gives each valve box at most one
        /// parcel, true lets several parcels share the nearest box.
        /// </summary>
        private bool _allowAssignFewParcelsToOneValveBox;

        public bool AllowAssignFewParcelsToOneValveBox
        {
            get { return _allowAssignFewParcelsToOneValveBox; }
            set
            {
                _allowAssignFewParcelsToOneValveBox = value;
                RaisePropertyChanged(() => AllowAssignFewParcelsToOneValveBox);
            }
        }


        /// <summary>
        /// CreateGenerationTasks checks this field directly; when it is false, dripping lines in
        /// the scene get no tasks and therefore no sections.
        /// </summary>
        private bool _connectDrippingLines;

        public bool ConnectDrippingLines
        {
            get { return _connectDrippingLines; }
            set
            {
                _connectDrippingLines = value;
                RaisePropertyChanged(() => ConnectDrippingLines);
            }
        }

        /// <summary>
        /// Backs TryToLevelSprinklersCount, which createSectioningArgs forwards under the same
        /// name.
        /// </summary>
        private bool _tryToLevelSprinklers;

        public bool TryToLevelSprinklersCount
        {
            get { return _tryToLevelSprinklers; }
            set
            {
                _tryToLevelSprinklers = value;
                RaisePropertyChanged(() => TryToLevelSprinklersCount);
            }
        }


        #region Injected Repositories

        /// <summary>
        /// The sprinkler and head repositories turn scene sprinkler ids into entities; a failed
        /// lookup in getSprinklerPlacings drops that sprinkler from sectioning.
        /// </summary>
        private ISprinklerRepository _sprinklerRepository;
        private ISprinklerHeadRepository _sprinklerHeadRepository;
        private ITubeRepository _tubeRepository;
        /// <summary>
        /// Queried only after generation, on the continuation, to choose joint connectors and
        /// sprinkler connection sets.
        /// </summary>
        private IConnectorRepository _connectorRepository;

        #endregion


        /// <summary>
        /// Set once in createCommands; executing it starts a generation run and ignores its
        /// parameter.
        /// </summary>
        public ICommand ExecuteGenerateSectionsCommand { get; private set; }

        /// <summary>
        /// Replaced by each generateSections call and its token goes into every task and args
        /// object; CreateSectionsFromTaskResults disposes it and sets it to null, after which the
        /// cancel handler does nothing.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        [ImportingConstructor]
        public GenerateSectionsVM(IScene scene, IEventAggregator eventAggr, ISprinklerRepository sprinklerRepo,
            ISprinklerHeadRepository sprinklerHeadRepo, ITubeRepository tubeRepo, IConnectorRepository connectorRepo)
        {
            _scene = scene;
            _eventAggregator = eventAggr;
            _sprinklerRepository = sprinklerRepo;
            _sprinklerHeadRepository = sprinklerHeadRepo;
            _tubeRepository = tubeRepo;
            _connectorRepository = connectorRepo;

            // Defaults are assigned through the properties, so bound views get change
            // notifications; the last two properties are declared further down the class.
            MaxEfficiencyPerHour = 3.5;
            WaterSourcePressure = 3.0;
            DefaultTubeDiameter = 25;
            AllowAssignFewParcelsToOneValveBox = true;
            ConnectDrippingLines = true;
            TryToLevelSprinklersCount = true;
            UseOnlyDefaultTubes = false;
            SplitSectionsOnLowPressure = true;

            SprinklerConnectorSetType = SprinklerConnectorSetType.Clasp;

            subscribeToEvents();
            createCommands();
        }

        private void createCommands()
        {
            // The handler ignores its argument, and the command's bool result is whatever
            // generateSections returns.
            ExecuteGenerateSectionsCommand = new ResultDelegateCommand<object, bool>(onExecuteGenerateSections);
        }

        private void subscribeToEvents()
        {
            // The event payload is ignored. A publication between runs finds a null source and is
            // a no-op. During a run it cancels the token, so tasks not yet started are cancelled
            // and running services can observe it through their args.
            _eventAggregator.GetEvent<CancelParallelOperationEvent>().Subscribe(cancel =>
            {
                if (_cancellationTokenSource == null)
                    return;
                _cancellationTokenSource.Cancel();
            });
        }

        private bool onExecuteGenerateSections(object d)
        {
            return generateSections();
        }

        /// <summary>
        /// Forwarded to the args as UseOnlyDefaultTubes; the constructor starts it at false.
        /// </summary>
        private bool _useOnlyDefaultTubes;

        public bool UseOnlyDefaultTubes
        {
            get { return _useOnlyDefaultTubes; }
            set
            {
                _useOnlyDefaultTubes = value;
                RaisePropertyChanged(() => UseOnlyDefaultTubes);
            }
        }

        /// <summary>
        /// Forwarded to the args as SplitSectionsOnLowPressure; the constructor starts it at true.
        /// </summary>
        private bool _splitSectionsOnLowPressure;

        public bool SplitSectionsOnLowPressure
        {
            get { return _splitSectionsOnLowPressure; }
            set
            {
                _splitSectionsOnLowPressure = value;
                RaisePropertyChanged(() => SplitSectionsOnLowPressure);
            }
        }

        /// <summary>
        /// Copied into the args and read back from them in createSprinklerConnectionSet, where only
        /// Clasp and FastConnector are handled and any other value throws NotImplementedException.
        /// </summary>
        private SprinklerConnectorSetType _sprinklerConnectorSetType;

        public SprinklerConnectorSetType SprinklerConnectorSetType { 
            get{ return _sprinklerConnectorSetType;}
            set
            {
                _sprinklerConnectorSetType = value;
                RaisePropertyChanged(() => SprinklerConnectorSetType);
            }
        }

        /// <summary>
        /// Starts a run without waiting for it: tasks are created and started here, and their
        /// results are applied later by a continuation. The busy flag stays raised until that
        /// continuation ends.
        /// </summary>
        private bool generateSections()
        {
            // Every path below publishes false exactly once: the no-task return, the
            // continuation's finally block, or the outer catch if building or scheduling the tasks
            // throws.
            _eventAggregator.GetEvent<AppBusyEvent>().Publish(true);
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            try
            {
                var tasks = CreateGenerationTasks(token);

                // This happens when no parcel received sprinklers and no dripping line was
                // connected. Task.Factory.ContinueWhenAll throws on an empty array, so this case
                // returns early and leaves the scene's sections untouched.
                if (tasks == null || tasks.Count == 0)
                {
                    _eventAggregator.GetEvent<AppBusyEvent>().Publish(false);
                    return true;
                }

                // The continuation uses CancellationToken.None so it runs even after cancellation
                // or faults, which clears the busy flag. FromCurrentSynchronizationContext runs it
                // in the caller's context, so the scene is updated there; without a current
                // context it throws and the outer catch clears the flag.
                Task.Factory.ContinueWhenAll(tasks.ToArray(),
                    completedTasks =>
                    {
                        try
                        {
                            // Exceptions while applying results are caught here so that the
                            // finally block still runs; sections already cleared from the scene at
                            // that point stay cleared.
                            CreateSectionsFromTaskResults(completedTasks);
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            _eventAggregator.GetEvent<AppBusyEvent>().Publish(false);
                        }
                    },
                    CancellationToken.None, TaskContinuationOptions.None,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception)
            {
                _eventAggregator.GetEvent<AppBusyEvent>().Publish(false);
            }

            // Returns true whether generation succeeded, failed or was only scheduled; the end of
            // the work is signalled through AppBusyEvent instead.
            return true;
        }

        /// <summary>
        /// Builds one SprinklerPlacing per scene sprinkler with its position, radius and resolved
        /// sprinkler and head entities. If either repository lookup returns null, the sprinkler is
        /// skipped and takes no part in any task.
        /// </summary>
        private IList<SprinklerPlacing> getSprinklerPlacings()
        {
            IList<SprinklerPlacing> result = new List<SprinklerPlacing>();

            foreach (var sprinkler in _scene.Sprinklers)
            {
                var s = _sprinklerRepository.GetById(sprinkler.SprinklerId);
                var sh = _sprinklerHeadRepository.GetById(sprinkler.SprinklerHeadId);

                if (s != null && sh != null)
                {
                    var sp = new SprinklerPlacing()
                    {
                        Position = new Vector2(sprinkler.Position.X, sprinkler.Position.Y),
                        Radius = sprinkler.Radius,
                        Sprinkler = s,
                        SprinklerHead = sh
                    };
                    result.Add(sp);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps parcel bounds to valve boxes. Distance is measured from the box to the nearest
        /// point on the bound's closest edge. A bound with no box is simply absent from the result.
        /// </summary>
        private Dictionary<SprinklerBound, IValveBox> getValveBoxesForBounds(IList<SprinklerBound> bounds)
        {
            var result = new Dictionary<SprinklerBound, IValveBox>();

            // Exclusive mode: boxes are visited in scene order and each claims the nearest
            // unclaimed bound. Example: box A is 2 from P1 and 5 from P2, and box B is 1 from P1
            // and 4 from P2. A claims P1 first, so B gets P2 even though B is closer to P1.
            if (!_allowAssignFewParcelsToOneValveBox)
            {
                foreach (var valveBox in _scene.ValveBoxes)
                {
                    // A negative value means no candidate yet, so the first bound is always taken;
                    // the strict comparison keeps the earlier bound on ties.
                    double minDist = -1.0;
                    var valveBoxPosition = new Vector2(valveBox.Position.X, valveBox.Position.Y);
                    SprinklerBound minDistBound = null;
                    foreach (var bound in bounds)
                    {
                        if (!result.ContainsKey(bound))
                        {
                            var edge = bound.FindClosestEdgeTo(valveBoxPosition);
                            var p = edge.Segment.ClosestTo(valveBoxPosition);
                            var d = (p - valveBoxPosition).Length;
                            if (minDist < 0 || d < minDist)
                            {
                                minDist = d;
                                minDistBound = bound;
                            }
                        }
                    }

                    // Null once every bound is claimed, so boxes beyond the number of bounds get
                    // nothing.
                    if (minDistBound != null)
                    {
                        result[minDistBound] = valveBox;
                    }
                }
            }
            else
            {
                // Shared mode: each bound independently takes its nearest box, so several parcels
                // can map to the same valve box.
                foreach (var bound in bounds)
                {
                    IValveBox closestValveBox = null;
                    double minDist = -1.0;
                    foreach (var valveBox in _scene.ValveBoxes)
                    {
                        var valveBoxPosition = new Vector2(valveBox.Position.X, valveBox.Position.Y);
                        var edge = bound.FindClosestEdgeTo(valveBoxPosition);
                        var p = edge.Segment.ClosestTo(valveBoxPosition);
                        var d = (p - valveBoxPosition).Length;
                        if (minDist < 0 || d < minDist)
                        {
                            minDist = d;
                            closestValveBox = valveBox;
                        }
                    }
                    // Null only when the scene has no valve boxes.
                    if (closestValveBox != null)
                    {
                        result[bound] = closestValveBox;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Collects every non-transparent obstacle in the scene as a bound, whatever parcel it lies
        /// in; a new list is built per call, so each task gets its own.
        /// </summary>
        private IList<SprinklerBound> getAllObstacles()
        {
            var result = new List<SprinklerBound>();
            foreach (var obstacle in _scene.Obstacles)
            {
                if (!obstacle.IsTransparent)
                {
                    result.Add(new SprinklerBound(obstacle.ToVector2()));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a fresh args object for each task, because callers then set per-task values
        /// (sprinklers, valve box position, valve id). One shared instance would let concurrently
        /// running tasks overwrite each other's values. The remaining numeric settings are fixed
        /// here rather than exposed as properties.
        /// </summary>
        private SprinklerSectioningArgs createSectioningArgs(CancellationToken token)
        {
            var sectioningArgs = new SprinklerSectioningArgs
            {
                MaxEfficiencyPerHour = MaxEfficiencyPerHour,
                EfficiencyEpsilon = 0.15,
                SprinklerGridDelta = 0.25,
                DistanceEdgeConnectionFactor = 0.5,
                DistanceInnerConnectionFactor = 5.0,
                MaxBoundSprinklerDistance = 0.05,
                PathMaxDotProductMargin = 0.05,
                WaterSourcePressure = WaterSourcePressure,
                CancellationToken = token,
                TryToLevelSprinklersCount = TryToLevelSprinklersCount,
                SprinklerConnectorSetType = SprinklerConnectorSetType,
                DefaultTubeDiameter = DefaultTubeDiameter,
                Scene = _scene,
                SprinklerHeadRepository = _sprinklerHeadRepository,
                TubeRepository = _tubeRepository,
                SplitSectionsOnLowPressure = this.SplitSectionsOnLowPressure,
                UseOnlyDefaultTubes = this.UseOnlyDefaultTubes
            };
            return sectioningArgs;
        }

        /// <summary>
        /// Builds and starts the generation tasks. Sprinklers are grouped by nearest parcel,
        /// parcels are matched to valve boxes, and non-transparent obstacles overlapping a parcel
        /// are attached as its inner bounds. Then one sectioning task is started per parcel with
        /// sprinklers and one per connectable dripping line.
        /// </summary>
        public IList<Task> CreateGenerationTasks(CancellationToken token)
        {
            IList<Task> tasks = new List<Task>();

            var sprinklerPlacings = getSprinklerPlacings();
            
            // One bound per parcel, in the same order as _scene.Parcels; the indexed loop further
            // down relies on this match.
            IList<SprinklerBound> bounds = new List<SprinklerBound>();
            foreach (var parcel in _scene.Parcels)
            {
                var bound = new SprinklerBound(parcel.ToVector2());
                bounds.Add(bound);
            }

            var boundsWithSprinklers = new Dictionary<SprinklerBound, IList<SprinklerPlacing>>();
            // Each placing goes to the parcel whose boundary is nearest, judged by distance to the
            // closest edge point rather than a containment test. Example: with edge distances 0.3
            // to P1 and 1.2 to P2, the sprinkler goes to P1.
            foreach (var sp in sprinklerPlacings)
            {
                double minDist = -1.0;
                SprinklerBound minDistBound = null;
                foreach (var bound in bounds)
                {
                    var edge = bound.FindClosestEdgeTo(sp.Position);
                    var p = edge.Segment.ClosestTo(sp.Position);
                    var d = (p - sp.Position).Length;
                    if (minDist < 0 || d < minDist)
                    {
                        minDist = d;
                        minDistBound = bound;
                    }
                }

                if (minDistBound != null)
                {
                    if (!boundsWithSprinklers.ContainsKey(minDistBound))
                    {
                        boundsWithSprinklers[minDistBound] = new List<SprinklerPlacing>();
                    }

                    boundsWithSprinklers[minDistBound].Add(sp);
                }
            }

            // Computed for all parcels, including those without sprinklers, so in exclusive mode
            // such a parcel can still claim a box.
            var valveBoxesForBounds = getValveBoxesForBounds(bounds);

            var innerBounds = new Dictionary<SprinklerBound, IList<SprinklerBound>>();

            // Transparent obstacles are ignored; each remaining one is tested against every
            // parcel, so one obstacle can become an inner bound of several parcels.
            foreach (var obstacle in _scene.Obstacles)
            {
                if (!obstacle.IsTransparent)
                {
                    foreach (var bound in bounds)
                    {
                        // A new SprinklerBound is built for each obstacle and parcel pair, so
                        // inner bound objects are not shared between parcels.
                        var innerBound = new SprinklerBound(obstacle.ToVector2());
                        var isInside = bound.IsIntersectingOrInside(innerBound);
                        if (isInside)
                        {
                            if (!innerBounds.ContainsKey(bound))
                            {
                                innerBounds[bound] = new List<SprinklerBound>();
                            }
                            innerBounds[bound].Add(innerBound);
                        }
                    }
                }
            }


            // Parcels with no sprinklers produce no task; inner bounds are added only to the
            // bounds built in this call, just before their task starts.
            for (int i = 0; i < _scene.Parcels.Count; i++)
            {
                var bound = bounds[i];

                if (boundsWithSprinklers.ContainsKey(bound))
                {
                    var sprinklers = boundsWithSprinklers[bound];

                    IValveBox valveBox = null;
                    if (valveBoxesForBounds.ContainsKey(bound))
                    {
                        valveBox = valveBoxesForBounds[bound];
                    }

                    if (innerBounds.ContainsKey(bound))
                    {
                        var innerBoundsList = innerBounds[bound];

                        foreach (var innerBound in innerBoundsList)
                        {
                            bound.InnerBounds.Add(innerBound);
                        }
                    }

                    var sectioningArgs = createSectioningArgs(token);
                    sectioningArgs.Sprinklers = sprinklers;
                    // Without a valve box the position is Vector2.Invalid; the valve id is the
                    // box's first valve id, or its default if the box lists none.
                    sectioningArgs.ValveBoxPosition = valveBox != null
                        ? new Vector2(valveBox.Position.X, valveBox.Position.Y)
                        : Vector2.Invalid;
                    sectioningArgs.ValveId = valveBox != null
                        ? valveBox.ValvesIds.FirstOrDefault()
                        : Guid.Empty;

                    // With no valve box the task gets an empty obstacle list; with one it gets
                    // every non-transparent obstacle in the scene.
                    IList<SprinklerBound> allObstacles = new List<SprinklerBound>();

                    if (valveBox != null)
                    {
                        allObstacles = this.getAllObstacles();
                    }

                    // The lambda captures locals declared inside the loop body, so each task sees
                    // its own bound, args and obstacle list. Passing the token to StartNew cancels
                    // tasks that have not begun.
                    var task = Task<SprinklerSectioningResult>.Factory.StartNew(() =>
                    {
                        var service = new SprinklerSectioningService();
                        return service.CreateSectionsWithParentAssignment(bound, allObstacles, sectioningArgs, null);
                    }, token);

                    tasks.Add(task);
                }
            }
            
            // Each dripping line gets its own task, connected to the valve box closest to either
            // of its ends.
            if (_scene.DrippingLines.Count > 0 && _connectDrippingLines)
            {
                foreach (var drippingLine in _scene.DrippingLines)
                {
                    // Lines without points are skipped before First and Last, which would throw on
                    // an empty sequence.
                    if (drippingLine.Points.Count == 0)
                        continue;
                    // Example: line ends at distances 7 and 3 from box A and 4 and 5 from box B;
                    // A's minimum 3 beats B's 4, so A is chosen.
                    double minDist = -1.0;
                    IValveBox closestValveBox = null;
                    foreach (var valveBox in _scene.ValveBoxes)
                    {
                        var valveBoxPoint = valveBox.Position;
                        var first = drippingLine.Points.First();
                        var last = drippingLine.Points.Last();
                        var d1 = valveBoxPoint - first;
                        var minB = Math.Min(d1.Length, (valveBoxPoint - last).Length);
                        if (minDist < 0 || minB < minDist)
                        {
                            closestValveBox = valveBox;
                            minDist = minB;
                        }
                    }

                    // Null only when the scene has no valve boxes, and then the line gets no task.
                    if (closestValveBox != null)
                    {
                        var dripper = new DripperPlacing();
                        foreach (var point in drippingLine.Points)
                        {
                            dripper.Path.Add(new Vector2(point.X, point.Y));
                        }
                        
                        // The dripper args get a valve box position and valve id but no
                        // Sprinklers.
                        var allDripperObstacles = this.getAllObstacles();
                        var dripperArgs = createSectioningArgs(token);
                        dripperArgs.ValveBoxPosition = new Vector2(closestValveBox.Position.X,
                            closestValveBox.Position.Y);
                        dripperArgs.ValveId = closestValveBox.ValvesIds.FirstOrDefault();

                        var task = Task<SprinklerSectioningResult>.Factory.StartNew(() =>
                        {
                            var service = new SprinklerSectioningService();
                            return service.CreateSectionToDrippingLine(dripper, allDripperObstacles, dripperArgs);
                        }, token);

                        tasks.Add(task);
                    }
                }
            }

            
            return tasks;
        }

        /// <summary>
        /// Builds the clasp-style set for a sprinkler node from the first segment's tube diameter;
        /// the caller guarantees at least one segment.
        /// </summary>
        private ISprinklerConnectionSet createClaspSprinklerConectionSet(ISectionNode node, ISprinkler sprinkler)
        {
            var set = ServiceLocator.Current.GetInstance<ISprinklerConnectionSet>();

            // соединяем фланцем спринклер и трубу идущую от него (в этой версии алгоритма у спринклера только 1 сегмент)
            var segment = node.Segments[0];

            var connectors =
                _connectorRepository.GetByCriteria(tubeInDiameter: segment.TubeDiameter,
                    connectorType: ConnectorType.Clasp);

            // Without a clasp for that diameter the whole set is null, and the scene sprinkler's
            // ConnectionSet is set to null.
            if (connectors == null || connectors.Count == 0)
            {
                return null;
            }

            var connector = connectors[0];

            // The three lookups after the clasp are optional: each adds the first match's id if
            // there is one, and a missing one does not turn the set into null.
            set.ConnectorsList.Add(connector.Id);

            // соединяем фланцем спринклер и гибкую трубку идущую к нему
            var connectorsDropperPipe =
                _connectorRepository.GetByCriteria(connectorType: ConnectorType.SprinklerDroppingPipe,
                    connectorSize: connector.ConnectorSize);

            if (connectorsDropperPipe != null && connectorsDropperPipe.Count > 0)
            {
                set.ConnectorsList.Add(connectorsDropperPipe[0].Id);
            }

            // соединяем фланцем гибкую трубку к спринклеру и заглушку
            var closeCaps =
                _connectorRepository.GetByCriteria(connectorType: ConnectorType.CloseCap);

            if (closeCaps != null && closeCaps.Count > 0)
            {
                set.ConnectorsList.Add(closeCaps[0].Id);
            }

            // This lookup is sized by the sprinkler entity's own ConnectorSize rather than the
            // clasp's, and it is skipped if the entity is not found.
            var sprinklerEntity = _sprinklerRepository.GetById(sprinkler.SprinklerId);

            if (sprinklerEntity != null)
            {
                var closeCapsSprinkler =
                    _connectorRepository.GetByCriteria(connectorType: ConnectorType.SprinklerDroppingPipe,
                        connectorSize: sprinklerEntity.ConnectorSize);

                if (closeCapsSprinkler != null && closeCapsSprinkler.Count > 0)
                {
                    set.ConnectorsList.Add(closeCapsSprinkler[0].Id);
                }
            }

            return set;
        }

        /// <summary>
        /// Builds the fast-connector set. It returns null when the sprinkler entity or a fitting
        /// connector is missing, and otherwise a set holding exactly one connector id.
        /// </summary>
        private ISprinklerConnectionSet createFastConnectorsSprinklerConnectionSet(ISectionNode node,
            ISprinkler sprinkler)
        {
            var set = ServiceLocator.Current.GetInstance<ISprinklerConnectionSet>();

            var sprinklerEntity = _sprinklerRepository.GetById(sprinkler.SprinklerId);
            var sprinklerConnectorSize = ConnectorSize.SrpinklerFastConnector1;
            if (sprinklerEntity != null)
            {
                sprinklerConnectorSize = sprinklerEntity.ConnectorSize;
            }
            else
            {
                return null;
            }

            // A single segment needs a fast connector matching that tube diameter and the
            // sprinkler's connector size; with more segments a three-way connector is used
            // instead.
            if (node.Segments.Count == 1)
            {
                var segment = node.Segments[0];
                var connectors =
                    _connectorRepository.GetByCriteria(tubeInDiameter: segment.TubeDiameter,
                        connectorType: ConnectorType.SprinklerFastConnector,
                        connectorSize: sprinklerConnectorSize);

                if (connectors == null || connectors.Count == 0)
                {
                    return null;
                }

                set.ConnectorsList.Add(connectors[0].Id);
            }
            else
            {
                var threeIOConnectors =
                    _connectorRepository.GetByCriteria(connectorType: ConnectorType.ThreeInputOutputSprinklerConnector,
                        connectorSize: sprinklerConnectorSize);
                if (threeIOConnectors == null || threeIOConnectors.Count == 0)
                {
                    return null;
                }

                var seg1 = node.Segments[0];
                var seg2 = node.Segments[1];

                // Matches either order of in and out diameters, comparing them as ints, and looks
                // only at the first two segments.
                var connector = threeIOConnectors.FirstOrDefault(el => ((int)el.TubeInDiameter == seg1.TubeDiameter && (int)el.TubeOutDiameter == seg2.TubeDiameter) || ((int)el.TubeInDiameter == seg2.TubeDiameter && (int)el.TubeOutDiameter == seg1.TubeDiameter));

                if (connector == null)
                {
                    return null;
                }

                set.ConnectorsList.Add(connector.Id);
            }
            return set;
        }

        /// <summary>
        /// Dispatches on the connector set type stored in the args the task was created with; nodes
        /// with no segments get null.
        /// </summary>
        private ISprinklerConnectionSet createSprinklerConnectionSet(
            SprinklerSectioningArgs args, ISectionNode node, ISprinkler sprinkler)
        {
            if (node.Segments.Count == 0)
            {
                return null;
            }
            switch (args.SprinklerConnectorSetType)
            {
                case SprinklerConnectorSetType.Clasp:
                    return createClaspSprinklerConectionSet(node, sprinkler);

                case SprinklerConnectorSetType.FastConnector:
                    return createFastConnectorsSprinklerConnectionSet(node, sprinkler);

                default:
                    throw new NotImplementedException("Unknown SprinklerConnectorSetType: " +
                                                      args.SprinklerConnectorSetType);
            }
        }

        /// <summary>
        /// Assigns connectors to every node of a section: joint nodes get the cheapest matching
        /// joint connector, and sprinkler nodes update the matching scene sprinkler's connection
        /// set.
        /// </summary>
        private void setSectionConnectors(SprinklerSectioningArgs args, ISection section)
        {
            var allNodes = section.GetAllNodes();

            foreach (var node in allNodes)
            {
                if (node.SectionNodeType == SectionNodeType.Joint)
                {
                    var connectionsCount = node.Segments.Count;
                    IEnumerable<Connector> suitableConnectors = null;
                    // Two segments: two-output joints are searched with the diameters in both
                    // orders.
                    if (connectionsCount == 2)
                    {
                        var seg1TubeDiameter = node.Segments[0].TubeDiameter;
                        var seg2TubeDiameter = node.Segments[1].TubeDiameter;
                        var suitableConnectors1 =
                            _connectorRepository.GetByCriteria(tubeInDiameter: seg1TubeDiameter,
                                tubeOutDiameter: seg2TubeDiameter, connectorType: ConnectorType.TwoOutputJoint);
                        var suitableConnectors2 =
                            _connectorRepository.GetByCriteria(tubeInDiameter: seg2TubeDiameter,
                                tubeOutDiameter: seg1TubeDiameter, connectorType: ConnectorType.TwoOutputJoint);
                        suitableConnectors = suitableConnectors1.Union(suitableConnectors2);
                    }
                    else if (connectionsCount == 3)
                    {
                        var seg1TubeDiameter = node.Segments[0].TubeDiameter;
                        var seg2TubeDiameter = node.Segments[1].TubeDiameter;
                        var seg3TubeDiameter = node.Segments[2].TubeDiameter;
                        var suitableConnectors1 =
                            _connectorRepository.GetByCriteria(tubeInDiameter: seg1TubeDiameter,
                                tubeOutDiameter: seg2TubeDiameter, connectorType: ConnectorType.ThreeOutputJoint);
                        var suitableConnectors2 =
                            _connectorRepository.GetByCriteria(tubeInDiameter: seg1TubeDiameter,
                                tubeOutDiameter: seg3TubeDiameter, connectorType: ConnectorType.ThreeOutputJoint);
                        var suitableConnectors3 =
                            _connectorRepository.GetByCriteria(tubeInDiameter: seg2TubeDiameter,
                                tubeOutDiameter: seg1TubeDiameter, connectorType: ConnectorType.ThreeOutputJoint);
                        var suitableConnectors4 =
                            _connectorRepository.GetByCriteria(tubeInDiameter: seg2TubeDiameter,
                                tubeOutDiameter: seg3TubeDiameter, connectorType: ConnectorType.ThreeOutputJoint);
                        var suitableConnectors5 =
                            _connectorRepository.GetByCriteria(tubeInDiameter: seg3TubeDiameter,
                                tubeOutDiameter: seg1TubeDiameter, connectorType: ConnectorType.ThreeOutputJoint);
                        var suitableConnectors6 =
                            _connectorRepository.GetByCriteria(tubeInDiameter: seg3TubeDiameter,
                                tubeOutDiameter: seg2TubeDiameter, connectorType: ConnectorType.ThreeOutputJoint);
                        suitableConnectors = suitableConnectors1.Union(suitableConnectors2)
                            .Union(suitableConnectors3)
                            .Union(suitableConnectors4)
                            .Union(suitableConnectors5)
                            .Union(suitableConnectors6);
                    }

                    // Joints with any other segment count, or with no matching connector, are
                    // reset to an undefined connector.
                    if (suitableConnectors == null || suitableConnectors.Count() == 0)
                    {
                        node.ConnectorId = Guid.Empty;
                        node.ConnectorType = ConnectorType.Undefined;
                        continue;
                    }
                    // Union drops duplicate connectors, and OrderBy is stable, so on equal prices
                    // the first one in union order wins.
                    var suitableConnector = suitableConnectors.OrderBy(el => el.Price).FirstOrDefault();
                    node.ConnectorId = suitableConnector.Id;
                    node.ConnectorType = suitableConnector.ConnectorType;
                }
                else if (node.SectionNodeType == SectionNodeType.Sprinkler)
                {
                    // The scene sprinkler is found by the node's position, and its ConnectionSet
                    // is overwritten, possibly with null.
                    var sprinkler = _scene.FindSprinkler(node.Position);
                    if (sprinkler != null)
                    {
                        sprinkler.ConnectionSet = createSprinklerConnectionSet(args, node, sprinkler);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the continuation once all tasks have ended. It replaces the scene's sections
        /// with those from the tasks that completed, in task order.
        /// </summary>
        public void CreateSectionsFromTaskResults(Task[] tasks)
        {
            // Disposing and clearing the source here ends the run, so later cancel events become
            // no-ops.
            if (this._cancellationTokenSource != null)
            {
                this._cancellationTokenSource.Dispose();
            }

            this._cancellationTokenSource = null;

            // Sections are cleared before any result is processed, so an exception later in this
            // method leaves the scene without sections.
            _scene.Sections.Clear();
            IList<ISection> sections = new List<ISection>();

            // Each renumbering call starts from the value the previous call returned, so segment
            // and joint numbers continue across sections and tasks instead of restarting per
            // section.
            var segmentCounter = 1;
            for (int i = 0; i < tasks.Length; i++)
            {
                var task = tasks[i];
                // Cancelled or faulted tasks are skipped, so their parcels or dripping lines
                // simply get no sections.
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    // Every task created is a Task<SprinklerSectioningResult>; all have finished,
                    // so reading Result does not block.
                    var res = ((Task<SprinklerSectioningResult>)task).Result;
                    foreach (var section in res.Sections)
                    {
                        segmentCounter = section.RenumerateSegments(segmentCounter);
                        segmentCounter = section.RenumerateNodes(segmentCounter, SectionNodeType.Joint);

                        // Uses the args the task ran with, so the connector set type is the one in
                        // effect when generation started.
                        setSectionConnectors(res.Args, section);

                        sections.Add(section);
                    }
                }
            }

            // Added in one call after every section has been numbered and given its connectors.
            _scene.AddSections(sections);
        }
    }
}
