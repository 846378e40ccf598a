// Stand-in for Autodesk.DesktopConnector.API: the results, items and drives that DesktopConnectorService hands out.
using System;
using System.Collections.Generic;

namespace Autodesk.DesktopConnector.API
{
    public class ApiException : Exception
    {
        public ApiException(string message) : base(message) { }
    }

    public enum Result { Success, NotInWorkspace, NotFound }

    public enum LockState { Unlocked, Locked }

    public enum LockResult { Success, NotLockable, NotLocked }

    public sealed class ItemId
    {
        internal ItemId(Guid id) { Id = id; }
        public Guid Id { get; }
        public override bool Equals(object obj) => obj is ItemId other && other.Id == Id;
        public override int GetHashCode() => Id.GetHashCode();
        public override string ToString() => Id.ToString();
    }

    public class Item
    {
        public ItemId Id { get; internal set; }
        public Guid DriveId { get; internal set; }
        public string ItemName { get; internal set; }
        /// <summary>The path below the drive folder.</summary>
        public string RelativePath { get; internal set; }
        /// <summary>The full local path.</summary>
        public string WorkspacePath { get; internal set; }
        public bool IsFolder { get; internal set; }
        public DateTime LastModifiedDate { get; internal set; }
    }

    public class Drive
    {
        public Guid Id { get; internal set; }
        public string Name { get; internal set; }
        public string DisplayName { get; internal set; }
        public string FriendlyName { get; internal set; }
    }

    public class WorkspacePathToItemResult
    {
        public string Path { get; internal set; }
        public Result Result { get; internal set; }
        public Item Item { get; internal set; }
    }

    public class LockResponse
    {
        public LockResult Result { get; internal set; }
        /// <summary>The stand-in locks at once, never in the background.</summary>
        public bool IsComplete() => true;
    }

    public class LockStatus
    {
        public ItemId ItemId { get; internal set; }
        public LockState State { get; internal set; }
    }

    public class LockStatusResponse
    {
        public Result Result { get; internal set; }
        public List<LockStatus> Status { get; } = new List<LockStatus>();
        public bool IsComplete() => true;
    }

    public class CommandResult
    {
        public bool IsSuccess { get; internal set; }
    }

    public class PropertyValue
    {
        public string PropertyDefinitionId { get; internal set; }
        public string Name { get; internal set; }
        public string DisplayName { get; internal set; }
        public object Value { get; internal set; }
        public object DisplayValue { get; internal set; }
    }

    public class PropertyValues
    {
        public List<PropertyValue> Values { get; } = new List<PropertyValue>();
    }
}
