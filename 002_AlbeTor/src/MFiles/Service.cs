/*
 * Maps paths on the M-Files client drive to vault objects and traditional folders, and uses them
 * to check files in and out, read their state and times, copy files in as new documents and create
 * folder chains. Most public methods resolve the path through GetObjectVersion. It first asks the
 * client application to find the object and, if that fails or throws, parses the path with
 * SplitPath and searches the parent traditional folder by file name. SplitPath binds the vault
 * named after the drive letter and can walk the traditional-folder value list segment by segment.
 * Each thread gets its own cached client application from GetClientApp. Failures mostly come back
 * as null, false, the input path or a default value rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MFilesAPI;

namespace AlbeTor.MFiles
{
    class Service
    {
        public Service()
        {

        }

        /// <summary>
        /// Resolves the object, checks it out by ObjID and reports success only when the returned
        /// version says it is checked out; any exception from the lookup or the check-out becomes
        /// false.
        /// </summary>
        public static bool CheckOutFile(string filePathName)
        {
            try
            {
                var result = GetObjectVersion(filePathName);
                if (result == null)
                    return false;

                // Check-out works on the object ID, whereas check-in below needs the exact ObjVer
                // of the current version.
                var updatedObjectVersion = result.Vault.ObjectOperations.CheckOut(result.ObjectVersion.ObjVer.ObjID);
                if (updatedObjectVersion == null)
                    return false;

                // Sanity check
                if (!updatedObjectVersion.ObjectCheckedOut)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirror of CheckOutFile: success requires the version returned by CheckIn to report that
        /// it is no longer checked out, and any exception becomes false.
        /// </summary>
        public static bool CheckInFile(string filePathName)
        {
            try
            {
                var result = GetObjectVersion(filePathName);
                if (result == null)
                    return false;

                var updatedObjectVersion = result.Vault.ObjectOperations.CheckIn(result.ObjectVersion.ObjVer);
                if (updatedObjectVersion == null)
                    return false;

                // Sanity check
                if (updatedObjectVersion.ObjectCheckedOut)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The "to this user on this computer" flag is tested before the general ObjectCheckedOut
        /// flag, so the more specific state wins whenever both are set.
        /// </summary>
        private static FileProperties.CheckoutState GetFileCheckoutState(ObjectVersion objectVersion)
        {
            if (objectVersion.ObjectCheckedOutToThisUserOnThisComputer)
                return FileProperties.CheckoutState.CheckedOutByMe;
            else if (objectVersion.ObjectCheckedOut)
                return FileProperties.CheckoutState.CheckedOutByOther;
            else
                return FileProperties.CheckoutState.NotCheckedOut;
        }

        /// <summary>
        /// A path that resolves to no object is reported as NotCheckedOut, the same as a real file
        /// that nobody holds; exceptions from the lookup are not caught here.
        /// </summary>
        public static FileProperties.CheckoutState GetFileCheckoutState(string filePathName)
        {
            var result = GetObjectVersion(filePathName);
            if (result == null)
                return FileProperties.CheckoutState.NotCheckedOut;

            return GetFileCheckoutState(result.ObjectVersion);
        }

        /// <summary>
        /// Returns null for an unresolved path; DriveName is filled with the vault name, not a
        /// drive letter.
        /// </summary>
        public static FileProperties GetFileProperties(string filePathName)
        {
            var result = GetObjectVersion(filePathName);
            if (result == null)
                return null;

            FileProperties fileProps = new FileProperties();
            fileProps.FileCheckoutState = GetFileCheckoutState(result.ObjectVersion);
            fileProps.CheckedOutBy = result.ObjectVersion.CheckedOutToUserName;
            fileProps.DriveName = result.Vault.Name;

            return fileProps;
        }

        public static string GetDriveName(string filePathName)
        {
            var result = GetObjectVersion(filePathName);
            if (result == null)
                return null;

            return result.Vault.Name;
        }

        /// <summary>
        /// Converts the start path to its traditional-folder location, then lists each directory
        /// from its parent up to the drive root and returns the first listed file whose file-system
        /// name equals fileName ignoring case. For example, "L:\V\A\B\x.txt" checks L:\V\A\B,
        /// L:\V\A, L:\V and L:\; GetDirectoryName of the root gives null, which ends the loop.
        /// </summary>
        public static string FindFileInSpecifiedOrUpperFolders(string startFilePathName, string fileName)
        {
            var path = ConvertFilePathName(startFilePathName, true, false);
            if (path == null)
                return null;

            var dir = System.IO.Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dir))
                return null;

            do
            {
                var files = System.IO.Directory.GetFiles(dir);

                for (int i = 0; i < files.Length; i++)
                {
                    var file = files[i];

                    // Every listed file is converted with useFileSystemName set, so the match uses
                    // the object's file-system name; the path returned is still the one
                    // Directory.GetFiles listed.
                    var fileShortName = System.IO.Path.GetFileName(ConvertFilePathName(file, true, true));
                    if (fileShortName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                        return file;
                }

                dir = System.IO.Path.GetDirectoryName(dir);
            }
            while (!string.IsNullOrEmpty(dir));

            return null;
        }

        /// <summary>
        /// Resolves the object, then for each of its files asks the vault for the latest path in
        /// the default view. A file matches when the input's file name equals either that path's
        /// last segment or the object file's file-system name. The first match is returned, with
        /// its last segment swapped for the file-system name when useFileSystemName is set. Any
        /// other outcome returns the input unchanged.
        /// </summary>
        public static string ConvertFilePathName(string filePathName, bool preferTraditionalFolderLocation, bool useFileSystemName)
        {
            var result = GetObjectVersion(filePathName);
            if (result == null)
                return filePathName;

            var objectVersion = result.ObjectVersion;
            if (objectVersion == null)
                return filePathName;

            var objectFiles = objectVersion.Files;
            if (objectFiles != null && objectFiles.Count > 0)
            {
                var fileName = System.IO.Path.GetFileName(filePathName);
                var objectFileOperations = result.Vault.ObjectFileOperations;

                foreach (ObjectFile objectFile in objectFiles)
                {
                    var path = objectFileOperations.GetPathInDefaultViewEx(objectVersion.ObjVer.ObjID, -1, objectFile.ID, -1, MFLatestSpecificBehavior.MFLatestSpecificBehaviorLatest, preferTraditionalFolderLocation, false);

                    var objectFileName = objectFile.GetNameForFileSystem();
                    // Both comparisons are ordinal and case-sensitive, unlike the case-insensitive
                    // name checks elsewhere in this class.
                    if (!fileName.Equals(System.IO.Path.GetFileName(path)) && !fileName.Equals(objectFileName))
                        continue;

                    // Example: with a path "L:\V\F\Report.docx" and file-system name "Report (ID
                    // 5).docx" the result is "L:\V\F\Report (ID 5).docx", keeping the directory
                    // from the view path.
                    if (useFileSystemName)
                        path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), objectFileName);

                    return path;
                }

                return filePathName;
            }

            return filePathName;
        }

        /// <summary>
        /// Returns default(DateTime) when the path does not resolve. For a multi-file document it
        /// tries the named file's own write time, and falls back to the object's LastModifiedUtc
        /// when that lookup finds nothing or throws.
        /// </summary>
        public static DateTime LastModifiedUtc(string filePathName)
        {
            var result = GetObjectVersion(filePathName);
            if (result == null)
                return new DateTime();

            var objectVersion = result.ObjectVersion;
            if (objectVersion == null)
                return new DateTime();

            if (!objectVersion.SingleFile)
            {
                try
                {
                    var objectFile = objectVersion.Files.GetObjectFileByNameForFileSystem(System.IO.Path.GetFileName(filePathName));
                    if (objectFile != null)
                        return objectFile.LastWriteTimeUtc;
                }
                catch (Exception)
                {
                }
            }

            return objectVersion.LastModifiedUtc;
        }

        /// <summary>
        /// True when either lookup strategy in GetObjectVersion finds an object; exceptions from
        /// its fallback search are not caught here.
        /// </summary>
        public static bool FileExists(string filePathName)
        {
            return GetObjectVersion(filePathName) != null;
        }

        /// <summary>
        /// Every segment after the vault name must resolve to a traditional folder, so this is true
        /// only for a folder path; a path ending in a file name fails unless a folder has that
        /// name.
        /// </summary>
        public static bool FilePathExists(string filePath)
        {
            var splitPathResult = SplitPath(filePath, true);
            var folderObj = (splitPathResult != null) ? splitPathResult.FolderObj : null;

            return folderObj != null;
        }

        /// <summary>
        /// Wraps a single source for CopyFiles and returns a path only when exactly one resulting
        /// file path came back, otherwise null.
        /// </summary>
        public static string CopyFileW(string src, string dst, bool dstIsFolder, bool failIfExists, bool createFolders)
        {
            var srcs = new List<string>();
            srcs.Add(src);
            var result = CopyFiles(srcs, dst, dstIsFolder, failIfExists, createFolders);
            if (result != null && result.Count == 1)
                return result[0];
            else
                return null;
        }

        /// <summary>
        /// Creates one new document object holding every source as a file, placed in the
        /// traditional folder named by dst (or by dst's directory when dst is a file path). The
        /// object gets a class, a title and a traditional-folder property, and the method returns
        /// the default-view path of each file of the new object. It returns null for an empty list,
        /// an unresolvable destination or a failed create; failIfExists and createFolders are not
        /// read here.
        /// </summary>
        public static List<string> CopyFiles(List<string> srcs, string dst, bool dstIsFolder, bool failIfExists, bool createFolders)
        {
            if (srcs.Count <= 0)
                return null;

            // get drive and relative path that is located in particular drive
            var splitPathResult = SplitPath(dstIsFolder ? dst : System.IO.Path.GetDirectoryName(dst), true);
            if (splitPathResult == null)
                return null;

            var folderObj = splitPathResult.FolderObj;
            if (folderObj == null)
                return null;

            var propertyValues = new PropertyValuesClass();

            var propertyValueObjectClass = new PropertyValueClass();
            propertyValueObjectClass.PropertyDef = (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefClass;
            propertyValueObjectClass.TypedValue.SetValue(MFDataType.MFDatatypeLookup, 1);
            propertyValues.Add(-1, propertyValueObjectClass);

            // use the source file name as the new object title when copying into a folder, otherwise the destination file name
            var fileTitle = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(dstIsFolder ? srcs[0] : dst));

            var propertyValueNameOrTitleClass = new PropertyValueClass();
            propertyValueNameOrTitleClass.PropertyDef = (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefNameOrTitle;
            propertyValueNameOrTitleClass.TypedValue.SetValue(MFDataType.MFDatatypeText, fileTitle);
            propertyValues.Add(-1, propertyValueNameOrTitleClass);

            var propertyValueTraditionalFolderClass = new PropertyValueClass();
            propertyValueTraditionalFolderClass.PropertyDef = (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefTraditionalFolder;
            propertyValueTraditionalFolderClass.TypedValue.SetValue(MFDataType.MFDatatypeLookup, folderObj.ID);
            propertyValues.Add(-1, propertyValueTraditionalFolderClass);

            var sourceFilesClass = new SourceObjectFilesClass();

            foreach (var src in srcs)
            {
                var sourceFileClass = new SourceObjectFileClass();
                sourceFileClass.SourceFilePath = src;
                sourceFileClass.Title = System.IO.Path.GetFileNameWithoutExtension(dstIsFolder ? src : dst); // allow .bx.xml extension (extension reduction disabled)

                // The destination's extension is used only for a single source copied to an
                // explicit file name. Example: src "a.txt", dst "L:\V\F\b.csv", dstIsFolder false
                // gives title "b" and extension "csv". With a folder destination or several
                // sources each file keeps its own extension.
                var extension = (!dstIsFolder && srcs.Count <= 1 ? dst : src);
                sourceFileClass.Extension = System.IO.Path.GetExtension(extension).TrimStart('.'); // do not include '.' in the extension
                sourceFilesClass.Add(-1, sourceFileClass);
            }

            // Passing sourceFilesClass.Count == 1 makes a single source a single-file document and
            // several sources one multi-file document.
            var result = splitPathResult.Vault.ObjectOperations.CreateNewObjectEx((int)MFBuiltInObjectType.MFBuiltInObjectTypeDocument, propertyValues, sourceFilesClass, sourceFilesClass.Count == 1, true, null);
            if (result == null)
                return null;

            var resultPaths = new List<string>();
            // Paths are read with preferTraditionalFolderLocation false, so they come from the
            // default view rather than being forced into the destination folder.
            foreach (ObjectFile objectFile in result.VersionData.Files)
            {
                var path = splitPathResult.Vault.ObjectFileOperations.GetPathInDefaultViewEx(result.VersionData.ObjVer.ObjID, -1, objectFile.ID, -1, MFLatestSpecificBehavior.MFLatestSpecificBehaviorLatest, false, false);
                resultPaths.Add(path);
            }
            return resultPaths;
        }

        /// <summary>
        /// Walks upward from filePath collecting missing folder names until an existing folder or
        /// the vault root is found, then creates the missing levels from the top down. A Stack
        /// enumerates last-pushed first, so for "L:\V\A\B\C" where only A exists, C and B are
        /// pushed and then B is created under A before C under B. Returns filePath when the chain
        /// exists or is completed, and null when the vault, the starting folder or a creation
        /// fails.
        /// </summary>
        public static string CreateDirectoryW(string filePath)
        {
            // SplitPath with false only parses the drive and vault name and binds the vault, so
            // this succeeds even when no folder exists yet.
            var vault = SplitPath(filePath, false)?.Vault;
            if (vault == null)
                return null;

            MFilesAPI.ValueListItem dir = null;

            var neededToBeCreatedDirs = new System.Collections.Stack();

            string remainingPath = filePath;

            if (!string.IsNullOrEmpty(filePath))
            {
                // Walks upward, pushing each missing name, until an existing folder or the vault
                // root ("L:\V", the folder with id 0) is found; GetDirectoryName of the drive root
                // yields null, which ends the walk.
                do
                {
                    // Try find the deepest folder that already exists
                    dir = SplitPath(remainingPath, true)?.FolderObj;
                    if (dir == null && remainingPath.TrimEnd('\\').LastIndexOf('\\') == 2) dir = new ValueListItemClass { ID = 0 };
                    if (dir != null) break;

                    // Not found, add current to the list of directories to be created
                    neededToBeCreatedDirs.Push(System.IO.Path.GetFileName(remainingPath));

                    remainingPath = System.IO.Path.GetDirectoryName(remainingPath);
                }
                while (!string.IsNullOrEmpty(remainingPath));
            }

            if (dir == null)
                return null;

            if (neededToBeCreatedDirs.Count <= 0)
                return filePath;

            foreach (string newDirName in neededToBeCreatedDirs)
            {
                // Will create only one level - getting each level from the neededToBeCreatedDirs stack
                var existingDir = GetSubFolderObj(vault, dir, newDirName);
                if (existingDir != null)
                {
                    dir = existingDir;
                    continue;
                }

                var newDir = CreateTraditionalFolder(vault, dir, newDirName);
                if (newDir == null)
                    return null;

                dir = newDir;
            }

            return filePath;
        }

        /// <summary>
        /// Lazily builds a dictionary keyed by the id from Module1.GetCurrentThreadId and hands
        /// each thread its own client application. The lock covers both creating the dictionary and
        /// the lookup-or-add; entries are never removed.
        /// </summary>
        private static MFilesAPI.MFilesClientApplication GetClientApp()
        {
            // Creating clientApp shared between threads may cause random exceptions on
            // multithreaded programs. To avoid that we create new clientApp for each calling thread.
            lock (threadAppDictLock_)
            {
                var threadId = Module1.GetCurrentThreadId();
                MFilesAPI.MFilesClientApplication clientApp = null;

                if (threadAppDict_ == null)
                    threadAppDict_ = new Dictionary<uint, MFilesClientApplication>();

                if (!threadAppDict_.TryGetValue(threadId, out clientApp))
                {
                    clientApp = new MFilesClientApplicationClass();
                    threadAppDict_.Add(threadId, clientApp);
                }

                return clientApp;
            }
        }

        /// <summary>
        /// Holds the bound vault, the path after the vault segment, and the deepest resolved
        /// traditional folder, which is set only when folder lookup was requested.
        /// </summary>
        private class SplitPathResult
        {
            public SplitPathResult()
            {
                Vault = null;
                RelativePath = null;
                FolderObj = null;
            }

            public MFilesAPI.Vault Vault { get; set; }
            public string RelativePath { get; set; }
            public MFilesAPI.ValueListItem FolderObj { get; set; }
        }

        /// <summary>
        /// Example: "L:\MyVault-00001\Projects\a001\setup.dat" with drive letter L gives
        /// fromSlashIndex 3, toSlashIndex 17, vault identity "MyVault-00001" (Substring(3, 13)) and
        /// relativePath "Projects\a001\setup.dat".
        /// </summary>
        private static SplitPathResult SplitPath(string filePath, bool getFolderObj)
        {
            // find drive letter of this vault
            // ex: "L:\MyVault-00001\Projects\a001\setup.dat"
            var clientApp = GetClientApp();
            if (clientApp == null)
                return null;

            // Paths on any drive other than the client's M-Files drive letter are rejected with
            // null.
            var driveLetter = clientApp.GetDriveLetter() + ":\\";
            if (!filePath.StartsWith(driveLetter, StringComparison.OrdinalIgnoreCase))
                return null;

            var fromSlashIndex = filePath.IndexOf('\\');
            if (fromSlashIndex < 0)
                return null;

            fromSlashIndex++;

            var toSlashIndex = filePath.IndexOf('\\', fromSlashIndex);
            // A path naming only the vault, such as "L:\V" without a trailing backslash, has no
            // second backslash and returns null; CreateDirectoryW treats that case as the root
            // itself.
            if (toSlashIndex < 0)
                return null;

            toSlashIndex++;

            var vaultIdentity = filePath.Substring(fromSlashIndex, toSlashIndex - fromSlashIndex - 1); // "MyVault-00001"
            var vaultConnection = clientApp.GetVaultConnection(vaultIdentity);
            var vault = vaultConnection.BindToVault(IntPtr.Zero, false, true);
            if (vault == null)
                return null;

            // cut the vault name and leave path in this vault
            // ex: "\Projects\a001\setup.dat"
            var relativePath = filePath.Substring(toSlashIndex);

            MFilesAPI.ValueListItem folderObj = null;

            if (getFolderObj)
            {
                // get list of folder ValueListItems from this Vault
                var folderValueList = vault.ValueListOperations.GetBuiltInValueList((int)MFBuiltInValueList.MFBuiltInValueListTraditionalFolders);
                if (folderValueList == null)
                    return null;

                var folderItems = vault.ValueListItemOperations.GetValueListItems(folderValueList.ID, false, MFExternalDBRefreshType.MFExternalDBRefreshTypeNone);
                if (folderItems == null)
                    return null;

                char[] delimiter = { '\\' };
                int parentId = 0;
                // Split always yields at least one element and any segment that fails returns
                // null, so a non-null result with getFolderObj set always carries a FolderObj.
                // Every segment, including the last, must be a folder, which is why callers pass
                // directory paths here.
                var folders = relativePath.Split(delimiter);

                // find all folders one by one from path
                // ex:
                /*    /Projects
                    /a001
                    /setup.dat  */
                for (int i = 0; i < folders.Length; ++i)
                {
                    // find folder object that is in the parent folder
                    var folder = folders[i];
                    // Each segment is looked up among the children of the previous one, starting
                    // from parent id 0 at the vault root.
                    folderObj = FindFolder(folderItems, folder, parentId);
                    if (folderObj == null)
                        return null;

                    parentId = folderObj.ID;
                }
            }

            var splitPathResult = new SplitPathResult();
            splitPathResult.Vault = vault;
            splitPathResult.RelativePath = relativePath;
            splitPathResult.FolderObj = folderObj;

            return splitPathResult;
        }

        private static MFilesAPI.Vault GetVault(string filePath)
        {
            return SplitPath(filePath, false)?.Vault;
        }

        private class GetObjectVersionResult
        {
            public GetObjectVersionResult()
            {
                Vault = null;
                ObjectVersion = null;
            }

            public MFilesAPI.Vault Vault { get; set; }
            public MFilesAPI.ObjectVersion ObjectVersion { get; set; }
        }

        private static GetObjectVersionResult GetObjectVersion(string filePathName)
        {
            MFilesAPI.ObjectVersionAndProperties objectVersionAndProperties = null;
            String fileShortName = null;

            var clientApp = GetClientApp();
            if (clientApp == null)
                return null;

            try
            {
                // magic method that can find the object most of the time
                // however, there can be cases where not working as expected and that's why we have the backup plan below if not found here!
                objectVersionAndProperties = clientApp.FindObjectVersionAndProperties(filePathName, false);
                if (objectVersionAndProperties != null)
                {
                    var getObjectVersionResult = new GetObjectVersionResult();
                    getObjectVersionResult.Vault = objectVersionAndProperties.Vault;
                    getObjectVersionResult.ObjectVersion = objectVersionAndProperties.VersionData;
                    return getObjectVersionResult;
                }
            }
            catch (Exception)
            {
                // if 'filePathName' is a native folder, the FindObjectVersionAndProperties() might crash because it's designed to handle
                // virtual paths only. fortunately, we do natively support traditional folders so let's continue and find the file in another way
            }

            // Fallback: bind the parent directory's traditional folder, search the vault for
            // non-deleted objects whose traditional-folder property equals that folder, then match
            // by file name.
            var directoryName = System.IO.Path.GetDirectoryName(filePathName);

            // get drive and relative path that is located in particular drive
            var splitPathResult = SplitPath(directoryName, true);
            if (splitPathResult == null)
                return null;

            // set criteria so we can find an object according to given information
            var searchConditions = new SearchConditionsClass();

            // physical folder name
            var inFolderCondition = new SearchConditionClass();
            {
                var expression = new Expression();
                expression.SetPropertyValueExpression((int)MFBuiltInPropertyDef.MFBuiltInPropertyDefTraditionalFolder, MFParentChildBehavior.MFParentChildBehaviorNone, null);

                var typedValue = new TypedValue();
                // FolderObj is non-null here because SplitPath with folder lookup returns null
                // whenever a segment does not resolve.
                typedValue.SetValue(MFDataType.MFDatatypeLookup, splitPathResult.FolderObj.ID); // eq

                inFolderCondition.ConditionType = MFConditionType.MFConditionTypeEqual;
                inFolderCondition.Set(expression, MFConditionType.MFConditionTypeEqual, typedValue);

                // Using the current Count as the index appends each condition at the end; both
                // conditions must hold.
                searchConditions.Add(searchConditions.Count, inFolderCondition);
            }

            // not deleted status
            var notDeletedCondition = new SearchConditionClass();
            {
                var expression = new Expression();
                expression.SetStatusValueExpression(MFStatusType.MFStatusTypeDeleted, null);

                var typedValue = new TypedValue();
                typedValue.SetValue(MFDataType.MFDatatypeBoolean, false); // eq

                notDeletedCondition.ConditionType = MFConditionType.MFConditionTypeEqual;
                notDeletedCondition.Set(expression, MFConditionType.MFConditionTypeEqual, typedValue);

                searchConditions.Add(searchConditions.Count, notDeletedCondition);
            }

            // find an object in the given folder
            var objectSearchResults = splitPathResult.Vault.ObjectSearchOperations.SearchForObjectsByConditions(searchConditions, MFSearchFlags.MFSearchFlagNone, false);

            // iterate all objects
            fileShortName = System.IO.Path.GetFileName(filePathName);
            foreach (MFilesAPI.ObjectVersion objectVersion in objectSearchResults)
            {
                var objectFileShortName = String.Empty;

                // A single-file object is compared by its own file-system name; a multi-file
                // object is compared by the name of its file that matches the requested name, with
                // lookup exceptions ignored so that object is just skipped.
                if (objectVersion.SingleFile)
                {
                    objectFileShortName = objectVersion.GetNameForFileSystem(false);
                }
                else
                {
                    try
                    {
                        var file = objectVersion.Files.GetObjectFileByNameForFileSystem(fileShortName);
                        if (file != null)
                            objectFileShortName = file.GetNameForFileSystem();
                    }
                    catch (Exception)
                    {
                    }
                }

                // The comparison ignores case, and the first matching search result is returned.
                if (objectFileShortName.Equals(fileShortName, StringComparison.OrdinalIgnoreCase))
                {
                    var getObjectVersionResult = new GetObjectVersionResult();
                    getObjectVersionResult.Vault = SplitPath(directoryName, false)?.Vault;
                    getObjectVersionResult.ObjectVersion = objectVersion;

                    return getObjectVersionResult;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear scan of every traditional folder: a match needs the exact parent id and an
        /// ordinal, case-sensitive name, and the first match wins if names repeat.
        /// </summary>
        private static ValueListItem FindFolder(MFilesAPI.ValueListItems traditionalFolderItems, string name, int parentFolderId)
        {
            foreach (ValueListItem item in traditionalFolderItems)
            {
                if (item.ParentID != parentFolderId)
                    continue; // this is not our parent folder so we should skip it

                if (item.Name.Equals(name))
                    return item; // it is the folder we are looking for, we can return it and break the loop
            }

            return null;
        }

        private static ValueListItem GetFolderObj(string filePath)
        {
            return SplitPath(filePath, true)?.FolderObj;
        }

        /// <summary>
        /// Fetches the whole traditional-folder list again on every call, then looks for
        /// subFolderName directly under folderObj.
        /// </summary>
        private static ValueListItem GetSubFolderObj(MFilesAPI.Vault vault, ValueListItem folderObj, string subFolderName)
        {
            var folderValueList = vault.ValueListOperations.GetBuiltInValueList((int)MFBuiltInValueList.MFBuiltInValueListTraditionalFolders);
            if (folderValueList == null)
                return null;

            var folderItems = vault.ValueListItemOperations.GetValueListItems(folderValueList.ID, false, MFExternalDBRefreshType.MFExternalDBRefreshTypeNone);
            if (folderItems == null)
                return null;

            // find folder object that is in the parent folder
            return FindFolder(folderItems, subFolderName, folderObj.ID);
        }

        /// <summary>
        /// Adds a new item to the built-in traditional-folders value list and returns the created
        /// item, whose ID CreateDirectoryW then uses as the parent of the next level.
        /// </summary>
        private static ValueListItem CreateTraditionalFolder(MFilesAPI.Vault vault, ValueListItem parentFolder, string newFolderName)
        {
            var clientApp = GetClientApp();
            if (clientApp == null)
                return null;

            // The new item is given a parent so it is placed under parentFolder; under the vault
            // root (id 0) it has none.
            var item = new ValueListItemClass(); // new value must inherit ValueListItemClass

            // define your new ValueListItem
            item.Name = newFolderName;
            item.HasParent = parentFolder.ID != 0;
            item.ParentID = parentFolder.ID;

            // find the ValueList of folder objects
            var folderValueList = vault.ValueListOperations.GetBuiltInValueList((int)MFBuiltInValueList.MFBuiltInValueListTraditionalFolders);
            if (folderValueList == null)
                return null;

            // add your new folder to this folder ValueList
            return vault.ValueListItemOperations.AddValueListItem(folderValueList.ID, item, false);
        }

        /// <summary>
        /// Created on first use inside GetClientApp while holding threadAppDictLock_; only touch it
        /// under that lock.
        /// </summary>
        private static Dictionary<uint, MFilesAPI.MFilesClientApplication> threadAppDict_ = null;

        private static readonly object threadAppDictLock_ = new object();

        /// <summary>
        /// Result of GetFileProperties; the constructor defaults to NotCheckedOut with an empty
        /// user name and leaves DriveName null until it is set.
        /// </summary>
        public class FileProperties
        {
            public FileProperties()
            {
                FileCheckoutState = CheckoutState.NotCheckedOut;
                CheckedOutBy = String.Empty;
            }

            public enum CheckoutState
            {
                NotCheckedOut,
                CheckedOutByMe,
                CheckedOutByOther
            }

            public CheckoutState FileCheckoutState { get; set; }
            public string CheckedOutBy { get; set; }
            public String DriveName { get; set; }
        }
    }
}
