// Stand-in for ISPrism (the maker's framework): ResultDelegateCommand, written for this project from its callers.
using System;
using System.Windows.Input;

namespace ISPrism.ViewModel.Common.Commands
{
    /// <summary>
    /// A result command that calls a delegate with its parameter cast to <typeparamref name="T"/>
    /// and returns the delegate's result. It can always execute.
    /// </summary>
    public class ResultDelegateCommand<T, TResult> : IResultCommand<TResult>
    {
        private readonly Func<T, TResult> _execute;

        public ResultDelegateCommand(Func<T, TResult> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public TResult Execute(object parameter)
        {
            return _execute((T)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }
    }
}
