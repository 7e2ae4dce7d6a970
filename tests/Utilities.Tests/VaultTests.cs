/*
 * Round-trips a file through FileManager: it stores the file, copies it out to compare bytes,
 * replaces its content, then deletes it and expects copying to fail.
 */
using System;
using System.IO;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    public class VaultTests
    {
        [Fact]
        public void AFileAddedIsReadBackWithTheSameBytesThenReplacedThenRemoved()
        {
            Tools oTools = new Tools();
            FileManager.FileManager oFm = new FileManager.FileManager(ref oTools);
            string sDir = Path.Combine(Path.GetTempPath(), "vault-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            string sSource = Path.Combine(sDir, "drawing.dwg"), sOut = Path.Combine(sDir, "out.dwg"), sErr = string.Empty;
            // Zero, 255 and the CR and LF bytes make any text or line-ending conversion show up as
            // a byte mismatch.
            byte[] aFirst = { 0, 1, 2, 255, 10, 13 }, aSecond = { 42, 0, 42 };
            File.WriteAllBytes(sSource, aFirst);
            int iFileId = -1;

            // Save gets -1 by ref, and the id it leaves there is used by every later call.
            Assert.Equal(1, oFm.Save(ref iFileId, sSource, ref sErr, false, Shared.NucleusEnumerators.Document.DocumentType.UserImage));
            Assert.Equal(1, oFm.Copy(iFileId, sOut, ref sErr, 0));
            Assert.Equal(aFirst, File.ReadAllBytes(sOut));
            // Copying into the folder that holds the source must leave the source's bytes
            // unchanged.
            Assert.Equal(1, oFm.Copy(iFileId, sDir, ref sErr));
            Assert.Equal(aFirst, File.ReadAllBytes(sSource));

            File.WriteAllBytes(sSource, aSecond);
            Assert.Equal(1, oFm.Overwrite(iFileId, sSource, ref sErr));
            Assert.Equal(1, oFm.Copy(iFileId, sOut, ref sErr));
            Assert.Equal(aSecond, File.ReadAllBytes(sOut));

            Assert.Equal(1, oFm.Delete(iFileId, ref sErr));
            // Once deleted, the id makes Copy return -1 with an error naming it.
            Assert.Equal(-1, oFm.Copy(iFileId, sOut, ref sErr));
            Assert.Contains(iFileId.ToString(), sErr);
        }
    }
}
