/*
 * Launches an external editor program over a WCF channel so it can edit a product database file,
 * then maps the outcome to a COM-visible result code. The constructor reads an install directory
 * from the registry once and keeps both the installed flag and the executable path, which
 * EditProduct relies on. Callers can overwrite Path and IsInstalled before calling EditProduct.
 */
using System;
using BelviLixGroup.WcfAPI;
using BelviLixGroup.WcfAPI.MagiCreate;
using AlbeTor.MagiCreate;
using System.Runtime.InteropServices;

namespace AlbeTor.MagiCreate
{
    [Guid("EEE05050-F559-4217-969A-E6E6C78EEDE7")] 
	[ComVisible(true)] 
    public enum EditProductResult : long
    {
        Success = 0,
        Cancel = 1,
        CommunicationError = 2,
        OpenChannelError = 3,
        SendMessageError = 4
    }
}

namespace AlbeTor
{
    internal class MagiCreateHandler
    {
        public MagiCreateHandler()
        {
            string directory = string.Empty;
            // The registry lookup's return value becomes the installed flag, and path is built
            // from whatever directory it wrote back.
            isInstalled = Module1.FetchRegInfo("HKEY_LOCAL_MACHINE\\SOFTWARE\\Welvidor Oy\\MagiCreate", "Directory", ref directory);
            path = directory + "\\MagiCreate.exe";
        }
        public EditProductResult EditProduct(string productDbPath)
        {
            if (!isInstalled)
            {
                // If the editor is not installed, nothing is launched, and CommunicationError is
                // returned; nothing else in this method produces that value.
                return EditProductResult.CommunicationError;
            }
			string args = ("/mcaca " + "/MODE:"
                        + OperationMode.NOC_INTERACTIVE.ToString() + " "
                        + "/PIPE:");
            WcfServerHandler<MessageParams> wcfConn = WcfServerHandler<MessageParams>.OpenChannel(path, args);
            if (wcfConn == null)  return EditProductResult.OpenChannelError ;

            var messageParams = new MessageParams();
            messageParams.QpdFile = productDbPath;
            messageParams.Status = MessageStatus.READY;
            // A negative code means sending failed, while zero or any positive code goes on to
            // read the reply.
            int nRetCode = wcfConn.SendCallbackMessage(messageParams);
            if (nRetCode < 0)
            {
                return EditProductResult.SendMessageError;
            }
            // The result is Success only when the reply's status is still READY; any other status
            // is reported as Cancel.
            return wcfConn.MessageFromClient.Status == MessageStatus.READY ? EditProductResult.Success : EditProductResult.Cancel;
        }
        public string Path { get { return this.path; } set { this.path = value; } }
        public bool IsInstalled
        {
            // The bool crosses to COM callers as a single unsigned byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return this.isInstalled; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { this.isInstalled = value; }
        }

        private string path;
        private bool isInstalled;
    }
}
