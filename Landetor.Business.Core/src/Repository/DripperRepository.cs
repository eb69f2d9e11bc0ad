using System.ComponentModel.Composition;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
    /// <summary>
    /// Drippers, stored in the catalogue database and ordered by Id; they come with
    /// CatalogueSeed.xml.
    /// </summary>
    [Export(typeof(IDripperRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DripperRepository : RepositoryBase<Dripper, int>, IDripperRepository
    {
        protected override string OrderProperty
        {
            get { return "Id"; }
        }
    }
}
