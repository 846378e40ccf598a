using System;
using System.Linq;
using System.Threading.Tasks;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Factories;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.GRPC.Common.Models;
using BelviLix.AutoDesign.Common.Interfaces.Exceptions;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.GRPC.Models;
using BelviLix.AutoDesign.Models;
using BelviLix.AutoDesign.Models.Interfaces;
using BelviLix.AutoDesign.Models.Utils;
using BelviLix.AutoDesign.GRPC.Interfaces;
using System.IO;
using BelviLix.AutoDesign.API.Internal.Services.RPC;
using BelviLix.AutoDesign.API.Internal.Interfaces;
using BelviLix.AutoDesign.GRPC;

namespace BelviLix.AutoDesign.API.Internal.Services
{
    /// <summary>
    /// Base for all routers: subclasses supply CallRouting, and this class turns every failure into
    /// an error result instead of letting it escape to the caller.
    /// </summary>
    internal abstract class RouterBase : IRouter
    {
        protected IModuleServicesCommon ModuleServices { get; } = DIContainer.Instance.ResolveInternal<IModuleServices>();
        private MADResultFactory ResultFactory { get; } = DIContainer.Instance.ResolveInternal<MADResultFactory>();

        /// <summary>
        /// Implemented per router; any exception thrown here is caught by RouteSafe and becomes an
        /// error result.
        /// </summary>
        protected abstract Task<IMADResult> CallRouting(IMADParameter parameter);

        internal IMADResult GetErrorResult(ErrorCode ec)
        {
            return ResultFactory.CreateErrorResult(ec);
        }

        internal IMADResult GetErrorResult(MethodInvokeReplyData mird)
        {
            return ResultFactory.CreateErrorResult(mird);
        }

        /// <summary>
        /// This is the main entry point of public calls to all individual routers.
        /// </summary>
        /// <param name="parameterJson">SERIALIZED IMADParameter object. To know what the parameter type will be in the end,
        /// look at the ENUMERATION MADCad, matching the wanted CAD application and MADMethod.</param>
        /// <returns>Returns SERIALIZED IMADResult as string JSON representation of the class itself
        /// one of the IMADResult* classes. The ClassId will be set and can be used to determine the
        /// actual class returned, but also the resultJson will be filled with expected properties from
        /// a related class and user is expected to read them directly from the member.</returns>
        /// <remarks>Before calling the actual routing, this method will perform the JSON deserialization of the
        /// parameterJSON (received by the REST interface) and JSON serialization of the result</remarks>
        public virtual async Task<string> Route(string parameterJson)
        {
            // The JSON entry point returns a string in every case; exceptions that escape the
            // inner handler are serialized into a result rather than rethrown.
            try
            {
                return await RunRoutingSerializedInternal(parameterJson);
            }
            catch (TypeLoadException tle)
            {
                return tle.ToJsonSerializedMADResult();
            }
            catch (Exception e)
            {
                return e.ToJsonSerializedMADResult();
            }
        }

        /// <remarks>Before calling the actual routing, this method will perform the JSON deserialization of the
        /// parameterJSON (received by the REST interface) and JSON serialization of the result</remarks>
        private async Task<string> RunRoutingSerializedInternal(string parameterJson)
        {
            try
            {
                // Null or empty input is reported as PARAMETER_MISSING before any deserialization
                // is tried.
                if (string.IsNullOrEmpty(parameterJson))
                {
                    return ResultFactory.CreateErrorResultJSON(ErrorCode.PARAMETER_MISSING);
                }

                // The null check also covers a deserializer that returns null without throwing.
                if (!TryDeserializeMADParameter(parameterJson, out var parameter) || parameter == null)
                {
                    return ResultFactory.CreateErrorResultJSON(ErrorCode.PARAMETER_DESERIALIZATION_FAILED);
                }

                var result = await RunRouting(parameter);

                if (result == null)
                {
                    return ResultFactory.CreateErrorResultJSON(ErrorCode.OPERATION_FAILED);
                }

                if (!TrySerializeMADResult(result, out var resultJson))
                {
                    return ResultFactory.CreateErrorResultJSON(ErrorCode.RESULT_SERIALIZATION_FAILED);
                }

                return resultJson;
            }
            catch (MADException me)
            {
                // MADException is caught before the general handler so that the specific exception
                // is passed to the error handler unchanged.
                ModuleServices.ErrorHandler.HandleException(me);
                return ResultFactory.CreateErrorResultJSON(me);
            }
            catch (Exception e)
            {
                // Other exceptions that implement IMADException keep their own data; every
                // remaining exception is wrapped as FATAL_ERROR_IN_API_LOGIC with the original
                // kept as its inner exception.
                if (e is IMADException mad)
                {
                    ModuleServices.ErrorHandler.HandleException(mad);
                    return ResultFactory.CreateErrorResultJSON(mad);
                }

                var errorCode = ErrorCode.FATAL_ERROR_IN_API_LOGIC;
                var generated = ModuleServices.ExceptionFactory.Create(ErrorLevel.Error, errorCode, ModuleServices.Resources.GetTextResource(errorCode), ModuleServices.Resources.GetDeveloperMessage(errorCode), e);
                ModuleServices.ErrorHandler.HandleException(generated);

                return ResultFactory.CreateErrorResultJSON(generated);
            }
        }

        /// <summary>
        /// This is the main entry point of public calls to all individual routers.
        /// </summary>
        /// <param name="parameter">IMADParameter object. To know what the parameter type will be in the end,
        /// look at the ENUMERATION MADCad, matching the wanted CAD application and MADMethod.</param>
        /// <returns></returns>
        public async Task<IMADResult> RunRouting(IMADParameter parameter)
        {
            // The outer catch returns null only if the error handling itself throws; callers such
            // as RunRoutingSerializedInternal must therefore allow a null result.
            try
            {
                try
                {
                    if (parameter == null)
                    {
                        return ResultFactory.CreateErrorResult(ErrorCode.PARAMETER_MISSING);
                    }

                    // RouteSafe already turns exceptions from CallRouting into results, so the
                    // inner catches here mainly cover the null check and anything thrown by the
                    // result factory.
                    var result = await RouteSafe(parameter);

                    // A router that returns null is reported as OPERATION_FAILED, so callers never
                    // receive null from this path.
                    if (result == null)
                    {
                        return ResultFactory.CreateErrorResult(ErrorCode.OPERATION_FAILED);
                    }

                    return result;
                }
                catch (MADException me)
                {
                    ModuleServices.ErrorHandler.HandleException(me);
                    return ResultFactory.CreateErrorResult(me);
                }
                catch (Exception e)
                {
                    return HandleException(e);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected bool TryDeserializeMADParameter(string json, out IMADParameter parameter)
        {
            try
            {
                parameter = DeserializeMADParameter(json);
                // Returns false when the deserializer gives null or throws; the out value is null
                // whenever false is returned.
                return parameter != null;
            }
            catch (Exception)
            {
                parameter = null;
                return false;
            }
        }

        /// <summary>
        /// Always deserializes as the concrete MADParameter type, whatever the interface type the
        /// caller expects.
        /// </summary>
        protected IMADParameter DeserializeMADParameter(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                return SerializationUtils.DeserializeFromJSONUsingDataContracts<MADParameter>(json);
            }
            throw new ArgumentNullException(nameof(json));
        }

        protected async Task<IMADResult> RouteSafe(IMADParameter parameter)
        {
            try
            {
                return await CallRouting(parameter);
            }
            catch (Exception e)
            {
                return HandleException(e);
            }
        }

        /// <summary>
        /// This is the main entry point of public calls to all individual routers.
        /// </summary>
        /// <param name="parameter">IMADParameter object. To know what the parameter type will be in the end,
        /// look at the ENUMERATION MADCad, matching the wanted CAD application and MADMethod.</param>
        /// <returns>Returns IMADResult object, that must be casted to the proper type. The ClassId will be
        /// set and can be used to determine the actual class returned.</returns>
        public Task<IMADResult> Route(IMADParameter parameter)
        {
            return RunRouting(parameter);
        }

        protected bool TrySerializeMADResult(IMADResult result, out string json)
        {
            try
            {
                json = SerializeMADResult(result);
                // An empty serialization counts as failure, just like an exception.
                return !string.IsNullOrEmpty(json);
            }
            catch (Exception e)
            {
                ModuleServices.Logger.LogException(ErrorLevel.Error, ErrorCode.RESULT_SERIALIZATION_FAILED, "Serialization of result failed.", e);
                json = null;
                return false;
            }
        }

        protected string SerializeMADResult(IMADResult result)
        {
            if (result != null)
            {
                return SerializationUtils.SerializeToJSONUsingDataContracts(result);
            }
            throw new ArgumentNullException(nameof(result));
        }

        /// <summary>
        /// Shared by RouteSafe and RunRouting so both paths produce the same kind of error result.
        /// </summary>
        private IMADResult HandleException(Exception ex)
        {
            if (ex is IMADException mad)
            {
                ModuleServices.ErrorHandler.HandleException(mad);
                return ResultFactory.CreateErrorResult(mad);
            }

            var errorCode = ErrorCode.FATAL_ERROR_IN_API_LOGIC;
            var generated = ModuleServices.ExceptionFactory.Create(ErrorLevel.Error, errorCode, ModuleServices.Resources.GetTextResource(errorCode), ModuleServices.Resources.GetDeveloperMessage(errorCode), ex);
            ModuleServices.ErrorHandler.HandleException(generated);

            return ResultFactory.CreateErrorResult(generated);
        }
    }
}
