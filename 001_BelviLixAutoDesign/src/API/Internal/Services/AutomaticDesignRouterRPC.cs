using System.Threading.Tasks;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Models;
using BelviLix.AutoDesign.Models.Enums;
using BelviLix.AutoDesign.Models.Interfaces;
using BelviLix.AutoDesign.Models.Utils;

namespace BelviLix.AutoDesign.API.Internal.Services
{
    /// <summary>
    /// Routes a design request through the local routing service over gRPC: the method comes from
    /// the parameter's design domain, the service's reply JSON becomes the result.
    /// </summary>
    internal class AutomaticDesignRouterRPC : RouterBase
    {
        protected override async Task<IMADResult> CallRouting(IMADParameter parameter)
        {
            var session = await DIContainer.Instance.ResolveInternal<RoutingServiceSessionProvider>().GetSession();

            var data = session.MethodInvokeDataTemplate;
            data.Method = (parameter.MetaData?.DesignDomain ?? DesignDomain.Undefined).ToMADMethod().ToString("G");
            data.JSON = SerializationUtils.SerializeToJSONUsingDataContracts(parameter);

            var reply = await session.ServiceClient.MethodInvoke(data);
            if (!reply.Success)
            {
                return GetErrorResult(reply);
            }

            return SerializationUtils.DeserializeFromJSONUsingDataContracts<MADResult>(reply.JSON);
        }
    }
}
