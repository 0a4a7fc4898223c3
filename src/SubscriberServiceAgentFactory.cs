/*
 * Builds this namespace's agents from the named resource set embedded in the executing assembly.
 */
using System.Reflection;

using Sage.AOF;

namespace Sage.Business.CRE.SubscriberService
{
	public class SubscriberServiceAgentFactory : ResourceAgentFactory
	{
		public SubscriberServiceAgentFactory()
			: base(
				"Sage.Business.CRE.SubscriberService.SubscriberServiceAgentResources",
				Assembly.GetExecutingAssembly()
				)
		{
		}
	}
}
