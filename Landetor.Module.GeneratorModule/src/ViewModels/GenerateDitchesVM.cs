/*
 * Runs ditch generation in the background from a command, then writes the generated paths into the
 * shared scene as ditches. The command handler marks the application busy and builds the
 * generation task. It then schedules a continuation on the caller's synchronization context that
 * converts completed results and clears the busy flag. A cancel event reaches the running work
 * through the token source kept in a field, which the continuation disposes and sets to null
 * before touching the scene.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Landetor.Business.Core.Placing;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Events;
using Landetor.Common.Math;
using Landetor.Model.DTO.Core;
using ISPrism.ViewModel.Common.Commands;
using System.Windows.Input;

namespace Landetor.Module.GeneratorModule.ViewModels
{
	[Export]
	public class GenerateDitchesVM : NotificationObject
	{
        private IScene _scene;
        private IEventAggregator _eventAggregator;
		private bool _generateForDrippingLines = false;
        private CancellationTokenSource _cancellationTokenSource;

		public ICommand ExecuteGenerateDitchesCommand { get; private set; }

		/// <summary>
		/// When true, the scene's dripping lines are passed to the ditching service along with the
		/// sections.
		/// </summary>
		public bool GenerateForDrippingLines
		{
			get { return _generateForDrippingLines; }
			set
			{
				_generateForDrippingLines = value;
				this.RaisePropertyChanged(() => this.GenerateForDrippingLines);
			}
		}

		/// <summary>
		/// Importing constructor for GenerateDitchesVM
		/// </summary>
		[ImportingConstructor]
		public GenerateDitchesVM(IScene scene, IEventAggregator eventAggr)
		{
			_scene = scene;
            _eventAggregator = eventAggr;

			createCommands();
            subscribeToEvents();
		}

        #region Event subscribers

        private void createCommands()
        {
			ExecuteGenerateDitchesCommand = new ResultDelegateCommand<object, Boolean>(onExecuteGenerateDitches);
        }

		private void subscribeToEvents()
        {
			// There are putting the subscribers  
			_eventAggregator.GetEvent<CancelParallelOperationEvent>().Subscribe((cancel) =>
				{
					// The field is null when no generation is running, so a cancel outside a run
					// is ignored.
					if (_cancellationTokenSource != null)
					{
						_cancellationTokenSource.Cancel();
					}
				});
        }
        #endregion Event subscribers

		#region Commands execution
		private bool onExecuteGenerateDitches(object d)
		{
			// The busy flag is cleared either in the continuation's finally block or in the outer
			// catch when creating or scheduling the task throws.
			_eventAggregator.GetEvent<AppBusyEvent>().Publish(true);
			_cancellationTokenSource = new CancellationTokenSource();
			var token = _cancellationTokenSource.Token;
			try
			{
				IList<Task> tasksForParallelGeneration = this.CreateGenerationTasks(token);
				// The continuation runs whether the task completed, faulted or was canceled. It is
				// scheduled on the synchronization context current when the command runs, so the
				// scene is updated on that thread.
				Task.Factory.ContinueWhenAll(tasksForParallelGeneration.ToArray(), (tasks) =>
				{
					try
					{
						this.CreateDitchesFromTaskResults(tasks);
					}
					catch (Exception)
					{
					}
                    finally
                    {
                        _eventAggregator.GetEvent<AppBusyEvent>().Publish(false);
                    }
				}, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
			}
			catch
			{
                _eventAggregator.GetEvent<AppBusyEvent>().Publish(false);
			}
			return true;
		}
		#endregion

		#region Ditch generation methods
		/// <summary>
		/// Creates tasks used to generate ditches in parallel.
		/// </summary>
		/// <param name="token">Cancellation token.</param>
		/// <returns>List of tasks for parallel generation.</returns>
		public IList<Task> CreateGenerationTasks(CancellationToken token)
		{
			IList<Task> tasksForParallelGeneration = new List<Task>();
            DitchingArgs args = new DitchingArgs();
			args.Sections = _scene.Sections;
			if (this.GenerateForDrippingLines)
			{
				args.DrippingsLines = _scene.DrippingLines;
			}

			// The token passed here only keeps the task from starting once canceled; such a task
			// reaches the continuation as Canceled and contributes nothing.
			Task<DitchingResult> task = Task.Factory.StartNew<DitchingResult>(() =>
				{
					DitchingService ditchingService = new DitchingService();
					return ditchingService.GenerateDitches(args);
				}, token);

			tasksForParallelGeneration.Add(task);
			return tasksForParallelGeneration;
		}			
			
		/// <summary>
		/// Creates ditches from task results.
		/// </summary>
		/// <param name="tasks">The tasks.</param>
		public void CreateDitchesFromTaskResults(Task[] tasks)
		{
			// Disposing and nulling here means a cancel event arriving later finds null and does
			// nothing.
			if (_cancellationTokenSource != null) {
				_cancellationTokenSource.Dispose();
				_cancellationTokenSource = null;
			}

			// Existing ditches are cleared even when no task completed, so a canceled run leaves
			// the scene with no ditches.
			_scene.Ditches.Clear();

			IList<IDitch> ditches = new List<IDitch>();

			for (int i = 0; i < tasks.Length; i++)
			{
				var t = tasks[i];
				// Faulted and canceled tasks are skipped; the cast below matches the single task
				// type created above.
				if (t.Status == TaskStatus.RanToCompletion)
				{
					DitchingResult taskResult = ((Task<DitchingResult>)t).Result;
					foreach (var path in taskResult.Paths)
					{
						// Each path becomes a new ditch from the service locator, with its Vector2
						// points converted to Point in order.
						IDitch ditch = ServiceLocator.Current.GetInstance<IDitch>();

						foreach (Vector2 point in path.Path)
						{
							ditch.Points.Add(new Point(point.x, point.y));
						}

						ditches.Add(ditch);
					}
				}
			}

			_scene.AddDitches(ditches);
		}		
			
		#endregion Ditch generation methods
	}
}
