/*
 * Tests the vault Service, which maps paths of the form Q:\Designs\... onto a local folder named
 * by three environment variables. Each test first builds a new vault folder with NewVault and then
 * works only with vault paths. The first test covers existence checks, check-out and check-in,
 * names, times, folder creation, and copying one file or several files into one document. The
 * second checks the false, null, default or unchanged value that each call gives on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlbeTor.MFiles;
using Xunit;
using State = AlbeTor.MFiles.Service.FileProperties.CheckoutState;

namespace AlbeTor.Tests
{
    public class MFilesTests
    {
        /// <summary>
        /// Each path is drive letter, vault name, then the path inside the vault folder; Missing
        /// names a file that is never created.
        /// </summary>
        private const string Setup = @"Q:\Designs\Projects\a001\setup.dat";
        private const string Bolt = @"Q:\Designs\Projects\a001\parts\bolt.txt";
        private const string Missing = @"Q:\Designs\Projects\a001\missing.dat";

        /// <summary>
        /// Vault "Designs" on drive Q over a new local folder holding Projects\a001\setup.dat and
        /// Projects\a001\parts\bolt.txt.
        /// </summary>
        private static string NewVault()
        {
            // A new folder per call, so the two tests never see each other's files.
            var folder = Path.Combine(Path.GetTempPath(), "mfiles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Projects", "a001", "parts"));
            File.WriteAllText(Path.Combine(folder, "Projects", "a001", "setup.dat"), "setup");
            File.WriteAllText(Path.Combine(folder, "Projects", "a001", "parts", "bolt.txt"), "bolt");
            // The drive letter and vault name must match the first two parts of the path
            // constants; the rest of each path is resolved under the folder.
            Environment.SetEnvironmentVariable("MFILES_DRIVE_LETTER", "Q");
            Environment.SetEnvironmentVariable("MFILES_VAULT_NAME", "Designs");
            Environment.SetEnvironmentVariable("MFILES_VAULT_FOLDER", folder);
            return folder;
        }

        /// <summary>
        /// Makes a file outside the vault, alone in its own new temporary folder, holding its own
        /// name as text.
        /// </summary>
        private static string Source(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), "mfiles-src-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, name);
            return path;
        }

        [Fact]
        public void WorksWithFilesInTheVault()
        {
            var folder = NewVault();
            // A fixed UTC time that LastModifiedUtc must return exactly.
            var boltWritten = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(Path.Combine(folder, "Projects", "a001", "parts", "bolt.txt"), boltWritten);

            Assert.True(Service.FileExists(Setup));
            Assert.False(Service.FileExists(Missing));
            // The same path under drive C: is unknown, because the drive letter has to match.
            Assert.False(Service.FileExists(@"C:\Designs\Projects\a001\setup.dat"));
            Assert.True(Service.FilePathExists(@"Q:\Designs\Projects\a001\parts"));
            Assert.False(Service.FilePathExists(@"Q:\Designs\Projects\b002"));
            Assert.False(Service.FilePathExists(@"C:\Designs\Projects\a001"));

            // Check-out and check-in change only the file named, so setup.dat stays NotCheckedOut.
            Assert.True(Service.CheckOutFile(Bolt));
            Assert.Equal(State.CheckedOutByMe, Service.GetFileCheckoutState(Bolt));
            Assert.Equal(State.NotCheckedOut, Service.GetFileCheckoutState(Setup));
            var props = Service.GetFileProperties(Bolt);
            // The properties carry the state, the current user name as owner and the vault name as
            // the drive.
            Assert.Equal((State.CheckedOutByMe, Environment.UserName, "Designs"), (props.FileCheckoutState, props.CheckedOutBy, props.DriveName));
            Assert.True(Service.CheckInFile(Bolt));
            Assert.Equal(State.NotCheckedOut, Service.GetFileCheckoutState(Bolt));

            Assert.Equal("Designs", Service.GetDriveName(Setup));
            // With these flags the path comes back unchanged.
            Assert.Equal(Bolt, Service.ConvertFilePathName(Bolt, true, false));
            Assert.Equal(boltWritten, Service.LastModifiedUtc(Bolt));
            // An existing folder and the vault root are returned as given, and the root keeps its
            // trailing backslash.
            Assert.Equal(@"Q:\Designs\Projects\a001", Service.CreateDirectoryW(@"Q:\Designs\Projects\a001"));
            Assert.Equal(@"Q:\Designs\", Service.CreateDirectoryW(@"Q:\Designs\"));

            // One source: one single-file document and its path.
            Assert.Equal(@"Q:\Designs\Projects\a001\parts\nut.txt", Service.CopyFileW(Source("nut.txt"), @"Q:\Designs\Projects\a001\parts", true, true, false));
            // The file lands in the matching local folder with the source's text.
            Assert.Equal("nut.txt", File.ReadAllText(Path.Combine(folder, "Projects", "a001", "parts", "nut.txt")));
            Assert.True(Service.FileExists(@"Q:\Designs\Projects\a001\parts\nut.txt"));

            // Several sources: one multi-file document, a path per file; each file keeps its own time.
            var step = Source("washer.step");
            // Placed beside washer.step in the same source folder, so both files share the base
            // name washer.
            var pdf = Path.Combine(Path.GetDirectoryName(step), "washer.pdf");
            File.WriteAllText(pdf, "drawing");
            // The paths come back as pdf then step, not in the order the sources were given.
            var paths = Service.CopyFiles(new List<string> { step, pdf }, @"Q:\Designs\Projects", true, true, false);
            Assert.Equal(new[] { @"Q:\Designs\Projects\washer.pdf", @"Q:\Designs\Projects\washer.step" }, paths);
            // Locally the document's files sit in a washer.mfd folder under Projects, while their
            // vault paths list them straight under Projects; setting the pdf's time there changes
            // only its own LastModifiedUtc.
            File.SetLastWriteTimeUtc(Path.Combine(folder, "Projects", "washer.mfd", "washer.pdf"), boltWritten);
            Assert.Equal(boltWritten, Service.LastModifiedUtc(@"Q:\Designs\Projects\washer.pdf"));
            Assert.NotEqual(boltWritten, Service.LastModifiedUtc(@"Q:\Designs\Projects\washer.step"));
            // Checking out one file of the document checks out the whole document, so the pdf
            // reads as CheckedOutByMe too.
            Assert.True(Service.CheckOutFile(@"Q:\Designs\Projects\washer.step"));
            Assert.Equal(State.CheckedOutByMe, Service.GetFileCheckoutState(@"Q:\Designs\Projects\washer.pdf"));
        }

        [Fact]
        public void FailuresGiveFalseNullOrTheInput()
        {
            // The returned folder is unused here; the call is needed for the environment variables
            // it sets.
            NewVault();
            // Check-in needs a prior check-out, and a second check-out of the same file fails.
            Assert.False(Service.CheckInFile(Setup));
            Assert.True(Service.CheckOutFile(Setup));
            Assert.False(Service.CheckOutFile(Setup));
            Assert.False(Service.CheckOutFile(Missing));
            Assert.False(Service.CheckInFile(Missing));

            // A missing file reads as NotCheckedOut instead of failing, and ConvertFilePathName
            // hands back the input.
            Assert.Equal(State.NotCheckedOut, Service.GetFileCheckoutState(Missing));
            Assert.Null(Service.GetFileProperties(Missing));
            Assert.Null(Service.GetDriveName(Missing));
            Assert.Equal(default(DateTime), Service.LastModifiedUtc(Missing));
            Assert.Equal(Missing, Service.ConvertFilePathName(Missing, true, false));

            // An empty source list gives null rather than an empty list.
            Assert.Null(Service.CopyFiles(new List<string>(), @"Q:\Designs\Projects", true, false, false));
            // b002 does not exist and the last argument is false, so nothing is copied; a target
            // on drive C: is outside the vault and also gives null.
            Assert.Null(Service.CopyFileW(Source("nut.txt"), @"Q:\Designs\Projects\b002", true, false, false));
            Assert.Null(Service.CopyFileW(Source("nut.txt"), @"C:\Designs\Projects", true, false, false));
            Assert.Null(Service.CreateDirectoryW(@"C:\Designs\Projects\b002"));
        }
    }
}
