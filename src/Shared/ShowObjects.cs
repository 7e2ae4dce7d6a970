using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Shared.NucleusEnumerators;
using Shared.NucleusEnumerators.Document;
using Shared.NucleusEnumerators.Utilities;

namespace Shared
{
    /// <summary>
    /// The plain main window a Host hands in as oTools.oIShowObj. It does the small work itself (adding a file to
    /// the vault, a document's status, the administrator check); a screen of the main window that this library does
    /// not hold opens as a plain window with that screen's name; an operation of the main window that is not part of
    /// this library answers that it is not available here (-1 and the reason).
    /// </summary>
    public partial class ShowObjects : IShowObjects
    {
        private Tools oTools;

        public ShowObjects(ref Tools roTools)
        {
            oTools = roTools;
        }

        public int Add_File(ref int riFileId, string sFilePath, ref string rsErr, DocumentType eDocType)
        {
            return new FileManager.FileManager(ref oTools).Save(ref riFileId, sFilePath, ref rsErr, false, eDocType);
        }

        public int AssignDocumentGenealogyintoTask(int iTaskId, ref string rsErr)
        {
            return NotAvailable("Assigning the document genealogy to a task", ref rsErr);
        }

        public int BulkRoute(ref DataSet roDsObjects, string sObjectType, ref DataSet roDsOut, ref string rsErr)
        {
            return NotAvailable("Bulk routing", ref rsErr);
        }

        public int BypassTasks(string[] saTaskIds, bool bBypass, int iMode)
        {
            string sErr = string.Empty;
            return NotAvailable("Bypassing tasks", ref sErr);
        }

        /// <summary>The WrenchDrive network drive is not part of this host, so there is no drive security to flag.</summary>
        public void CreateWrenchDriveSecurityFlag(int iObjectId, Nucleus_Objects eObject, int iParentId, WrenchDriveSecurityOperation eOperation, string sLoginName, string sRemarks)
        {
        }

        public int CustomizeGenoGroups(ref Tools roTools, ref DataSet roDsViews, int iObject, ref int riRet, ref string rsUpdateGrpRows, ref string rsNewGrpLabel, ref string rsErr)
        {
            return NotAvailable("Customising the genealogy groups", ref rsErr);
        }

        /// <summary>The document's DOC_STATUS, or -1 with rsErr set.</summary>
        public int GetDocStatus(int iDocId, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT DOC_STATUS FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId);
                if (oDt.Rows.Count == 0) throw new Exception("The document " + iDocId + " does not exist.");
                return oTools.ConvertToInt(oDt.Rows[0][0]);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        public int Get_WFTeam(ref DataSet roDsWFTeam, int iMode, ref bool rbMulti, ref string rsSelectedIds, int iSelected, bool bShowAll)
        {
            string sErr = string.Empty;
            return NotAvailable("Choosing a workflow team", ref sErr);
        }

        public bool IsDocLinkedToOtherObjects(int iDocId, ref string rsErr)
        {
            NotAvailable("Checking the document's links", ref rsErr);
            return true;
        }

        public int IsDocLinkedToOtherTransmittal(int iDocId, ref string rsErr)
        {
            return NotAvailable("Checking the document's transmittals", ref rsErr);
        }

        /// <summary>This host has no workspace preview, so there is none to cancel.</summary>
        public void SetWSPreviewCancel()
        {
        }

        public int Show(int iDocId, ref string rsOut)
        {
            ShowScreen("Document Properties", "Document " + iDocId, false);
            return 1;
        }

        public void ShowCheckOutComments_Form(ref Tools roTools, ref DataSet roDs, int iDocId, bool bXrefEnable, ref DataSet roDsOut, ref DialogResult reResult)
        {
            reResult = ShowScreen("Check-out Comments", "Document " + iDocId, true);
        }

        public void ShowCheckinComments_Form(ref Tools roTools, ref DataSet roDs, int iDocId, DataSet oDsXrefSet, DataSet oDsNucleusDoc, int iOrderId, ref string rsCheckoutPath, ref DataSet roDsOut, ref bool rbReplaceCancelled, int iCheck, ref DataTable roDtDetails, bool[] baXref)
        {
            rbReplaceCancelled = ShowScreen("Check-in Comments", "Document " + iDocId, true) != DialogResult.OK;
        }

        public void ShowMultipleDocumentUI_AddEmailAsLinked(ref Tools roTools, ref int riTaskId, ref DataSet roDsEmail, ref DataSet roDsSend, ref DataSet roDsResult, ref int riGenoKey, ref int riAttachment)
        {
            ShowScreen("Add Documents", "Task " + riTaskId, false);
        }

        public void ShowTaskDetails(int iTaskId, int iStartPage)
        {
            ShowScreen("Task Details", "Task " + iTaskId, false);
        }

        public void ShowTransmittalFrmWS(bool bRelease, string sOrderId, string sOrderNo, DataSet oDsDocs, int iTransCategory, string sTransType, string sTransTypeId, ref bool rbRefreshWS, int iMode, Shared.Enumerators.Transmittal.UICalledFrom eCalledFrom)
        {
            ShowScreen("Transmittal", "Project " + sOrderNo, false);
        }

        public int StartWF(DataSet oDsTasks, int iOrderId, ref string rsErr, ref bool rbIsDisallow, ref int riCorreId, ref bool rbIsTskHasWF)
        {
            return NotAvailable("Starting a workflow", ref rsErr);
        }

        /// <summary>Whether the logged-in user has administrator access.</summary>
        public void UserInAdminGroup(ref bool rbIsAdmin, ref string rsErr)
        {
            rbIsAdmin = new WSecurity.Tools(ref oTools).GetAdminAccess(oTools.LoginName, ref rsErr) == 1;
        }

        public int ValidateReleaseTransDocs(ref DataTable roDtDocs, ref string rsErr)
        {
            return NotAvailable("Validating the documents of a release transmittal", ref rsErr);
        }

        public int View(int iObjectId, ref string rsErr, int iRevNo, int iVersionNo)
        {
            ShowScreen("View", "Object " + iObjectId, false);
            return 1;
        }

        private static int NotAvailable(string sOperation, ref string rsErr)
        {
            rsErr = sOperation + " is not available in this program.";
            return -1;
        }

        // A screen of the main window that this library does not hold: a plain window with its name.
        private DialogResult ShowScreen(string sScreen, string sDetails, bool bOkCancel)
        {
            using (Form oForm = new Form())
            {
                oForm.Text = sScreen;
                oForm.Name = sScreen.Replace(" ", string.Empty).Replace("-", string.Empty);
                oForm.StartPosition = FormStartPosition.CenterParent;
                oForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                oForm.MinimizeBox = oForm.MaximizeBox = false;
                oForm.ClientSize = new Size(320, 110);
                oForm.Controls.Add(new Label { Text = sDetails, Location = new Point(12, 15), AutoSize = true });
                Button oOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(bOkCancel ? 152 : 233, 75) };
                oForm.Controls.Add(oOk);
                oForm.AcceptButton = oOk;
                if (bOkCancel)
                {
                    Button oCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 75) };
                    oForm.Controls.Add(oCancel);
                    oForm.CancelButton = oCancel;
                }
                return oForm.ShowDialog();
            }
        }
    }
}
