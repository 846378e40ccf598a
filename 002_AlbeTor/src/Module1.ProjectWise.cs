using System;
using MagiBPWWrapper;

namespace AlbeTor
{
    internal static partial class Module1
    {
        /// <summary>
        /// Opens the ProjectWise dialog that picks several documents, starting in the given project, and hands
        /// back the project and document id of each one chosen. Returns 1 when the choice was made, 0 when the
        /// dialog was cancelled or failed.
        /// </summary>
        public static int SelectDocumentsDlg(int hWnd, string title, int projectId, int flags, ref int totalCount, ref Wrapper.AaDocItem[] items)
        {
            int count = Wrapper.aaApi_SelectDocumentsDlg(new IntPtr(hWnd), title, flags, ref projectId);
            if (count < 0) return 0;

            items = new Wrapper.AaDocItem[count];
            for (int i = 0; i < count; ++i)
            {
                items[i].lProjectId = Wrapper.aaApi_GetDocumentNumericProperty(Wrapper.DocumentProperty.PW_WSDP_DOCUMENT_PROJECTID, i);
                items[i].lDocumentId = Wrapper.aaApi_GetDocumentNumericProperty(Wrapper.DocumentProperty.PW_WSDP_DOCUMENT_ID, i);
            }
            totalCount = count;
            return 1;
        }
    }
}
