/*
 * Tests the service over a working folder that Wrapper reads from an environment variable, with
 * static Wrapper properties choosing the logged-in user and what the dialogs return. The
 * constructor builds root/Proj/a.txt and root/Proj/Sub/b.txt plus a source file outside root, then
 * logs in as me. Dispose clears the registry switch, logs out, clears the dialog choices and
 * deletes everything. Tests switch users with LogIn to make check-outs by others. They also check
 * the refusals and null results for a disabled integration, foreign check-outs, unknown paths and
 * cancelled dialogs.
 */
using System;
using System.IO;
using AlbeTor.BentleyProjectWise;
using MagiBPWWrapper;
using Microsoft.Win32;
using Xunit;
using State = AlbeTor.BentleyProjectWise.Service.FileProperties.CheckoutState;

namespace AlbeTor.Tests
{
    /// <summary>
    /// Job 4: files in Bentley ProjectWise, against the stand-in's data source over a working folder holding
    /// Proj\a.txt and Proj\Sub\b.txt. Paths are given in the service's Windows form.
    /// </summary>
    public class ProjectWiseTests : IDisposable
    {
        /// <summary>
        /// Writing 1 to this value turns the integration off; Dispose deletes it so that every test
        /// starts enabled.
        /// </summary>
        const string Key = "HKEY_CURRENT_USER\\Software\\Welvidor Oy\\BelviLix";
        const string DisableValue = "DisableBentleyProjectWiseIntegration";

        /// <summary>
        /// A new folder per instance; Wrapper's settings are static, so Dispose resets them after
        /// every test.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "pwtests-" + Guid.NewGuid().ToString("N"));
        readonly string root, a, b, sub, source;

        public ProjectWiseTests()
        {
            root = Path.Combine(dir, "pw");
            Directory.CreateDirectory(Path.Combine(root, "Proj", "Sub"));
            File.WriteAllText(Path.Combine(root, "Proj", "a.txt"), "a");
            File.WriteAllText(Path.Combine(root, "Proj", "Sub", "b.txt"), "b");
            // source sits in dir, beside root rather than in it, so copying it into a project
            // brings in a new file.
            source = Path.Combine(dir, "source.txt");
            File.WriteAllText(source, "new");
            // Set before W builds any path and before the first login.
            Environment.SetEnvironmentVariable(Wrapper.WorkingFolderSetting, root);
            a = W("Proj\\a.txt");
            b = W("Proj\\Sub\\b.txt");
            sub = W("Proj\\Sub");
            LogIn("me");
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Welvidor Oy\\BelviLix", true)) key?.DeleteValue(DisableValue, false);
            Wrapper.Logout();
            Wrapper.ChosenPath = null;
            Wrapper.ChosenPaths = null;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Joins with backslashes whatever separator root uses; for example, W("Proj\\a.txt") is
        /// root followed by \Proj\a.txt.
        /// </summary>
        string W(string relative) { return root + "\\" + relative; }

        /// <summary>
        /// Only logs out and sets the name; the user id of 0 in the disabled test shows that no
        /// login happens until a service call makes one.
        /// </summary>
        static void LogIn(string user)
        {
            Wrapper.Logout();
            Wrapper.LoginUser = user;
        }

        [Fact]
        public void WorksWithFilesInProjectWise()
        {
            // The sibling folder root + "2" begins with the same text as root, yet its file is
            // outside the workspace, so membership goes by folder, not by string prefix.
            Assert.True(Service.IsAvailable());
            Assert.True(Service.IsFileInWorkspace(b));
            Assert.False(Service.IsFileInWorkspace(root + "2\\Proj\\a.txt"));

            // Check-out states: not checked out, by me, by another user.
            Assert.Equal(State.NotCheckedOut, Service.GetFileCheckoutState(b));
            Assert.Equal(State.NotCheckedOut, Service.GetFileProperties(b).FileCheckoutState);
            // Checking out records the logged-in user as owner.
            Assert.True(Service.CheckOutFile(b));
            Assert.Equal(State.CheckedOutByMe, Service.GetFileCheckoutState(b));
            Assert.Equal("me", Service.GetFileProperties(b).CheckedOutBy);
            // While b is checked out by me, a local edit with a later write time still counts as
            // synced.
            Assert.True(Service.IsFileSynced(b));
            File.AppendAllText(Path.Combine(root, "Proj", "Sub", "b.txt"), " edited");
            File.SetLastWriteTime(Path.Combine(root, "Proj", "Sub", "b.txt"), DateTime.Now.AddMinutes(1));
            Assert.True(Service.IsFileSynced(b));
            // After check-in the file is synced again, and LastModified later reports the write
            // time set one minute ahead.
            Assert.True(Service.CheckInFile(b));
            Assert.Equal(State.NotCheckedOut, Service.GetFileCheckoutState(b));
            Assert.True(Service.IsFileSynced(b));
            // A check-out made as other, so seen as me, a is CheckedOutByOther with other as
            // owner.
            LogIn("other");
            Assert.True(Service.CheckOutFile(a));
            LogIn("me");
            Assert.Equal(State.CheckedOutByOther, Service.GetFileCheckoutState(a));
            Assert.Equal("other", Service.GetFileProperties(a).CheckedOutBy);

            // Synced until the local copy is written without a check-out.
            File.SetLastWriteTime(Path.Combine(root, "Proj", "Sub", "b.txt"), DateTime.Now.AddMinutes(2));
            Assert.False(Service.IsFileSynced(b));

            // The name matches regardless of case, starting in b's folder Sub and finding a.txt
            // one level up in Proj; the result is compared by content, not by path.
            string found = Service.FindFileInSpecifiedOrUpperFolders(b, "A.TXT");
            Assert.Equal("a.txt", Path.GetFileName(found));
            Assert.Equal(File.ReadAllText(Path.Combine(root, "Proj", "a.txt")), File.ReadAllText(found));
            // With true, false the path becomes relative to root; with false, true the full path
            // comes back.
            Assert.Equal("Proj\\Sub\\b.txt", Service.ConvertFilePathName(b, true, false));
            Assert.Equal(b, Service.ConvertFilePathName(b, false, true));
            // The time kept at check-in is the one-minute-ahead write time, not the later
            // two-minute one; the range allows ten seconds for the time elapsed since.
            DateTime checkedIn = Service.LastModified(b);
            Assert.InRange(checkedIn, DateTime.Now.AddMinutes(1).AddSeconds(-10), DateTime.Now.AddMinutes(1).AddSeconds(1));

            Assert.True(Service.FileExists(b));
            Assert.False(Service.FileExists(W("Proj\\c.txt")));
            Assert.True(Service.FilePathExists(sub));
            Assert.False(Service.FilePathExists(W("Proj\\Nope")));

            // Missing projects are created from the top down.
            Assert.Equal(W("Proj\\New1\\New2"), Service.CreateDirectoryW(W("Proj\\New1\\New2")));
            Assert.True(Directory.Exists(Path.Combine(root, "Proj", "New1", "New2")));
            Assert.True(Service.FilePathExists(W("Proj\\New1")));
            Assert.Equal(sub, Service.CreateDirectoryW(sub));

            // A copy becomes a new document, synced; an existing one is refused with failIfExists.
            string copy = Service.CopyFileW(source, W("Proj\\New3"), true, true, true);
            Assert.Equal("new", File.ReadAllText(Path.Combine(root, "Proj", "New3", "source.txt")));
            Assert.True(Service.FileExists(copy));
            Assert.True(Service.IsFileSynced(copy));
            Assert.Equal(State.NotCheckedOut, Service.GetFileCheckoutState(copy));
            Assert.Null(Service.CopyFileW(source, W("Proj\\New3"), true, true, true));
            File.WriteAllText(source, "newer");
            // With failIfExists false, the newer text overwrites the copy and the same path is
            // returned.
            Assert.Equal(copy, Service.CopyFileW(source, W("Proj\\New3"), true, false, true));
            Assert.Equal("newer", File.ReadAllText(Path.Combine(root, "Proj", "New3", "source.txt")));
            // With the third argument false, the target is the full new file path d.txt in Sub.
            Assert.True(Service.FileExists(Service.CopyFileW(source, W("Proj\\Sub\\d.txt"), false, true, false)));

            // Dialogs return the local paths of what was chosen.
            Wrapper.ChosenPath = b;
            Assert.Equal(b, Service.SelectFileDlg(IntPtr.Zero, W("Proj"), "Open", false, null));
            Wrapper.ChosenPath = W("Proj\\saved.txt");
            // A save dialog on a new name leaves an existing document behind, as FileExists shows.
            Assert.Equal(W("Proj\\saved.txt"), Service.SelectFileDlg(IntPtr.Zero, W("Proj"), "Save", true, "saved.txt"));
            Assert.True(Service.FileExists(W("Proj\\saved.txt")));
            // ChosenPaths serves the multi-select dialog, and the paths come back in the given
            // order.
            Wrapper.ChosenPaths = new[] { a, b };
            Assert.Equal(new[] { a, b }, Service.SelectFilesDlg(IntPtr.Zero, W("Proj"), "Open"));
            Wrapper.ChosenPath = sub;
            Assert.Equal(sub, Service.SelectFolderDlg(IntPtr.Zero, root, "Folder"));
            // New1 was created earlier in this test, so the folder dialog accepts it.
            Wrapper.ChosenPath = W("Proj\\New1");
            Assert.Equal(W("Proj\\New1"), Service.SelectFolderDlg(IntPtr.Zero, root, "Folder"));
        }

        [Fact]
        public void DisabledInRegistry_NotAvailableAndNoLogin()
        {
            // The switch is read at call time: with it set nothing logs in, so the current user id
            // stays 0.
            Registry.SetValue(Key, DisableValue, 1, RegistryValueKind.DWord);
            Assert.False(Service.IsAvailable());
            // Without a login the calls that need the data source fail.
            Assert.False(Service.FileExists(b));
            Assert.False(Service.CheckOutFile(b));
            Assert.Null(Service.SelectFolderDlg(IntPtr.Zero, root, "Folder"));
            Assert.Equal(0, Wrapper.aaApi_GetCurrentUserId());

            // DeleteValue without the false flag throws if the value is absent; once the value is
            // removed, availability and file access return without any new setup.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Welvidor Oy\\BelviLix", true)) key.DeleteValue(DisableValue);
            Assert.True(Service.IsAvailable());
            Assert.True(Service.FileExists(b));
        }

        [Fact]
        public void CheckoutRefusals()
        {
            // b is not checked out, so check-in fails.
            Assert.False(Service.CheckInFile(b));
            LogIn("other");
            Assert.True(Service.CheckOutFile(b));
            LogIn("me");
            // Another user's check-out blocks both my check-out and my check-in.
            Assert.False(Service.CheckOutFile(b));
            Assert.False(Service.CheckInFile(b));
            Assert.Equal(State.CheckedOutByOther, Service.GetFileCheckoutState(b));
            // A failed login leaves nobody to act for.
            LogIn(null);
            // With no user, the check-out is refused and a stays NotCheckedOut.
            Assert.False(Service.CheckOutFile(a));
            Assert.Equal(State.NotCheckedOut, Service.GetFileCheckoutState(a));
        }

        [Fact]
        public void UnknownPathsAndCancelledDialogs()
        {
            // Three kinds of unknown path: a missing file in a project, a file outside root, and a
            // real file directly in root that belongs to no project.
            string missing = W("Proj\\missing.txt"), outside = dir + "\\other\\x.txt";
            File.WriteAllText(Path.Combine(root, "top.txt"), "not in a project");
            // Each path gets false, NotCheckedOut, null or default(DateTime); ConvertFilePathName
            // gives null here rather than the input.
            foreach (string path in new[] { missing, outside, W("top.txt") })
            {
                Assert.False(Service.CheckOutFile(path));
                Assert.False(Service.CheckInFile(path));
                Assert.False(Service.IsFileSynced(path));
                Assert.Equal(State.NotCheckedOut, Service.GetFileCheckoutState(path));
                Assert.Null(Service.GetFileProperties(path));
                Assert.Null(Service.ConvertFilePathName(path, true, false));
                Assert.Equal(default(DateTime), Service.LastModified(path));
            }
            Assert.Null(Service.FindFileInSpecifiedOrUpperFolders(b, "missing.txt"));
            // A folder outside root is refused and is not made on disk either.
            Assert.Null(Service.CreateDirectoryW(dir + "\\other\\New"));
            Assert.False(Directory.Exists(Path.Combine(dir, "other")));
            // A missing source gives null even with folder creation allowed.
            Assert.Null(Service.CopyFileW(Path.Combine(dir, "none.txt"), sub, true, true, true));

            // A null choice acts as a cancelled dialog for open, save, multi-select and folder
            // alike.
            Wrapper.ChosenPath = null;
            Wrapper.ChosenPaths = null;
            Assert.Null(Service.SelectFileDlg(IntPtr.Zero, root, "Open", false, null));
            Assert.Null(Service.SelectFileDlg(IntPtr.Zero, root, "Save", true, "x.txt"));
            Assert.Null(Service.SelectFilesDlg(IntPtr.Zero, root, "Open"));
            Assert.Null(Service.SelectFolderDlg(IntPtr.Zero, root, "Folder"));
            // An empty selection, a selection with one missing file, a missing chosen file and a
            // missing chosen folder all give null; one bad path voids the whole multi-selection.
            Wrapper.ChosenPaths = new string[0];
            Assert.Null(Service.SelectFilesDlg(IntPtr.Zero, root, "Open"));
            Wrapper.ChosenPaths = new[] { a, missing };
            Assert.Null(Service.SelectFilesDlg(IntPtr.Zero, root, "Open"));
            Wrapper.ChosenPath = missing;
            Assert.Null(Service.SelectFileDlg(IntPtr.Zero, root, "Open", false, null));
            Wrapper.ChosenPath = W("Proj\\Nope");
            Assert.Null(Service.SelectFolderDlg(IntPtr.Zero, root, "Folder"));
        }
    }
}
