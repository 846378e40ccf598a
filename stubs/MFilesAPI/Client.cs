// Stand-in for the M-Files client COM API: the client application, vault connection, vault and its operations.
using System;
using System.IO;
using System.Linq;

namespace MFilesAPI
{
    public interface MFilesClientApplication
    {
        string GetDriveLetter();
        VaultConnection GetVaultConnection(string vaultName);
        ObjectVersionAndProperties FindObjectVersionAndProperties(string path, bool updateFromServer);
    }

    /// <summary>
    /// One vault, MFILES_VAULT_NAME, kept in the local folder MFILES_VAULT_FOLDER and seen as
    /// MFILES_DRIVE_LETTER:\VaultName\... The settings are read on every call.
    /// </summary>
    public class MFilesClientApplicationClass : MFilesClientApplication
    {
        public string GetDriveLetter()
        {
            return Setting("MFILES_DRIVE_LETTER");
        }

        public VaultConnection GetVaultConnection(string vaultName)
        {
            var name = Setting("MFILES_VAULT_NAME");
            if (!name.Equals(vaultName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("No vault connection named " + vaultName);
            return new VaultConnection(new Vault(name, GetDriveLetter(), VaultStore.Get(Setting("MFILES_VAULT_FOLDER"))));
        }

        /// <summary>
        /// Resolves "X:\Vault\Folder\...\file" through the traditional folders to the object holding
        /// that file; null when there is none, an exception when the path is not in this drive.
        /// </summary>
        public ObjectVersionAndProperties FindObjectVersionAndProperties(string path, bool updateFromServer)
        {
            var parts = path.Split('\\', '/');
            if (parts.Length < 3 || !parts[0].Equals(GetDriveLetter() + ":", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Not a path in the M-Files drive: " + path);
            var vault = GetVaultConnection(parts[1]).BindToVault(IntPtr.Zero, false, true);
            var version = vault.Store.Find(parts.Skip(2).ToArray());
            return version == null ? null : new ObjectVersionAndProperties(vault, version);
        }

        private static string Setting(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException("The setting " + name + " is not set.");
            return value;
        }
    }

    public class VaultConnection
    {
        private readonly Vault vault;

        internal VaultConnection(Vault vault)
        {
            this.vault = vault;
        }

        public Vault BindToVault(IntPtr parentWindow, bool canLogIn, bool returnNullIfCancelledByUser)
        {
            return vault;
        }
    }

    public class Vault
    {
        internal Vault(string name, string driveLetter, VaultStore store)
        {
            Name = name;
            DriveLetter = driveLetter;
            Store = store;
        }

        public string Name { get; }
        internal string DriveLetter { get; }
        internal VaultStore Store { get; }

        public VaultObjectOperations ObjectOperations => new VaultObjectOperations { Vault = this };
        public VaultObjectFileOperations ObjectFileOperations => new VaultObjectFileOperations { Vault = this };
        public VaultValueListOperations ValueListOperations => new VaultValueListOperations();
        public VaultValueListItemOperations ValueListItemOperations => new VaultValueListItemOperations { Vault = this };
        public VaultObjectSearchOperations ObjectSearchOperations => new VaultObjectSearchOperations { Vault = this };
    }

    /// <summary>
    /// The vault an operations object works on.
    /// </summary>
    public abstract class VaultOperations
    {
        internal Vault Vault { get; set; }
    }

    public class VaultObjectOperations : VaultOperations
    {
        public ObjectVersion CheckOut(ObjID objID)
        {
            return Vault.Store.SetCheckedOut(objID.ID, true);
        }

        public ObjectVersion CheckIn(ObjVer objVer)
        {
            return Vault.Store.SetCheckedOut(objVer.ObjID.ID, false);
        }

        /// <summary>
        /// Writes the source files into the traditional folder given in the properties: one file for a
        /// single-file document, a folder "Title.mfd" holding them for a multi-file one.
        /// </summary>
        public ObjectVersionAndProperties CreateNewObjectEx(int objectType, PropertyValuesClass propertyValues, SourceObjectFilesClass sourceFiles, bool singleFile, bool checkIn, object accessControlList)
        {
            var version = Vault.Store.Create(
                (int)propertyValues.ValueOf(MFBuiltInPropertyDef.MFBuiltInPropertyDefTraditionalFolder),
                (string)propertyValues.ValueOf(MFBuiltInPropertyDef.MFBuiltInPropertyDefNameOrTitle),
                sourceFiles, singleFile, checkIn);
            return new ObjectVersionAndProperties(Vault, version);
        }
    }

    public class VaultObjectFileOperations : VaultOperations
    {
        /// <summary>
        /// This vault has no views: a file's path is always "X:\Vault\" plus its traditional folder's path.
        /// </summary>
        public string GetPathInDefaultViewEx(ObjID objID, int version, int fileID, int fileVersion, MFLatestSpecificBehavior latestSpecificBehavior, bool preferTraditionalFolderLocation, bool updateFromServer)
        {
            return Vault.DriveLetter + ":\\" + Vault.Name + "\\" + Vault.Store.RelativePath(objID.ID, fileID);
        }
    }

    public class VaultValueListOperations
    {
        public ValueList GetBuiltInValueList(int valueList)
        {
            return new ValueList { ID = valueList };
        }
    }

    /// <summary>
    /// The only value list kept is the traditional folders: the local folder's sub-folders.
    /// </summary>
    public class VaultValueListItemOperations : VaultOperations
    {
        public ValueListItems GetValueListItems(int valueList, bool updateFromServer, MFExternalDBRefreshType refreshType)
        {
            var items = new ValueListItems();
            foreach (var folder in Vault.Store.Folders())
                items.Add(-1, folder);
            return items;
        }

        public ValueListItem AddValueListItem(int valueList, ValueListItem item, bool administrative)
        {
            return Vault.Store.CreateFolder(item.HasParent ? item.ParentID : 0, item.Name);
        }
    }

    public class VaultObjectSearchOperations : VaultOperations
    {
        public ObjectSearchResults SearchForObjectsByConditions(SearchConditionsClass conditions, MFSearchFlags searchFlags, bool sortResults)
        {
            var results = new ObjectSearchResults();
            foreach (var version in Vault.Store.Search(o => conditions.All(c => c.Matches(o))))
                results.Add(-1, version);
            return results;
        }
    }
}
