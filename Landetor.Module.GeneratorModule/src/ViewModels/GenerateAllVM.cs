/*
 * Runs the four generators as one chained operation: sprinklers, then drippers, then sections,
 * then ditches. Each stage asks its view model for background tasks, waits for all of them with a
 * continuation, applies their results on the UI thread and then starts the next stage. The busy
 * flag is raised when the command starts and lowered by generationEnded, which is reached after
 * the ditch stage, on cancellation or on error. The shared CancellationTokenSource links the
 * cancel event to the running chain and exists only while a run is in progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Landetor.Business.Core.Repository;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Events;

namespace Landetor.Module.GeneratorModule.ViewModels
{
    [Export]
    public class GenerateAllVM : NotificationObject
    {
        private readonly IScene _scene;
        private readonly ISprinklerRepository _sprinklerRepository;
        private readonly IEventAggregator _eventAggregator;

        private GenerateSprinklersVM _generateSprinklersVM;
        private GenerateSectionsVM _generateSectionsVM;
        private GenerateDrippersVM _generateDrippersVM;
        private GenerateDitchesVM _generateDitchesVM;

        /// <summary>
        /// Created per run in onExecuteGenerateAll and disposed and cleared in generationEnded;
        /// null means no run is active, which the cancel handler relies on.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public GenerateSprinklersVM GenerateSprinklersVM
        {
            get { return _generateSprinklersVM; }
        }
        public GenerateSectionsVM GenerateSectionsVM
        {
            get { return _generateSectionsVM; }
        }
        public GenerateDrippersVM GenerateDrippersVM
        {
            get { return _generateDrippersVM; }
        }
        public GenerateDitchesVM GenerateDitchesVM
        {
            get { return _generateDitchesVM; }
        }

        public ICommand ExecuteGenerateAllCommand { get; private set; }

        [ImportingConstructor]
        public GenerateAllVM(IScene scene, ISprinklerRepository sprinklerRepo, IEventAggregator eventAggr)
        {
            _scene = scene;
            _sprinklerRepository = sprinklerRepo;
            _eventAggregator = eventAggr;

            _generateSprinklersVM = ServiceLocator.Current.GetInstance<GenerateSprinklersVM>();
            _generateSectionsVM = ServiceLocator.Current.GetInstance<GenerateSectionsVM>();
            _generateDrippersVM = ServiceLocator.Current.GetInstance<GenerateDrippersVM>();
            _generateDitchesVM = ServiceLocator.Current.GetInstance<GenerateDitchesVM>();

            subscribeToEvents();
            createCommands();
        }

        private void subscribeToEvents()
        {
            // A cancel request outside a run finds the field null and is ignored; during a run it
            // only signals the token, and each stage notices it after applying its own results.
            _eventAggregator.GetEvent<CancelParallelOperationEvent>().Subscribe(cancel =>
            {
                if (_cancellationTokenSource == null)
                    return;
                _cancellationTokenSource.Cancel();
            });
        }
        private void createCommands()
        {
            ExecuteGenerateAllCommand = new ResultDelegateCommand<object, bool>(onExecuteGenerateAll);
        }
        
        #region RIBBON CODE

        /// <summary>
        /// Starts the chain and returns at once, because later stages run from task continuations.
        /// It returns true on every path, and failures end the busy state through
        /// generationEndedWithError instead of propagating.
        /// </summary>
        private bool onExecuteGenerateAll(object d)
        {
            _eventAggregator.GetEvent<AppBusyEvent>().Publish(true);

            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            // Captured here because later stages run on thread-pool continuations and need this
            // scheduler to apply results on the thread that ran the command;
            // FromCurrentSynchronizationContext throws when that thread has no synchronization
            // context.
            var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            IList<Task> sprinklerTasks = null;
            try
            {
                sprinklerTasks = _generateSprinklersVM.CreateGenerationTasks(token);
                // With no sprinkler work (null or zero tasks) the stage is skipped:
                // sprinklersGenerationFinished is called synchronously with null, which skips
                // result creation and moves on to drippers.
                if (sprinklerTasks == null || sprinklerTasks.Count == 0)
                {
                    sprinklersGenerationFinished(null, uiScheduler, token);
                    return true;
                }
                // The continuation runs once every task has finished, whether completed, faulted
                // or canceled, so the chain always advances; an exception from the later stages
                // ends the busy state here.
                Task.Factory.ContinueWhenAll(sprinklerTasks.ToArray(), tasks =>
                {
                    try
                    {
                        sprinklersGenerationFinished(tasks, uiScheduler, token);
                    }
                    catch (Exception ex)
                    {
                        generationEndedWithError(uiScheduler);
                    }
                });
            }
            catch (Exception e)
            {
                //swallow exception, because otherwise the command container thinks, that the command couldn't be executed at all, and stops execution of other commands
                generationEndedWithError(uiScheduler);
            }
            return true;
        }

        //sprinklersTasks can be null!
        private void sprinklersGenerationFinished(Task[] sprinklersTasks, TaskScheduler uiScheduler, CancellationToken token)
        {
			// Parallel.Invoke with the UI scheduler runs the action there and blocks this
			// continuation until it finishes, so results are in place before the token check and
			// before dripper tasks are created.
			if (sprinklersTasks != null)
			{
				Parallel.Invoke(
					new ParallelOptions { TaskScheduler = uiScheduler },
					() =>
					{
						_generateSprinklersVM.CreateSprinklersFromTaskResults(sprinklersTasks);
					}
				);
			}
            // Results already computed are applied before this check, so a cancel keeps the
            // sprinklers placed so far and only stops drippers, sections and ditches from
            // starting.
            if (token.IsCancellationRequested)
            {
                generationEndedWithError(uiScheduler);
                return;
            }

            //start drippers generation
            IList<Task> drippersTasks = null;

			// An exception thrown while creating dripper tasks is swallowed after ending the busy
			// state.
			try
			{
				drippersTasks = _generateDrippersVM.CreateGenerationTasks(token);
				if (drippersTasks == null || drippersTasks.Count == 0)
				{
					drippersGenerationFinished(null, uiScheduler, token);
					return;
				}
				Task.Factory.ContinueWhenAll(drippersTasks.ToArray(), tasks => 
				{
					try
					{
						drippersGenerationFinished(tasks, uiScheduler, token);
					}
                    catch(Exception ex) 
                    {
                        generationEndedWithError(uiScheduler);
                    }
				});
			}
			catch
			{
				generationEndedWithError(uiScheduler);
			}
        }
        /// <summary>
        /// Applies dripper results and starts the section stage. Section task creation has no local
        /// try; an exception from it propagates to the caller, which is either the dripper
        /// continuation's catch or, on the synchronous path, the catch around dripper task
        /// creation, and both end the busy state.
        /// </summary>
        private void drippersGenerationFinished(Task[] drippersTasks, TaskScheduler uiScheduler, CancellationToken token)
        {
            if (drippersTasks != null)
            {
                Parallel.Invoke(
                    new ParallelOptions { TaskScheduler = uiScheduler },
                    () =>
                    {
                        _generateDrippersVM.CreateDrippersFromTaskResults(drippersTasks);
                    }
                );
            }
            if (token.IsCancellationRequested)
            {
                generationEndedWithError(uiScheduler);
                return;
            }

            //start sections generation
            IList<Task> sectionTasks = _generateSectionsVM.CreateGenerationTasks(token);
            if (sectionTasks == null || sectionTasks.Count == 0)
            {
                sectionsGenerationFinished(null, uiScheduler, token);
                return;
            }
            // CancellationToken.None keeps the continuation from being canceled along with the
            // run, so sectionsGenerationFinished still runs, sees the cancel and lowers the busy
            // flag.
            Task.Factory.ContinueWhenAll(sectionTasks.ToArray(), tasks =>
            {
                try
                {
                    sectionsGenerationFinished(tasks, uiScheduler, token);
                }
                catch (Exception ex)
                {
                    generationEndedWithError(uiScheduler);
                }
            }, CancellationToken.None);
        }
        private void sectionsGenerationFinished(Task[] sectionsTasks, TaskScheduler uiScheduler, CancellationToken token)
        {
            Parallel.Invoke(
                new ParallelOptions { TaskScheduler = uiScheduler },
                () =>
                {
                    // Errors while turning section results into sections are swallowed, so the run
                    // still reaches the cancellation check and the ditch stage.
                    try
                    {
                        if (sectionsTasks != null)
                        {
                            _generateSectionsVM.CreateSectionsFromTaskResults(sectionsTasks);
                        }
                    }
                    catch 
                    {

                    }
                }
            );

            if (token.IsCancellationRequested)
            {
                generationEndedWithError(uiScheduler);
                return;
            }

            //start ditches generation
            IList<Task> ditchTasks = _generateDitchesVM.CreateGenerationTasks(token);
            if (ditchTasks == null || ditchTasks.Count == 0)
            {
                ditchesGenerationFinished(null, uiScheduler);
                return;
            }
            Task.Factory.ContinueWhenAll(ditchTasks.ToArray(), tasks =>
            {
                try
                {
                    ditchesGenerationFinished(tasks, uiScheduler);
                }
                catch (Exception ex)
                {
                    generationEndedWithError(uiScheduler);
                }
            }, CancellationToken.None);
        }
        private void ditchesGenerationFinished(Task[] ditchesTasks, TaskScheduler uiScheduler)
        {
            // The finally runs generationEnded on the UI thread after the ditch results, even when
            // creating them fails; this is the normal end of a run that was not canceled.
            Parallel.Invoke(
                new ParallelOptions { TaskScheduler = uiScheduler },
                () =>
                {
                    try
                    {
                        if (ditchesTasks != null)
                        {
                            _generateDitchesVM.CreateDitchesFromTaskResults(ditchesTasks);
                        }
                    }
                    catch
                    {

                    }
                    finally
                    {
                        generationEnded();
                    }
                }
            );
        }

        /// <summary>
        /// Routes the shutdown through the UI scheduler so generationEnded runs on the UI thread
        /// even when called from a thread-pool continuation.
        /// </summary>
        private void generationEndedWithError(TaskScheduler uiScheduler)
        {
            Parallel.Invoke(
                new ParallelOptions { TaskScheduler = uiScheduler },
                () => 
                {
                    generationEnded();
                }
            );
        }

        /// <summary>
        /// Disposes the per-run token source and nulls it so later cancel events are ignored, then
        /// publishes false to clear the busy state raised at the start.
        /// </summary>
        private void generationEnded()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Dispose();
            }
            _cancellationTokenSource = null;
            _eventAggregator.GetEvent<AppBusyEvent>().Publish(false);
        }

        #endregion
    }
}
