// Stands in for the local routing service's gRPC endpoint: handshake, sessions, Status and the routing methods.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelviLix.AutoDesign.Common.Services.Auth;
using BelviLix.AutoDesign.Common.Services.Cryptography;
using BelviLix.AutoDesign.GRPC.Models;
using BelviLix.AutoDesign.Models;
using BelviLix.AutoDesign.Models.Utils;
using Google.Protobuf;
using Grpc.Core;

namespace BelviLix.RoutingService
{
    /// <summary>
    /// Checks each request's signature against the app secret (a setting), opens sessions and answers
    /// the routing methods with a result built from the request.
    /// </summary>
    internal class MADRoutingService : MADService.MADServiceBase
    {
        private const string SecretSetting = "BELVILIX_APP_SECRET";

        private static readonly ConcurrentDictionary<string, string> Sessions = new ConcurrentDictionary<string, string>();

        private static readonly SigningService Signing = new SigningService(new HashCalculationService());

        public override Task<MADGRPCHandshakeReply> Handshake(MADGRPCHandshakeRequest request, ServerCallContext context)
        {
            var unsigned = request.Clone();
            unsigned.Signature = string.Empty;
            if (!IsSignedWithSecret(unsigned, request.Signature))
            {
                return Task.FromResult(new MADGRPCHandshakeReply
                {
                    ErrorCode = "E-RS-SVC-SIGNATURE_INVALID",
                    FriendlyMessage = "The application could not be identified.",
                    DeveloperMessage = $"The handshake of app '{request.App}' is not signed with its secret."
                });
            }

            var session = Guid.NewGuid().ToString();
            var token = Guid.NewGuid().ToString("N");
            Sessions[session] = token;
            Console.WriteLine($"Handshake of app '{request.App}' opened session {session}");
            return Task.FromResult(new MADGRPCHandshakeReply
            {
                Success = true,
                Token = token,
                SessionGuid = session,
                ServiceVersion = typeof(MADRoutingService).Assembly.GetName().Version.ToString()
            });
        }

        public override Task<MADGRPCReply> MethodInvoke(MADGRPCRequest request, ServerCallContext context)
        {
            var unsigned = request.Clone();
            unsigned.Signature = string.Empty;
            if (!IsSignedWithSecret(unsigned, request.Signature)
                || !Sessions.TryGetValue(request.SessionGuid, out var token) || token != request.Token)
            {
                return Task.FromResult(Failure("E-RS-SVC-NOT_AUTHORIZED", "The request was refused.",
                    $"Method '{request.Method}' has no valid signature, session or token."));
            }

            Console.WriteLine($"{request.Method} in session {request.SessionGuid}");
            switch (request.Method)
            {
                case "Status":
                    return Task.FromResult(new MADGRPCReply { Success = true, Json = "{}" });
                case "RouteRadiatorConnections":
                case "RouteUnderfloorHeating":
                    return Task.FromResult(new MADGRPCReply { Success = true, Json = Route(request) });
                default:
                    return Task.FromResult(Failure("E-RS-SVC-UNKNOWN_METHOD", "The routing service cannot do this.",
                        $"Method '{request.Method}' is unknown."));
            }
        }

        /// <summary>
        /// A plain result: which method ran in which session and process, and each input value routed.
        /// </summary>
        private static string Route(MADGRPCRequest request)
        {
            var parameter = SerializationUtils.DeserializeFromJSONUsingDataContracts<MADParameter>(request.Json);
            var result = new MADResult(true) { MetaData = parameter.MetaData };
            result.Solutions["Method"] = request.Method;
            result.Solutions["Session"] = request.SessionGuid;
            result.Solutions["ServiceProcessId"] = Environment.ProcessId.ToString();
            foreach (KeyValuePair<string, string> input in parameter.Input ?? new Dictionary<string, string>())
            {
                result.Solutions[input.Key] = $"{input.Value} routed by {request.Method}";
            }

            return SerializationUtils.SerializeToJSONUsingDataContracts(result);
        }

        private static bool IsSignedWithSecret(IMessage unsigned, string signature)
        {
            var secret = Environment.GetEnvironmentVariable(SecretSetting);
            return !string.IsNullOrWhiteSpace(secret) && !string.IsNullOrEmpty(signature)
                && Signing.Sign(Convert.ToBase64String(unsigned.ToByteArray()), secret) == signature;
        }

        private static MADGRPCReply Failure(string code, string friendly, string developer) =>
            new MADGRPCReply { ErrorCode = code, FriendlyMessage = friendly, DeveloperMessage = developer };
    }
}
