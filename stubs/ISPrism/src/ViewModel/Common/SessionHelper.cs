// Stand-in for ISPrism (the maker's framework): SessionHelper, written for this project from its callers.
namespace ISPrism.ViewModel.Common
{
    /// <summary>
    /// Entry to the units of work over the NHibernate session factories: the configuration code
    /// registers each factory by name on <see cref="UnitOfWorkFactory"/>, the view models open
    /// units of work by that name.
    /// </summary>
    public static class SessionHelper
    {
        private static readonly UnitOfWorkFactory _unitOfWorkFactory = new UnitOfWorkFactory();

        public static UnitOfWorkFactory UnitOfWorkFactory
        {
            get { return _unitOfWorkFactory; }
        }
    }
}
