/*
 * Puts validation errors onto a result object by writing its public ValidationErrors property
 * through reflection. It works for any IMADResult implementation that has such a settable
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelviLix.AutoDesign.Models.Interfaces;
using BelviLix.AutoDesign.Models.Interfaces.Data.Result;

namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    internal static class MADResultExtensions
    {
        public static bool TrySetValidationErrors(this IMADResult result,
            IEnumerable<IValidationError> validationErrors)
        {
            try
            {
                result.SetValidationErrors(validationErrors);
                return true;
            }
            catch (Exception)
            {
                // Any failure is reported as false and leaves the result without the errors.
                // Failures include a missing property (First throws), a missing setter, or a value
                // of the wrong type.
                return false;
            }
        }

        public static void SetValidationErrors(this IMADResult result, IEnumerable<IValidationError> validationErrors)
        {
            PropertyInfo pi = result.GetType()
                .GetProperties()
                .Where(property => property.Name == "ValidationErrors")
                .First();

            pi.SetValue(result, validationErrors);
        }
    }
}
