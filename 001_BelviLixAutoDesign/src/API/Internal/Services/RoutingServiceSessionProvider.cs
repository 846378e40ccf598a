/*
 * Caches one routing-service session and rebuilds it by handshaking whenever the cached one is
 * missing or not alive. GlobalInit must run before GetSession. It stores the app and API data in
 * static fields shared by all instances, prebuilds the handshake request with the serialized
 * payload, and registers the client secret. That secret is what request signing finds by app id
 * and public key. Every rebuild reuses that same request data.
 */
using System;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Factories;
using BelviLix.AutoDesign.API.Internal.Interfaces;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Interfaces.Exceptions;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.Common.Services.Auth;
using BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography;
using BelviLix.AutoDesign.Common.Services.Cryptography;
using System.Threading.Tasks;
using BelviLix.AutoDesign.GRPC.Common.Models;
using BelviLix.AutoDesign.GRPC.Models;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services.RPC;
using BelviLix.AutoDesign.API.Internal.Services.RPC;
using BelviLix.AutoDesign.GRPC.Interfaces;
using BelviLix.AutoDesign.Common.Utils;
using BelviLix.AutoDesign.Models.Utils;
using BelviLix.AutoDesign.Common.Models.Auth;

namespace BelviLix.AutoDesign.API.Internal.Services
{
    internal class RoutingServiceSessionProvider : IRoutingServiceSessionProvider<GRPC.Interfaces.IClient>
    {
        private IHandShakeService<HandshakeReplyData> handShaker;
        private IRoutingServiceSession<GRPC.Interfaces.IClient> session;

        private static DesignAppData designAppData;
        private static MADAPIData madApiData;
        private static HandshakeRequestPayload payload;

        private static HandshakeRequestData requestData;

        /// <summary>
        /// Calling this again replaces the static data and calls AddSecret again, and instances
        /// pick up the new data at their next rebuild.
        /// </summary>
        public static void GlobalInit(MADAPIData mad, DesignAppData dad, string secret)
        {
            madApiData = mad;
            designAppData = dad;

            payload = new HandshakeRequestPayload()
            {
                DesignApp = designAppData,
                MADAPI = madApiData,
            };

            var payloadJson = SerializationUtils.SerializeToJSONUsingDataContracts(payload);

            requestData = new HandshakeRequestData()
            {
                App = designAppData.AppId,
                Key = designAppData.PublicKey,
                APIVersion = madApiData.Version,
                Culture = designAppData.Culture,
                Title = designAppData.Title,
                PayloadJSON = payloadJson
            };

            var secretService = DIContainer.Instance.ResolveInternal<ISecretService>();
            secretService.AddSecret(new ClientSecret { AppId = dad.AppId, AppKey = dad.PublicKey, Secret = secret });
        }

        public RoutingServiceSessionProvider(IHandShakeService<HandshakeReplyData> hss)
        {
            handShaker = hss;
        }

        public async Task<IRoutingServiceSession<GRPC.Interfaces.IClient>> GetSession()
        {
            // For an RPCSession this makes a blocking status call of up to five seconds, so each
            // GetSession pays that probe even while the session is healthy. A null session also
            // leads to a rebuild.
            if (session?.IsAlive != true)
            {
                // A failed handshake throws from here and leaves the old session in place. Without
                // GlobalInit, madApiData is null, so the next line throws NullReferenceException
                // if the handshake returns.
                var hsr = await handShaker.ShakeHands(requestData);
                session = new RPCSession(hsr, designAppData, madApiData.Version);
            }

            return session;
        }
    }
}
