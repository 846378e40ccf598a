/*
 * Tests MagiCreateHandler.EditProduct by writing or deleting the Directory registry value before
 * each call, then checking the result code for a real product, a missing one, no Directory value
 * and a folder without the editor.
 */
using System;
using System.IO;
using AlbeTor.MagiCreate;
using Microsoft.Win32;
using Xunit;

namespace AlbeTor.Tests
{
    public class MagiCreateTests : IDisposable
    {
        private const string Key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Welvidor Oy\\MagiCreate";
        /// <summary>
        /// The success case expects the editor in the test output folder; only a trailing '/' is
        /// trimmed.
        /// </summary>
        private readonly string editorDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
        /// <summary>
        /// GetTempFileName creates an empty file, so the product exists; Dispose deletes it along
        /// with the registry value.
        /// </summary>
        private readonly string product = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(product);
            Registry.LocalMachine.OpenSubKey("SOFTWARE\\Welvidor Oy\\MagiCreate", true)?.DeleteValue("Directory", false);
        }

        private static EditProductResult Edit(string directory, string productPath)
        {
            // A null directory removes the value instead of writing it, which gives the
            // missing-value case.
            if (directory == null) Registry.LocalMachine.OpenSubKey("SOFTWARE\\Welvidor Oy\\MagiCreate", true)?.DeleteValue("Directory", false);
            else Registry.SetValue(Key, "Directory", directory);
            return new MagiCreateHandler().EditProduct(productPath);
        }

        [Fact]
        public void EditProductHandsTheProductToTheEditor()
        {
            Assert.Equal(EditProductResult.Success, Edit(editorDir, product));
        }

        [Fact]
        public void EditProductFailures()
        {
            Assert.Equal(EditProductResult.Cancel, Edit(editorDir, product + ".missing"));
            Assert.Equal(EditProductResult.CommunicationError, Edit(null, product));
            Assert.Equal(EditProductResult.OpenChannelError, Edit(Path.GetTempPath(), product));
        }
    }
}
