using System;
using AutoMapper;
using ISPrism.ViewModel.Common;
using ISPrism.ViewModel.Common.Wrappers;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// Base of the editable catalogue item view models, each made from a DTO of type TDto by the
    /// maps of <see cref="ViewModelMaps"/>.
    /// </summary>
    public abstract class LandetorEditableVM<TVM, TDto> : EditableObjectVM
    {
        /// <summary>
        /// Loads the object in a unit of work of its own over the named session factory and maps
        /// it to a view model; a null object gives null.
        /// </summary>
        public static TVM GetById(string sessionFactoryName, Func<TDto> getObject)
        {
            using (SessionHelper.UnitOfWorkFactory.GetUnitOfWork(sessionFactoryName))
            {
                TDto dto = getObject();
                return dto == null ? default(TVM) : Mapper.Map<TDto, TVM>(dto);
            }
        }
    }
}
