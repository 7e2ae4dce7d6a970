using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using Shared;
using WBizLogics;
using Enumerators = Shared.Enumerators;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>Issue 9: documents and their files through DocumentTools, called after login with ref Tools.</summary>
    public class DocumentTests : IDisposable
    {
        private static int iSeq = (int)(DateTime.Now.Ticks % 100000000);
        private Tools oTools;
        private DocumentTools oDocTools;
        private readonly string sDir;
        private string sErr = string.Empty;

        public DocumentTests()
        {
            oTools = new Tools { LoginName = "ADMIN", UserName = "Administrator" };
            CAccessGateway.moTools = oTools;
            oDocTools = new DocumentTools(ref oTools);
            sDir = Path.Combine(Path.GetTempPath(), "docs9-" + Uid());
            Directory.CreateDirectory(sDir);
        }

        public void Dispose()
        {
            try { Directory.Delete(sDir, true); } catch { }
        }

        private static int Uid() { return Interlocked.Increment(ref iSeq); }
        private void Ok(int iRet) { Assert.True(iRet == 1, "returned " + iRet + ": " + sErr); }
        private object Val(string sSql, params object[] oa) { return oTools.Query(sSql, oa).Rows[0][0]; }

        private string NewFile(string sName, string sText)
        {
            string sPath = Path.Combine(sDir, "in", sName);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, sText);
            return sPath;
        }

        /// <summary>A document with the text file as its main file: Add_File stores the file, Add_MainDocument the document.</summary>
        private int NewDocument(string sText, out int iFileId)
        {
            string sPath = NewFile("spec" + Uid() + ".txt", sText);
            iFileId = -1;
            int iDocId = -1;
            Ok(oDocTools.Add_File(ref iFileId, sPath, ref sErr));
            Ok(oDocTools.Add_MainDocument(ref iDocId, 0, "D9-" + Uid(), "Pump spec", "", "", "1", 1, -1, -1, "NULL", 0, "A",
                iFileId, sPath, "", "", -1, 0, ref sErr));
            return iDocId;
        }

        private DataSet CheckOutRequest(int iDocId, string sTarget)
        {
            DataTable oDt = new DataTable();
            oDt.Columns.Add("IDOC_ID", typeof(int));
            oDt.Columns.Add("FILE_CHECKED_OUT", typeof(int));
            oDt.Columns.Add("TARGET_LOCATION", typeof(string));
            oDt.Columns.Add("NEEDS_OVER_WRITE", typeof(int));
            oDt.Rows.Add(iDocId, 1, sTarget, 1);
            DataSet oDs = new DataSet();
            oDs.Tables.Add(oDt);
            return oDs;
        }

        [Fact]
        public void ADocumentAddedWithATextFileIsCheckedOutToAFolderThenTheCheckOutIsUndone()
        {
            int iFileId;
            int iDocId = NewDocument("pump curve data", out iFileId);
            string sTarget = Path.Combine(sDir, "out", "pump.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
            DataSet oDs = CheckOutRequest(iDocId, sTarget);

            Ok(oDocTools.CheckOut(ref oDs, ref sErr));
            Assert.Equal("", Convert.ToString(oDs.Tables[0].Rows[0]["REASON"]));
            Assert.Equal("pump curve data", File.ReadAllText(sTarget));
            Assert.Equal("ADMIN", Convert.ToString(Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId)));
            Assert.Equal(sTarget, Convert.ToString(Val("SELECT COUT_PATH FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId)));
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT IS_CHECKEDOUT FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
            int iStatus = -1;
            Ok(oDocTools.IsCheckedout(iDocId, ref iStatus, ref sErr));
            Assert.Equal((int)Enumerators.Document.CheckOutStatus.CheckedOut, iStatus);

            oTools.Execute("UPDATE USER_MSTR SET LOCAL_FILE_DELETION = 1 WHERE LOGIN_NAME = 'ADMIN'");
            try { Ok(oDocTools.UndoCheckout(iDocId, ref sErr)); }
            finally { oTools.Execute("UPDATE USER_MSTR SET LOCAL_FILE_DELETION = 0 WHERE LOGIN_NAME = 'ADMIN'"); }
            Assert.Equal(DBNull.Value, Val("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId));
            Assert.Equal(0, oTools.ConvertToInt(Val("SELECT IS_CHECKEDOUT FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId)));
            Assert.False(File.Exists(sTarget));
        }
    }
}
