/*
 * Performs the client–server handshake. It first discards the cached client, so each handshake
 * runs over a new client built against the routing process obtained at that moment. It then sends
 * the request data and turns a null or unsuccessful reply into an exception built by the module's
 * exception factory with CLIENT_SERVER_HANDSHAKE_FAILED. A successful reply is returned unchanged.
 */
using System;
using System.Threading.Tasks;
using Grpc.Core;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Utils;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.GRPC.Common.Models;
using BelviLix.AutoDesign.GRPC.Models;
using BelviLix.AutoDesign.API.Internal.Services.RPC;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.Common.Services.Auth;
using BelviLix.AutoDesign.Common.Services.Cryptography;
using BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography;

namespace BelviLix.AutoDesign.API.Internal.Services.RPC
{
    class RPCHandShakeService : IHandShakeService<HandshakeReplyData>
    {
        private IIPCClientProvider<GRPC.MADClient> clientProvider = DIContainer.Instance.ResolveInternal<RPCClientProvider>();        
        private IModuleServicesCommon moduleServices = DIContainer.Instance.ResolveInternal<IModuleServices>();

        public async Task<HandshakeReplyData> ShakeHands(HandshakeRequestData requestData)
        {
            clientProvider.Reset();
            var repData = await clientProvider.GetClient().Handshake(requestData);

            // The comparison with true covers both a null reply and a reply whose Success is
            // false.
            if (repData?.Success != true)
            {
                ErrorCode ec = ErrorCode.CLIENT_SERVER_HANDSHAKE_FAILED;
                throw moduleServices.ExceptionFactory.Create(ErrorLevel.Error, ec, moduleServices.Resources.GetTextResource(ec), moduleServices.Resources.GetDeveloperMessage(ec), null);
            }

            return repData;
        }

        private static IRuntimeService runtimeService = DIContainer.Instance.Resolve<IRuntimeService>();
    }
}
