/*
 * Converts objects to and from UTF-8 JSON with DataContractJsonSerializer, using one shared
 * settings object.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace BelviLix.AutoDesign.Models.Utils
{
    /// <summary>
    /// JSON through data contracts; dictionaries are written as plain JSON objects.
    /// </summary>
    public static class SerializationUtils
    {
        /// <summary>
        /// Without this setting, a dictionary is written as an array of Key/Value objects instead
        /// of {"a":"b"}.
        /// </summary>
        private static readonly DataContractJsonSerializerSettings Settings =
            new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true };

        public static string SerializeToJSONUsingDataContracts(object obj)
        {
            using (var stream = new MemoryStream())
            {
                // Uses the object's runtime type, so a derived object keeps its own data members;
                // a null object throws here.
                new DataContractJsonSerializer(obj.GetType(), Settings).WriteObject(stream, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T DeserializeFromJSONUsingDataContracts<T>(string json)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                // The JSON text is first encoded to UTF-8 bytes because the serializer reads from
                // a stream.
                return (T) new DataContractJsonSerializer(typeof(T), Settings).ReadObject(stream);
            }
        }
    }
}
