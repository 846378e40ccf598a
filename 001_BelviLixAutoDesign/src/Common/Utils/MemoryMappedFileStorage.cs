using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;

namespace BelviLix.AutoDesign.Common.Utils
{
    /// <summary>
    /// JSON text shared between processes under an id. Named maps don't exist on Linux, so each
    /// id maps a file of that name in the temp folder: a 4-byte length, then the UTF-8 text.
    /// </summary>
    internal class MemoryMappedFileStorage
    {
        private const int Capacity = 64 * 1024;

        /// <summary>
        /// Creates the storage when asked and it is missing; otherwise it must exist already.
        /// </summary>
        public void InitStorage(string id, bool create)
        {
            string path = GetPath(id);
            if (!create && !File.Exists(path))
            {
                throw new FileNotFoundException($"No shared storage for '{id}'.", path);
            }

            using (var file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                if (file.Length < Capacity)
                {
                    file.SetLength(Capacity);
                }
            }
        }

        /// <summary>
        /// The stored JSON, or "{}" when nothing was written yet.
        /// </summary>
        public string ReadDataAsJSON(string id)
        {
            using (var map = Open(id))
            using (var view = map.CreateViewAccessor())
            {
                int length = view.ReadInt32(0);
                if (length == 0)
                {
                    return "{}";
                }

                var bytes = new byte[length];
                view.ReadArray(4, bytes, 0, length);
                return Encoding.UTF8.GetString(bytes);
            }
        }

        public void WriteDataFromJSON(string id, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            if (bytes.Length > Capacity - 4)
            {
                throw new ArgumentException($"Shared data exceeds {Capacity - 4} bytes.", nameof(json));
            }

            using (var map = Open(id))
            using (var view = map.CreateViewAccessor())
            {
                view.WriteArray(4, bytes, 0, bytes.Length);
                view.Write(0, bytes.Length);
            }
        }

        private static string GetPath(string id) => Path.Combine(Path.GetTempPath(), id + ".share");

        private static MemoryMappedFile Open(string id)
        {
            var file = new FileStream(GetPath(id), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            return MemoryMappedFile.CreateFromFile(file, null, Capacity, MemoryMappedFileAccess.ReadWrite, HandleInheritability.None, false);
        }
    }
}
