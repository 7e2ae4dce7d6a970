using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Nucleus_GateWay;
using Shared.NucleusEnumerators;
using Utilities;

namespace Shared
{
    /// <summary>
    /// The main window's task and document operations the library calls through oIShowObj: starting and bypassing the
    /// workflows of tasks, picking a workflow team, a task's page genealogy from its document, filing a task's mails
    /// and attachments as documents, and the check-out / check-in comment windows.
    /// </summary>
    public partial class ShowObjects
    {
        /// <summary>
        /// Starts the workflows of the tasks (TASK_ID of oDsTasks.Tables[0]) through the task gateway: a task not yet
        /// scheduled is scheduled, then sent to its workflow team's first stage (WF_RUN) with the resources the team names.
        /// rbIsTskHasWF: at least one task runs its workflow now. Returns 1, or -1 with rsErr set where none could be started.
        /// </summary>
        public int StartWF(DataSet oDsTasks, int iOrderId, ref string rsErr, ref bool rbIsDisallow, ref int riCorreId, ref bool rbIsTskHasWF)
        {
            rbIsDisallow = false;
            rbIsTskHasWF = false;
            try
            {
                cWorkBreakdownStructure oWbs = new cWorkBreakdownStructure(ref oTools);
                DataSet oDs = null;
                if (oWbs.GetSchemaTaskScheduleAndStartWorkflow(ref oDs, ref rsErr) != ReturnCode_Nucleus.Success) return -1;
                foreach (DataRow oTask in oDsTasks.Tables[0].Rows)
                {
                    DataRow oRow = oDs.Tables["INPUT_MAIN"].NewRow();
                    oRow["PROCESS_ID"] = oDs.Tables["INPUT_MAIN"].Rows.Count + 1;
                    oRow["TASK_ID"] = oTask["TASK_ID"];
                    oDs.Tables["INPUT_MAIN"].Rows.Add(oRow);
                }
                if (oWbs.TaskScheduleAndStartWorkflow(true, ref oDs, ref rsErr) == ReturnCode_Nucleus.Error) return -1;
                List<string> lsWarnings = new List<string>();
                foreach (DataRow oRow in oDs.Tables["PROCESS_DETAILS"].Rows)
                {
                    if (oTools.ConvertToInt(oRow["PROCESS_STATUS"]) != 1)
                    {
                        lsWarnings.Add(Convert.ToString(oRow["NUCLEUS_ERRORS_WARNINGS"]));
                        continue;
                    }
                    rbIsTskHasWF = true;
                    AssignTeamResources(oTools.ConvertToInt(oRow["OBJECT_ID"]));
                }
                if (rbIsTskHasWF) return 1;
                rsErr = string.Join(Environment.NewLine, lsWarnings.ToArray());
                return -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// With bBypass, the workflows just started for the tasks skip the choice of resources: each stage takes the
        /// resources the team names for it. The callers use mode 0 only. Returns 1, or -1 on error.
        /// </summary>
        public int BypassTasks(string[] saTaskIds, bool bBypass, int iMode)
        {
            try
            {
                if (bBypass)
                    foreach (string sTaskId in saTaskIds) AssignTeamResources(oTools.ConvertToInt(sTaskId));
                return 1;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "BypassTasks", "ShowObjects", "Shared");
                return -1;
            }
        }

        // The resources of the task's workflow run where it has none yet: per stage, the users its team names (WF_TEAM_RES_DET).
        private void AssignTeamResources(int iTaskId)
        {
            oTools.Execute("INSERT INTO WF_RUN_STAGE_RES_LIST (RUN_ID, STAGE_ID, LOGIN_NAME) SELECT DISTINCT R.RUN_ID, T.STAGE_ID, T.LOGIN_NAME FROM WF_RUN R "
                + "INNER JOIN WF_TEAM_RES_DET T ON T.WF_TEAM_ID = R.WF_TEAM_ID WHERE R.OBJECT_TYPE = 'TSK' AND R.OBJECT_ID = @p0 "
                + "AND NOT EXISTS (SELECT 1 FROM WF_RUN_STAGE_RES_LIST L WHERE L.RUN_ID = R.RUN_ID)", iTaskId);
        }

        /// <summary>
        /// Picks a workflow team (several with rbMulti, rsSelectedIds opening ticked and giving back the picked ids) into
        /// roDsWFTeam (WF_TEAM_ID, WF_TEAM_NAME). Returns 1 when picked, 0 when cancelled.
        /// </summary>
        public int Get_WFTeam(ref DataSet roDsWFTeam, int iMode, ref bool rbMulti, ref string rsSelectedIds, int iSelected, bool bShowAll)
        {
            DataSet oDs = null;
            PickTeams(rbMulti, ref oDs, rbMulti || iSelected <= 0 ? rsSelectedIds : iSelected.ToString());
            if (oDs == null || oDs.Tables[0].Rows.Count == 0) return 0;
            roDsWFTeam = oDs;
            if (rbMulti)
            {
                List<string> lsIds = new List<string>();
                foreach (DataRow oRow in oDs.Tables[0].Rows) lsIds.Add(Convert.ToString(oRow["WF_TEAM_ID"]));
                rsSelectedIds = string.Join(",", lsIds.ToArray());
            }
            return 1;
        }

        /// <summary>
        /// A document task without a page genealogy (DOC_GENO_KEY) takes the genealogy of the document linked to it.
        /// Returns 1, or -1 with rsErr set.
        /// </summary>
        public int AssignDocumentGenealogyintoTask(int iTaskId, ref string rsErr)
        {
            try
            {
                oTools.Execute("UPDATE ALRARO_DETAILS SET DOC_GENO_KEY = COALESCE((SELECT D.GENO_KEY FROM ALRARO_OBJECTS O INNER JOIN DOC_INFO D "
                    + "ON D.IDOC_ID = O.OBJECT_ID WHERE O.TASK_ID = @p0 AND O.OBJECT_TYPE = 0 AND O.LINK_TYPE = 0 AND D.GENO_KEY > 0 ORDER BY D.IDOC_ID LIMIT 1), "
                    + "DOC_GENO_KEY) WHERE TASK_ID = @p0 AND IS_DOCUMENTTASK = 1 AND COALESCE(DOC_GENO_KEY, 0) <= 0", iTaskId);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Files the task's mails (roDsEmail.Tables[0], riAttachment -1) or the attachments in roDsSend (riAttachment 1) as
        /// documents of the task's project, in the genealogy riGenoKey (else the task level's default document genealogy),
        /// after the user confirms their numbers and titles. A mail is stored as a .eml file of its fields. The outcome
        /// is the table roDsResult.Tables[1]: one row per item with IS_SUCCESS (1 added), RELATION (its LINK_TYPE) and
        /// DOCUMENT_ID; no rows when cancelled.
        /// </summary>
        public void ShowMultipleDocumentUI_AddEmailAsLinked(ref Tools roTools, ref int riTaskId, ref DataSet roDsEmail, ref DataSet roDsSend, ref DataSet roDsResult, ref int riGenoKey, ref int riAttachment)
        {
            DataTable oDtResult = roDsResult.Tables.Add("DOCUMENTS");
            oDtResult.Columns.Add("IS_SUCCESS", typeof(int));
            oDtResult.Columns.Add("RELATION", typeof(int));
            oDtResult.Columns.Add("DOCUMENT_ID", typeof(int));
            DataTable oDtItems = new DataTable("ITEMS");
            foreach (string s in new[] { "DOC_NO", "SHEET_NO", "DOC_DESCRIPTION", "FILE_NAME" }) oDtItems.Columns.Add(s, typeof(string));
            oDtItems.Columns.Add("LINK_TYPE", typeof(int));
            List<object> loSources = new List<object>();
            oDtItems.Columns["DOC_NO"].Caption = "Document No";
            oDtItems.Columns["SHEET_NO"].Caption = "Sheet No";
            oDtItems.Columns["DOC_DESCRIPTION"].Caption = "Title";
            oDtItems.Columns["FILE_NAME"].Caption = "File";
            oDtItems.Columns["FILE_NAME"].ReadOnly = true;
            bool bAttachments = riAttachment == 1;
            foreach (DataRow oItem in (bAttachments ? roDsSend.Tables["Attachments"] : roDsEmail.Tables[0]).Rows)
            {
                string sTitle = Convert.ToString(oItem[bAttachments ? "FileName" : "Subject"]);
                string sFile = bAttachments ? Convert.ToString(oItem["AttachmentFilePath"]) : string.Empty;
                if (sFile.Length == 0 && bAttachments) sFile = Convert.ToString(oItem["PathName"]);
                string sDocNo = Convert.ToString(oItem["DOC_NO"]);
                oDtItems.Rows.Add(sDocNo.Length > 0 ? sDocNo : (bAttachments ? Path.GetFileNameWithoutExtension(sTitle) : sTitle), oItem["SHEET_NO"], sTitle,
                    bAttachments ? Path.GetFileName(sFile) : "Mail " + oItem["MailID"] + ".eml", oTools.ConvertToInt(oItem["LINK_TYPE"]));
                loSources.Add(bAttachments ? (object)sFile : oItem);
            }
            using (Form oForm = new Form())
            {
                DialogLayout.Setup(oForm, "Add Documents", 640, 320);
                oForm.Name = "AddDocuments";
                DataGridView oGrid = DialogLayout.Grid("grdDocuments", oDtItems, false);
                oGrid.DataBindingComplete += (s, e) =>
                {
                    if (oGrid.Columns.Contains("LINK_TYPE")) oGrid.Columns["LINK_TYPE"].Visible = false;
                };
                oForm.Controls.Add(oGrid);
                Button btnOK = DialogLayout.Button("btnOK", "OK", DialogResult.OK);
                DialogLayout.Buttons(oForm, DialogLayout.Button("btnCancel", "Cancel", DialogResult.Cancel), btnOK);
                oForm.AcceptButton = btnOK;
                if (oForm.ShowDialog() != DialogResult.OK) return;
                oGrid.EndEdit();
            }

            DataTable oDtTask = oTools.Query("SELECT H.ORDER_ID, L.DEF_DOC_GENO_KEY FROM ALRARO_DETAILS D INNER JOIN ALRARO_HEADER H ON H.ALRARO_ID = D.ALRARO_ID "
                + "LEFT JOIN DP_LEVEL_TASK L ON L.GENO_KEY = D.GENO_KEY WHERE D.TASK_ID = @p0", riTaskId);
            int iOrderId = oDtTask.Rows.Count == 0 ? -1 : oTools.ConvertToInt(oDtTask.Rows[0]["ORDER_ID"]);
            int iGenoKey = riGenoKey > 0 || oDtTask.Rows.Count == 0 ? riGenoKey : oTools.ConvertToInt(oDtTask.Rows[0]["DEF_DOC_GENO_KEY"]);
            List<string> lsErrors = new List<string>();
            for (int i = 0; i < oDtItems.Rows.Count; i++)
            {
                DataRow oItem = oDtItems.Rows[i];
                string sErr = string.Empty;
                int iDocId = AddFiledDocument(oItem, loSources[i], iOrderId, iGenoKey, ref sErr);
                if (iDocId < 1) lsErrors.Add(oItem["DOC_NO"] + ": " + sErr);
                oDtResult.Rows.Add(iDocId > 0 ? 1 : 0, oItem["LINK_TYPE"], iDocId > 0 ? (object)iDocId : DBNull.Value);
            }
            if (lsErrors.Count > 0)
                MessageBox.Show(string.Join(Environment.NewLine, lsErrors.ToArray()), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // One item of the Add Documents window as a new document with its file in the vault: its IDOC_ID, or -1 (rsErr).
        private int AddFiledDocument(DataRow oItem, object oSource, int iOrderId, int iGenoKey, ref string rsErr)
        {
            try
            {
                string sFile = oSource as string;
                if (sFile == null)
                {
                    sFile = Path.Combine(Path.GetTempPath(), "WRENCHTEMP", Guid.NewGuid().ToString("N"), Convert.ToString(oItem["FILE_NAME"]));
                    Directory.CreateDirectory(Path.GetDirectoryName(sFile));
                    StringBuilder oSb = new StringBuilder();
                    DataRow oMail = (DataRow)oSource;
                    foreach (DataColumn oCol in oMail.Table.Columns)
                        if (Convert.ToString(oMail[oCol]).Length > 0 && Array.IndexOf(new[] { "MAILID", "LINK_TYPE", "DOC_NO", "SHEET_NO" }, oCol.ColumnName.ToUpperInvariant()) < 0) oSb.Append(oCol.ColumnName).Append(": ").Append(oMail[oCol]).Append("\r\n");
                    File.WriteAllText(sFile, oSb.ToString(), Encoding.UTF8);
                }
                string sUrl = string.Empty;
                int iSize = 0;
                if (new cFileManager(ref oTools).UploadFile(sFile, ref sUrl, ref iSize, ref rsErr, iGenoKey) < 1) return -1;
                cDocument oDocument = new cDocument(ref oTools);
                DataSet oDs = null;
                if (oDocument.GetSchema_Document(NucleusEnumerators.Document.Operations.ADD, ref oDs, ref rsErr) != ReturnCode_Nucleus.Success) return -1;
                DataRow oRow = oDs.Tables["INPUT_MAIN"].NewRow();
                oRow["PROCESS_ID"] = 1;
                oRow["DOC_TYPE"] = (int)NucleusEnumerators.Document.DocumentType.GENERAL;
                oRow["GENO_KEY"] = iGenoKey;
                oRow["DOC_NO"] = Convert.ToString(oItem["DOC_NO"]).Trim();
                oRow["SHEET_NO"] = Convert.ToString(oItem["SHEET_NO"]).Trim();
                oRow["DOC_DESCRIPTION"] = Convert.ToString(oItem["DOC_DESCRIPTION"]).Trim();
                oRow["ORDER_ID"] = iOrderId;
                oRow["FILE_COMPOSITION"] = (int)NucleusEnumerators.Document.Composition.SINGLE_FILE;
                oDs.Tables["INPUT_MAIN"].Rows.Add(oRow);
                if (oDocument.AddDocument(ref oDs, ref rsErr, false, true) != ReturnCode_Nucleus.Success) return -1;
                int iFileId = oTools.ConvertToInt(oRow["FILE_ID"]);
                if (oDocument.ManageFile(ref iFileId, Path.GetFileName(sFile), sUrl, sFile, iSize, ref rsErr, Path.GetExtension(sFile).ToUpperInvariant())
                    != ReturnCode_Nucleus.Success) return -1;
                return oTools.ConvertToInt(oRow["IDOC_ID"]);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// The check-out comment window: the comment goes to COUT_COMMENT of every row of a copy of roDs (or of a row for
        /// iDocId) in roDsOut. With bXrefEnable (the user chose not to see it) the window stays hidden and the comment is
        /// empty. Its "do not show again" box sets DocumentTools.iChkOutWindowHide.
        /// </summary>
        public void ShowCheckOutComments_Form(ref Tools roTools, ref DataSet roDs, int iDocId, bool bXrefEnable, ref DataSet roDsOut, ref DialogResult reResult)
        {
            string sComment = string.Empty, sPath = null;
            bool bKeepOut = false, bHide = false;
            reResult = bXrefEnable ? DialogResult.OK : CommentWindow("CheckOutComments", "Check-out Comments", iDocId, ref sComment, ref sPath, ref bKeepOut, ref bHide);
            if (reResult != DialogResult.OK) return;
            if (bHide) DocumentTools.iChkOutWindowHide = 1;
            roDsOut = Commented(roDs, iDocId, "COUT_COMMENT", sComment);
        }

        /// <summary>
        /// The check-in comment window: the comment goes to CIN_COMMENT of a copy of roDs (or of a row for iDocId) in
        /// roDsOut, the path checked in from to rsCheckoutPath (the check-out path where none is given), the documents
        /// checked in (IDOC_ID) to roDtDetails. baXref[0]: the window stays hidden; baXref[1]: the document stays checked
        /// out. Its boxes set DocumentTools.iDocAsCheckOut and iChkinWindowHide. rbReplaceCancelled: the user cancelled.
        /// </summary>
        public void ShowCheckinComments_Form(ref Tools roTools, ref DataSet roDs, int iDocId, DataSet oDsXrefSet, DataSet oDsNucleusDoc, int iOrderId, ref string rsCheckoutPath, ref DataSet roDsOut, ref bool rbReplaceCancelled, int iCheck, ref DataTable roDtDetails, bool[] baXref)
        {
            bool bHidden = baXref != null && baXref.Length > 0 && baXref[0];
            bool bKeepOut = baXref != null && baXref.Length > 1 && baXref[1], bHide = false;
            string sComment = string.Empty, sPath = rsCheckoutPath ?? string.Empty;
            if (sPath.Length == 0)
            {
                DataTable oDt = oTools.Query("SELECT F.COUT_PATH FROM DOC_INFO D INNER JOIN FILE_INDEX F ON F.FILE_ID = D.FILE_ID WHERE D.IDOC_ID = @p0", iDocId);
                if (oDt.Rows.Count > 0) sPath = Convert.ToString(oDt.Rows[0][0]);
            }
            rbReplaceCancelled = !bHidden && CommentWindow("CheckinComments", "Check-in Comments", iDocId, ref sComment, ref sPath, ref bKeepOut, ref bHide) != DialogResult.OK;
            if (rbReplaceCancelled) return;
            DocumentTools.iDocAsCheckOut = bKeepOut ? 1 : 0;
            if (bHide) DocumentTools.iChkinWindowHide = 1;
            rsCheckoutPath = sPath;
            roDsOut = Commented(roDs, iDocId, "CIN_COMMENT", sComment);
            roDtDetails = new DataTable("CHECKIN_DETAILS");
            roDtDetails.Columns.Add("IDOC_ID", typeof(int));
            DataTable oDtDocs = roDsOut.Tables[0];
            if (oDtDocs.Columns.Contains("IDOC_ID"))
                foreach (DataRow oRow in oDtDocs.Rows) roDtDetails.Rows.Add(oTools.ConvertToInt(oRow["IDOC_ID"]));
            if (roDtDetails.Select("IDOC_ID = " + iDocId).Length == 0) roDtDetails.Rows.Add(iDocId);
        }

        // A copy of the documents handed in (a table of IDOC_ID iDocId where none are), sColumn set to the comment.
        private static DataSet Commented(DataSet oDsDocs, int iDocId, string sColumn, string sComment)
        {
            DataSet oDs = oDsDocs != null && oDsDocs.Tables.Count > 0 ? oDsDocs.Copy() : new DataSet();
            if (oDs.Tables.Count == 0) oDs.Tables.Add("DOCUMENTS").Columns.Add("IDOC_ID", typeof(int)).Table.Rows.Add(iDocId);
            DataTable oDt = oDs.Tables[0];
            if (!oDt.Columns.Contains(sColumn)) oDt.Columns.Add(sColumn, typeof(string));
            foreach (DataRow oRow in oDt.Rows) oRow[sColumn] = sComment;
            oDs.AcceptChanges();
            return oDs;
        }

        // The comment window: comments, the path (rsPath null: none), "keep checked out" (check-in only), "do not show again".
        private DialogResult CommentWindow(string sName, string sTitle, int iDocId, ref string rsComment, ref string rsPath, ref bool rbKeepOut, ref bool rbHide)
        {
            DataTable oDt = oTools.Query("SELECT DOC_NO, DOC_DESCRIPTION FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId);
            using (Form oForm = new Form())
            {
                DialogLayout.Setup(oForm, sTitle, 480, 300);
                oForm.Name = sName;
                TableLayoutPanel oPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
                oPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                oPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                oPanel.Controls.Add(new Label { Text = "Document", AutoSize = true }, 0, 0);
                oPanel.Controls.Add(new Label { Name = "lblDocument", AutoSize = true,
                    Text = oDt.Rows.Count == 0 ? iDocId.ToString() : oDt.Rows[0]["DOC_NO"] + " " + oDt.Rows[0]["DOC_DESCRIPTION"] }, 1, 0);
                TextBox txtPath = new TextBox { Name = "txtPath", Dock = DockStyle.Fill, Text = rsPath ?? string.Empty };
                if (rsPath != null)
                {
                    oPanel.Controls.Add(new Label { Text = "Path", AutoSize = true }, 0, 1);
                    oPanel.Controls.Add(txtPath, 1, 1);
                }
                oPanel.Controls.Add(new Label { Text = "Comments", AutoSize = true }, 0, 2);
                TextBox txtComments = new TextBox { Name = "txtComments", Multiline = true, Height = 90, Dock = DockStyle.Fill, Text = rsComment };
                oPanel.Controls.Add(txtComments, 1, 2);
                CheckBox chkKeepCheckedOut = new CheckBox { Name = "chkKeepCheckedOut", Text = "Keep the document checked out", AutoSize = true, Checked = rbKeepOut };
                if (rsPath != null) oPanel.Controls.Add(chkKeepCheckedOut, 1, 3);
                CheckBox chkDontShow = new CheckBox { Name = "chkDontShow", Text = "Do not show this window again", AutoSize = true };
                oPanel.Controls.Add(chkDontShow, 1, 4);
                oForm.Controls.Add(oPanel);
                Button btnOK = DialogLayout.Button("btnOK", "OK", DialogResult.OK);
                DialogLayout.Buttons(oForm, DialogLayout.Button("btnCancel", "Cancel", DialogResult.Cancel), btnOK);
                oForm.AcceptButton = btnOK;
                DialogResult eResult = oForm.ShowDialog();
                rsComment = txtComments.Text.Trim();
                if (rsPath != null) rsPath = txtPath.Text.Trim();
                rbKeepOut = chkKeepCheckedOut.Checked;
                rbHide = chkDontShow.Checked;
                return eResult;
            }
        }
    }
}
