// Stand-in for the M-Files vault's storage: traditional folders, documents and their files in a local folder; check-outs per process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MFilesAPI
{
    /// <summary>
    /// Sub-folders are traditional folders; each file is a single-file document, and a folder named
    /// "Title.mfd" is one multi-file document holding its files. Ids and check-outs live as long as
    /// the process; a document whose file or folder is gone from the disk is deleted.
    /// </summary>
    internal class VaultStore
    {
        private const string MultiFileSuffix = ".mfd";
        private static readonly Dictionary<string, VaultStore> stores = new Dictionary<string, VaultStore>();

        private readonly string root;
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private readonly Dictionary<int, string> paths = new Dictionary<int, string>();
        private readonly Dictionary<int, StoredObject> objects = new Dictionary<int, StoredObject>();
        private readonly Dictionary<int, ValueListItemClass> folders = new Dictionary<int, ValueListItemClass>();

        private VaultStore(string root)
        {
            this.root = root;
        }

        internal static VaultStore Get(string folder)
        {
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            lock (stores)
            {
                if (!stores.TryGetValue(root, out var store))
                    stores.Add(root, store = new VaultStore(root));
                return store;
            }
        }

        internal List<ValueListItemClass> Folders()
        {
            lock (this)
            {
                Refresh();
                return folders.Values.ToList();
            }
        }

        internal List<ObjectVersion> Search(Func<StoredObject, bool> matches)
        {
            lock (this)
            {
                Refresh();
                return objects.Values.Where(matches).OrderBy(o => o.ID).Select(Snapshot).ToList();
            }
        }

        /// <summary>
        /// The document in the folders named by all parts but the last that holds a file named by the
        /// last part (any case), or null.
        /// </summary>
        internal ObjectVersion Find(string[] parts)
        {
            lock (this)
            {
                Refresh();
                int folderId = 0;
                foreach (var name in parts.Take(parts.Length - 1))
                {
                    folderId = folders.Values.FirstOrDefault(f => f.ParentID == folderId && f.Name.Equals(name, StringComparison.OrdinalIgnoreCase))?.ID ?? -1;
                    if (folderId < 0)
                        return null;
                }
                var fileName = parts[parts.Length - 1];
                var found = objects.Values.FirstOrDefault(o => !o.Deleted && o.FolderId == folderId && o.Files.Any(f => Path.GetFileName(f).Equals(fileName, StringComparison.OrdinalIgnoreCase)));
                return found == null ? null : Snapshot(found);
            }
        }

        /// <summary>
        /// Checking out a checked-out document, or checking in one that is not, throws, as does a
        /// deleted or unknown id.
        /// </summary>
        internal ObjectVersion SetCheckedOut(int id, bool checkOut)
        {
            lock (this)
            {
                Refresh();
                if (!objects.TryGetValue(id, out var o) || o.Deleted)
                    throw new ArgumentException("No document with the id " + id);
                if (o.CheckedOut == checkOut)
                    throw new InvalidOperationException(checkOut ? "The document is already checked out." : "The document is not checked out.");
                o.CheckedOut = checkOut;
                return Snapshot(o);
            }
        }

        /// <summary>
        /// Copies the source files in; a file or multi-file folder of the same name already there throws.
        /// </summary>
        internal ObjectVersion Create(int folderId, string title, SourceObjectFilesClass sources, bool singleFile, bool checkIn)
        {
            lock (this)
            {
                Refresh();
                var dir = FolderPath(folderId);
                if (!singleFile)
                {
                    dir = Path.Combine(dir, title + MultiFileSuffix);
                    if (Directory.Exists(dir))
                        throw new IOException("A document named " + title + " exists.");
                    Directory.CreateDirectory(dir);
                }
                string target = null;
                foreach (var source in sources)
                {
                    target = Path.Combine(dir, source.Extension.Length == 0 ? source.Title : source.Title + "." + source.Extension);
                    File.Copy(source.SourceFilePath, target);
                }
                Refresh();
                var created = objects[ids[singleFile ? target : dir]];
                created.CheckedOut = !checkIn;
                return Snapshot(created);
            }
        }

        internal ValueListItem CreateFolder(int parentId, string name)
        {
            lock (this)
            {
                Refresh();
                var path = Path.Combine(FolderPath(parentId), name);
                Directory.CreateDirectory(path);
                Refresh();
                return folders[ids[path]];
            }
        }

        /// <summary>
        /// The file's path below the vault, with backslashes: its document's folders and its name.
        /// </summary>
        internal string RelativePath(int objectId, int fileId)
        {
            lock (this)
            {
                var file = objects[objectId].Files.First(f => ids[f] == fileId);
                var folder = FolderPath(objects[objectId].FolderId);
                var below = folder.Length > root.Length ? folder.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '\\') + "\\" : "";
                return below + Path.GetFileName(file);
            }
        }

        private string FolderPath(int folderId)
        {
            if (folderId == 0)
                return root;
            if (!folders.ContainsKey(folderId))
                throw new ArgumentException("No traditional folder with the id " + folderId);
            return paths[folderId];
        }

        private int Id(string path)
        {
            if (!ids.TryGetValue(path, out var id))
            {
                id = ids.Count + 1;
                ids.Add(path, id);
                paths.Add(id, path);
            }
            return id;
        }

        private void Refresh()
        {
            folders.Clear();
            foreach (var o in objects.Values)
                o.Deleted = true;
            Scan(root, 0);
        }

        private void Scan(string dir, int folderId)
        {
            foreach (var file in Directory.GetFiles(dir))
                Add(file, folderId, new[] { file });
            foreach (var sub in Directory.GetDirectories(dir))
            {
                if (sub.EndsWith(MultiFileSuffix, StringComparison.OrdinalIgnoreCase))
                {
                    Add(sub, folderId, Directory.GetFiles(sub).OrderBy(f => f, StringComparer.Ordinal).ToArray());
                    continue;
                }
                var id = Id(sub);
                folders.Add(id, new ValueListItemClass { ID = id, Name = Path.GetFileName(sub), HasParent = folderId != 0, ParentID = folderId });
                Scan(sub, id);
            }
        }

        private void Add(string path, int folderId, string[] files)
        {
            var id = Id(path);
            if (!objects.TryGetValue(id, out var o))
                objects.Add(id, o = new StoredObject { ID = id, Path = path });
            o.FolderId = folderId;
            o.Files = files;
            o.Deleted = false;
            foreach (var file in files)
                Id(file);
        }

        private ObjectVersion Snapshot(StoredObject o)
        {
            var files = new ObjectFiles();
            foreach (var file in o.Files)
                files.Add(-1, new ObjectFile(ids[file], file));
            bool singleFile = o.Files.Length == 1 && o.Files[0] == o.Path;
            var name = singleFile ? Path.GetFileName(o.Path) : Path.GetFileNameWithoutExtension(o.Path);
            return new ObjectVersion(new ObjVer { ObjID = new ObjID { ID = o.ID } }, o.CheckedOut, singleFile, name, files);
        }

        internal class StoredObject
        {
            public int ID;
            public string Path;
            public int FolderId;
            public string[] Files;
            public bool Deleted;
            public bool CheckedOut;
        }
    }
}
