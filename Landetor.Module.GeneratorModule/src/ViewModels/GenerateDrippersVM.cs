/*
 * Places drippers over each flower bed in parallel background tasks and turns the placements into
 * dripping lines in the scene. The command handler marks the application busy and starts one
 * grid-placing task per flower bed. It then schedules a continuation on the caller's
 * synchronization context that builds one line per completed task and clears the busy flag. A
 * cancel event reaches the tasks through the token source kept in a field, which the continuation
 * disposes and sets to null before reading results.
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
using Landetor.Business.Core.Placing.Objects;
using Landetor.Business.Core.Repository;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Events;
using Landetor.Common.Math;
using ISPrism.ViewModel.Common.Commands;
using System.Windows.Input;

namespace Landetor.Module.GeneratorModule.ViewModels
{
	[Export]
	public class GenerateDrippersVM : NotificationObject
    {
        private IScene _scene;
        private IDripperRepository _dripperRepository;
        private IEventAggregator _eventAggregator;
        private CancellationTokenSource _cancellationTokenSource;

        public ICommand ExecuteGenerateDrippersCommand { get; private set; }

		/// <summary>
		/// Importing constructor for GenerateDrippersVM
		/// </summary>
		[ImportingConstructor]
		public GenerateDrippersVM(IScene scene
									, IEventAggregator eventAggr
									, IDripperRepository dripperRepo)
        {
            _scene = scene;
            _dripperRepository = dripperRepo;
            _eventAggregator = eventAggr;

			createCommands();
            subscribeToEvents();
        }

        #region Event subscribers

        private void createCommands()
        {
			ExecuteGenerateDrippersCommand = new ResultDelegateCommand<object, Boolean>(onExecuteGenerateDrippers);
        }

        private void subscribeToEvents()
        {
            // There are putting the subscribers  
            _eventAggregator.GetEvent<CancelParallelOperationEvent>().Subscribe((cancel) =>
                {
                    // The field is null outside a run, so a cancel is then ignored.
                    if (_cancellationTokenSource != null)
                    {
                        _cancellationTokenSource.Cancel();
                    }
                });
        }
        #endregion Event subscribers

         #region Commands execution
        private bool onExecuteGenerateDrippers(object d)
        {
            // Cleared by the continuation's finally block, or by the outer catch when creating or
            // scheduling the tasks throws.
            _eventAggregator.GetEvent<AppBusyEvent>().Publish(true);
			_cancellationTokenSource = new CancellationTokenSource();
			var token = _cancellationTokenSource.Token;
            try
            {
				IList<Task> tasksForParallelGeneration = this.CreateGenerationTasks(token);
                // ContinueWhenAll throws on an empty task array, which happens with no dripper in
                // the repository or no flower beds. The outer catch then clears the busy flag, and
                // the scene is left unchanged.
                Task.Factory.ContinueWhenAll(tasksForParallelGeneration.ToArray(), (tasks) =>
                    {
                        try
                        {
                            this.CreateDrippersFromTaskResults(tasks);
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

		#region Dripper generation methods
		/// <summary>
		/// Creates tasks used to generate drippers in parallel.
		/// </summary>
		/// <param name="token">Cancellation token.</param>
		/// <returns>List of tasks for parallel generation.</returns>
		public IList<Task> CreateGenerationTasks(CancellationToken token)
		{
			IList<Task> tasksForParallelGeneration = new List<Task>();

			IList<Landetor.Model.DTO.Core.Dripper> drippers = _dripperRepository.GetAll();
			// With no dripper available, an empty list is returned and no task is started.
			if (drippers == null || drippers.Count == 0)
				return tasksForParallelGeneration;

			DripperPlacingArgs args = new DripperPlacingArgs();
			// Only the first dripper the repository returns is used for every flower bed.
			args.AvailableDripper = drippers[0];
			args.UpdatePeriod = 10000;
			// All tasks share this one args object and its token. The token is also given to
			// StartNew, so a task canceled before starting ends as Canceled.
			args.CancellationToken = token;

			Task<IList<DripperPlacingResult>> task;
			foreach (var flowerBed in _scene.FlowerBeds)
			{
				// Declared inside the loop, so each task's lambda captures its own bound rather
				// than the last one.
				DripperBound bound = new DripperBound(flowerBed.ToVector2());
				task = Task.Factory.StartNew<IList<DripperPlacingResult>>(() =>
				{
					DripperPlacingService dripperPlacingService = new DripperPlacingService();
					return dripperPlacingService.ExecuteGridPlacing(bound, args, null);
				}, token);

				tasksForParallelGeneration.Add(task);
			}

			return tasksForParallelGeneration;
		}			
			
		/// <summary>
		/// Creates drippers from task results.
		/// </summary>
		/// <param name="tasks">The tasks.</param>
		public void CreateDrippersFromTaskResults(Task[] tasks)
		{
			if (_cancellationTokenSource != null) {
				_cancellationTokenSource.Dispose();
				_cancellationTokenSource = null;
			}

			// Existing dripping lines are cleared even if no task completed.
			_scene.DrippingLines.Clear();
			
			IList<IDrippingLine> lines = new List<IDrippingLine>();

			for (int i = 0; i < tasks.Length; i++)
			{
				var t = tasks[i];
				// Canceled or faulted tasks add no line. For example, with three flower beds and
				// one task canceled, two lines are added.
				if (t.Status == TaskStatus.RanToCompletion)
				{
					IList<DripperPlacingResult> taskResult = ((Task<IList<DripperPlacingResult>>)t).Result;
					// One line is created per completed task, and so per flower bed; each dripper
					// path in every result becomes one variant of that line.
					IDrippingLine line = ServiceLocator.Current.GetInstance<IDrippingLine>();
					IList<Point> points;
					foreach (var result in taskResult)
					{
						foreach (var dripper in result.Drippers)
						{
							points = new List<Point>();
							foreach (Vector2 point in dripper.Path) {
								points.Add(new Point(point.x, point.y));
							}
							line.AddVariant(points);
						}
					}

					// The first variant is made current; a line with no variants is still added.
					if (line.VariantsCount > 0)
						line.SetVariantAsCurrent(0);

					lines.Add(line);
				}
			}

			_scene.AddDrippingLines(lines);
		}		
        #endregion Dripper generation methods
    }
}
