using System;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Launcher.Services;
using BelviLix.AutoDesign.GRPC;
using BelviLix.AutoDesign.GRPC.Services;

namespace BelviLix.AutoDesign.API.Internal.Services
{
    /// <summary>
    /// Keeps a single routing service process and relaunches it whenever it is missing or no longer
    /// alive.
    /// </summary>
    public class RoutingServiceProcessProvider : IRoutingServiceProcessProvider
    {
        private IModuleServicesCommon moduleServices = DIContainer.Instance.ResolveInternal<IModuleServices>();

        public RoutingServiceProcessProvider()
        {
            try
            {
                // Register to the current domain's process exit event so that when the client exits,
                // the client services are cleaned up (active clients are stopped).
                AppDomain.CurrentDomain.ProcessExit += (sender, args) => _service?.Dispose();
            }
            catch (System.Security.SecurityException)
            {
                // Ignored to enable client app work also in restricted .Net Core environment;
            }
        }

        private IRoutingServiceProcess _service;

        public IRoutingServiceProcess GetRoutingServiceProcess()
        {
            // A null service or a dead one both count as not alive; the old instance is disposed
            // before it is replaced.
            if (_service?.IsAlive != true)
            {
                _service?.Dispose();
                try
                {
                    _service = ServiceLauncher.LaunchLocalRoutingService();
        
                    if (_service == null)
                    {
                        // This exception is caught just below and wrapped as
                        // SERVICE_LAUNCH_FAILED.
                        throw new NullReferenceException("Launched service is null.");
                    }
                }
                //We let the previously thrown exceptions pass through to be handled by the error handler
                catch (MADException) { throw; }
                catch (Exception e)
                {
                    // Any failure other than a MADException is reported as SERVICE_LAUNCH_FAILED,
                    // with the cause kept as the inner exception.
                    ErrorCode errorCode = ErrorCode.SERVICE_LAUNCH_FAILED;
                    throw moduleServices.ExceptionFactory.Create(ErrorLevel.Error, errorCode, moduleServices.Resources.GetTextResource(errorCode), moduleServices.Resources.GetDeveloperMessage(errorCode), e);
                }
            }

            return _service;
        }
    }
}
