/*
 * Builds error-only IMADResult objects, and their JSON via data-contract serialization, from a
 * MADException, a bare ErrorCode, a list of validation errors or an RPC reply. For a bare
 * ErrorCode, the messages come from the module's text resources and the error code string from its
 * ErrorCodeFactory. The other sources already carry all three fields, which are copied as they
 * are.
 */
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Interfaces.Exceptions;
using BelviLix.AutoDesign.GRPC.Common.Models;
using BelviLix.AutoDesign.Models;
using BelviLix.AutoDesign.Models.Data.Result;
using BelviLix.AutoDesign.Models.Interfaces;
using BelviLix.AutoDesign.Models.Utils;
using MethodInvokeData = BelviLix.AutoDesign.GRPC.Common.Models.MethodInvokeData;

namespace BelviLix.AutoDesign.API.Internal.Factories
{
    internal sealed class MADResultFactory
    {
        public MADResultFactory(IModuleServices services)
        {
            ModuleServices = services;
        }

        private IModuleServices ModuleServices { get; }


        /// <summary>
        /// The cast sends the call to the IMADException overload; without it, overload resolution
        /// would choose this same method and recurse.
        /// </summary>
        public string CreateErrorResultJSON(MADException madEx) =>
            CreateErrorResultJSON((IMADException) madEx);

        public string CreateErrorResultJSON(IMADException madEx) =>
            SerializationUtils.SerializeToJSONUsingDataContracts(CreateErrorResult(madEx));

        internal string CreateErrorResultJSON(ErrorCode errorCode) =>
            SerializationUtils.SerializeToJSONUsingDataContracts(CreateErrorResult(errorCode));


        public string CreateErrorResultJSON(System.Collections.Generic.List<ValidationError> validationErrors) =>
            SerializationUtils.SerializeToJSONUsingDataContracts(CreateErrorResult(validationErrors));

        public IMADResult CreateErrorResult(MADException madEx) =>
            CreateErrorResult((IMADException) madEx);

        public IMADResult CreateErrorResult(IMADException madEx) =>
            new MADResult(true)
            {
                Error = new Error
                {
                    DeveloperMessage = madEx.DeveloperMessage,
                    ErrorCode = madEx.ErrorCode,
                    FriendlyMessage = madEx.FriendlyMessage
                }
            };

        /// <summary>
        /// Resolves the texts on each call. For PARAMETER_INVALID, this gives the friendly text,
        /// the developer text with any extra note, and an error code formatted at Error level.
        /// </summary>
        internal IMADResult CreateErrorResult(ErrorCode errorCode) =>
            new MADResult(true)
            {
                Error = new Error
                {
                    DeveloperMessage = GetDeveloperMessage(errorCode),
                    ErrorCode = GetErrorCode(ErrorLevel.Error, errorCode),
                    FriendlyMessage = GetFriendlyMessage(errorCode)
                }
            };

        public IMADResult CreateErrorResult(System.Collections.Generic.List<ValidationError> validationErrors)
        {
            IMADResult result = CreateErrorResult(ErrorCode.PARAMETER_INVALID);
            // If the result type has no writable ValidationErrors property, the result is returned
            // without them rather than failing.
            result.TrySetValidationErrors(validationErrors);
            return result;
        }

        /// <summary>
        /// Copies the three error fields of an RPC reply unchanged; no resource lookup is done.
        /// </summary>
        public IMADResult CreateErrorResult(MethodInvokeReplyData mird) => new MADResult(true)
        {
            Error = new Error
            {
                DeveloperMessage = mird.DeveloperMessage,
                ErrorCode = mird.ErrorCode,
                FriendlyMessage = mird.FriendlyMessage
            }
        };


        private string GetErrorCode(ErrorLevel level, ErrorCode errorCode)
        {
            // The level used for formatting is the one GetErrorLevel returns, which is Error for
            // every code.
            ErrorLevel errorLevel = GetErrorLevel(errorCode);
            return ModuleServices.ErrorCodeFactory.Create(errorLevel, errorCode.ToString());
        }

        private string GetFriendlyMessage(ErrorCode errorCode) => ModuleServices.Resources.GetTextResource(errorCode);

        private string GetDeveloperMessage(ErrorCode errorCode)
        {
            // Uses the non-friendly resource variant, then appends the extra note: "Input invalid"
            // plus "Width missing" gives "Input invalid Width missing".
            return ModuleServices.Resources.GetTextResource(errorCode, false) +
                   GetDeveloperMessagePostfix(errorCode);
        }

        private string GetDeveloperMessagePostfix(ErrorCode errorCode)
        {
            string message = GetAdditionalDeveloperMessage(errorCode);
            // Adds the separating space only when there is a note, so a code without one gets no
            // trailing space.
            return string.IsNullOrEmpty(message) ? string.Empty : " " + message;
        }

        internal string GetAdditionalDeveloperMessage(ErrorCode errorCode) =>
            ModuleServices.Resources.GetDeveloperMessage(errorCode);

        private ErrorLevel GetErrorLevel(ErrorCode errorCode) => ErrorLevel.Error;
    }
}
