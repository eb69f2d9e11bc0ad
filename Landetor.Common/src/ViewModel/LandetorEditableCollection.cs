using System;
using System.Collections.Generic;
using AutoMapper;
using ISPrism.ViewModel.Common;
using ISPrism.ViewModel.Common.Wrappers;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// Base of the catalogue list view models: a TColl of TVM items made from DTOs of type TDto.
    /// </summary>
    public abstract class LandetorEditableCollection<TVM, TDto, TColl> : EditableObjectCollectionVM<TVM>
        where TColl : LandetorEditableCollection<TVM, TDto, TColl>, new()
    {
        /// <summary>
        /// Loads the objects in a unit of work of its own over the named session factory and maps
        /// each to a view model, in the order given.
        /// </summary>
        public static TColl GetList(string sessionFactoryName, Func<IList<TDto>> getObjects)
        {
            TColl list = new TColl();
            using (SessionHelper.UnitOfWorkFactory.GetUnitOfWork(sessionFactoryName))
            {
                foreach (TDto dto in getObjects())
                {
                    list.Add(Mapper.Map<TDto, TVM>(dto));
                }
            }
            return list;
        }
    }
}
