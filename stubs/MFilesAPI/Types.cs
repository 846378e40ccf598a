// Stand-in for the M-Files client COM API: objects, files, value lists, property values, search conditions and enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MFilesAPI
{
    /// <summary>
    /// The API's collections: Add(-1, item) appends, Add(index, item) inserts.
    /// </summary>
    public class MFCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        public int Count => items.Count;

        public void Add(int index, T item)
        {
            items.Insert(index < 0 ? items.Count : index, item);
        }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class ObjID
    {
        public int ID { get; set; }
    }

    public class ObjVer
    {
        public ObjID ObjID { get; set; }
    }

    public class ObjectVersionAndProperties
    {
        internal ObjectVersionAndProperties(Vault vault, ObjectVersion versionData)
        {
            Vault = vault;
            VersionData = versionData;
        }

        public Vault Vault { get; }
        public ObjectVersion VersionData { get; }
    }

    /// <summary>
    /// A document as it was when it was read. Check-outs are kept per process, so each one is this
    /// user's on this computer.
    /// </summary>
    public class ObjectVersion
    {
        private readonly string name;

        internal ObjectVersion(ObjVer objVer, bool checkedOut, bool singleFile, string name, ObjectFiles files)
        {
            ObjVer = objVer;
            ObjectCheckedOut = checkedOut;
            SingleFile = singleFile;
            this.name = name;
            Files = files;
        }

        public ObjVer ObjVer { get; }
        public bool ObjectCheckedOut { get; }
        /// <summary>
        /// The stub makes this the same as ObjectCheckedOut. In M-Files it is true only when the
        /// check-out belongs to the current user on this computer.
        /// </summary>
        public bool ObjectCheckedOutToThisUserOnThisComputer => ObjectCheckedOut;
        /// <summary>
        /// The stub gives the Windows user name for any checked-out object, whereas M-Files gives
        /// the vault user who holds the check-out.
        /// </summary>
        public string CheckedOutToUserName => ObjectCheckedOut ? Environment.UserName : string.Empty;
        public bool SingleFile { get; }
        public ObjectFiles Files { get; }
        public DateTime LastModifiedUtc => Files.Select(f => f.LastWriteTimeUtc).DefaultIfEmpty().Max();

        public string GetNameForFileSystem(bool withoutExtension)
        {
            return withoutExtension ? Path.GetFileNameWithoutExtension(name) : name;
        }
    }

    public class ObjectFiles : MFCollection<ObjectFile>
    {
        /// <summary>
        /// Throws when no file has the name (any case).
        /// </summary>
        public ObjectFile GetObjectFileByNameForFileSystem(string name)
        {
            return this.First(f => f.GetNameForFileSystem().Equals(name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ObjectFile
    {
        private readonly string localPath;

        internal ObjectFile(int id, string localPath)
        {
            ID = id;
            this.localPath = localPath;
        }

        public int ID { get; }
        public DateTime LastWriteTimeUtc => File.GetLastWriteTimeUtc(localPath);

        public string GetNameForFileSystem()
        {
            return Path.GetFileName(localPath);
        }
    }

    public class ObjectSearchResults : MFCollection<ObjectVersion>
    {
    }

    public class ValueList
    {
        public int ID { get; set; }
    }

    public interface ValueListItem
    {
        int ID { get; }
        string Name { get; set; }
        bool HasParent { get; set; }
        int ParentID { get; set; }
    }

    public class ValueListItemClass : ValueListItem
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool HasParent { get; set; }
        public int ParentID { get; set; }
    }

    public class ValueListItems : MFCollection<ValueListItem>
    {
    }

    public class TypedValue
    {
        internal object Value { get; private set; }

        public void SetValue(MFDataType dataType, object value)
        {
            // The stub ignores the data type and keeps the value as passed, whereas M-Files stores
            // it as a value of the given type.
            Value = value;
        }
    }

    public class PropertyValueClass
    {
        public int PropertyDef { get; set; }
        public TypedValue TypedValue { get; } = new TypedValue();
    }

    public class PropertyValuesClass : MFCollection<PropertyValueClass>
    {
        internal object ValueOf(MFBuiltInPropertyDef propertyDef)
        {
            return this.First(p => p.PropertyDef == (int)propertyDef).TypedValue.Value;
        }
    }

    public class SourceObjectFileClass
    {
        public string SourceFilePath { get; set; }
        public string Title { get; set; }
        public string Extension { get; set; }
    }

    public class SourceObjectFilesClass : MFCollection<SourceObjectFileClass>
    {
    }

    /// <summary>
    /// What a condition looks at: a property (only the traditional folder is kept) or a status
    /// (only deleted is kept).
    /// </summary>
    public class Expression
    {
        private int? propertyDef;
        private MFStatusType? statusType;

        public void SetPropertyValueExpression(int propertyDef, MFParentChildBehavior parentChildBehavior, object dataFunctionCall)
        {
            this.propertyDef = propertyDef;
        }

        public void SetStatusValueExpression(MFStatusType statusType, object dataFunctionCall)
        {
            this.statusType = statusType;
        }

        internal object ValueOf(VaultStore.StoredObject o)
        {
            if (statusType == MFStatusType.MFStatusTypeDeleted)
                return o.Deleted;
            if (propertyDef == (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefTraditionalFolder)
                return o.FolderId;
            return null;
        }
    }

    public class SearchConditionClass
    {
        private Expression expression;
        private TypedValue typedValue;

        public MFConditionType ConditionType { get; set; }

        public void Set(Expression expression, MFConditionType conditionType, TypedValue typedValue)
        {
            this.expression = expression;
            ConditionType = conditionType;
            this.typedValue = typedValue;
        }

        internal bool Matches(VaultStore.StoredObject o)
        {
            // ConditionType is stored but never read here, so every condition tests equality,
            // whereas M-Files applies the condition type that was set.
            return Equals(expression.ValueOf(o), typedValue.Value);
        }
    }

    public class SearchConditionsClass : MFCollection<SearchConditionClass>
    {
    }

    public enum MFBuiltInObjectType
    {
        MFBuiltInObjectTypeDocument
    }

    public enum MFBuiltInPropertyDef
    {
        MFBuiltInPropertyDefNameOrTitle,
        MFBuiltInPropertyDefClass,
        MFBuiltInPropertyDefTraditionalFolder
    }

    public enum MFBuiltInValueList
    {
        MFBuiltInValueListTraditionalFolders
    }

    public enum MFDataType
    {
        MFDatatypeText,
        MFDatatypeBoolean,
        MFDatatypeLookup
    }

    public enum MFConditionType
    {
        MFConditionTypeEqual
    }

    public enum MFStatusType
    {
        MFStatusTypeDeleted
    }

    public enum MFParentChildBehavior
    {
        MFParentChildBehaviorNone
    }

    public enum MFSearchFlags
    {
        MFSearchFlagNone
    }

    public enum MFExternalDBRefreshType
    {
        MFExternalDBRefreshTypeNone
    }

    public enum MFLatestSpecificBehavior
    {
        MFLatestSpecificBehaviorLatest
    }
}
