/*
 * Holds one routing-service session built from a handshake reply. It keeps the reply for the
 * session id and service version and takes the current client from the client provider. When the
 * handshake succeeded, it also builds a method-invoke template filled with the app identity, token
 * and API version. Callers get a copy of that template, and IsAlive probes the service with a
 * Status call. Dispose clears the reply and template, after which SessionId and ServiceVersion
 * throw NullReferenceException.
 */
using System;
using System.Threading.Tasks;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Interfaces;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.GRPC.Common.Models;
using BelviLix.AutoDesign.GRPC.Interfaces;
using BelviLix.AutoDesign.GRPC.Models;
namespace BelviLix.AutoDesign.API.Internal.Services.RPC
{
    internal class RPCSession : IRoutingServiceSession<GRPC.Interfaces.IClient>
    {        
        /// <summary>
        /// hsrd must not be null. dad is read only when the handshake succeeded, and then it must
        /// be non-null. An unsuccessful reply leaves the template null, so IsAlive returns false.
        /// </summary>
        public RPCSession(HandshakeReplyData hsrd, DesignAppData dad, Version apiVersion)
        {
            if (hsrd == null)
            {
                throw new System.ArgumentNullException(nameof(hsrd));
            }

            replyData = hsrd;
            // The client is captured once, here, so a later Reset on the provider does not change
            // the client this session uses.
            ServiceClient = clientProvider.GetClient();

            if (hsrd?.Success == true)
            {
                miRequestTemplate = new MethodInvokeRequestData()
                {
                    App = dad.AppId,
                    AuthorizationToken = hsrd.Token,
                    Culture = dad.Culture,
                    Key = dad.PublicKey,
                    Title = dad.Title,
                    APIVersion = apiVersion
                };
            }
        }

        #region Fields

        private HandshakeReplyData replyData;
        private MethodInvokeRequestData miRequestTemplate;
        private RPCClientProvider clientProvider = DIContainer.Instance.ResolveInternal<RPCClientProvider>();
        private static readonly TimeSpan StatusTimeout = TimeSpan.FromSeconds(5);

        #endregion

        #region Properties

        /// <summary>
        /// Parsed on every access, so a malformed SessionGUID throws FormatException at the caller
        /// rather than at construction.
        /// </summary>
        public Guid SessionId => Guid.Parse(replyData.SessionGUID);
        /// <summary>
        /// Cloning gives each caller its own copy, so setting JSON or Method never alters the
        /// shared template. Without a template, a new empty request is returned instead.
        /// </summary>
        public MethodInvokeRequestData MethodInvokeDataTemplate => miRequestTemplate?.Clone() as MethodInvokeRequestData ?? new MethodInvokeRequestData();
        public Version ServiceVersion => replyData.ServiceVersion;

        /// <summary>
        /// True if routing service responds to status request with current settings.
        /// False if request failed or did not complete.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                if (replyData?.Success != true)
                {
                    return false;
                }

                var data = MethodInvokeDataTemplate;
                
                if (string.IsNullOrWhiteSpace(data.AuthorizationToken))
                {
                    return false;
                }

                // The probe sends an empty JSON object with the Status method, and the "G" format
                // gives the enum member's name.
                data.JSON = "{}";
                data.Method = MADMethod.Status.ToString("G");

                var statusCall = ServiceClient.MethodInvoke(data);

                // Waits at most StatusTimeout; a status call that failed or is still running then
                // gives false.
                Task.WhenAny(statusCall, Task.Delay(StatusTimeout)).Wait();

                // IsCompletedSuccessfully is false for a faulted, canceled or still-running call,
                // so Result is read only when it neither blocks nor throws.
                if (statusCall.IsCompletedSuccessfully && statusCall.Result.Success)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        public GRPC.Interfaces.IClient ServiceClient { get; }

        #region IDisposable

        public void Dispose()
        {
            replyData = null;
            miRequestTemplate = null;
        }

        #endregion
    }
}
