/*
 * Maps local file paths to documents and folders on a document management server through the
 * Wrapper interop class. A path is resolved to its first document GUID, then to project and
 * document ids, and those drive the checkout, check-in, sync, property, copy and folder
 * operations. Most public methods first call AssertUserLoggedIn, which can open a login dialog
 * when no current user is set. Several reads select a document or project first and then read its
 * properties at index 0, so the select must come first. On failure, methods read the last error
 * id, message and detail from the wrapper and return false, null or a default value.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using MagiBPWWrapper;

namespace AlbeTor.BentleyProjectWise
{
    internal partial class Service
    {
        /// <summary>
        /// Project id from the last successful single-file or folder dialog. It is 0 until one
        /// succeeds and is shared by every call, because dialogs fall back to it when the initial
        /// folder maps to no project.
        /// </summary>
        static int lastUsedPrjId_ = 0;

        public Service() { }

#region IBentleyProjectWise API
        /// <summary>
        /// Works only on the path text: the file is in the workspace when its path starts with the
        /// working directory, compared without regard to case.
        /// </summary>
        static public bool IsFileInWorkspace(String filePathName)
        {
            AssertUserLoggedIn();

            string workingFolder = Wrapper.aaApi_GetWorkingDirectory();
            // The added separator stops a sibling folder that shares the prefix from matching. For
            // example, working folder C:\pw becomes C:\pw\, which matches C:\pw\a.dwg but not
            // C:\pwx\a.dwg.
            if (!workingFolder.EndsWith("\\")) workingFolder += "\\";
            return (filePathName.StartsWith(workingFolder, System.StringComparison.OrdinalIgnoreCase));
        }

        static public bool CheckOutFile(String filePathName)
        {
            AssertUserLoggedIn();

            // Guid.Empty means the path maps to no known document, so no checkout is tried.
            Guid docGuid = Wrapper.GetFirstGuidFromFileName(filePathName);
            if (docGuid == Guid.Empty) return false;

            StringBuilder retFolder = new StringBuilder(1024);
            // An empty string asks for the default checkout location. The wrapper writes the
            // resulting folder into the 1024-character buffer.
            if (Wrapper.aaApi_GUIDCheckOutDocument(ref docGuid, string.Empty, retFolder, retFolder.Capacity) == false)
            {
                Wrapper.aaApi_GetLastErrorId();
                Wrapper.aaApi_GetLastErrorMessage();
                Wrapper.aaApi_GetLastErrorDetail();
                return false;
            }

            return true;
        }

        static public bool CheckInFile(String filePathName)
        {
            AssertUserLoggedIn();

            Guid docGuid = Wrapper.GetFirstGuidFromFileName(filePathName);
            if (docGuid == Guid.Empty) return false;

            // Check-in works by GUID alone. A path that maps to no document returns false before
            // the server is called.
            if (Wrapper.aaApi_GUIDCheckInDocument(ref docGuid) == false)
            {
                Wrapper.aaApi_GetLastErrorId();
                Wrapper.aaApi_GetLastErrorMessage();
                Wrapper.aaApi_GetLastErrorDetail();
                return false;
            }

            return true;
        }

        /// <summary>
        /// A state from an empty GUID or from ids that can't be resolved is NotCheckedOut.
        /// </summary>
        static private FileProperties.CheckoutState GetFileCheckoutState(Guid docGuid)
        {
            if (docGuid == Guid.Empty) return FileProperties.CheckoutState.NotCheckedOut;

            int prjId = 0;
            int docId = 0;
            if (Wrapper.GetIdsFromGuidString(docGuid.ToString(), ref prjId, ref docId) == false)
            {
                Wrapper.aaApi_GetLastErrorId();
                Wrapper.aaApi_GetLastErrorMessage();
                Wrapper.aaApi_GetLastErrorDetail();
                return FileProperties.CheckoutState.NotCheckedOut;
            }

            // Checkout state
            if (Wrapper.aaApi_IsDocumentCheckedOut(prjId, docId))
            {
                bool isCheckedOutToMe = false;
                // If the owner query itself fails, or the owner is someone else, the document
                // counts as CheckedOutByOther. Only a successful query that reports the current
                // user gives CheckedOutByMe.
                if (Wrapper.aaApi_IsDocumentCheckedOutToMe(prjId, docId, ref isCheckedOutToMe))
                {
                    if (isCheckedOutToMe) return FileProperties.CheckoutState.CheckedOutByMe;
                }

                return FileProperties.CheckoutState.CheckedOutByOther;
            }

            return FileProperties.CheckoutState.NotCheckedOut;
        }

        /// <summary>
        /// Public entry point: it checks the login, then passes the path's first GUID to the
        /// private overload, which handles Guid.Empty.
        /// </summary>
        static public FileProperties.CheckoutState GetFileCheckoutState(String filePathName)
        {
            AssertUserLoggedIn();

            return GetFileCheckoutState(Wrapper.GetFirstGuidFromFileName(filePathName));
        }

        /// <summary>
        /// A document counts as synced when it is checked out to the current user, because the
        /// local copy is then the working copy, or when the server reports the local copy as up to
        /// date. Unknown paths and ids that can't be resolved give false.
        /// </summary>
        static public bool IsFileSynced(String filePathName)
        {
            AssertUserLoggedIn();

            Guid docGuid = Wrapper.GetFirstGuidFromFileName(filePathName);
            if (docGuid == Guid.Empty) return false;

            int prjId = 0;
            int docId = 0;
            if (Wrapper.GetIdsFromGuidString(docGuid.ToString(), ref prjId, ref docId) == false)
            {
                Wrapper.aaApi_GetLastErrorId();
                Wrapper.aaApi_GetLastErrorMessage();
                Wrapper.aaApi_GetLastErrorDetail();
                return false;
            }

            // Checkout state
            bool isCheckedOutToMe = false;
            if (Wrapper.aaApi_IsDocumentCheckedOutToMe(prjId, docId, ref isCheckedOutToMe))
            {
                if (isCheckedOutToMe) return true;
            }

            // Convert.ToBoolean turns the returned value into a flag, and any nonzero number
            // counts as true.
            if (Convert.ToBoolean(Wrapper.aaApi_GUIDIsDocumentCopyUpToDate(ref docGuid))) return true;

            return false;
        }

        /// <summary>
        /// Returns null for a path that maps to no document. The owner name is filled only when
        /// someone holds a checkout. Otherwise CheckedOutBy keeps the empty string that
        /// FileProperties sets, and DriveName is set to the empty string.
        /// </summary>
        static public FileProperties GetFileProperties(String filePathName)
        {
            AssertUserLoggedIn();

            Guid docGuid = Wrapper.GetFirstGuidFromFileName(filePathName);
            if (docGuid == Guid.Empty) return null;

            FileProperties retVal = new FileProperties();

            // Checkout state
            retVal.FileCheckoutState = GetFileCheckoutState(docGuid);

            if (retVal.FileCheckoutState != FileProperties.CheckoutState.NotCheckedOut)
            {
                // Selecting the document makes it the item at index 0 for the following read. The
                // lock owner comes back as a numeric user id, which GetUserName turns into a name.
                Wrapper.aaApi_GUIDSelectDocument(ref docGuid);
                int checkedOutBy = Wrapper.aaApi_GetDocumentNumericProperty(Wrapper.DocumentProperty.PW_WSDP_DOCUMENT_LOCKOWNER, 0);
                retVal.CheckedOutBy = Wrapper.GetUserName(checkedOutBy);
            }

            // Drive name
            AssertUserLoggedIn();
            retVal.DriveName = string.Empty;

            return retVal;
        }

        /// <summary>
        /// Returns the empty string for every path once the login check has run.
        /// </summary>
        static public string GetDriveName(String filePathName)
        {
            AssertUserLoggedIn();

            return string.Empty;
        }

        /// <summary>
        /// Searches the local disk, not the server. It starts at the folder of startFilePathName
        /// and climbs through Module1.GetParentFolderPath until that returns an empty string,
        /// returning the first file whose name equals fileName, ignoring case. For example,
        /// C:\a\b\x.txt with cfg.ini looks in C:\a\b, then in C:\a. It returns null when nothing
        /// matches or the start folder is empty. A folder that does not exist makes
        /// Directory.GetFiles throw.
        /// </summary>
        static public string FindFileInSpecifiedOrUpperFolders(String startFilePathName, String fileName)
        {
            AssertUserLoggedIn();

            String supposedFolder = Module1.GetFolderPath(startFilePathName);
            if (!String.IsNullOrEmpty(supposedFolder))
            {
                do
                {
                    String[] fileNamesInTheFolder = Directory.GetFiles(supposedFolder);
                    int i = 0;
                    // The length test keeps the do-while from indexing an empty file list.
                    if (0 < fileNamesInTheFolder.Length)
                    {
                        do
                        {
                            String filePathNameInTheFolder = fileNamesInTheFolder[i];
                            if (Path.GetFileName(filePathNameInTheFolder).Equals(fileName, StringComparison.OrdinalIgnoreCase)) return filePathNameInTheFolder;
                            ++i;
                        } while (i < fileNamesInTheFolder.Length);
                    }

                    supposedFolder = Module1.GetParentFolderPath(supposedFolder);
                } while (!String.IsNullOrEmpty(supposedFolder));
            }

            return null;
        }

        /// <summary>
        /// When preferTraditionalFolderLocation is set, the input path is replaced by the
        /// document's name path from the server, or null if the path is unknown or the server gives
        /// an empty result. Otherwise filePathName is returned as given.
        /// </summary>
        static public string ConvertFilePathName(String filePathName, bool preferTraditionalFolderLocation, bool useFileSystemName)
        {
            AssertUserLoggedIn();

            if (preferTraditionalFolderLocation)
            {
                Guid docGuid = Wrapper.GetFirstGuidFromFileName(filePathName);
                if (docGuid == Guid.Empty) return null;

                string tmpFilePathName = Wrapper.GetDocumentNamePath(docGuid);
                if (String.IsNullOrEmpty(tmpFilePathName))
                {
                    Wrapper.aaApi_GetLastErrorId();
                    Wrapper.aaApi_GetLastErrorMessage();
                    Wrapper.aaApi_GetLastErrorDetail();
                    return null;
                }

                return tmpFilePathName;
            }

            return filePathName;
        }

        /// <summary>
        /// Selects the document so that index 0 refers to it, then parses its modify-date string.
        /// An empty GUID or text that won't parse gives DateTime.MinValue, which is the value of
        /// new DateTime().
        /// </summary>
        static private DateTime LastModified(Guid docGuid)
        {
            if (docGuid == Guid.Empty) return new DateTime();

            Wrapper.aaApi_GUIDSelectDocument(ref docGuid);
            string dtmStr = Wrapper.aaApi_GetDocumentStringProperty(Wrapper.DocumentProperty.PW_WSDP_DOCUMENT_MODIFYDATE, 0);
            DateTime retVal = new DateTime();
            // TryParse uses the current culture, so the server's date text must be in a format
            // that culture accepts.
            if (!DateTime.TryParse(dtmStr, out retVal)) return new DateTime();

            return retVal;
        }

        /// <summary>
        /// Checks the login, then passes the path's first GUID to the private overload.
        /// </summary>
        static public DateTime LastModified(String filePathName)
        {
            AssertUserLoggedIn();

            return LastModified(Wrapper.GetFirstGuidFromFileName(filePathName));
        }

        /// <summary>
        /// Here a file exists when its path maps to a document GUID on the server. No login check
        /// runs first, and the local disk is not consulted.
        /// </summary>
        static public bool FileExists(String filePathName)
        {
            if (Wrapper.GetFirstGuidFromFileName(filePathName) == Guid.Empty)
            {
                Wrapper.aaApi_GetLastErrorId();
                Wrapper.aaApi_GetLastErrorMessage();
                Wrapper.aaApi_GetLastErrorDetail();
                return false;
            }

            return true;
        }

        /// <summary>
        /// A folder exists when its path maps to a project id above 0.
        /// </summary>
        static public bool FilePathExists(String filePath)
        {
            if (Wrapper.GetProjectIdFromFilePath(filePath) <= 0)
            {
                Wrapper.aaApi_GetLastErrorId();
                Wrapper.aaApi_GetLastErrorMessage();
                Wrapper.aaApi_GetLastErrorDetail();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the destination path, or null on any failure. For an existing document the local
        /// file is overwritten through File.Copy, and the server isn't updated. A new document is
        /// created from src and then synced.
        /// </summary>
        static public string CopyFileW(string src, string dst, bool dstIsFolder, bool failIfExists, bool createFolders)
        {
            AssertUserLoggedIn();

            String realDst = dst;
            // For a file destination, the folder part is the target. CreateDirectoryW either
            // returns the path of an existing project folder or creates the missing project
            // levels. It gives null when no ancestor of the path is a known project.
            if (!dstIsFolder) realDst = Module1.GetFolderPath(dst);
            String tmpFolderPath = CreateDirectoryW(realDst);
            if (String.IsNullOrEmpty(tmpFolderPath)) return null;

            String fileName;
            // The name comes from src when copying into a folder and from dst otherwise, so giving
            // a file destination renames the copy.
            if (dstIsFolder) fileName = Path.GetFileName(src);
            else fileName = Path.GetFileName(dst);

            String tmpFilePath = Path.Combine(tmpFolderPath, fileName);
            var docGuid = Wrapper.GetFirstGuidFromFileName(tmpFilePath);
            if (docGuid != Guid.Empty)
            {
                // failIfExists applies only to a document already known to the server. A plain
                // local file at tmpFilePath does not count.
                if (failIfExists) return null;
                File.Copy(src, tmpFilePath, true);
            }
            else
            {
                int docId = 0;
                int tmpPrjId = Wrapper.GetProjectIdFromFilePathName(tmpFilePath);
                if (tmpPrjId <= 0)
                {
                    Wrapper.aaApi_GetLastErrorId();
                    Wrapper.aaApi_GetLastErrorMessage();
                    Wrapper.aaApi_GetLastErrorDetail();
                    return null;
                }

                // The new document takes the document class read at index 0 of the project
                // properties.
                int tmpDocClassId = Wrapper.aaApi_GetProjectNumericProperty(Wrapper.ProjectProperty.PW_WSPP_DOCCLASSID, 0);
                StringBuilder retFolder = new StringBuilder(1024);
                int attrId = 0;
                // Create document 
                if (Wrapper.aaApi_CreateDocument(ref docId, tmpPrjId, tmpDocClassId, 0, Wrapper.DocumentType.PW_DA_NORMAL, 0, 0, 0, src, fileName, fileName, null, null, false, Wrapper.DocumentCreationFlag.CF_USE_LOCAL_COPY, retFolder, retFolder.Capacity, ref attrId) == false)
                {
                    Wrapper.aaApi_GetLastErrorId();
                    Wrapper.aaApi_GetLastErrorMessage();
                    Wrapper.aaApi_GetLastErrorDetail();
                    return null;
                }

                // Check in file
                if (SyncFile(tmpFilePath) == false)
                {
                    Wrapper.aaApi_GetLastErrorId();
                    Wrapper.aaApi_GetLastErrorMessage();
                    Wrapper.aaApi_GetLastErrorDetail();
                    return null;
                }
            }

            return tmpFilePath;
        }

        /// <summary>
        /// Climbs from filePath until some ancestor maps to a project, pushing each folder name it
        /// could not match. Then each name becomes a child project: an existing child is reused and
        /// a missing one is created. It returns filePath unchanged when that path is already a
        /// project, null when no ancestor is one, and otherwise the path of the deepest project.
        /// </summary>
        static public string CreateDirectoryW(String filePath)
        {
            AssertUserLoggedIn();

            // Select the project path
            int parentPrjId = 0;

            Stack stck = new Stack();
            string pathToFind = filePath;
            if (! string.IsNullOrEmpty(filePath))
            {
                do
                {
                    parentPrjId = Wrapper.GetProjectIdFromFilePath(pathToFind);
                    if (parentPrjId > 0) break;

                    // A Stack enumerates the last pushed item first, so the outermost missing
                    // folder is handled first. For C:\w\P\A\B, where only C:\w\P is a project, B
                    // and then A are pushed, and the loop visits A and then B.
                    stck.Push(Path.GetFileName(pathToFind));
                    pathToFind = Module1.GetParentFolderPath(pathToFind);
                } while (! string.IsNullOrEmpty(pathToFind));
            }

            if (parentPrjId <= 0)
            {
                return null;
            }
            
            if (stck.Count <= 0) return filePath;

            Wrapper.aaApi_SelectProject(parentPrjId);
            int currPrjId = parentPrjId;

            // Create missing folders
            int currPrjSubType = Wrapper.aaApi_GetProjectNumericProperty(Wrapper.ProjectProperty.PW_WSPP_TYPE, 0);
            // Type, parent id and category are read once from the found ancestor after it is
            // selected, and every created level reuses them.
            int currPrjParentId = Wrapper.aaApi_GetProjectNumericProperty(Wrapper.ProjectProperty.PW_WSPP_PARENTID, 0);
            int currPrjCatId = Wrapper.aaApi_GetProjectNumericProperty(Wrapper.ProjectProperty.PW_WSPP_CATEGORYID, 0);

            int tmpPrjId = 0;
            foreach (string prjName in stck)
            {
                tmpPrjId = Wrapper.GetChildProjectId(currPrjId, prjName);
                if (tmpPrjId > 0)
                {
                    currPrjId = tmpPrjId;
                }
                else
                {
                    // The create call writes the new project's id back into currPrjId, so the next
                    // name in the stack is created beneath it.
                    if (!Wrapper.aaApi_CreateProject(ref currPrjId, currPrjId, currPrjSubType, currPrjParentId, Wrapper.VaultType.VaultProject, 0, currPrjCatId, 0, prjName, ""))
                    {
                        LogLastError();
                        return null;
                    }
                }
            }

            return Wrapper.GetProjectFilePath(currPrjId);
        }
#endregion

#region Driver API
        /// <summary>
        /// Returns false when the disable flag in the current user's registry is nonzero. Otherwise
        /// it returns true whatever the outcome of the login check.
        /// </summary>
        static public bool IsAvailable()
        {
            // Check that the product is not disabled from registry
            if (Module1.RegistryGetValueAsLong("HKEY_CURRENT_USER\\Software\\Welvidor Oy\\BelviLix", "DisableBentleyProjectWiseIntegration", false, 0) != 0) return false;

            AssertUserLoggedIn();
            Wrapper.aaApi_GetLastErrorId();
            return true;
        }

        static public String SelectFileDlg(IntPtr hWnd, String initialFolder, String title, bool isForSavingFile, String filePathName)
        {
            AssertUserLoggedIn();

            // The dialog opens in the project of initialFolder. When that folder maps to no
            // project, it opens in the last project chosen in a dialog.
            int prjId = Wrapper.GetProjectIdFromFilePath(initialFolder);
            if (prjId <= 0) prjId = lastUsedPrjId_;

            int docId = 0;
            if (isForSavingFile)
            {
                // For saving, filePathName fills the 1024-character buffer the dialog starts with.
                StringBuilder path = new StringBuilder(filePathName, 1024);
                // Only a return value of 1 counts as success. Any other value gives null.
                if (Wrapper.aaApi_SaveDocumentDlg(hWnd, title, 0, ref prjId, ref docId, path, path.Capacity) != 1)
                {
                    Wrapper.aaApi_GetLastErrorId();
                    Wrapper.aaApi_GetLastErrorMessage();
                    Wrapper.aaApi_GetLastErrorDetail();
                    return null;
                }
            }
            else
            {
                if (Wrapper.aaApi_SelectDocumentDlg(hWnd, title, 0, ref prjId, ref docId) != 1)
                {
                    Wrapper.aaApi_GetLastErrorId();
                    Wrapper.aaApi_GetLastErrorMessage();
                    Wrapper.aaApi_GetLastErrorDetail();
                    return null;
                }
            }

            if (prjId > 0) lastUsedPrjId_ = prjId;

            // The path is returned only after the document has been fetched and the file exists on
            // disk.
            String fetchedFilePathName = FetchDocumentFromServer(prjId, docId);
            if (String.IsNullOrEmpty(fetchedFilePathName)) return null;
            if (!File.Exists(fetchedFilePathName)) return null;

            return fetchedFilePathName;
        }

        /// <summary>
        /// Multi-select variant. Each chosen item is fetched, and items that can't be fetched are
        /// skipped, so the list may be shorter than the selection. It returns null when the dialog
        /// does not return 1 or nothing is selected.
        /// </summary>
        static public IList<string> SelectFilesDlg(IntPtr hWnd, String initialFolder, String title)
        {
            AssertUserLoggedIn();
            int totalCountOut = 0;
            int prjId = Wrapper.GetProjectIdFromFilePath(initialFolder);
            if (prjId <= 0) prjId = lastUsedPrjId_;

            Wrapper.AaDocItem[] arrayOut = null;
            if (Module1.SelectDocumentsDlg((int)hWnd, title, prjId, 0, ref totalCountOut, ref arrayOut) != 1)
            {
                Wrapper.aaApi_GetLastErrorId();
                Wrapper.aaApi_GetLastErrorMessage();
                Wrapper.aaApi_GetLastErrorDetail();
                return null;
            }

            if (totalCountOut <= 0) return null;

            IList<string> retVal = new List<string>();

            int i = 0;
            if (0 < totalCountOut)
            {
                do
                {
                    Wrapper.AaDocItem selCellItem = arrayOut[i];
                    String filePathName = FetchDocumentFromServer(selCellItem.lProjectId, selCellItem.lDocumentId);
                    if (String.IsNullOrEmpty(filePathName) == false) retVal.Add(filePathName);
                    ++i;
                } while (i < totalCountOut);
            }

            return retVal;
        }

        static public string SelectFolderDlg(IntPtr hWnd, String initialFolder, String title)
        {
            AssertUserLoggedIn();

            int prjId = Wrapper.GetProjectIdFromFilePath(initialFolder);
            if (prjId <= 0) prjId = lastUsedPrjId_;

            if (Wrapper.aaApi_SelectProjectDlg2(hWnd, title, title, 0, IntPtr.Zero, ref prjId) == 1 && prjId > 0)
            {
                lastUsedPrjId_ = prjId;

                // Selecting documents by project makes index i in the GUID read refer to the i-th
                // document of that project.
                int docCount = Wrapper.aaApi_SelectDocumentsByProjectId(prjId);

                int i = 0;
                if (0 < docCount)
                {
                    do
                    {
                        Guid fileGuid = Wrapper.aaApi_GetDocumentGuidProperty(Wrapper.DocumentProperty.PW_WSDP_DOCUMENT_GUID, i);
                        // Returns the folder of the first document with a non-empty GUID. When no
                        // document qualifies, the loop ends and the project's own path is
                        // returned.
                        if (fileGuid != Guid.Empty) return Module1.GetFolderPath(Wrapper.GetDocumentFileName(ref fileGuid));
                        ++i;
                    } while (i < docCount);
                }

                return Wrapper.GetProjectFilePath(prjId);
            }

            Wrapper.aaApi_GetLastErrorId();
            Wrapper.aaApi_GetLastErrorMessage();
            Wrapper.aaApi_GetLastErrorDetail();
            return null;
        }
#endregion

#region Private
        /// <summary>
        /// Reads the last error id, message and detail in that order. CreateDirectoryW calls it
        /// after a failed project creation.
        /// </summary>
        private static void LogLastError()
        {
            Wrapper.aaApi_GetLastErrorId();
            Wrapper.aaApi_GetLastErrorMessage();
            Wrapper.aaApi_GetLastErrorDetail();
        }

        /// <summary>
        /// Fetches the document into its working location and returns the path the wrapper writes
        /// into the buffer. If the fetch fails, it asks for the document's local file name instead,
        /// and returns null only when both calls fail.
        /// </summary>
        private static string FetchDocumentFromServer(int prjId, int docId)
        {
            StringBuilder retFolder = new StringBuilder(1024);
            if (Wrapper.aaApi_FetchDocumentFromServer(Wrapper.FetchDocumentFlags.FF_SELECTED, prjId, docId, string.Empty, retFolder, retFolder.Capacity) == false)
            {
                Wrapper.aaApi_GetLastErrorId();
                Wrapper.aaApi_GetLastErrorMessage();
                Wrapper.aaApi_GetLastErrorDetail();
                // Try getting the file locally
                if (Wrapper.aaApi_GetDocumentFileName(prjId, docId, retFolder, retFolder.Capacity) == false)
                {
                    Wrapper.aaApi_GetLastErrorId();
                    Wrapper.aaApi_GetLastErrorMessage();
                    Wrapper.aaApi_GetLastErrorDetail();
                    return null;
                }
            }

            return retFolder.ToString();
        }

        /// <summary>
        /// Brings the local copy of the document at the path in step with the server; false when the
        /// path maps to no document or nothing can be fetched.
        /// </summary>
        private static bool SyncFile(String filePathName)
        {
            int prjId = 0;
            int docId = 0;
            Guid docGuid = Wrapper.GetFirstGuidFromFileName(filePathName);
            // Both the GUID lookup and its split into project and document ids must succeed before
            // anything is fetched.
            if (docGuid == Guid.Empty || Wrapper.GetIdsFromGuidString(docGuid.ToString(), ref prjId, ref docId) == false) return false;

            return !String.IsNullOrEmpty(FetchDocumentFromServer(prjId, docId));
        }
		#endregion

		/// <summary>
		/// Returns true at once when the current user id is above 0. Otherwise it returns false
		/// when the disable flag in the registry is nonzero. Failing that, it opens the login
		/// dialog with no preset data source and returns true only when the dialog returns 1.
		/// </summary>
		static private bool AssertUserLoggedIn()
		{
			// Check that we have a current user
			if (Wrapper.aaApi_GetCurrentUserId() > 0) return true;

			// Check that the product is not disabled from registry
			if (Module1.RegistryGetValueAsLong("HKEY_CURRENT_USER\\Software\\Welvidor Oy\\BelviLix", "DisableBentleyProjectWiseIntegration", false, 0) != 0) return false;

			// Check if we are logged in from PW Explorer
			if (Wrapper.aaApi_LoginDlg(Wrapper.DataSourceType.DSTYPE_INVALID, null, 0, null, null, null) != 1) return false;

			return true;
		}

		/// <summary>
		/// Result holder filled by GetFileProperties. The checkout state starts as NotCheckedOut,
		/// the owner as the empty string, and DriveName as null until it is set.
		/// </summary>
		public class FileProperties
		{
			public enum CheckoutState
			{
				NotCheckedOut = 0,
				CheckedOutByMe = 1,
				CheckedOutByOther = 2
			}

			CheckoutState checkoutState = CheckoutState.NotCheckedOut;
			String checkedOutBy = String.Empty;
			String driveName;

			public FileProperties() { }

			public CheckoutState FileCheckoutState
			{
				get
				{
					return checkoutState;
				}

				set
				{
					checkoutState = value;
				}
			}

			public string CheckedOutBy
			{
				get
				{
					return checkedOutBy;
				}

				set
				{
					checkedOutBy = value;
				}
			}

			public string DriveName
			{
				get
				{
					return driveName;
				}

				set
				{
					driveName = value;
				}
			}
		}
    }
}
