// Replacement for the maker's channel library: a named pipe to a program it starts, one message and its reply at a time.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Xml.Serialization;

namespace BelviLixGroup.WcfAPI
{
    public enum OperationMode
    {
        NOC_INTERACTIVE
    }

    public enum MessageStatus
    {
        READY,
        CANCEL
    }

    public class WcfServerHandler<T>
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));
        private readonly NamedPipeServerStream pipe;

        private WcfServerHandler(NamedPipeServerStream pipe)
        {
            this.pipe = pipe;
        }

        public T MessageFromClient { get; private set; }

        /// <summary>
        /// Starts the program with the arguments followed by the pipe's name (they end in /PIPE:) and waits for it to
        /// connect; null when it can't be started or doesn't connect.
        /// </summary>
        public static WcfServerHandler<T> OpenChannel(string path, string args)
        {
            string pipeName = "WcfAPI_" + Guid.NewGuid().ToString("N");
            var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1);
            try
            {
                using (Process process = Process.Start(path, args + pipeName))
                {
                    var connection = pipe.WaitForConnectionAsync();
                    while (!connection.Wait(100))
                    {
                        if (process.HasExited) throw new IOException("The program ended before it connected.");
                    }
                }
                return new WcfServerHandler<T>(pipe);
            }
            catch (Exception)
            {
                pipe.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Sends the message and waits for the reply, kept in MessageFromClient; negative when either fails.
        /// </summary>
        public int SendCallbackMessage(T message)
        {
            try
            {
                Write(pipe, message);
                MessageFromClient = Read(pipe);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        internal static void Write(Stream stream, T message)
        {
            var text = new StringWriter();
            serializer.Serialize(text, message);
            var writer = new BinaryWriter(stream);
            writer.Write(text.ToString());
            writer.Flush();
        }

        internal static T Read(Stream stream)
        {
            return (T)serializer.Deserialize(new StringReader(new BinaryReader(stream).ReadString()));
        }
    }
}
