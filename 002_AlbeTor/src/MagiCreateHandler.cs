/*
 * Launches an external editor found through a registry directory value and exchanges one message
 * with it over a channel opened by WcfServerHandler. The constructor fixes the install flag and
 * executable path. EditProduct then starts the process in edit mode, sends the product database
 * path and maps the reply status to a result.
 */
using System;
using System.Runtime.InteropServices;
using BelviLixGroup.WcfAPI;

namespace AlbeTor
{
    class MagiCreateHandler
    {
        private string path_;
        /// <summary>
        /// U1 marshals the flag as a one-byte value.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        private bool isInstalled_;

        public MagiCreateHandler()
        {
            string magiCreatesDir = Module1.RegistryGetValueAsString("HKEY_LOCAL_MACHINE\\SOFTWARE\\Welvidor Oy\\MagiCreate", "Directory", true, string.Empty);

            // A missing or empty registry value marks the tool as not installed. The path is still
            // built and is then just \MagiCreate.exe.
            isInstalled_ = !String.IsNullOrEmpty(magiCreatesDir);
            path_ = magiCreatesDir + "\\MagiCreate.exe";
        }

        public MagiCreate.EditProductResult EditProduct(string productDbPath)
        {
            if (!isInstalled_) return MagiCreate.EditProductResult.MagiCreateNotInstalled;

            // Start server
            // The pipe name after "/PIPE:" is expected to be added by OpenChannel.
            string args = "/mcaca " + "/MODE:" + BelviLixGroup.WcfAPI.OperationMode.Edit.ToString() + " " + "/PIPE:";
            var serverHandler = WcfServerHandler<BelviLixGroup.WcfAPI.MagiCreate.MessageParams>.OpenChannel(path_, args);

            if (serverHandler == null) return MagiCreate.EditProductResult.NoResponse;
            BelviLixGroup.WcfAPI.MagiCreate.MessageParams msgParams = new BelviLixGroup.WcfAPI.MagiCreate.MessageParams();
            msgParams.QpdFile = productDbPath;
            msgParams.Status = MessageStatus.None;

            // A negative send result is reported as a communication error.
            if (serverHandler.SendCallbackMessage(msgParams) < 0) return MagiCreate.EditProductResult.CommunicationError;

            // Only a reply status of OK counts as success. Any other status, including None,
            // becomes Cancel.
            return serverHandler.MessageFromClient.Status == MessageStatus.OK ? MagiCreate.EditProductResult.OK : MagiCreate.EditProductResult.Cancel;
        }

        public string Path
        {
            get
            {
                return path_;
            }

            set
            {
                path_ = value;
            }
        }

        public bool IsInstalled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return isInstalled_;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                isInstalled_ = value;
            }
        }
    }
}
