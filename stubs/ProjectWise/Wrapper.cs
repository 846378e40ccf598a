// Stand-in for MagiBPWWrapper.Wrapper, the maker's wrapper over the Bentley ProjectWise client API: a data source over a local working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MagiBPWWrapper
{
    /// <summary>
    /// The data source is the folder that the PROJECTWISE_WORKING_FOLDER setting names: its folders are the
    /// projects and their files the documents. Paths are handed out in the Windows form (the working folder,
    /// then a backslash before each name); either separator is taken in. Ids, GUIDs, check-out owners, the
    /// selection buffers, the users and the current user are kept in this process. A document's server
    /// state is the write time of its file when it was first seen, created or checked in.
    /// </summary>
    public static class Wrapper
    {
        public enum DocumentProperty { PW_WSDP_DOCUMENT_ID, PW_WSDP_DOCUMENT_PROJECTID, PW_WSDP_DOCUMENT_GUID, PW_WSDP_DOCUMENT_LOCKOWNER, PW_WSDP_DOCUMENT_MODIFYDATE }
        public enum ProjectProperty { PW_WSPP_PARENTID, PW_WSPP_TYPE, PW_WSPP_CATEGORYID, PW_WSPP_DOCCLASSID }
        public enum DocumentType { PW_DA_NORMAL }
        public enum DocumentCreationFlag { CF_USE_LOCAL_COPY }
        public enum VaultType { VaultProject }
        public enum DataSourceType { DSTYPE_INVALID }
        public enum FetchDocumentFlags { FF_SELECTED }

        public struct AaDocItem
        {
            public int lProjectId;
            public int lDocumentId;
        }

        /// <summary>The setting (an environment variable) that names the working folder.</summary>
        public const string WorkingFolderSetting = "PROJECTWISE_WORKING_FOLDER";

        // What the dialogs answer, set by the caller before one opens; null cancels the dialog.
        /// <summary>The user that the login dialog logs in.</summary>
        public static string LoginUser;
        /// <summary>The local path chosen in the document, save and project dialogs.</summary>
        public static string ChosenPath;
        /// <summary>The local paths chosen in the dialog that picks several documents.</summary>
        public static string[] ChosenPaths;

        /// <summary>Ends the session of the current user, as leaving ProjectWise Explorer would.</summary>
        public static void Logout() { currentUserId = 0; }

        const int IdOk = 1, IdCancel = 2;

        class Project { public int Id, ParentId; public string Path; }
        class Document { public int Id, ProjectId, LockOwner; public Guid Guid; public string Path; public DateTime Stored; }

        static readonly List<Project> projects = new List<Project>();
        static readonly List<Document> documents = new List<Document>();
        static readonly List<string> users = new List<string>();
        static int currentUserId;
        static List<Document> selectedDocuments = new List<Document>();
        static Project selectedProject;
        static int lastErrorId;
        static string lastErrorMessage = string.Empty, lastErrorDetail = string.Empty;

        #region Session and errors
        public static int aaApi_LoginDlg(DataSourceType type, StringBuilder dataSource, int dataSourceLength, string defaultDataSource, string user, string password)
        {
            if (LoginUser == null) return Fail(IdCancel, 1, "The login was cancelled.", null);
            if (!Directory.Exists(WorkingFolder)) return Fail(0, 2, "The data source is missing.", WorkingFolderSetting + "=" + WorkingFolder);
            if (!users.Contains(LoginUser)) users.Add(LoginUser);
            currentUserId = users.IndexOf(LoginUser) + 1;
            Put(dataSource, dataSourceLength, WorkingFolder);
            return IdOk;
        }

        public static int aaApi_GetCurrentUserId() { return currentUserId; }

        public static string GetUserName(int userId)
        {
            return 0 < userId && userId <= users.Count ? users[userId - 1] : Fail<string>(null, 3, "No such user.", userId.ToString());
        }

        public static string aaApi_GetWorkingDirectory() { return WorkingFolder ?? string.Empty; }

        public static int aaApi_GetLastErrorId() { return lastErrorId; }
        public static string aaApi_GetLastErrorMessage() { return lastErrorMessage; }
        public static string aaApi_GetLastErrorDetail() { return lastErrorDetail; }
        #endregion

        #region Projects
        public static int GetProjectIdFromFilePath(string folderPath)
        {
            selectedProject = FindProject(Below(folderPath));
            return selectedProject?.Id ?? 0;
        }

        /// <summary>The project holding the file; it becomes the selected project.</summary>
        public static int GetProjectIdFromFilePathName(string filePathName)
        {
            List<string> names = Below(filePathName);
            if (names != null && names.Count > 0) names.RemoveAt(names.Count - 1);
            selectedProject = FindProject(names);
            return selectedProject?.Id ?? 0;
        }

        public static int GetChildProjectId(int parentProjectId, string name)
        {
            Project parent = ProjectById(parentProjectId);
            return parent == null ? 0 : FindProject(Below(parent.Path + "\\" + name))?.Id ?? 0;
        }

        public static string GetProjectFilePath(int projectId) { return ProjectById(projectId)?.Path; }

        public static int aaApi_SelectProject(int projectId)
        {
            selectedProject = ProjectById(projectId);
            return selectedProject == null ? 0 : 1;
        }

        /// <summary>A folder has no type, category or document class of its own: those read 0.</summary>
        public static int aaApi_GetProjectNumericProperty(ProjectProperty property, int index)
        {
            if (selectedProject == null || index != 0) return Fail(0, 4, "No project is selected at this index.", index.ToString());
            return property == ProjectProperty.PW_WSPP_PARENTID ? selectedProject.ParentId : 0;
        }

        /// <summary>Creates the folder <paramref name="name"/> in the parent project.</summary>
        public static bool aaApi_CreateProject(ref int projectId, int parentProjectId, int subType, int ownerId, VaultType type, int workflowId, int categoryId, int profileId, string name, string description)
        {
            Project parent = ProjectById(parentProjectId);
            if (parent == null) return false;
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(new[] { '\\', '/' }) >= 0) return Fail(false, 5, "The project name is not valid.", name);
            string path = parent.Path + "\\" + name;
            if (Directory.Exists(Native(path)) || File.Exists(Native(path))) return Fail(false, 6, "The project exists already.", path);
            Directory.CreateDirectory(Native(path));
            projectId = FindProject(Below(path)).Id;
            return true;
        }
        #endregion

        #region Documents
        public static Guid GetFirstGuidFromFileName(string filePathName) { return FindDocument(filePathName)?.Guid ?? Guid.Empty; }

        public static bool GetIdsFromGuidString(string guid, ref int projectId, ref int documentId)
        {
            Document document = Guid.TryParse(guid, out Guid parsed) ? DocumentBy(d => d.Guid == parsed) : Fail<Document>(null, 7, "Not a GUID.", guid);
            if (document == null) return false;
            projectId = document.ProjectId;
            documentId = document.Id;
            return true;
        }

        public static string GetDocumentFileName(ref Guid guid)
        {
            Guid g = guid;
            return DocumentBy(d => d.Guid == g)?.Path;
        }

        /// <summary>The path of projects and the document name, from the top of the data source.</summary>
        public static string GetDocumentNamePath(Guid guid)
        {
            Document document = DocumentBy(d => d.Guid == guid);
            return document == null ? null : string.Join("\\", Below(document.Path));
        }

        public static bool aaApi_GetDocumentFileName(int projectId, int documentId, StringBuilder fileName, int bufferSize)
        {
            Document document = DocumentBy(d => d.ProjectId == projectId && d.Id == documentId);
            return document != null && Put(fileName, bufferSize, document.Path);
        }

        /// <summary>The data source is the working folder itself, so the fetched copy is the file already there.</summary>
        public static bool aaApi_FetchDocumentFromServer(FetchDocumentFlags flags, int projectId, int documentId, string workingDirectory, StringBuilder fileName, int bufferSize)
        {
            return aaApi_GetDocumentFileName(projectId, documentId, fileName, bufferSize);
        }

        public static bool aaApi_GUIDCheckOutDocument(ref Guid guid, string workingDirectory, StringBuilder folder, int bufferSize)
        {
            Guid g = guid;
            Document document = DocumentBy(d => d.Guid == g);
            if (document == null) return false;
            if (document.LockOwner != 0 && document.LockOwner != currentUserId) return Fail(false, 8, "The document is checked out by another user.", GetUserName(document.LockOwner));
            document.LockOwner = currentUserId;
            return Put(folder, bufferSize, document.Path.Substring(0, document.Path.LastIndexOf('\\')));
        }

        public static bool aaApi_GUIDCheckInDocument(ref Guid guid)
        {
            Guid g = guid;
            Document document = DocumentBy(d => d.Guid == g);
            if (document == null) return false;
            if (document.LockOwner == 0) return Fail(false, 9, "The document is not checked out.", document.Path);
            if (document.LockOwner != currentUserId) return Fail(false, 8, "The document is checked out by another user.", GetUserName(document.LockOwner));
            document.LockOwner = 0;
            document.Stored = File.GetLastWriteTime(Native(document.Path));
            return true;
        }

        public static bool aaApi_IsDocumentCheckedOut(int projectId, int documentId)
        {
            return DocumentBy(d => d.ProjectId == projectId && d.Id == documentId)?.LockOwner > 0;
        }

        public static bool aaApi_IsDocumentCheckedOutToMe(int projectId, int documentId, ref bool isCheckedOutToMe)
        {
            Document document = DocumentBy(d => d.ProjectId == projectId && d.Id == documentId);
            if (document == null) return false;
            isCheckedOutToMe = document.LockOwner != 0 && document.LockOwner == currentUserId;
            return true;
        }

        /// <summary>1 when the file hasn't been written since its server state was taken, else 0.</summary>
        public static int aaApi_GUIDIsDocumentCopyUpToDate(ref Guid guid)
        {
            Guid g = guid;
            Document document = DocumentBy(d => d.Guid == g);
            return document != null && File.GetLastWriteTime(Native(document.Path)) == document.Stored ? 1 : 0;
        }

        /// <summary>Copies the source file into the project as a new document; returns its id and local path.</summary>
        public static bool aaApi_CreateDocument(ref int documentId, int projectId, int storageId, int fileType, DocumentType itemType, int applicationId, int departmentId, int profileId,
            string sourceFile, string fileName, string name, string description, string version, bool leaveOut, DocumentCreationFlag flags, StringBuilder workingFile, int bufferSize, ref int attributeId)
        {
            Project project = ProjectById(projectId);
            if (project == null) return false;
            string path = project.Path + "\\" + fileName;
            if (File.Exists(Native(path))) return Fail(false, 10, "The document exists already.", path);
            if (!File.Exists(Native(sourceFile))) return Fail(false, 11, "The source file is missing.", sourceFile);
            File.Copy(Native(sourceFile), Native(path));
            Document document = FindDocument(path);
            if (leaveOut) document.LockOwner = currentUserId;
            documentId = document.Id;
            return Put(workingFile, bufferSize, path);
        }

        /// <summary>Selects the document into the document buffer; returns how many were selected.</summary>
        public static int aaApi_GUIDSelectDocument(ref Guid guid)
        {
            Guid g = guid;
            Document document = DocumentBy(d => d.Guid == g);
            selectedDocuments = document == null ? new List<Document>() : new List<Document> { document };
            return selectedDocuments.Count;
        }

        /// <summary>Selects the documents of the project, by name; returns how many, or -1.</summary>
        public static int aaApi_SelectDocumentsByProjectId(int projectId)
        {
            Project project = ProjectById(projectId);
            selectedDocuments = new List<Document>();
            if (project == null) return -1;
            foreach (string file in Directory.GetFiles(Native(project.Path)).OrderBy(f => f, StringComparer.Ordinal))
                selectedDocuments.Add(FindDocument(project.Path + "\\" + Path.GetFileName(file)));
            return selectedDocuments.Count;
        }

        public static int aaApi_GetDocumentNumericProperty(DocumentProperty property, int index)
        {
            Document document = Selected(index);
            if (document == null) return 0;
            if (property == DocumentProperty.PW_WSDP_DOCUMENT_LOCKOWNER) return document.LockOwner;
            return property == DocumentProperty.PW_WSDP_DOCUMENT_PROJECTID ? document.ProjectId : document.Id;
        }

        /// <summary>The modify date is written in the current culture.</summary>
        public static string aaApi_GetDocumentStringProperty(DocumentProperty property, int index)
        {
            return property == DocumentProperty.PW_WSDP_DOCUMENT_MODIFYDATE ? Selected(index)?.Stored.ToString() : null;
        }

        public static Guid aaApi_GetDocumentGuidProperty(DocumentProperty property, int index) { return Selected(index)?.Guid ?? Guid.Empty; }
        #endregion

        #region Dialogs
        public static int aaApi_SelectDocumentDlg(IntPtr hWnd, string title, int flags, ref int projectId, ref int documentId)
        {
            return Choose(ChosenPath, false, ref projectId, ref documentId);
        }

        /// <summary>A chosen name that isn't a document yet becomes a new, empty one.</summary>
        public static int aaApi_SaveDocumentDlg(IntPtr hWnd, string title, int flags, ref int projectId, ref int documentId, StringBuilder fileName, int bufferSize)
        {
            int result = Choose(ChosenPath, true, ref projectId, ref documentId);
            if (result == IdOk) Put(fileName, bufferSize, ChosenPath.Substring(ChosenPath.LastIndexOfAny(new[] { '\\', '/' }) + 1));
            return result;
        }

        public static int aaApi_SelectProjectDlg2(IntPtr hWnd, string title, string caption, int flags, IntPtr filter, ref int projectId)
        {
            if (ChosenPath == null) return Fail(IdCancel, 1, "The dialog was cancelled.", title);
            Project project = FindProject(Below(ChosenPath));
            if (project == null) return 0;
            projectId = project.Id;
            return IdOk;
        }

        /// <summary>Selects the chosen documents into the document buffer; returns how many, or -1 when cancelled or failed.</summary>
        public static int aaApi_SelectDocumentsDlg(IntPtr hWnd, string title, int flags, ref int projectId)
        {
            if (ChosenPaths == null) return Fail(-1, 1, "The dialog was cancelled.", title);
            List<Document> chosen = ChosenPaths.Select(FindDocument).ToList();
            if (chosen.Contains(null)) return -1;
            selectedDocuments = chosen;
            return chosen.Count;
        }
        #endregion

        #region The data source
        static string WorkingFolder { get { return Environment.GetEnvironmentVariable(WorkingFolderSetting); } }

        /// <summary>The service's path in the local file system's form.</summary>
        static string Native(string path) { return path.Replace('\\', Path.DirectorySeparatorChar); }

        static string[] Split(string path) { return path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries); }

        /// <summary>The names below the working folder, or null (the last error set) outside it or with nobody logged in.</summary>
        static List<string> Below(string path)
        {
            if (currentUserId == 0) return Fail<List<string>>(null, 12, "Nobody is logged in.", path);
            string root = WorkingFolder;
            if (path == null || string.IsNullOrEmpty(root)) return Fail<List<string>>(null, 13, "The path is outside the data source.", path);
            string[] rootNames = Split(root), names = Split(path);
            if (names.Length < rootNames.Length || !rootNames.SequenceEqual(names.Take(rootNames.Length), StringComparer.OrdinalIgnoreCase))
                return Fail<List<string>>(null, 13, "The path is outside the data source.", path);
            return names.Skip(rootNames.Length).ToList();
        }

        static string Full(IEnumerable<string> names) { return WorkingFolder.TrimEnd('\\', '/') + string.Concat(names.Select(n => "\\" + n)); }

        static Project FindProject(List<string> names)
        {
            if (names == null) return null;
            string path = Full(names);
            if (names.Count == 0 || !Directory.Exists(Native(path))) return Fail<Project>(null, 14, "No such project.", path);
            Project project = projects.Find(p => string.Equals(p.Path, path, StringComparison.OrdinalIgnoreCase));
            if (project != null) return project;
            int parentId = names.Count > 1 ? FindProject(names.Take(names.Count - 1).ToList()).Id : 0;
            project = new Project { Id = projects.Count + 1, Path = path, ParentId = parentId };
            projects.Add(project);
            return project;
        }

        static Project ProjectById(int projectId)
        {
            Project project = projects.Find(p => p.Id == projectId);
            if (project == null) return Fail<Project>(null, 14, "No such project.", projectId.ToString());
            return FindProject(Below(project.Path));
        }

        static Document FindDocument(string filePathName)
        {
            List<string> names = Below(filePathName);
            if (names == null) return null;
            Project project = names.Count > 1 ? FindProject(names.Take(names.Count - 1).ToList()) : null;
            string path = Full(names);
            if (project == null || !File.Exists(Native(path))) return Fail<Document>(null, 15, "No such document.", path);
            Document document = documents.Find(d => string.Equals(d.Path, path, StringComparison.OrdinalIgnoreCase));
            if (document != null) return document;
            document = new Document { Id = documents.Count + 1, ProjectId = project.Id, Guid = Guid.NewGuid(), Path = path, Stored = File.GetLastWriteTime(Native(path)) };
            documents.Add(document);
            return document;
        }

        static Document DocumentBy(Predicate<Document> match)
        {
            Document document = documents.Find(match);
            if (document == null) return Fail<Document>(null, 15, "No such document.", null);
            return FindDocument(document.Path);
        }

        static Document Selected(int index)
        {
            return 0 <= index && index < selectedDocuments.Count ? selectedDocuments[index] : Fail<Document>(null, 16, "No document is selected at this index.", index.ToString());
        }

        /// <summary>Answers a document dialog with the chosen path; a save dialog creates a missing document.</summary>
        static int Choose(string path, bool create, ref int projectId, ref int documentId)
        {
            if (path == null) return Fail(IdCancel, 1, "The dialog was cancelled.", null);
            if (create && GetProjectIdFromFilePathName(path) > 0 && !File.Exists(Native(path))) File.WriteAllBytes(Native(path), new byte[0]);
            Document document = FindDocument(path);
            if (document == null) return 0;
            projectId = document.ProjectId;
            documentId = document.Id;
            return IdOk;
        }

        /// <summary>Writes the value into the caller's buffer, cut to its size.</summary>
        static bool Put(StringBuilder buffer, int bufferSize, string value)
        {
            buffer?.Clear().Append(value.Length > bufferSize ? value.Substring(0, Math.Max(bufferSize, 0)) : value);
            return true;
        }

        static T Fail<T>(T result, int errorId, string message, string detail)
        {
            lastErrorId = errorId;
            lastErrorMessage = message;
            lastErrorDetail = detail ?? string.Empty;
            return result;
        }
        #endregion
    }
}
