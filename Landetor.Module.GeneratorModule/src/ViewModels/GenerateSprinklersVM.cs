/*
 * Drives automatic sprinkler placement for the scene. The user sets two distance factors and can
 * move catalog sprinklers between an available list and a chosen list by drag and drop. Running
 * the command builds one SprinklerBound per scene parcel, attaches the opaque obstacles that touch
 * each parcel, and starts one background placing task per parcel with a shared cancellation token.
 * Once every task has finished, a continuation on the caller's synchronization context replaces
 * the scene's sprinklers with the valid placings and publishes AppBusyEvent false.
 * CancelParallelOperationEvent cancels the current run, and SprinklerEvent reloads the available
 * list from the repository.
 */
using GongSolutions.Wpf.DragDrop;
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Landetor.Business.Core.Placing;
using Landetor.Business.Core.Placing.Objects;
using Landetor.Business.Core.Repository;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Scene.Interfaces;
using Landetor.Common.Events;
using Landetor.Common.Math;
using Landetor.Common.ViewModel;
using CommonServiceLocator;
using Landetor.Model.DTO.Core;

namespace Landetor.Module.GeneratorModule.ViewModels
{
    /// <summary>
    /// MEF exports the class and supplies the scene, repository and event aggregator through the
    /// importing constructor; IDropTarget lets the two sprinkler lists in the view hand items to
    /// DragOver and Drop.
    /// </summary>
    [Export]
    public class GenerateSprinklersVM : NotificationObject, IDropTarget
    {
        #region Private members

        private IScene _scene;

        private ISprinklerRepository _sprinklerRepository;

        private IEventAggregator _eventAggregator;

        private double _minDistanceFactor;

        private double _maxDistanceFactor;

        private bool _useChosenOnly;

        private SprinklersVM _availableSprinklers;

        private SprinklersVM _chosenSprinklers;

        /// <summary>
        /// A new source is created for each run in onExecuteGenerateSprinklers.
        /// CreateSprinklersFromTaskResults disposes it and sets the field back to null, and while
        /// it is null the cancel event does nothing.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = null;

        #endregion

        public double MinDistanceFactor
        {
            get
            {
                return _minDistanceFactor;
            }
            set
            {
                _minDistanceFactor = value;
                RaisePropertyChanged(() => MinDistanceFactor);
            }
        }

        public double MaxDistanceFactor
        {
            get
            {
                return _maxDistanceFactor;
            }
            set
            {
                _maxDistanceFactor = value;
                RaisePropertyChanged(() => MaxDistanceFactor);
            }
        }

        public ICommand ExecuteGenerateSprinklersCommand { get; private set; }

        public SprinklersVM AvailableSprinklers
        {
            get
            {
                return _availableSprinklers;
            }
            set
            {
                _availableSprinklers = value;
                RaisePropertyChanged(() => AvailableSprinklers);
            }
        }

        public SprinklersVM ChosenSprinklers
        {
            get
            {
                return _chosenSprinklers;
            }
            set
            {
                _chosenSprinklers = value;
                RaisePropertyChanged(() => ChosenSprinklers);
            }
        }

        /// <summary>
        /// When true, generation reads ChosenSprinklers. Otherwise it reads AvailableSprinklers,
        /// which no longer holds the items that Drop has moved into the chosen list.
        /// </summary>
        public bool UseChosenOnly
        {
            get
            {
                return _useChosenOnly;
            }
            set
            {
                _useChosenOnly = value;
                RaisePropertyChanged(() => UseChosenOnly);
            }
        }

        [ImportingConstructor]
        public GenerateSprinklersVM(IScene scene, ISprinklerRepository sprinklerRepo, IEventAggregator eventAggr)
        {
            _sprinklerRepository = sprinklerRepo;
            _eventAggregator = eventAggr;
            _scene = scene;

            // ChosenSprinklers starts empty, and AvailableSprinklers is filled last by
            // getSprinklersList.
            ChosenSprinklers = new SprinklersVM();

            // Generation copies these defaults into SprinklerPlacingArgs on every run. Setting
            // them through the properties raises change notifications for any bound controls.
            MinDistanceFactor = 0.5;
            MaxDistanceFactor = 0.75;
            UseChosenOnly = false;

            subscribeToEvents();

            createCommands();

            getSprinklersList();
        }

        private void subscribeToEvents()
        {
            // Each SprinklerEvent replaces the whole AvailableSprinklers instance with a fresh
            // list from the repository, while ChosenSprinklers keeps its items.
            _eventAggregator.GetEvent<SprinklerEvent>().Subscribe((args) =>
                {
                    getSprinklersList();
                });
            // Cancel only signals the token; what happens to each task is set where the tasks are
            // started.
            _eventAggregator.GetEvent<CancelParallelOperationEvent>().Subscribe((cancel) =>
                {
                    if (_cancellationTokenSource != null)
                    {
                        _cancellationTokenSource.Cancel();
                    }
                });
        }

        private void getSprinklersList()
        {
            // The repository query is handed to GetList as a delegate instead of being run here.
            AvailableSprinklers = SprinklersVM.GetList(_sprinklerRepository.SessionFactoryName, () =>
            {
                return _sprinklerRepository.GetAll();
            });
        }

        private void createCommands()
        {
            // The command's result is whatever onExecuteGenerateSprinklers returns, and that is
            // true whether or not generation actually started.
            ExecuteGenerateSprinklersCommand = new ResultDelegateCommand<object, bool>((d) => { return onExecuteGenerateSprinklers(d); });
        }

        private bool onExecuteGenerateSprinklers(object d)
        {
            // Busy is published before any work, and every path below publishes false again. The
            // catch does it when task creation throws; otherwise the continuation's finally does
            // it.
            _eventAggregator.GetEvent<AppBusyEvent>().Publish(true);

            // The field is overwritten on each run, so a cancel event reaches the newest run's
            // tasks.
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            CancellationToken token = _cancellationTokenSource.Token;

            IList<Task> tasks = null;

            try
            {
                // With no parcels the returned list is empty, and ContinueWhenAll throws
                // ArgumentException for an empty array. The catch then clears the busy state and
                // the scene's sprinklers stay as they are.
                tasks = CreateGenerationTasks(token);
                // ContinueWhenAll waits until every task has completed, faulted or been cancelled.
                // Passing CancellationToken.None lets the continuation run even after a cancel, so
                // busy is always cleared. FromCurrentSynchronizationContext runs it on the context
                // of the thread that executed the command, where the scene collections are
                // changed.
                Task.Factory.ContinueWhenAll(tasks.ToArray(), (_tasks) =>
                {
                    try
                    {
                        CreateSprinklersFromTaskResults(_tasks);
                    }
                    catch
                    {
                        // Ignored, the app must still be marked as not busy
                    }
                    finally
                    {
                        _eventAggregator.GetEvent<AppBusyEvent>().Publish(false);
                    }

                }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {
                // Ignored, the app must still be marked as not busy
                _eventAggregator.GetEvent<AppBusyEvent>().Publish(false);
            }

            return true;
        }

        // Sprinklers must have at least one sprinkler head type
        private IList<Landetor.Model.DTO.Core.Sprinkler> getSprinklersToUseInGeneration()
        {
            IList<Landetor.Model.DTO.Core.Sprinkler> sprinklers = new List<Landetor.Model.DTO.Core.Sprinkler>();
            // The list is chosen once per run; the repository lookup below runs once for each
            // entry in it.
            SprinklersVM useSprinklers = UseChosenOnly ? ChosenSprinklers : AvailableSprinklers;

            foreach (SprinklerVM sprinklerVM in useSprinklers)
            {
                // Each entry is fetched again by Id to get the DTO whose AvailableHeads list the
                // filter reads.
                Landetor.Model.DTO.Core.Sprinkler sprinkler = _sprinklerRepository.GetById(sprinklerVM.Id);
                if (sprinkler.AvailableHeads.Count > 0)
                {
                    sprinklers.Add(sprinkler);
                }
            }

            return sprinklers;
        }

        /// <summary>
        /// Returns tasks that are already running, one per parcel in _scene.Parcels order. Each
        /// yields a SprinklerPlacingResult, which CreateSprinklersFromTaskResults casts back.
        /// </summary>
        public IList<Task> CreateGenerationTasks(CancellationToken token)
        {
            // One SprinklerPlacingArgs instance, with its token and sprinkler list, is shared by
            // every parcel task.
            IList<Task> tasks = new List<Task>();

            // Create arguments
            SprinklerPlacingArgs args = new SprinklerPlacingArgs();
            // Important parameters, come from user
            args.MinDistanceFactor = MinDistanceFactor;
            args.MaxDistanceFactor = MaxDistanceFactor;
            // Sprinklers
            args.AvailableSprinklers = getSprinklersToUseInGeneration();
            // Cancellation support
            args.CancellationToken = token;
            // Generation optimization/performance parameters
            args.EpsilonFactor = 0.099;
            args.EpsilonRadius = 0.01;
            args.MaxEdgeFilterIterations = 10;
            args.SprinklerGridDelta = 0.5;
            args.MinUsableRadius = 0.5;
            args.MinUsableSprinklerHeadRadiusFactor = 0.75;
            
            // Parcels must be padded with bound objects
            IList<SprinklerBound> parcels = new List<SprinklerBound>();
            // Bounds are added in the same order as _scene.Parcels, and the task loop below
            // depends on that index match.
            foreach (IParcel p in _scene.Parcels)
            {
                SprinklerBound sb = new SprinklerBound(p.ToVector2());
                parcels.Add(sb);
            }

            // Obstacles must be padded with bound objects (except transparent obstacles), each parcel has its own obstacles
            foreach (SprinklerBound parcel in parcels)
            {
                // Every obstacle is tested again for each parcel with a freshly built bound, so an
                // obstacle overlapping two parcels is added to both. For example, 3 parcels and 4
                // opaque obstacles build 12 obstacle bounds.
                foreach (IObstacle o in _scene.Obstacles)
                {
                    if (o.IsTransparent)
                    {
                        continue;
                    }
                    SprinklerBound sb = new SprinklerBound(o.ToVector2());

                    // Append obstacles that are inside the current parcel
                    if (parcel.IsIntersectingOrInside(sb))
                    {
                        // Obstacles within inner bounds
                        parcel.InnerBounds.Add(sb);
                    }
                }
            }
            
            // Get generation tasks for each parcel (in parallel)
            for (int i = 0; i < _scene.Parcels.Count; i++)
            {
                // Copying into a loop-local variable gives each lambda its own parcel. Capturing i
                // would share one variable, which equals the parcel count once the loop ends.
                SprinklerBound parcelBound = parcels[i];
                // Because the token is passed to StartNew, a task still waiting to start becomes
                // Canceled. A task already running stops only if the service observes
                // args.CancellationToken.
                var generationTask = Task.Factory.StartNew(() =>
                {
                    // A new service is created inside each task, so no service instance is shared
                    // between threads.
                    SprinklerPlacingService service = new SprinklerPlacingService();
                    return service.ExecutePlacingEdges(parcelBound, args);
                }, token);

                tasks.Add(generationTask);
            }

            return tasks;
        }

        public void CreateSprinklersFromTaskResults(Task[] tasks)
        {
            // This runs inside the continuation once the whole run has finished. Clearing the
            // field afterwards makes later cancel events do nothing.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Dispose();
            }
            
            _cancellationTokenSource = null;

            // Now the results must be transformed to sprinklers
            _scene.Sprinklers.Clear();
            // The scene was cleared just above whatever the task outcomes were, so a run whose
            // tasks all fault or are cancelled leaves the scene with no sprinklers.
            IList<ISprinkler> processedSprinklers = new List<ISprinkler>();
            for (int i = 0; i < tasks.Length; i++)
            {
                Task task = tasks[i];
                if (task.Status == TaskStatus.RanToCompletion) // Otherwise stopped by an exception (cancel is handled by service directly because the conditions may be customized)
                {
                    // The cast holds because every task comes from CreateGenerationTasks, whose
                    // lambdas return a SprinklerPlacingResult.
                    SprinklerPlacingResult result = ((Task<SprinklerPlacingResult>)task).Result;
                    foreach (SprinklerPlacing placing in result.Placings)
                    {
                        // Sprinkler and its head may be null, because the model returns the last/also invalid (not set) sprinkler positions
                        if (placing.SprinklerHead != null && placing.Sprinkler != null)
                        {
                            // Get and initialize new sprinkler
                            ISprinkler sprinkler = ServiceLocator.Current.GetInstance<ISprinkler>();
                            // Radius and Angle come from the placing itself, while the head's own
                            // Range and Angle are stored separately as SprinklerHeadRadius and
                            // SprinklerHeadAngle.
                            sprinkler.Position = new System.Windows.Point(placing.Position.x, placing.Position.y);
                            sprinkler.Radius = placing.Radius;
                            sprinkler.Angle = placing.Angle;
                            sprinkler.SprinklerHeadRadius = placing.SprinklerHead.Range;
                            sprinkler.SprinklerHeadAngle = placing.SprinklerHead.Angle;
                            sprinkler.SprinklerType = placing.Sprinkler.SprinklerType;
                            sprinkler.SprinklerId = placing.Sprinkler.Id;
                            sprinkler.SprinklerHeadId = placing.SprinklerHead.Id;
                            sprinkler.EfficiencyPerHour = placing.SprinklerHead.EfficiencyPerHour;
                            sprinkler.SprinklerHeadPressure = placing.SprinklerHead.Pressure;
                            // The usable polygon's vertices become WPF points in their original
                            // order, copied into a new list.
                            sprinkler.UsableArea = placing.UsablePoly.Select(v => new System.Windows.Point(v.x, v.y)).ToList();

                            processedSprinklers.Add(sprinkler);
                        }
                    }
                }
            }

            // Add at the end (operation may be heavy)
            _scene.AddSprinklers(processedSprinklers);
        }

        #region IDropTarget methods

        // Methods will process sprinkler drop from sprinkler item (both available and chosen)
        // Drag will be inititated from one list and dropped onto the other list, still in this view

        public void DragOver(DropInfo dropInfo)
        {
            // Only SprinklerVM payloads get the Move effect and the insert adorner; any other data
            // leaves dropInfo unchanged.
            if (dropInfo.Data is SprinklerVM)
            {
                dropInfo.Effects = DragDropEffects.Move;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }

        public void Drop(DropInfo dropInfo)
        {
            // The direction depends on where the item currently is, not on which list received the
            // drop. An item in ChosenSprinklers goes back to AvailableSprinklers, and an item in
            // AvailableSprinklers moves to ChosenSprinklers, even when it is dropped onto its own
            // list.
            SprinklerVM model = dropInfo.Data as SprinklerVM;

            if (ChosenSprinklers.Contains(model))
            {
                AvailableSprinklers.Add(model);
                ChosenSprinklers.Remove(model);
            }
            else if (AvailableSprinklers.Contains(model))
            {
                AvailableSprinklers.Remove(model);
                ChosenSprinklers.Add(model);
            }
        }

        #endregion
    }
}
