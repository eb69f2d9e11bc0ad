// Stand-in for Prism 4 MEF extensions (Microsoft.Practices.Prism.MefExtensions), written for this project from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// CommonServiceLocator over a MEF container: an instance is the export of the key as contract
    /// name, or of the type's contract name without a key. A NonShared part gives a new instance on
    /// each call.
    /// </summary>
    internal sealed class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer _container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            Lazy<object, object> export = _container.GetExports(serviceType, null, key ?? AttributedModelServices.GetContractName(serviceType)).FirstOrDefault();
            if (export == null)
            {
                throw new ActivationException(string.Format("No export of {0} under the contract {1}.", serviceType, key ?? AttributedModelServices.GetContractName(serviceType)));
            }
            return export.Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.GetExports(serviceType, null, AttributedModelServices.GetContractName(serviceType))
                .Select(e => e.Value)
                .ToList();
        }
    }
}
