using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using Autodesk.DesktopConnector.API;

namespace AlbeTor.AdeskDesktopConnector
{
    internal class Service
    {
        public Service() { }

        public class FileProperties
        {
            public FileProperties()
            {
                FileLockState = LockState.Locked;
                FileLocalState = LocalState.NotApplicable;
                LockedBy = String.Empty;
                Status = String.Empty;
            }

            public LockState FileLockState { get; set; }
            public LocalState FileLocalState { get; set; }
            public string LockedBy { get; set; }
            public string Status { get; set; }
            public string DriveName { get; set; }
        }

        public enum LocalState
        {
            New,
            Stale,
            Modified,
            Cached,
            NotCached,
            Error,
            Conflict,
            NotApplicable,
            NonNewFolder
        };

        public static bool IsFileInWorkspace(string filePathName)
        {
            IDictionary<string, bool> filePathNames = null;
            var service = GetService();
            try
            {
                if (service == null)
                    return false;
                filePathNames = DesktopConnectorService.AreFilesInWorkspace(new[] { filePathName });
            }
            catch (ApiException)
            {
                return false;
            }
            foreach (var item in filePathNames)
            {
                if (item.Key.Equals(filePathName) && item.Value)
                    return true;
            }

            return false;
        }

        public static bool LockFile(string filePathName)
        {
            var service = GetService();
            if (service == null)
                return false;
            var itemId = GetItem(filePathName)?.Id;
            if (itemId == null)
                return false;
            LockResponse response = null;
            try
            {
                response = service.LockFile(itemId);
            }
            catch (ApiException)
            {
                return false;
            }
#if DEBUG
            Console.WriteLine("FileLockState => {0}, {1}", response.Result, response.IsComplete());
#else
            Debug.WriteLine("FileLockState => {0}, {1}", response.Result, response.IsComplete());
#endif
            return response.Result == LockResult.Success;
        }

        public static bool UnlockFile(string filePathName)
        {
            var service = GetService();
            if (service == null)
                return false;
            var itemId = GetItem(filePathName)?.Id;
            if (itemId == null)
                return false;
            LockResponse response = null;
            try
            {
                response = service.UnlockFile(itemId);
            }
            catch (ApiException)
            {
                return false;
            }
            MarkFileAsClosed(filePathName);
#if DEBUG
            Console.WriteLine("FileLockState => {0}, {1}", response.Result, response.IsComplete());
#else
            Debug.WriteLine("FileLockState => {0}, {1}", response.Result, response.IsComplete());
#endif
            return response.Result == LockResult.Success;
        }

        private static LockState GetLockState(ItemId itemId)
        {
            var service = GetService();
            if (service == null)
                return LockState.Locked;
            if (itemId == null)
                return LockState.Locked;

            LockStatusResponse response = null;
            try
            {
                response = service.GetLockStatus(new[] { itemId });
            }
            catch (ApiException)
            {
                return LockState.Locked;
            }
#if DEBUG
            Console.WriteLine("LockState => {0}, {1}", response.Result, response.IsComplete());
            foreach (var lockStatus in response.Status)
                Console.WriteLine("   => {0}, {1}", lockStatus.ItemId, lockStatus.State);
#else
            Debug.WriteLine("FileLockState => {0}, {1}", response.Result, response.IsComplete());
            foreach (var lockStatus in response.Status)
                Debug.WriteLine("   => {0}, {1}", lockStatus.ItemId, lockStatus.State);
#endif
            foreach (var lockStatus in response.Status)
            {
                if (lockStatus.ItemId.Equals(itemId))
                    return lockStatus.State;
            }
            return LockState.Locked;
        }

        public static LockState GetLockState(string filePathName)
        {
            return GetLockState(GetItem(filePathName)?.Id);
        }

        public static bool SyncFile(string filePathName)
        {
            var service = GetService();
            if (service == null)
                return false;
            var item = GetItem(filePathName);
            if (item == null)
                return false;
            CommandResult result = null;
            try
            {
                result = service.SyncFiles(new[] { item.Id });
            }
            catch (ApiException)
            {
                return false;
            }
#if DEBUG
            Console.WriteLine("SyncFile => {0}", result.IsSuccess);
#else
            Debug.WriteLine("SyncFile => {0}", result.IsSuccess);
#endif
            return result.IsSuccess;
        }

        private static LocalState GetFileLocalState(ItemId itemId)
        {
            var service = GetService();
            if (service == null)
                return LocalState.NotApplicable;
            if (itemId == null)
                return LocalState.NotApplicable;
            var properties = service.GetProperties(new[] { itemId }, new[] { "LocalState" });
            if (properties != null && properties.Values != null)
            {
                foreach (var result in properties.Values)
                {
#if DEBUG
                    Console.WriteLine("PropertyValue => ID: {0}, Name: {1}, DisplayName: {2}, Value: {3}, DisplayValue: {4}", result.PropertyDefinitionId, result.Name, result.DisplayName, result.Value, result.DisplayValue);
#else
                    Debug.WriteLine("PropertyValue => ID: {0}, Name: {1}, DisplayName: {2}, Value: {3}, DisplayValue: {4}", result.PropertyDefinitionId, result.Name, result.DisplayName, result.Value, result.DisplayValue);
#endif
                    var state = GetLocalStateFromString(result.Value.ToString());
                    if (state != LocalState.NotApplicable)
                        return state;
                }
                return LocalState.NotApplicable;
            }
            else return LocalState.NotApplicable;
        }

        public static LocalState GetFileLocalState(string filePathName)
        {
            return GetFileLocalState(GetItem(filePathName)?.Id);
        }

        public static FileProperties GetFileProperties(string filePathName)
        {
#if DEBUG
            Console.WriteLine("   GetFileProperties => Getting service...");
#else
            Debug.WriteLine("   GetFileProperties => Getting service...");
#endif
            var service = GetService();
            if (service == null)
                return null;
#if DEBUG
            Console.WriteLine("   GetFileProperties => Getting item...");
#else
            Debug.WriteLine("   GetFileProperties => Getting item...");
#endif
            var item = GetItem(filePathName);
            if (item == null)
                return null;
#if DEBUG
            Console.WriteLine("   GetFileProperties => Getting lock-state & drive-name ...");
#else
            Debug.WriteLine("   GetFileProperties => Getting lock-state & drive-name ...");
#endif
            var properties = new FileProperties
            {
                FileLockState = GetLockState(item.Id),
                DriveName = GetDrive(item.DriveId)?.Name
            };
#if DEBUG
            Console.WriteLine("   GetFileProperties => Getting file local state and locker ...");
#else
            Debug.WriteLine("   GetFileProperties => Getting file local state and locker ...");
#endif
            var response = service.GetProperties(new[] { item.Id }, new[] { "LocalState", "LockedBy" });
            if (response != null && response.Values != null)
            {
                foreach (var result in response.Values)
                {
#if DEBUG
                    Console.WriteLine("PropertyValue => ID: {0}, Name: {1}, DisplayName: {2}, Value: {3}, DisplayValue: {4}", result.PropertyDefinitionId, result.Name, result.DisplayName, result.Value, result.DisplayValue);
#else
                    Debug.WriteLine("PropertyValue => ID: {0}, Name: {1}, DisplayName: {2}, Value: {3}, DisplayValue: {4}", result.PropertyDefinitionId, result.Name, result.DisplayName, result.Value, result.DisplayValue);
#endif
                    if (result.PropertyDefinitionId.Equals("LocalState"))
                    {
                        properties.FileLocalState = GetLocalStateFromString(result.Value.ToString());
                        properties.Status = result.DisplayValue.ToString();
                    }
                    else if (result.PropertyDefinitionId.Equals("LockedBy"))
                    {
                        properties.LockedBy = result.Value.ToString();
                    }
                }
                return properties;
            }
            else return null;
        }

        public static string GetDriveName(string filePathName)
        {
            var item = GetItem(filePathName);
            if (item == null) return filePathName;

            return GetDrive(item.DriveId)?.Name;
        }

        public static string FindFileInSpecifiedOrUpperFolders(string startFilePathName, string fileName)
        {
            var service = GetService();
            if (service == null)
                return null;
            var path = BelviLixHelper.CommonMethods.GetParentPath(startFilePathName);
            while (!string.IsNullOrEmpty(path))
            {
#if DEBUG
                Console.WriteLine("GetParentPath => {0}", path);
#endif
                var itemId = GetItem(path)?.Id;
                if (itemId != null)
                {
                    try
                    {
                        foreach (var item in service.GetFolderContents(itemId))
                        {
#if DEBUG
                            Console.WriteLine("Service.FindFileInSpecifiedOrUpperFolders => {0}, {1}, {2}, {3}", item.IsFolder, item.ItemName, item.RelativePath, item.WorkspacePath);
#else
                            Debug.WriteLine("Service.FindFileInSpecifiedOrUpperFolders => {0}, {1}, {2}, {3}", item.IsFolder, item.ItemName, item.RelativePath, item.WorkspacePath);
#endif
                            if (item.IsFolder)
                            {
                            }
                            else if (Path.GetFileName(item.WorkspacePath).Equals(fileName, StringComparison.OrdinalIgnoreCase))
                            {
                                return item.WorkspacePath;
                            }
                        }
                    }
                    catch (ApiException)
                    {
                    }
                }
                path = BelviLixHelper.CommonMethods.GetParentPathParts(path);
            }
            return null;
        }

        public static string GetRelativeFilePathName(string filePathName)
        {
            var item = GetItem(filePathName);
            if (item == null) return filePathName;
            var drive = GetDrive(item.DriveId);
            if (drive == null) return filePathName;
            return Path.Combine(drive.Name, item.RelativePath);
        }

        public static DateTime LastModifiedDate(string filePathName)
        {
            var item = GetItem(filePathName);
            if (item == null)
                return new DateTime();

            return item.LastModifiedDate;
        }

        public static bool FileExists(string filePathName)
        {
            return GetItem(filePathName) == null ? false : true;
        }

        public static string CopyFileW(string src, string dst, bool dstIsFolder, bool failIfExists, bool createFolders)
        {
            var service = GetService();
            if (service == null)
                return null;
            var parentPath = dstIsFolder ? dst : BelviLixHelper.CommonMethods.GetParentPath(dst);
            if (dstIsFolder) dst = Path.Combine(dst, Path.GetFileName(src));
            if (createFolders && IsFileInWorkspace(parentPath)) Directory.CreateDirectory(parentPath);
            var parentItem = GetItem(parentPath);
            if (parentItem == null)
                return null;
            if (failIfExists && File.Exists(dst))
                return null;

            // Copy it into the product folder
            File.Copy(src, dst, true);

            // Add it to Desktop Connector
            var files = new List<string>();
            files.Add(dst);
            CommandResult result = null;
            try
            {
                result = service.AddFiles(parentItem.Id, files);
            }
            catch (ApiException)
            {
                return null;
            }
            if (!result.IsSuccess)
                return null;

            MarkFileAsClosed(dst);
            SyncFile(dst);
#if DEBUG
            Console.WriteLine("CopyFileW => {0}", result.IsSuccess);
#else
            Debug.WriteLine("CopyFileW => {0}", result.IsSuccess);
#endif
            return dst;
        }

        //
        // The following methods are internal to this class only
        //

        private static DesktopConnectorService service_ = null;

        private static DesktopConnectorService GetService()
        {
            if (service_ == null) service_ = new DesktopConnectorService();
            return service_;
        }

        private static Item GetItem(string filePathName)
        {
            var service = GetService();
            if (service == null)
                return null;
            IEnumerable<WorkspacePathToItemResult> returnedItems = null;
            try
            {
                returnedItems = service.GetItemsByWorkspacePaths(new[] { filePathName });
            }
            catch (ApiException)
            {
                return null;
            }
            if (returnedItems == null)
                return null;
            foreach (var returnedItem in returnedItems)
            {
#if DEBUG
                Console.WriteLine("GetItem       =>  {0}, {1}", returnedItem.Result, returnedItem.Path);
#else
                Debug.WriteLine("GetItem       =>  {0}, {1}", returnedItem.Result, returnedItem.Path);
#endif
                if (returnedItem.Result.Equals(Result.Success))
                    return returnedItem.Item;
            }
            return null;
        }

        private static ItemId GetItemId(string filePathName)
        {
            var item = GetItem(filePathName);
            return item == null ? null : item.Id;
        }

        private static Drive GetDrive(Guid driveId)
        {
            var service = GetService();
            if (service == null)
                return null;
            var returnedDrives = service.GetDrives();
            if (returnedDrives == null)
                return null;
            foreach (var returnedDrive in returnedDrives)
            {
#if DEBUG
                Console.WriteLine("GetDrive => DriveId: {0}, Name: {1}, DisplayName: {2}, Friendly: {3}", returnedDrive.Id, returnedDrive.Name, returnedDrive.DisplayName, returnedDrive.FriendlyName);
#else
                Debug.WriteLine("GetDrive => DriveId: {0}, Name: {1}, DisplayName: {2}, Friendly: {3}", returnedDrive.Id, returnedDrive.Name, returnedDrive.DisplayName, returnedDrive.FriendlyName);
#endif
                if (returnedDrive.Id == driveId)
                    return returnedDrive;
            }
            return null;
        }

        private static LocalState GetLocalStateFromString(string localStateStr)
        {
            if (localStateStr == "Stale") return LocalState.Stale;
            if (localStateStr == "Not cached") return LocalState.NotCached;
            if (localStateStr == "New") return LocalState.New;
            if (localStateStr == "Modified") return LocalState.Modified;
            if (localStateStr == "Cached") return LocalState.Cached;
            if (localStateStr == "Error") return LocalState.Error;
            if (localStateStr == "Conflict") return LocalState.Conflict;
            return LocalState.NotApplicable;
        }

        private static string GetDriveNameOr(Item item, string defDriveName)
        {
            return item != null ? GetDrive(item.DriveId)?.Name : defDriveName;
        }

        private static bool MarkFileAsClosed(string filePathName)
        {
#if DEBUG
            Console.WriteLine("MarkFileAsClosed => Not Supported Yet !!!");
#else
            Debug.WriteLine("MarkFileAsClosed => Not Supported Yet !!!");
#endif
            var service = GetService();
            if (service == null)
                return false;
            try
            {
                service.FileClosedWithinRunningProcess(Process.GetCurrentProcess().Id, filePathName);
            }
            catch (ApiException)
            {
                return false;
            }
            return true;
        }
    }
}
