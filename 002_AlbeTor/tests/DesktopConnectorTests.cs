/*
 * Tests the connector Service over a real folder tree built in a new temporary folder for each
 * test, with the workspace variable pointing at that tree. A file under root/outside lies beside
 * the workspace, not in it. One test walks a file through locking, local state, naming, upward
 * search and copying. The others point the variable at a missing folder, or use missing files,
 * folders and unlocked files, and check the failure value that each call returns.
 */
using System;
using System.IO;
using AlbeTor.AdeskDesktopConnector;
using Autodesk.DesktopConnector.API;
using Xunit;

namespace AlbeTor.Tests
{
    /// <summary>
    /// Job 3: files in Autodesk Desktop Connector, over a workspace folder made here (drives Docs and Other).
    /// </summary>
    public class DesktopConnectorTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per instance; xUnit makes one instance per test, so tests never share
        /// files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "adc-" + Guid.NewGuid().ToString("N"));
        private readonly string workspace, sub, part, start, top, outsideFolder, outsideFile;

        public DesktopConnectorTests()
        {
            workspace = Path.Combine(root, "workspace");
            sub = Path.Combine(workspace, "Docs", "ProjA", "Sub");
            part = Path.Combine(sub, "part.txt");
            start = Path.Combine(sub, "start.txt");
            top = Path.Combine(workspace, "Docs", "top.cfg");
            outsideFolder = Path.Combine(root, "outside");
            outsideFile = Path.Combine(outsideFolder, "drawing.txt");
            // Docs/ProjA/Sub holds part.txt and start.txt, Docs holds top.cfg, Other starts empty,
            // and outside sits beside the workspace rather than in it.
            Directory.CreateDirectory(sub);
            Directory.CreateDirectory(Path.Combine(workspace, "Other"));
            Directory.CreateDirectory(outsideFolder);
            // Each file's text is its own name; for example, part.txt contains "part.txt".
            foreach (var file in new[] { part, start, top, outsideFile })
                File.WriteAllText(file, Path.GetFileName(file));
            // Set last, once the tree exists; Dispose clears it before deleting the tree.
            Environment.SetEnvironmentVariable(DesktopConnectorService.WorkspaceVariable, workspace);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(DesktopConnectorService.WorkspaceVariable, null);
            Directory.Delete(root, true);
        }

        [Fact]
        public void WorksWithAFileInTheWorkspace()
        {
            // Membership goes by location: part lies under the workspace, while outsideFile lies
            // beside it.
            Assert.True(Service.IsFileInWorkspace(part));
            Assert.False(Service.IsFileInWorkspace(outsideFile));

            // A lock cycle: the properties report the lock, the current user name as owner and the
            // first folder below the workspace as the drive; after unlocking, LockedBy is an empty
            // string rather than null.
            Assert.Equal(LockState.Unlocked, Service.GetLockState(part));
            Assert.True(Service.LockFile(part));
            Assert.Equal(LockState.Locked, Service.GetLockState(part));
            var properties = Service.GetFileProperties(part);
            Assert.Equal(LockState.Locked, properties.FileLockState);
            Assert.Equal(Service.LocalState.Cached, properties.FileLocalState);
            Assert.Equal("Cached", properties.Status);
            Assert.Equal(Environment.UserName, properties.LockedBy);
            Assert.Equal("Docs", properties.DriveName);
            Assert.True(Service.UnlockFile(part));
            Assert.Equal(LockState.Unlocked, Service.GetLockState(part));
            Assert.Equal(string.Empty, Service.GetFileProperties(part).LockedBy);

            // A write time five minutes ahead makes the file read as Modified; SyncFile brings it
            // back to Cached.
            File.SetLastWriteTimeUtc(part, DateTime.UtcNow.AddMinutes(5));
            Assert.Equal(Service.LocalState.Modified, Service.GetFileLocalState(part));
            Assert.True(Service.SyncFile(part));
            Assert.Equal(Service.LocalState.Cached, Service.GetFileLocalState(part));

            // The drive is the first folder below the workspace and the relative name starts with
            // it; LastModifiedDate matches the local-time write time.
            Assert.Equal("Docs", Service.GetDriveName(part));
            Assert.Equal(Path.Combine("Docs", "ProjA", "Sub", "part.txt"), Service.GetRelativeFilePathName(part));
            Assert.Equal(File.GetLastWriteTime(part), Service.LastModifiedDate(part));
            Assert.True(Service.FileExists(part));
            Assert.False(Service.FileExists(Path.Combine(sub, "missing.txt")));

            // The search starts in start's folder and climbs: TOP.cfg matches top.cfg two levels
            // up regardless of case, and the path comes back with the case found on disk; part.txt
            // is found in the first folder searched.
            Assert.Equal(top, Service.FindFileInSpecifiedOrUpperFolders(start, "TOP.cfg"));
            Assert.Equal(part, Service.FindFileInSpecifiedOrUpperFolders(start, "part.txt"));
            Assert.Null(Service.FindFileInSpecifiedOrUpperFolders(start, "none.cfg"));

            // With the third argument true, sub is a folder to copy into, so the file keeps its
            // name; the new copy reads as Cached.
            var copy = Service.CopyFileW(outsideFile, sub, true, true, false);
            Assert.Equal(Path.Combine(sub, "drawing.txt"), copy);
            Assert.True(Service.FileExists(copy));
            Assert.Equal(Service.LocalState.Cached, Service.GetFileLocalState(copy));
            // With the fourth argument true, an existing target makes the copy fail with null;
            // with it false, the newer source overwrites the target and the same path comes back.
            Assert.Null(Service.CopyFileW(outsideFile, sub, true, true, false));
            File.WriteAllText(outsideFile, "newer");
            Assert.Equal(copy, Service.CopyFileW(outsideFile, sub, true, false, false));
            Assert.Equal("newer", File.ReadAllText(copy));
            // With the fifth argument true, the copy creates the missing New folder.
            var inNewFolder = Path.Combine(sub, "New", "drawing.txt");
            Assert.Equal(inNewFolder, Service.CopyFileW(outsideFile, Path.GetDirectoryName(inNewFolder), true, true, true));
            // A copy from the workspace to a target outside it is refused and writes nothing.
            Assert.Null(Service.CopyFileW(part, outsideFolder, true, true, false));
            Assert.False(File.Exists(Path.Combine(outsideFolder, "part.txt")));
        }

        [Fact]
        public void WithoutAWorkspaceEveryCallFails()
        {
            // The variable changes after the constructor set it, so this test relies on the
            // service reading it again on each call; the folder it names does not exist.
            Environment.SetEnvironmentVariable(DesktopConnectorService.WorkspaceVariable, Path.Combine(root, "missing"));
            Assert.False(Service.IsFileInWorkspace(part));
            Assert.False(Service.FileExists(part));
            Assert.False(Service.LockFile(part));
            Assert.False(Service.UnlockFile(part));
            // Without a workspace, GetLockState answers Locked, the local state is NotApplicable,
            // the name calls hand back the input path and LastModifiedDate gives
            // default(DateTime).
            Assert.Equal(LockState.Locked, Service.GetLockState(part));
            Assert.Equal(Service.LocalState.NotApplicable, Service.GetFileLocalState(part));
            Assert.Null(Service.GetFileProperties(part));
            Assert.False(Service.SyncFile(part));
            Assert.Equal(part, Service.GetDriveName(part));
            Assert.Equal(part, Service.GetRelativeFilePathName(part));
            Assert.Equal(new DateTime(), Service.LastModifiedDate(part));
            // top.cfg still exists on disk, yet the search returns null once the workspace is
            // missing.
            Assert.Null(Service.FindFileInSpecifiedOrUpperFolders(start, "top.cfg"));
            Assert.Null(Service.CopyFileW(outsideFile, sub, true, true, false));
            Assert.False(File.Exists(Path.Combine(sub, "drawing.txt")));
        }

        [Fact]
        public void MissingItemsFoldersAndUnlockedFilesAreRefused()
        {
            // A workspace path with no file behind it gets the same answers as a missing
            // workspace: Locked and NotApplicable.
            var missing = Path.Combine(sub, "missing.txt");
            Assert.False(Service.LockFile(missing));
            Assert.Equal(LockState.Locked, Service.GetLockState(missing));
            Assert.Equal(Service.LocalState.NotApplicable, Service.GetFileLocalState(missing));
            Assert.False(Service.SyncFile(missing));
            // Locking is refused for a folder, and unlocking for a file that is not locked.
            Assert.False(Service.LockFile(sub));
            Assert.False(Service.UnlockFile(part));

            // With the third argument false the target is the full new path, so the copy is
            // renamed, and its drive is the folder it lands in.
            var renamed = Path.Combine(workspace, "Other", "renamed.txt");
            Assert.Equal(renamed, Service.CopyFileW(outsideFile, renamed, false, true, false));
            Assert.Equal("Other", Service.GetDriveName(renamed));
            // The same refusal as before when the outside target is given as a file path instead
            // of a folder.
            Assert.Null(Service.CopyFileW(part, Path.Combine(outsideFolder, "part.txt"), false, true, false));
        }
    }
}
