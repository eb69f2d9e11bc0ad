// Stand-in for ISPrism (the maker's framework): IResultCommand, written for this project from its callers.
using System.Windows.Input;

namespace ISPrism.ViewModel.Common.Commands
{
    /// <summary>
    /// A command whose run gives a result back, e.g. whether an add or a generation succeeded.
    /// </summary>
    public interface IResultCommand<TResult> : ICommand
    {
        new TResult Execute(object parameter);
    }
}
