// Stand-in for Autodesk.DesktopConnector.API: a workspace over the local folder that DESKTOP_CONNECTOR_WORKSPACE names.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Autodesk.DesktopConnector.API
{
    /// <summary>
    /// The first-level folders of the workspace folder are the drives; the files and folders below them are the items.
    /// Item ids, drive ids, locks and local states are kept for the life of the process.
    /// </summary>
    public class DesktopConnectorService
    {
        public const string WorkspaceVariable = "DESKTOP_CONNECTOR_WORKSPACE";

        private static readonly StringComparer PathComparer = StringComparer.OrdinalIgnoreCase;
        private static readonly Dictionary<string, ItemId> ItemIds = new Dictionary<string, ItemId>(PathComparer);
        private static readonly Dictionary<ItemId, string> ItemPaths = new Dictionary<ItemId, string>();
        private static readonly Dictionary<string, Guid> DriveIds = new Dictionary<string, Guid>(PathComparer);
        private static readonly Dictionary<string, string> Lockers = new Dictionary<string, string>(PathComparer);
        // Write time of a file when it was last in step with the cloud; null for a file added and not uploaded yet.
        private static readonly Dictionary<string, DateTime?> SyncedAt = new Dictionary<string, DateTime?>(PathComparer);

        public static IDictionary<string, bool> AreFilesInWorkspace(IEnumerable<string> filePathNames)
        {
            var root = WorkspaceRoot();
            var answer = new Dictionary<string, bool>();
            foreach (var path in filePathNames)
                answer[path] = SplitAtDrive(FullPath(path), root) != null;
            return answer;
        }

        public IEnumerable<WorkspacePathToItemResult> GetItemsByWorkspacePaths(IEnumerable<string> workspacePaths)
        {
            var root = WorkspaceRoot();
            var results = new List<WorkspacePathToItemResult>();
            foreach (var path in workspacePaths)
            {
                var full = FullPath(path);
                var result = new WorkspacePathToItemResult { Path = path, Result = Result.NotInWorkspace };
                if (SplitAtDrive(full, root) != null)
                    result.Result = File.Exists(full) || Directory.Exists(full) ? Result.Success : Result.NotFound;
                if (result.Result == Result.Success)
                    result.Item = ItemAt(full, root);
                results.Add(result);
            }
            return results;
        }

        public IEnumerable<Drive> GetDrives()
        {
            return Directory.GetDirectories(WorkspaceRoot()).Select(Path.GetFileName).Select(name =>
                new Drive { Id = DriveId(name), Name = name, DisplayName = name, FriendlyName = name }).ToList();
        }

        public IEnumerable<Item> GetFolderContents(ItemId folderId)
        {
            var root = WorkspaceRoot();
            var folder = PathOf(folderId);
            if (!Directory.Exists(folder))
                throw new ApiException("Not a folder: " + folder);
            return Directory.GetFileSystemEntries(folder).Select(path => ItemAt(path, root)).ToList();
        }

        public LockResponse LockFile(ItemId itemId)
        {
            var path = PathOf(itemId);
            if (Directory.Exists(path))
                return new LockResponse { Result = LockResult.NotLockable };
            Lockers[path] = Environment.UserName;
            return new LockResponse { Result = LockResult.Success };
        }

        public LockResponse UnlockFile(ItemId itemId)
        {
            return new LockResponse { Result = Lockers.Remove(PathOf(itemId)) ? LockResult.Success : LockResult.NotLocked };
        }

        public LockStatusResponse GetLockStatus(IEnumerable<ItemId> itemIds)
        {
            var response = new LockStatusResponse { Result = Result.Success };
            foreach (var itemId in itemIds)
            {
                if (itemId == null || !ItemPaths.TryGetValue(itemId, out var path))
                    response.Result = Result.NotFound;
                else
                    response.Status.Add(new LockStatus { ItemId = itemId, State = Lockers.ContainsKey(path) ? LockState.Locked : LockState.Unlocked });
            }
            return response;
        }

        /// <summary>
        /// Brings the files in step with the cloud: what is on disk now counts as uploaded.
        /// </summary>
        public CommandResult SyncFiles(IEnumerable<ItemId> itemIds)
        {
            var paths = itemIds.Select(PathOf).ToList();
            foreach (var path in paths.Where(File.Exists))
                SyncedAt[path] = File.GetLastWriteTimeUtc(path);
            return new CommandResult { IsSuccess = true };
        }

        /// <summary>
        /// Knows the properties "LocalState" (Cached, Modified, New; Not applicable for a folder) and "LockedBy".
        /// </summary>
        public PropertyValues GetProperties(IEnumerable<ItemId> itemIds, IEnumerable<string> propertyIds)
        {
            var values = new PropertyValues();
            foreach (var path in itemIds.Select(PathOf))
            {
                foreach (var propertyId in propertyIds)
                {
                    string value;
                    if (propertyId == "LocalState") value = LocalStateOf(path);
                    else if (propertyId == "LockedBy") value = Lockers.TryGetValue(path, out var locker) ? locker : string.Empty;
                    else continue;
                    values.Values.Add(new PropertyValue { PropertyDefinitionId = propertyId, Name = propertyId, DisplayName = propertyId, Value = value, DisplayValue = value });
                }
            }
            return values;
        }

        /// <summary>
        /// Adds files that were put into a workspace folder; they stay New until they are uploaded.
        /// </summary>
        public CommandResult AddFiles(ItemId folderId, IEnumerable<string> filePathNames)
        {
            var folder = PathOf(folderId);
            var files = filePathNames.Select(FullPath).ToList();
            if (!Directory.Exists(folder) || files.Any(file => !File.Exists(file) || !PathComparer.Equals(Path.GetDirectoryName(file), folder)))
                return new CommandResult { IsSuccess = false };
            foreach (var file in files)
                SyncedAt[file] = null;
            return new CommandResult { IsSuccess = true };
        }

        /// <summary>
        /// A running process closed a workspace file: its changes are uploaded.
        /// </summary>
        public void FileClosedWithinRunningProcess(int processId, string filePathName)
        {
            try { Process.GetProcessById(processId).Dispose(); }
            catch (ArgumentException) { throw new ApiException("No running process " + processId); }
            var full = FullPath(filePathName);
            if (SplitAtDrive(full, WorkspaceRoot()) == null || !File.Exists(full))
                throw new ApiException("Not a file in the workspace: " + filePathName);
            SyncedAt[full] = File.GetLastWriteTimeUtc(full);
        }

        private static string WorkspaceRoot()
        {
            var root = Environment.GetEnvironmentVariable(WorkspaceVariable);
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                throw new ApiException("Desktop Connector has no workspace: set " + WorkspaceVariable + " to an existing folder");
            return FullPath(root);
        }

        private static string FullPath(string path)
        {
            var full = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
            return full.Length > Path.GetPathRoot(full).Length ? full.TrimEnd(Path.DirectorySeparatorChar) : full;
        }

        // The drive name and the path below the drive folder; null when the path is not in a drive.
        private static string[] SplitAtDrive(string full, string root)
        {
            if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                return null;
            var parts = full.Substring(root.Length + 1).Split(new[] { Path.DirectorySeparatorChar }, 2);
            if (!Directory.Exists(Path.Combine(root, parts[0])))
                return null;
            return new[] { parts[0], parts.Length > 1 ? parts[1] : string.Empty };
        }

        private static Item ItemAt(string full, string root)
        {
            var parts = SplitAtDrive(full, root);
            if (!ItemIds.TryGetValue(full, out var id))
            {
                ItemIds[full] = id = new ItemId(Guid.NewGuid());
                ItemPaths[id] = full;
                if (File.Exists(full) && !SyncedAt.ContainsKey(full))
                    SyncedAt[full] = File.GetLastWriteTimeUtc(full);
            }
            return new Item
            {
                Id = id,
                DriveId = DriveId(parts[0]),
                ItemName = Path.GetFileName(full),
                RelativePath = parts[1],
                WorkspacePath = full,
                IsFolder = Directory.Exists(full),
                LastModifiedDate = File.GetLastWriteTime(full)
            };
        }

        private static Guid DriveId(string driveName)
        {
            if (!DriveIds.TryGetValue(driveName, out var id))
                DriveIds[driveName] = id = Guid.NewGuid();
            return id;
        }

        private static string PathOf(ItemId itemId)
        {
            if (itemId == null || !ItemPaths.TryGetValue(itemId, out var path) || !(File.Exists(path) || Directory.Exists(path)))
                throw new ApiException("Unknown item " + itemId);
            return path;
        }

        private static string LocalStateOf(string path)
        {
            if (Directory.Exists(path)) return "Not applicable";
            SyncedAt.TryGetValue(path, out var syncedAt);
            if (syncedAt == null) return "New";
            return File.GetLastWriteTimeUtc(path) > syncedAt ? "Modified" : "Cached";
        }
    }
}
