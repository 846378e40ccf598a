using System;
using System.Reflection;

namespace BelviLix.AutoDesign.Common.Utils
{
    /// <summary>
    /// Reflection helpers for building a derived object from a base instance and for converting
    /// boxed values between types.
    /// </summary>
    internal static class TypeUtils
    {
        /// <summary>
        /// Copies every readable and writable property of TBase from the source into a new TDerived
        /// built by its parameterless constructor. Properties lacking a getter or setter are
        /// skipped and keep their constructor values.
        /// </summary>
        public static TDerived ToDerived<TBase, TDerived>(TBase source, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                where TDerived : TBase, new()
        {
            var derived = new TDerived();

            foreach (var baseProp in typeof(TBase).GetProperties(bindingFlags))
            {
                if (!baseProp.CanRead || !baseProp.CanWrite)
                {
                    continue;
                }

                // The property is looked up again on TDerived with the same flags, so a property
                // hidden by "new" in the derived type receives the base value; a private base
                // property, which TDerived does not show, is set through the base one.
                (typeof(TDerived).GetProperty(baseProp.Name, bindingFlags) ?? baseProp).SetValue(derived, baseProp.GetValue(source, null), null);
            }

            return derived;
        }

        /// <summary>
        ///   Convert a value to a target type
        /// </summary>
        /// <typeparam name="T">Type to cast to</typeparam>
        public static T CastTo<T>(this object obj)
        {
            return (T) obj.CastTo(typeof(T));
        }
        /// <summary>
        ///   Convert a value to a target type
        /// </summary>
        /// <param name="obj">Object to cast</param>
        /// <param name="toType">Type to cast to</param>
        public static object CastTo(this object obj, Type toType)
        {
            // A null input yields the target type's default, so value types come back as
            // zero-valued instances rather than null.
            if (obj == null)
            {
                return toType.GetDefault();
            }

            var srcType = obj.GetType();

            // Only an exact type match short-circuits; a subclass instance still goes through
            // conversion.
            if (srcType == toType)
            {
                return obj;
            }

            // Type.Name gives CLR names such as "Int32", so the C# keyword labels like "int" never
            // match; they are kept beside the CLR names. A primitive source to a type outside this
            // list, Boolean included, throws instead of reaching ChangeType.
            if (srcType.IsPrimitive)
            {
                switch (toType.Name)
                {
                    case "char":
                    case "Char":
                        return Convert.ToChar(obj);
                    case "byte":
                    case "Byte":
                        return Convert.ToByte(obj);
                    case "short":
                    case "Int16":
                        return Convert.ToInt16(obj);
                    case "int":
                    case "Int32":
                        return Convert.ToInt32(obj);
                    case "long":
                    case "Int64":
                        return Convert.ToInt64(obj);
                    case "ushort":
                    case "UInt16":
                        return Convert.ToUInt16(obj);
                    case "uint":
                    case "UInt32":
                        return Convert.ToUInt32(obj);
                    case "ulong":
                    case "UInt64":
                        return Convert.ToUInt64(obj);
                    case "decimal":
                    case "Decimal":
                        return Convert.ToDecimal(obj);
                    case "float":
                    case "Single":
                        return Convert.ToSingle(obj);
                    case "double":
                    case "Double":
                        return Convert.ToDouble(obj);
                    case "string":
                    case "String":
                        return Convert.ToString(obj);
                    default:
                        throw new ArgumentOutOfRangeException("Unsupported primitive type conversion " + toType.Name);
                }
            }

            // Non-primitive sources such as string or decimal fall through to ChangeType, which
            // needs IConvertible on the source and throws otherwise.
            return Convert.ChangeType(obj, toType);
        }

        /// <summary>
        /// Returns what default(T) would give for a runtime Type: a zeroed instance for value
        /// types, null for reference types.
        /// </summary>
        public static Object GetDefault(this Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
