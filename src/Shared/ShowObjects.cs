using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Shared.NucleusEnumerators;
using Shared.NucleusEnumerators.Document;
using Shared.NucleusEnumerators.Utilities;

namespace Shared
{
    /// <summary>
    /// The plain main window a Host hands in as oTools.oIShowObj. It does the work of its operations itself (adding a
    /// file to the vault, a document's status, the administrator check, and those of ShowObjects.*.cs); a screen of
    /// the main window that this library does not hold opens as a plain window with that screen's name; an operation
    /// of the main window that is not part of this library answers that it is not available here (-1 and the reason).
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

        public int BulkRoute(ref DataSet roDsObjects, string sObjectType, ref DataSet roDsOut, ref string rsErr)
        {
            return NotAvailable("Bulk routing", ref rsErr);
        }

        /// <summary>The WrenchDrive network drive is not part of this host, so there is no drive security to flag.</summary>
        public void CreateWrenchDriveSecurityFlag(int iObjectId, Nucleus_Objects eObject, int iParentId, WrenchDriveSecurityOperation eOperation, string sLoginName, string sRemarks)
        {
        }

        // CustomizeGenoGroups: ShowObjects.Prefs.cs.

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

        /// <summary>
        /// Whether the document is linked to an object that routes it itself: a task (ALRARO_OBJECTS), a change request
        /// (CR_OBJECTS) or a change notice (DCN_OBJECTS). True as well where that cannot be read (rsErr set).
        /// </summary>
        public bool IsDocLinkedToOtherObjects(int iDocId, ref string rsErr)
        {
            try
            {
                return oTools.Query("SELECT 1 FROM ALRARO_OBJECTS WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = 0 UNION ALL SELECT 1 FROM CR_OBJECTS WHERE OBJECT_ID = @p0 "
                    + "AND OBJECT_TYPE = 0 UNION ALL SELECT 1 FROM DCN_OBJECTS WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = 0", iDocId).Rows.Count > 0;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return true;
            }
        }

        /// <summary>
        /// 1 where the document is in no transmittal being made (TRANSMITTAL_MST.TRANS_STATUS 0); 0 where it is (rsErr names
        /// the transmittal), -1 on error.
        /// </summary>
        public int IsDocLinkedToOtherTransmittal(int iDocId, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT TM.TRANS_REF_NO FROM TRANSMITTAL_MST TM INNER JOIN TRANS_DOC_DET TD ON TD.TRANS_ID = TM.TRANS_ID "
                    + "WHERE TD.IDOC_ID = @p0 AND TM.TRANS_STATUS = 0", iDocId);
                if (oDt.Rows.Count == 0) return 1;
                rsErr = "The document is already in the transmittal " + oDt.Rows[0][0] + " being made.";
                return 0;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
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

        public void ShowTaskDetails(int iTaskId, int iStartPage)
        {
            ShowScreen("Task Details", "Task " + iTaskId, false);
        }

        /// <summary>The transmittal screen: the project, category and mode it is opened with, and the documents it is handed (each table's rows).</summary>
        public void ShowTransmittalFrmWS(bool bRelease, string sOrderId, string sOrderNo, DataSet oDsDocs, int iTransCategory, string sTransType, string sTransTypeId, ref bool rbRefreshWS, int iMode, Shared.Enumerators.Transmittal.UICalledFrom eCalledFrom)
        {
            ShowScreen("Transmittal", "Project " + sOrderNo + ", " + (Enumerators.Transmittal.TransmittalCategory)iTransCategory + ", mode " + iMode
                + string.Concat(oDsDocs.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>()).Select(r => Environment.NewLine
                + (r.Table.Columns.Contains("DOC_NO") ? Convert.ToString(r["DOC_NO"]) : "Document " + r["IDOC_ID"]))), false);
        }

        /// <summary>Whether the logged-in user has administrator access.</summary>
        public void UserInAdminGroup(ref bool rbIsAdmin, ref string rsErr)
        {
            rbIsAdmin = new WSecurity.Tools(ref oTools).GetAdminAccess(oTools.LoginName, ref rsErr) == 1;
        }

        /// <summary>
        /// Marks each document (IDOC_ID) of a release transmittal with HAS_WF: whether a workflow runs on it, itself or through
        /// a task it is linked to. Returns 1, or -1 with rsErr set (no documents, or an error).
        /// </summary>
        public int ValidateReleaseTransDocs(ref DataTable roDtDocs, ref string rsErr)
        {
            try
            {
                if (roDtDocs == null || roDtDocs.Rows.Count == 0) throw new Exception("There are no documents for the transmittal.");
                if (!roDtDocs.Columns.Contains("HAS_WF")) roDtDocs.Columns.Add("HAS_WF", typeof(bool));
                foreach (DataRow oRow in roDtDocs.Rows)
                    oRow["HAS_WF"] = oTools.Query("SELECT 1 FROM WF_RUN WHERE OBJECT_TYPE = 'DOC' AND OBJECT_ID = @p0 UNION ALL SELECT 1 FROM WF_RUN WR "
                        + "INNER JOIN ALRARO_OBJECTS AO ON AO.TASK_ID = WR.OBJECT_ID AND WR.OBJECT_TYPE = 'TSK' WHERE AO.OBJECT_TYPE = 0 AND AO.LINK_TYPE = 0 "
                        + "AND AO.OBJECT_ID = @p0", oTools.ConvertToInt(oRow["IDOC_ID"])).Rows.Count > 0;
                roDtDocs.AcceptChanges();
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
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
                Label oLabel = new Label { Text = sDetails, Location = new Point(12, 15), AutoSize = true };
                oForm.Controls.Add(oLabel);
                Button oOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(bOkCancel ? 152 : 233, 75), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
                oForm.Controls.Add(oOk);
                oForm.AcceptButton = oOk;
                if (bOkCancel)
                {
                    Button oCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 75), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
                    oForm.Controls.Add(oCancel);
                    oForm.CancelButton = oCancel;
                }
                // Details of more than a line make the window grow to show them.
                oForm.ClientSize = new Size(Math.Max(320, oLabel.PreferredWidth + 24), Math.Max(110, oLabel.PreferredHeight + 75));
                return oForm.ShowDialog();
            }
        }
    }
}
