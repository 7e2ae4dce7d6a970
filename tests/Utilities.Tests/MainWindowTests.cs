/*
 * Checks the check-out and check-in comment windows that DocumentTools opens. TaskPlan seeds a
 * task and a document, and a Dialogs helper fills in and closes each window as it appears. The
 * tests then read back the ref outputs of CheckOutWindowHide and CheckInWindowHide. Both tests
 * change static fields of DocumentTools, so each resets them in finally to keep later tests from
 * seeing this test's state.
 */
using System.Data;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>The main window's check-out and check-in comment windows, as DocumentTools opens them.</summary>
    public class MainWindowTests
    {
        [Fact]
        public void ACheckOutCommentIsHandedOnAndTheWindowCanBeHidden()
        {
            TaskPlan oPlan = new TaskPlan();
            Tools oTools = oPlan.oTools;
            int iDoc = oPlan.Document("C-" + oPlan.sId);
            // This login's USER_CACHE_DETAILS rows of type 33 are cleared first, so that a choice
            // left by an earlier run cannot keep the window from showing on the first call.
            oTools.Execute("DELETE FROM USER_CACHE_DETAILS WHERE LOGIN_NAME = @p0 AND CACHE_TYPE = 33", oTools.LoginName);
            DocumentTools oDocs = new DocumentTools(ref oTools);
            DataSet oDs = null, oDsOut = null;
            DialogResult eResult = DialogResult.None;
            try
            {
                using (Dialogs<Form> oWindow = new Dialogs<Form>(f =>
                {
                    Dialogs.Find<TextBox>(f, "txtComments").Text = "For markups";
                    Dialogs.Find<CheckBox>(f, "chkDontShow").Checked = true;
                    Dialogs.Click(f, "btnOK");
                }))
                {
                    oDocs.CheckOutWindowHide(ref oTools, ref oDs, iDoc, ref oDsOut, ref eResult);
                    // A Count of 1 shows that the window opened once and the lambda ran on it.
                    Assert.Equal(1, oWindow.Count);
                }
                Assert.Equal(DialogResult.OK, eResult);
                Assert.Equal(iDoc, oDsOut.Tables[0].Rows[0]["IDOC_ID"]);
                Assert.Equal("For markups", oDsOut.Tables[0].Rows[0]["COUT_COMMENT"]);
                // The next session reads the stored choice: the window stays hidden.
                DocumentTools.iChkOutWindowHide = -1;
                // Setting the output to null makes the next assertion read a dataset built by the
                // second call, not the one left by the first call.
                oDsOut = null;
                // Any window that did appear would simply be closed; a Count of 0 proves none was
                // shown, and the comment handed on is then empty.
                using (Dialogs<Form> oWindow = new Dialogs<Form>(f => f.Close()))
                {
                    oDocs.CheckOutWindowHide(ref oTools, ref oDs, iDoc, ref oDsOut, ref eResult);
                    Assert.Equal(0, oWindow.Count);
                }
                Assert.Equal("", oDsOut.Tables[0].Rows[0]["COUT_COMMENT"]);
            }
            finally
            {
                // The static field outlives this test, so it is put back even when an assertion
                // fails.
                DocumentTools.iChkOutWindowHide = -1;
            }
        }

        [Fact]
        public void ACheckInCommentIsHandedOnWithTheCheckOutPath()
        {
            TaskPlan oPlan = new TaskPlan();
            Tools oTools = oPlan.oTools;
            int iDoc = oPlan.Document("I-" + oPlan.sId);
            // The file row carries the check-out path, which the check-in call is expected to hand
            // back through sPath.
            int iFile = oPlan.Int("INSERT INTO FILE_INDEX (ORIGINAL_F_NAME, COUT_BY, COUT_PATH) VALUES ('a.dwg', 'ADMIN', @p0) RETURNING FILE_ID", "/tmp/out/a.dwg");
            oTools.Execute("UPDATE DOC_INFO SET FILE_ID = @p0 WHERE IDOC_ID = @p1", iFile, iDoc);
            DocumentTools oDocs = new DocumentTools(ref oTools);
            DataSet oDs = null, oDsOut = null;
            string sPath = string.Empty;
            // Because the flag starts at true, asserting false afterwards proves that the OK path
            // set it.
            bool bCancelled = true;
            try
            {
                using (new Dialogs<Form>(f =>
                {
                    Dialogs.Find<TextBox>(f, "txtComments").Text = "Sheet 2 done";
                    Dialogs.Find<CheckBox>(f, "chkKeepCheckedOut").Checked = true;
                    Dialogs.Click(f, "btnOK");
                }))
                    oDocs.CheckInWindowHide(ref oTools, ref oDs, iDoc, null, null, oPlan.iOrderId, ref sPath, ref oDsOut, ref bCancelled, 0);
                Assert.False(bCancelled);
                Assert.Equal("/tmp/out/a.dwg", sPath);
                Assert.Equal("Sheet 2 done", oDsOut.Tables[0].Rows[0]["CIN_COMMENT"]);
                Assert.Single(oDocs.oDtCheckinDetails.Select("IDOC_ID = " + iDoc));
                // Ticking "keep checked out" is expected to leave the static iDocAsCheckOut at 1.
                Assert.Equal(1, DocumentTools.iDocAsCheckOut);
                // The same call is made again, this time cancelled, and must set bCancelled back
                // to true.
                using (new Dialogs<Form>(f => Dialogs.Click(f, "btnCancel")))
                    oDocs.CheckInWindowHide(ref oTools, ref oDs, iDoc, null, null, oPlan.iOrderId, ref sPath, ref oDsOut, ref bCancelled, 0);
                Assert.True(bCancelled);
            }
            finally
            {
                DocumentTools.iDocAsCheckOut = -1;
            }
        }
    }
}
