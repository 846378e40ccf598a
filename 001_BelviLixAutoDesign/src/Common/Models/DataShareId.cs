using BelviLix.AutoDesign.Common.Enums;
using System;
using System.Runtime.CompilerServices;

namespace BelviLix.AutoDesign.Common.Models
{
    /// <summary>
    /// Builds a text key for shared data by prefixing an identifier with its context name.
    /// </summary>
    internal struct DataShareId
    {
        private readonly string id;

        /// <summary>
        /// Both checks run before the id is built, so a constructed instance always has a non-empty
        /// id; default(DataShareId) skips the constructor and has a null Id.
        /// </summary>
        public DataShareId(string identifier, DataShareContext context)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                throw new ArgumentException(message: "Identifier is null/empty", paramName: nameof(identifier));
            }

            if (context == DataShareContext.None)
            {
                throw new ArgumentException(message: $"Context needs to be other than \"{DataShareContext.None}\"", paramName: nameof(context));
            }

            // The format is the context's member name, an underscore, then the identifier.
            this.id = $"{context.ToString("G")}_{identifier}";
        }

        public string Id
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.id;
        }

        public static DataShareId CreateFromProcessId(int pid, DataShareContext context)
        {
            // For example, pid 42 becomes "BelviLix.AutoDesign:42" before the context prefix is
            // added.
            return new DataShareId(identifier: $"BelviLix.AutoDesign:{pid}", context: context);
        }
    }
}
