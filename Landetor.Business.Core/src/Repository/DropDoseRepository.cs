using System.Collections.Generic;
using System.ComponentModel.Composition;
using Landetor.Model.DTO.Core;
using NHibernate;

namespace Landetor.Business.Core.Repository
{
    /// <summary>
    /// Drop doses, stored in the catalogue database; they come with CatalogueSeed.xml. A drop
    /// dose that a head refers to is not deleted.
    /// </summary>
    [Export(typeof(IDropDoseRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DropDoseRepository : RepositoryBase<DropDose, int>, IDropDoseRepository
    {
        protected override string OrderProperty
        {
            get { return "Id"; }
        }

        /// <summary>
        /// Every drop dose, ordered by Id.
        /// </summary>
        public IList<DropDose> GetAllOrdered()
        {
            return GetAll();
        }

        protected override bool IsReferenced(ISession session, int id)
        {
            return IsReferencedBy(session, "DropDose", id, typeof(SprinklerHead));
        }
    }
}
