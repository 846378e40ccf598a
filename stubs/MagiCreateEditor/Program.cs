// Stand-in for the MagiCreate editor: connects to the pipe named after /PIPE:, answers READY when the product file exists.
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using BelviLixGroup.WcfAPI;
using BelviLixGroup.WcfAPI.MagiCreate;

namespace MagiCreateEditor
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string mode = Switch(args, "/MODE:");
            string pipeName = Switch(args, "/PIPE:");
            if (string.IsNullOrEmpty(pipeName)) return 1;

            using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                pipe.Connect(10000);
                MessageParams message = WcfServerHandler<MessageParams>.Read(pipe);
                message.Status = File.Exists(message.QpdFile) ? MessageStatus.READY : MessageStatus.CANCEL;
                Console.WriteLine("MagiCreate ({0}): {1} {2}", mode, message.QpdFile, message.Status);
                WcfServerHandler<MessageParams>.Write(pipe, message);
            }
            return 0;
        }

        private static string Switch(string[] args, string name)
        {
            string arg = args.FirstOrDefault(a => a.StartsWith(name, StringComparison.OrdinalIgnoreCase));
            return arg?.Substring(name.Length);
        }
    }
}
