using System.IO;

namespace BelviLix.AutoDesign.Common.Models
{
    /// <summary>
    /// Splits one service executable path into its folder, file name and full path.
    /// </summary>
    internal class LocalRoutingServiceInfo
    {
        public LocalRoutingServiceInfo(string servicePath)
        {
            // For "C:\svc\router.exe" this gives "C:\svc", and ExeName becomes "router.exe".
            this.FullFolderPath = Path.GetDirectoryName(servicePath);

            this.ExeName = Path.GetFileName(servicePath);
            this.FullExePath = servicePath;
        }

        public string FullFolderPath { get; }

        public string ExeName { get; }

        public string FullExePath { get; }
    }
}
