/*
 * Talks to the routing service over a plain-HTTP gRPC channel. Handshake and MethodInvoke each
 * copy the request data into a protobuf message, stamp it with a UTC time and a fresh nonce, have
 * it signed, send it, and map the reply back. The session GUID from the last successful handshake
 * is kept and sent with every method call. Handshake should therefore run first; until it
 * succeeds, the GUID is sent empty. Transport failures come back as unsuccessful replies, not as
 * exceptions.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Net.Client;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.GRPC.Common.Models;
using BelviLix.AutoDesign.GRPC.Interfaces;
using BelviLix.AutoDesign.GRPC.Models;

namespace BelviLix.AutoDesign.GRPC
{
    /// <summary>
    /// gRPC client of the routing service: maps the request data to signed messages and the replies
    /// back, and keeps the session GUID of its last good handshake for the method calls after it.
    /// </summary>
    internal class MADClient : IClient
    {
        private readonly MADService.MADServiceClient client;
        private readonly IAuthService authService;
        /// <summary>
        /// Written only by a successful handshake; a failed handshake keeps the previous value.
        /// </summary>
        private string sessionGuid;

        public MADClient(RoutingServiceConnectionInfo connectionInfo, IAuthService authService)
        {
            var channel = GrpcChannel.ForAddress($"http://{connectionInfo.HostAddress}:{connectionInfo.Port}");
            client = new MADService.MADServiceClient(channel);
            this.authService = authService;
        }

        public async Task<HandshakeReplyData> Handshake(HandshakeRequestData requestData)
        {
            // Protobuf string fields reject null, so every optional value falls back to an empty
            // string. The nonce is a GUID written as 32 hex digits without dashes.
            var request = new MADGRPCHandshakeRequest
            {
                App = requestData.App ?? string.Empty,
                Key = requestData.Key ?? string.Empty,
                Version = requestData.APIVersion?.ToString() ?? string.Empty,
                Culture = requestData.Culture ?? string.Empty,
                Title = requestData.Title ?? string.Empty,
                Json = requestData.PayloadJSON ?? string.Empty,
                Timestamp = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture),
                Nonce = Guid.NewGuid().ToString("N")
            };
            // Signing happens after every field, including timestamp and nonce, is filled in.
            authService.SignRequest(request);

            MADGRPCHandshakeReply reply;
            try
            {
                reply = await client.HandshakeAsync(request).ResponseAsync.ConfigureAwait(false);
            }
            catch (RpcException)
            {
                // An RPC failure gives Success false with no token or GUID, and the stored session
                // stays as it was.
                return new HandshakeReplyData { Success = false };
            }

            if (reply.Success)
            {
                sessionGuid = reply.SessionGuid;
            }

            // A service version that does not parse, such as an empty string, comes back as null.
            return new HandshakeReplyData
            {
                Success = reply.Success,
                Token = reply.Token,
                SessionGUID = reply.SessionGuid,
                ServiceVersion = Version.TryParse(reply.ServiceVersion, out var version) ? version : null
            };
        }

        public async Task<MethodInvokeReplyData> MethodInvoke(MethodInvokeRequestData requestData)
        {
            // Carries the session GUID of the last good handshake, or an empty string before there
            // has been one.
            var request = new MADGRPCRequest
            {
                App = requestData.App ?? string.Empty,
                Key = requestData.Key ?? string.Empty,
                Version = requestData.APIVersion?.ToString() ?? string.Empty,
                Culture = requestData.Culture ?? string.Empty,
                Title = requestData.Title ?? string.Empty,
                SessionGuid = sessionGuid ?? string.Empty,
                Token = requestData.AuthorizationToken ?? string.Empty,
                Method = requestData.Method ?? string.Empty,
                Json = requestData.JSON ?? string.Empty,
                Timestamp = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture),
                Nonce = Guid.NewGuid().ToString("N")
            };
            authService.SignRequest(request);

            try
            {
                var reply = await client.MethodInvokeAsync(request).ResponseAsync.ConfigureAwait(false);
                return new MethodInvokeReplyData
                {
                    Method = request.Method,
                    JSON = reply.Json,
                    Success = reply.Success,
                    ErrorCode = reply.ErrorCode,
                    FriendlyMessage = reply.FriendlyMessage,
                    DeveloperMessage = reply.DeveloperMessage
                };
            }
            catch (RpcException e)
            {
                // The method name is echoed on failure too, and the gRPC status detail becomes the
                // developer message. Exceptions other than RpcException still propagate.
                return new MethodInvokeReplyData { Method = request.Method, Success = false, DeveloperMessage = e.Status.Detail };
            }
        }
    }
}
