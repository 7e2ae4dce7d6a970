/*
 * Lets the user attach e-mails, or chosen e-mail attachments, to a task as linked or referenced
 * documents. Load does nothing unless ITask_ID is above zero. When it is, Load copies the task
 * row, reads the task's order and document details from the database, and builds one working table
 * of mails and one of attachments. The radio-button handler resets both tables and swaps which one
 * the grid shows, while the combo and button editors set or clear the focused row's related item.
 * OK validates the shown rows, stamps the task's document numbers on Link rows, passes them to the
 * shared multiple-document UI and registers each reported success as a related item on the task.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Nucleus_GateWay;
using System.Collections;

namespace Utilities
{
    /// <summary>
    /// All handlers share their working state through fields. odtMails and odtAttachments back the
    /// grid, oDsTempTask carries the selected task's rows, and the ids and numbers read in Load
    /// feed the OK handler.
    /// </summary>
    public class frmAddEmailAttachments : System.Windows.Forms.Form
    {
        #region "Windows Designer Code"
        #region "Class Level Declarations"

        /// <summary>
        /// Supplies database access, the application name for message boxes and the object-display
        /// interface used by the button and OK handlers. Only the parameterised constructors set
        /// it.
        /// </summary>
        private Shared.Tools oTools;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.RadioButton rbtnAddEmailAttach;
        private System.Windows.Forms.RadioButton rbtnAddEmail;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private DevExpress.XtraGrid.GridControl gcEmailDocs;
        private DevExpress.XtraGrid.Views.Grid.GridView gcvEmailDocs;
        /// <summary>
        /// InitializeComponent binds each grid column by field name: this one to FileName and the
        /// others to Relation, Object_Description, Operation, Check and Subject. Both working
        /// tables must therefore carry those column names.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn MailAttachemnts;
        private DevExpress.XtraGrid.Columns.GridColumn rcmbRelation;
        private DevExpress.XtraGrid.Columns.GridColumn RelatedItems;
        private DevExpress.XtraGrid.Columns.GridColumn rcmbOperation;
        private DevExpress.XtraGrid.Columns.GridColumn rcChecked;
        private DevExpress.XtraGrid.Columns.GridColumn EMail;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox ricmbOperation;
        /// <summary>
        /// Stores 1 when ticked and 0 when cleared, as set in InitializeComponent. The "check= 1"
        /// filter in btnOK_Click depends on these values.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox ricmbRelation;
        /// <summary>
        /// Button editor in the related-items column; clicking it runs Task_doc_button_Click for
        /// the focused row.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit Task_doc_button;
        private System.ComponentModel.IContainer components = null;
        #endregion
        /// <summary>
        /// Builds the controls only; oTools and the DataSets keep their field defaults.
        /// </summary>
        public frmAddEmailAttachments()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The e-mail DataSet is kept by reference, so the columns that Load and OK add to it are
        /// visible to the caller. The other two are copied, so edits here stay local. The third
        /// DataSet argument becomes oDsRitems, which is searched by OBJECT_ID, and the fourth
        /// becomes oDsTask, the source of the TASKS row.
        /// </summary>
        public frmAddEmailAttachments(ref DataSet oDsEmails, ref Shared.Tools roTools, ref DataSet oDsTasks, ref DataSet oDsObjects)
        {
            InitializeComponent();
            oDsEmail = oDsEmails;
            oDsTask = oDsObjects.Clone();
            oDsTask = oDsObjects.Copy();
            oDsRitems = oDsTasks.Clone();
            oDsRitems = oDsTasks.Copy();
            oTools = roTools;    
        }
        /// <summary>
        /// Used for a single dragged attachment: sFilename names the file that Load filters on when
        /// IAttachDrag is 1, and bSingleDrag is set. Unlike the other constructor, it keeps every
        /// DataSet by reference instead of copying. As there, the third DataSet becomes oDsRitems
        /// and the fourth becomes oDsTask.
        /// </summary>
        public frmAddEmailAttachments(ref DataSet oDsEmails, ref Shared.Tools roTools, ref DataSet oDsObjects, ref DataSet oDsTasks, ref string tempFile, ref string sFilename)
        {
            InitializeComponent();
            bSingleDrag = true;
            oDsEmail = oDsEmails;
            oDsTask = oDsTasks;
            oDsRitems = oDsObjects;
            oTools = roTools;
            sFileName = sFilename;    
        }
        #endregion

        #region "Class level declarations"
        /// <summary>
        /// Must be set above zero before the form is shown, because Load does its setup only in
        /// that case. The id feeds the details query, the TASKS filter and the records OK creates.
        /// </summary>
        public int ITask_ID
        {
            get { return iTask_ID; }
            set { iTask_ID = value; }
        }

        /// <summary>
        /// A value of 1 selects single dragged attachment mode: the mail option is disabled, only
        /// the attachment named by sFileName is listed, and OK needs no ticked rows. Any other
        /// value lists every attachment.
        /// </summary>
        public int IAttachDrag
        {
            get { return iAttachDrag; }
            set { iAttachDrag = value; }
        }
        /// <summary>
        /// Both interface fields are filled from oTools.oIShowObj when needed: oISObj in
        /// Task_doc_button_Click and oShowMultipleAddUI in btnOK_Click.
        /// </summary>
        public Shared.IShowObjects oISObj = null;
        public Shared.IShowObjects oShowMultipleAddUI = null;
        private int iTask_ID = -1;
        private int iDoc_id = -1;
        private int iAlraro_id = -1;
        private int iOrderId = -1;
        private int iDocumentTask = 0;
        private int iTask_Rev = -1;
        /// <summary>
        /// Set to -1 when OK processes mails and to 1 when it processes attachments, then passed by
        /// reference to the multiple-document UI together with the data.
        /// </summary>
        private int iAttachment = -1;
        private int iAttachDrag = -1;
        private int iFlag = 0;
        /// <summary>
        /// Toggle read by rbtnAddEmail_CheckedChanged: 0 means the next call shows the mail table
        /// and 1 means it shows the attachment table. Every call flips it.
        /// </summary>
        private int iflag = 0;
        /// <summary>
        /// Object id that Task_doc_button_Click looks up in oDsRitems table 0. It takes iDoc_id's
        /// value whenever iDoc_id is not -1.
        /// </summary>
        private int iSel_Doc_id = -1;
        /// <summary>
        /// Load sets it with Int32.TryParse, so a blank or non-numeric DOC_GENO_KEY leaves it at 0
        /// rather than -1. It is passed by reference to the multiple-document UI.
        /// </summary>
        private int iGenoKey = -1;

        private string sErr = "";
        private string sVendorDocNo = string.Empty;
        private string sClientDocNo = string.Empty;
        private string sOrderName = string.Empty;
        private string sFileName = string.Empty;

        /// <summary>
        /// Table 0 holds one row per mail with MailID and Subject. Load reads attachments from
        /// table 2, or from the table named "Attachments" in drag mode. Rows of table 0 must stay
        /// aligned with odtMails, because OK writes values back by row index.
        /// </summary>
        private DataSet oDsEmail = new DataSet();
        private DataSet oDsRitems = new DataSet();
        /// <summary>
        /// Source of the TASKS table: Load uses the table named TASKS if present, otherwise the
        /// first table.
        /// </summary>
        private DataSet oDsTask = new DataSet();
        /// <summary>
        /// Holds only the rows of the selected task in table TASKS, with order columns added by
        /// Load. After the multiple-document UI call, its table at index 1 is read for IS_SUCCESS,
        /// RELATION and DOCUMENT_ID.
        /// </summary>
        private DataSet oDsTempTask = new DataSet();
        private DataSet odsTaskdetails = new DataSet();
        private DataSet oDsTaskDetails = new DataSet();
        /// <summary>
        /// Snapshot of oDsTempTask, taken on the first OK click and restored on every later click.
        /// A retry therefore starts from the task data as Load left it, not from what the previous
        /// UI call left in the by-reference DataSet.
        /// </summary>
        private DataSet oDsDummy = new DataSet();

        /// <summary>
        /// Grid table for mail mode: a copy of e-mail table 0 extended with the editable columns
        /// that Load adds.
        /// </summary>
        private DataTable odtMails = new DataTable();
        /// <summary>
        /// Grid table for attachment mode, built the same way from the attachments. In drag mode it
        /// holds only the rows whose FileName equals sFileName.
        /// </summary>
        private DataTable odtAttachments = new DataTable();
        private DataTable odtFilterAttachments = new DataTable();

        public bool bSingleDrag = false;
        #endregion

        /// <summary>
        /// Runs when the form opens. Any exception, such as int.Parse failing on a blank ALRARO_ID,
        /// ORDER_ID or IS_DOCUMENTTASK, stops the remaining setup and appears as an information
        /// box, and the form stays open.
        /// </summary>
        private void frmAddEmailAttachments_Load(object sender, System.EventArgs e)
        {
            try
            {
                string[] sStr = new string[1];

                if (iTask_ID > 0)
                {
                    DataTable oDtNew = new DataTable();
                    DataSet oDsNew = new DataSet();
                    // Prefers the table named TASKS and otherwise takes table 0. Either way the
                    // copy is renamed TASKS so that later lookups by that name find it.
                    if (oDsTask != null && oDsTask.Tables.Count > 0 && oDsTask.Tables.Contains("TASKS"))
                    {
                        oDtNew = oDsTask.Tables["TASKS"].Copy();
                        oDsNew.Tables.Add(oDtNew);
                        oDsNew.Tables[0].TableName = "TASKS";
                    }
                    else
                    {
                        oDtNew = oDsTask.Tables[0].Copy();
                        oDsNew.Tables.Add(oDtNew);
                        oDsNew.Tables[0].TableName = "TASKS";
                    }

                    // Guarantees a TASK_ID column exists so that the Select filter below can be
                    // evaluated.
                    if (!oDsNew.Tables["TASKS"].Columns.Contains("TASK_ID"))
                    {
                        oDsNew.Tables["TASKS"].Columns.Add("TASK_ID",typeof(int));
                    }
                    // Clone copies the TASKS schema without rows; the loop then imports only the
                    // rows whose TASK_ID equals iTask_ID.
                    oDsTempTask = oDsNew.Clone();
                    foreach (DataRow oDrRow in oDsNew.Tables["TASKS"].Select("TASK_ID=" + iTask_ID.ToString()))
                    {
                        oDrRow["TASK_ID"] = iTask_ID;
                        oDsTempTask.Tables["TASKS"].ImportRow(oDrRow);
                    }

                    // Only the first returned row is read. It supplies the ALRARO and order ids, the
                    // genealogy key, the client and vendor document numbers and the document-task
                    // flag.
                    sStr[0] = "*, select WD.TASK_ID,WD.TASK_NAME,OM.ORDER_ID,OM.ORDER_NO,WD.ALRARO_ID,WD.DOC_GENO_KEY,WD.CLIENT_DOC_NO,WD.VENDOR_DOC_NO " +
                    " ,WD.IS_DOCUMENTTASK,OM.ORDER_ID ,OM.ORDER_DESCRIPTION ,OM.ORDER_SHORT_DESCRIPTION,WD.TASK_REVNO " +
                    " from ALRARO_DETAILS WD   inner join ALRARO_HEADER WH ON WD.ALRARO_ID=WH.ALRARO_ID   INNER JOIN ORDER_MASTER  OM ON WH.ORDER_ID=OM.ORDER_ID " +
                    "  WHERE WD.TASK_ID=" + iTask_ID.ToString();


                    // An empty result skips the block below, leaving iAlraro_id, iOrderId and
                    // iGenoKey at -1 and both document numbers empty.
                    int iRetVal = oTools.GetData(oTools.Native, sStr, ref oDsTaskDetails, ref sErr);

                    if (oDsTaskDetails != null && oDsTaskDetails.Tables.Count > 0 && oDsTaskDetails.Tables[0].Rows.Count > 0)
                    {
                        iAlraro_id = int.Parse(oDsTaskDetails.Tables[0].Rows[0]["ALRARO_ID"].ToString());
                        iOrderId = int.Parse(oDsTaskDetails.Tables[0].Rows[0]["ORDER_ID"].ToString());
                        Int32.TryParse(oDsTaskDetails.Tables[0].Rows[0]["DOC_GENO_KEY"].ToString(), out iGenoKey);
                        sClientDocNo = oDsTaskDetails.Tables[0].Rows[0]["CLIENT_DOC_NO"].ToString();
                        sVendorDocNo  = oDsTaskDetails.Tables[0].Rows[0]["VENDOR_DOC_NO"].ToString();
                        iDocumentTask = int.Parse(oDsTaskDetails.Tables[0].Rows[0]["IS_DOCUMENTTASK"].ToString());
                        
                        // Each order column is added only when missing, and only in that case is
                        // row 0 filled from the query. If oDsTask already carried the column, its
                        // existing value is kept.
                        if (!oDsTempTask.Tables["TASKS"].Columns.Contains("ORDER_NO"))
                        {
                            oDsTempTask.Tables["TASKS"].Columns.Add("ORDER_NO", typeof(string));
                            oDsTempTask.Tables["TASKS"].Rows[0]["ORDER_NO"] = oDsTaskDetails.Tables[0].Rows[0]["ORDER_NO"].ToString();
                        }
                        if (!oDsTempTask.Tables["TASKS"].Columns.Contains("ORDER_NAME"))
                        {
                            oDsTempTask.Tables["TASKS"].Columns.Add("ORDER_NAME", typeof(string));
                            oDsTempTask.Tables["TASKS"].Rows[0]["ORDER_NAME"] = oDsTaskDetails.Tables[0].Rows[0]["ORDER_DESCRIPTION"].ToString();
                        }
                        if (!oDsTempTask.Tables["TASKS"].Columns.Contains("ORDER_DESC"))
                        {
                            oDsTempTask.Tables["TASKS"].Columns.Add("ORDER_DESC", typeof(string));
                            oDsTempTask.Tables["TASKS"].Rows[0]["ORDER_DESC"] = oDsTaskDetails.Tables[0].Rows[0]["ORDER_SHORT_DESCRIPTION"].ToString();
                        }
                        if (!oDsTempTask.Tables["TASKS"].Columns.Contains("ORDER_ID"))
                        {
                            oDsTempTask.Tables["TASKS"].Columns.Add("ORDER_ID", typeof(int));
                            // The string is converted to the column's int type on assignment; for
                            // example, "42" becomes 42.
                            oDsTempTask.Tables["TASKS"].Rows[0]["ORDER_ID"] = oDsTaskDetails.Tables[0].Rows[0]["ORDER_ID"].ToString();
                        }
                        if (!oDsTempTask.Tables["TASKS"].Columns.Contains("ALRARO_ID"))
                        {
                            oDsTempTask.Tables["TASKS"].Columns.Add("ALRARO_ID", typeof(int));
                            oDsTempTask.Tables["TASKS"].Rows[0]["ALRARO_ID"] = oDsTaskDetails.Tables[0].Rows[0]["ALRARO_ID"].ToString();
                        } 
                    }

                    // Adding Subject of email to the EmailDetails table to show in GridView
                    if (oDsEmail != null && oDsEmail.Tables.Count > 0 && oDsEmail.Tables[0].Rows.Count > 0)
                    {
                        // Gives the attachments table a Subject column, added only when mail table
                        // 0 has rows. The EMail grid column is bound to Subject, so it can label
                        // and group attachments by mail.
                        oDsEmail.Tables[2].Columns.Add("Subject", typeof(string));
                    }
                    if (oDsEmail != null && oDsEmail.Tables.Count > 0 && oDsEmail.Tables[2].Rows.Count > 0)
                    {
                        for (int iCnt1 = 0; iCnt1 < oDsEmail.Tables[0].Rows.Count;iCnt1++)
                        {
                            // Matches attachments to each mail by MailID. Parsing and
                            // re-formatting the id yields a plain integer filter such as MailID=7,
                            // and each matching attachment receives that mail's Subject.
                            foreach (DataRow drRow in oDsEmail.Tables[2].Select("MailID=" + int.Parse(oDsEmail.Tables[0].Rows[iCnt1]["MailID"].ToString()).ToString()))
                            {
                                drRow["Subject"] = oDsEmail.Tables[0].Rows[iCnt1]["Subject"];
                            }
                        }   
                    }
                    // odtMails is a copy, so grid edits do not reach oDsEmail until OK writes
                    // LINK_TYPE, DOC_NO and SHEET_NO back by row position.
                    odtMails = oDsEmail.Tables[0].Copy();
                    odtMails.Columns.Add("Check", typeof(int));
                    odtMails.Columns.Add("Operation", typeof(string));
                    odtMails.Columns.Add("Relation", typeof(string));
                    odtMails.Columns.Add("TaskDocument", typeof(string));
                    odtMails.Columns.Add("Object_Id", typeof(string));
                    odtMails.Columns.Add("Object_Description", typeof(string));
                    odtMails.Columns.Add("DOC_NO", typeof(string));
                    odtMails.Columns.Add("SHEET_NO", typeof(string));

                    // Drag mode locks the options to attachments and hides the tick column, since
                    // only the dragged file is offered.
                    if (IAttachDrag == 1) //drag attachment only
                    {
                        rbtnAddEmail.Enabled = false;
                        rbtnAddEmailAttach.Checked = true;
                        rbtnAddEmailAttach.Enabled = false;
                        rcChecked.Visible = false;

                        odtFilterAttachments = oDsEmail.Tables["Attachments"].Clone();
                        odtAttachments = oDsEmail.Tables["Attachments"].Clone();

                        odtFilterAttachments = oDsEmail.Tables["Attachments"].Copy();
                        // Quotes in the file name are doubled for DataTable filter syntax, so
                        // a'b.pdf becomes FileName='a''b.pdf'.
                        foreach (DataRow oDr in odtFilterAttachments.Select("FileName='" + sFileName.ToString().Replace("'", "''") + "'"))
                        {
                            odtAttachments.ImportRow(oDr);
                        }
                        // The dragged row starts as Link because OK in drag mode requires a
                        // Relation. In the other branch Relation starts empty until the radio
                        // handler fills it.
                        odtAttachments.Columns.Add("Relation", typeof(string));
                        odtAttachments.Rows[0]["Relation"] = "Link";  
                        gcEmailDocs.DataSource = odtAttachments.DefaultView;
                    }
                    else
                    {
                        // Lists every attachment. The grid is not bound here; binding happens in
                        // rbtnAddEmail_CheckedChanged.
                        odtAttachments = oDsEmail.Tables[2].Copy();
                        odtAttachments.Columns.Add("Relation", typeof(string));
                    }

                    // These columns are added in both branches so that the grid bindings and OK's
                    // filters on Check and Operation resolve against odtAttachments.
                    odtAttachments.Columns.Add("Check", typeof(int));
                    odtAttachments.Columns.Add("Operation", typeof(string));
                    odtAttachments.Columns.Add("TaskDocument", typeof(string));
                    odtAttachments.Columns.Add("Object_Description", typeof(string));
                    odtAttachments.Columns.Add("DOC_NO", typeof(string));
                    odtAttachments.Columns.Add("Object_Id", typeof(string));
                    odtAttachments.Columns.Add("SHEET_NO", typeof(string));

                    Shared.CWEIManager oWEIManager = null;
                    object oParent = null;
                    string sOutput = string.Empty;
                    // Runs last, after the working tables are ready. It passes the executing
                    // module's name, this form's name and the form itself to
                    // CWEIManager.Initialise.
                    oWEIManager = new Shared.CWEIManager(ref oTools);
                    oParent = this;
                    int iReturn = oWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oParent, ref sOutput);
                }
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Assigns a related item to the focused row. This is allowed only when both Relation and
        /// Operation are chosen and Operation is Replace. The item comes from oDsRitems table 0 by
        /// OBJECT_ID, and a checked-out item (FILE_ICONS equal to .CHECKOUTICON) is refused with
        /// M_833.
        /// </summary>
        private void Task_doc_button_Click(object sender, System.EventArgs e)
        {
            int iModuleID = -1;
            string sLinkType = string.Empty;
            string sTitle = string.Empty;
            try
            {
                DataRow iRow = gcvEmailDocs.GetDataRow(gcvEmailDocs.FocusedRowHandle);
                // Checks run in this order: both fields empty gives M_2840, one empty gives
                // M_2908, and a set Relation with any Operation other than Replace gives M_4197.
                if (iRow["Relation"] == DBNull.Value && iRow["Operation"] == DBNull.Value)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2840") , oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (iRow["Relation"] == DBNull.Value || iRow["Operation"] == DBNull.Value)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2908"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (iRow["Relation"] != DBNull.Value && iRow["Operation"].ToString() != "Replace")
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_4197"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                oISObj = oTools.oIShowObj;

                if (iDoc_id!=-1)
                iSel_Doc_id = iDoc_id;

                foreach (DataRow dr in oDsRitems.Tables[0].Select("OBJECT_ID=" + iSel_Doc_id.ToString()))
                {
                    if (dr["FILE_ICONS"].ToString() == ".CHECKOUTICON")
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_833") , oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // LINK_TYPE "0" maps to "link" and every other value to "refer". The item's
                    // ITEM_DESCRIPTION becomes the row's Object_Description.
                    if (dr["LINK_TYPE"].ToString() == "0")
                    {
                        iModuleID = 0;
                        sLinkType = "link";
                    }
                    else
                    {
                        iModuleID = 1;
                        sLinkType = "refer";
                    }

                    sTitle = dr["ITEM_DESCRIPTION"].ToString();

                    // Only the table matching the checked option is updated: the mail row by
                    // MailID or the attachment row by ATT_ID. AcceptChanges commits the edit and
                    // rebinding refreshes the grid.
                    if (rbtnAddEmail.Checked)
                    {
                        foreach (DataRow firstrow in odtMails.Select("MailID=" + int.Parse(iRow["MailID"].ToString()).ToString()))
                        {
                            firstrow["Relation"] = sLinkType;
                            firstrow["Object_Id"] = (iSel_Doc_id.ToString());
                            firstrow["Object_Description"] = sTitle;
                        }

                        odtMails.AcceptChanges();
                        gcEmailDocs.DataSource = odtMails.DefaultView;
                    }
                    if (rbtnAddEmailAttach.Checked)
                    {
                        foreach (DataRow secondrow in odtAttachments.Select("ATT_ID=" + int.Parse(iRow["ATT_ID"].ToString()).ToString()))
                        {
                            secondrow["Relation"] = sLinkType;
                            secondrow["Object_Id"] = (iSel_Doc_id.ToString());
                            secondrow["Object_Description"] = sTitle;
                        }
                        odtAttachments.AcceptChanges();
                        gcEmailDocs.DataSource = odtAttachments.DefaultView;
                    }
                }
            }
            catch (Exception oException)
            {
            }
        }

        /// <summary>
        /// PostEditor first pushes the combo's new value into the row, so the row read next
        /// reflects the new choice. The related item chosen under the previous Relation is then
        /// cleared on the matching row of the visible mode's table.
        /// </summary>
        private void ricmbRelation_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            gcvEmailDocs.PostEditor();
            DataRow iRow = gcvEmailDocs.GetDataRow(gcvEmailDocs.FocusedRowHandle);
            if (rbtnAddEmailAttach.Checked)
            {
                foreach (DataRow secondrow in odtAttachments.Select("ATT_ID=" + int.Parse(iRow["ATT_ID"].ToString()).ToString()))
                {
                    secondrow["Object_Description"] = null;
                    secondrow["Object_Id"] = null;
                    odtAttachments.AcceptChanges();
                    gcEmailDocs.DataSource = odtAttachments.DefaultView;
                }
            }

            if (rbtnAddEmail.Checked)
            {
                foreach (DataRow firstrow in odtMails.Select("MailID=" + int.Parse(iRow["MailID"].ToString()).ToString()))
                {
                    firstrow["Object_Description"] = null;
                    firstrow["Object_Id"] = null;
                    odtMails.AcceptChanges();
                    gcEmailDocs.DataSource = odtMails.DefaultView;
                }

            }
        }

        /// <summary>
        /// Performs the same clearing as ricmbRelation_SelectedIndexChanged, triggered here by a
        /// change of Operation.
        /// </summary>
        private void ricmbOperation_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            gcvEmailDocs.PostEditor();
            DataRow iRow = gcvEmailDocs.GetDataRow(gcvEmailDocs.FocusedRowHandle);
            if (rbtnAddEmailAttach.Checked)
            {
                foreach (DataRow secondrow in odtAttachments.Select("ATT_ID=" + int.Parse(iRow["ATT_ID"].ToString()).ToString()))
                {
                    secondrow["Object_Description"] = null;
                    secondrow["Object_Id"] = null;
                    odtAttachments.AcceptChanges();
                    gcEmailDocs.DataSource = odtAttachments.DefaultView;
                }
            }
            if (rbtnAddEmail.Checked)
            {
                foreach (DataRow firstrow in odtMails.Select("MailID=" + int.Parse(iRow["MailID"].ToString()).ToString()))
                {
                    firstrow["Object_Description"] = null;
                    firstrow["Object_Id"] = null;
                    odtMails.AcceptChanges();
                    gcEmailDocs.DataSource = odtMails.DefaultView;
                }
            }
        }

        /// <summary>
        /// Fires both when the mail option becomes checked and when it becomes unchecked. Each call
        /// first resets every row of both tables to Check 0, Relation Link and Operation Add, with
        /// no task document, related item or numbers, so switching modes discards earlier edits. It
        /// then shows mails or attachments according to iflag, alternating on each call.
        /// </summary>
        private void rbtnAddEmail_CheckedChanged(object sender, System.EventArgs e)
        {
            if (odtMails.Rows.Count > 0)
            {
                for (int iCnt = 0; iCnt < odtMails.Rows.Count; iCnt++)
                {
                    odtMails.Rows[iCnt]["Check"] = 0;
                    odtMails.Rows[iCnt]["Relation"] = "Link";
                    odtMails.Rows[iCnt]["TaskDocument"] = DBNull.Value;
                    odtMails.Rows[iCnt]["Operation"] = "Add";
                    odtMails.Rows[iCnt]["Object_Id"] = DBNull.Value;
                    odtMails.Rows[iCnt]["Object_Description"] = DBNull.Value;
                    odtMails.Rows[iCnt]["DOC_NO"] = DBNull.Value;
                    odtMails.Rows[iCnt]["SHEET_NO"] = DBNull.Value;
                }
            }
            if (odtAttachments.Rows.Count > 0)
            {
                for (int iCnt = 0; iCnt < odtAttachments.Rows.Count; iCnt++)
                {
                    odtAttachments.Rows[iCnt]["Check"] = 0;
                    odtAttachments.Rows[iCnt]["Relation"] = "Link";
                    odtAttachments.Rows[iCnt]["TaskDocument"] = DBNull.Value;
                    odtAttachments.Rows[iCnt]["Operation"] = "Add";
                    odtAttachments.Rows[iCnt]["Object_Id"] = DBNull.Value;
                    odtAttachments.Rows[iCnt]["Object_Description"] = DBNull.Value;
                    odtAttachments.Rows[iCnt]["DOC_NO"] = DBNull.Value;
                    odtAttachments.Rows[iCnt]["SHEET_NO"] = DBNull.Value;
                }
            }
            if (iflag == 0)
            {
                gcEmailDocs.DataSource = odtMails.DefaultView;
                rcChecked.OptionsColumn.AllowEdit = false;
                iflag = 1;
                // Mail mode turns grouping off and orders the columns as tick, subject, file name
                // and relation, with the tick column hidden.
                EMail.GroupIndex = -1;
                rcChecked.VisibleIndex = 0;
                EMail.VisibleIndex = 1;
                MailAttachemnts.VisibleIndex = 2;
                rcmbRelation.VisibleIndex = 3;

                rcChecked.Visible = false;
            }
            else if (iflag != 0)
            {
                gcEmailDocs.DataSource = odtAttachments.DefaultView;
                rcChecked.OptionsColumn.AllowEdit = true;
                rcChecked.Visible = true;
                iflag = 0;
                // Attachment mode shows editable ticks and groups rows by the mail Subject.
                EMail.GroupIndex = 0;
            }
        }
        /// <summary>
        /// Closes without writing anything back. The e-mail DataSet keeps the Subject column that
        /// Load added.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Validates and commits the rows of whichever mode is checked. A failed check shows its
        /// message and returns with the form open, and an exception is shown the same way. The form
        /// closes only after ManageTask succeeds.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            int iModuleID = -1;
            int iSuccess = 0;
            int iTrueCount = 0;
            int iCnt = 0;
            int iFlaginsert = 0;
            string[] sStr = new string[4];
            string sILevelDefn = string.Empty;
            string query = string.Empty;

            string sServerDate = string.Empty;
            ArrayList arlist = new ArrayList();
            DataTable oDt = new DataTable();
            DataTable oDT = new DataTable();
            DataTable tempodtAttachments = new DataTable();

            DataTable oAddedDocumentList = new DataTable();
            DataTable oReplacedDocumentList = new DataTable();
            DataTable oDataTable = new DataTable();
            DataSet SendDs = new DataSet();
            DataSet setDocFileSel = new DataSet();
            DataSet oDSNucleus = null;
            DataRow oDrConstruct = null;
            DataRow oDrMain = null;
            try
            {
                // The first click snapshots oDsTempTask and every later click restores it from the
                // snapshot.
                if (oDsDummy.Tables.Count == 0)
                {
                    oDsDummy = oDsTempTask.Copy();
                }
                else
                {
                    oDsTempTask = oDsDummy.Copy();
                }

                // Mail
                if (rbtnAddEmail.Checked == true)
                {
                    // Mail mode: every mail row takes part; there is no tick selection.
                    iAttachment = -1;
                    // Columns are added to the caller's table 0 when missing. "LINK_TYPE" below
                    // reaches "Link_type" because DataRow column lookup falls back to a
                    // case-insensitive match.
                    if (!oDsEmail.Tables[0].Columns.Contains("Link_type"))
                    {
                        oDsEmail.Tables[0].Columns.Add("Link_type");
                    }
                    if (!oDsEmail.Tables[0].Columns.Contains("DOC_NO"))
                    {
                        oDsEmail.Tables[0].Columns.Add("DOC_NO");
                    }
                    if (!oDsEmail.Tables[0].Columns.Contains("SHEET_NO"))
                    {
                        oDsEmail.Tables[0].Columns.Add("SHEET_NO");
                    }                    
        
                    for (int iCnt2 = 0; iCnt2 < odtMails.Rows.Count; iCnt2++)
                    {
                        // Relation "Link" becomes LINK_TYPE 0, and anything else, including empty,
                        // becomes 1. The value is written to the same row position in oDsEmail
                        // table 0.
                        if (odtMails.Rows[iCnt2]["Relation"].ToString() == "Link")
                            oDsEmail.Tables[0].Rows[iCnt2]["LINK_TYPE"] = 0;
                        else
                            oDsEmail.Tables[0].Rows[iCnt2]["LINK_TYPE"] = 1;
                    }

                    // Checks the rows whose MailID is 0 through count-1. Any such row with
                    // Relation or Operation empty stops the save with M_1975.
                    for (int rows = 0; rows < odtMails.Rows.Count; rows++)
                    {
                        foreach (DataRow drows in odtMails.Select("MailID=" + rows))
                        {
                            if (drows["Relation"] == DBNull.Value || drows["Operation"] == DBNull.Value)
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_1975"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                        }
                    }

                    //If Operation is replace and the Task Document 
                    //has not been selected then display an error
                    foreach (DataRow row in odtMails.Select("Operation='Replace'"))
                    {
                        if (row["TaskDocument"] == DBNull.Value)
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_3714") , oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                    }

                    // Counts Link rows. If the task has both DOC_NO and SHEET_NO, more than one
                    // Link row stops with M_847 and exactly one receives both values. If DOC_NO is
                    // set and SHEET_NO is empty, every Link row gets DOC_NO and an empty SHEET_NO.
                    // For example, two Link rows with DOC_NO D-1 and SHEET_NO 3 stop the save,
                    // while with SHEET_NO empty both rows get D-1.
                    for (int iCnt2 = 0; iCnt2 < odtMails.Rows.Count; iCnt2++)
                    {
                        if (odtMails.Rows[iCnt2]["Relation"] != DBNull.Value && odtMails.Rows[iCnt2]["Relation"].ToString() == "Link")
                        {
                            iTrueCount++;
                        }
                    }

                    // Clears the numbers first so that only the rows chosen below carry them.
                    for (int iCnt3 = 0; iCnt3 < odtMails.Rows.Count; iCnt3++)
                    {
                        odtMails.Rows[iCnt3]["DOC_NO"] = string.Empty;
                        odtMails.Rows[iCnt3]["SHEET_NO"] = string.Empty;
                    }

                    // "Tasks" finds the table named TASKS because DataSet table lookup is
                    // case-insensitive when only one name matches.
                    if (oDsTempTask != null && oDsTempTask.Tables["Tasks"].Rows.Count > 0)
                    {
                        if (iTrueCount > 0)
                        {
                            if (oDsTempTask.Tables["Tasks"].Rows[0]["DOC_NO"].ToString() != "" && oDsTempTask.Tables["Tasks"].Rows[0]["SHEET_NO"].ToString() != "")
                            {
                                if (iTrueCount > 1)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_847"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                                else if (iTrueCount == 1)
                                {
                                    foreach (DataRow dr in odtMails.Select("Relation='Link'"))
                                    {
                                        dr["DOC_NO"] = oDsTempTask.Tables["Tasks"].Rows[0]["DOC_NO"].ToString();
                                        dr["SHEET_NO"] = oDsTempTask.Tables["Tasks"].Rows[0]["SHEET_NO"].ToString();
                                    }
                                }
                            }
                            if (oDsTempTask.Tables["Tasks"].Rows[0]["DOC_NO"].ToString() != "" && oDsTempTask.Tables["Tasks"].Rows[0]["SHEET_NO"].ToString() == "")
                            {
                                foreach (DataRow dr in odtMails.Select("Relation='Link'"))
                                {
                                    dr["DOC_NO"] = oDsTempTask.Tables["Tasks"].Rows[0]["DOC_NO"].ToString();
                                    dr["SHEET_NO"] = oDsTempTask.Tables["Tasks"].Rows[0]["SHEET_NO"].ToString();
                                }
                            }
                        }
                        // Copies the numbers back into the caller's mail table by row position.
                        for (int iCnt4 = 0; iCnt4 < odtMails.Rows.Count;iCnt4++)
                        {
                            oDsEmail.Tables[0].Rows[iCnt4]["DOC_NO"] = odtMails.Rows[iCnt4]["DOC_NO"];
                            oDsEmail.Tables[0].Rows[iCnt4]["SHEET_NO"] = odtMails.Rows[iCnt4]["SHEET_NO"];
                        }
                    }

                    // The UI call receives the task id, the mails, an empty SendDs and
                    // oDsTempTask, all by reference. Afterwards, the rows of oDsTempTask table 1
                    // with IS_SUCCESS "1" are counted.
                    oShowMultipleAddUI = oTools.oIShowObj;
                    oShowMultipleAddUI.ShowMultipleDocumentUI_AddEmailAsLinked(ref oTools, ref iTask_ID, ref oDsEmail, ref SendDs, ref oDsTempTask, ref iGenoKey, ref iAttachment);
                    oTools.GetDate(ref sServerDate, ref sErr);
                    for (int iCnt5 = 0; iCnt5 < oDsTempTask.Tables[1].Rows.Count; iCnt5++)
                    {
                        if (oDsTempTask.Tables[1].Rows[iCnt5]["IS_SUCCESS"].ToString() == "1")
                            iFlaginsert++;
                    }
                    // With no successful row, nothing is registered and the form stays open
                    // without a message.
                    if (iFlaginsert > 0)
                    {
                        cWorkBreakdownStructure ALRARO = new cWorkBreakdownStructure(ref oTools);
                        // GetSchema_Task fills oDSNucleus with the input tables for
                        // ManageDefinition. On failure it throws with the returned text, which the
                        // outer catch shows.
                        if (ALRARO.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.ManageDefinition, ref oDSNucleus, ref query) != Shared.NucleusEnumerators.ReturnCode_Nucleus.OK)
                            throw new Exception(query);

                        // One INPUT_MAIN row names the task. Each successful document adds an
                        // INPUT_TASK_RELATED_ITEMS_CREATE row with its RELATION as LINK_TYPE,
                        // DOCUMENT_ID as OBJECT_ID, OBJECT_TYPE 0, WEIGHTAGE 1 and PROCESS_ID 1.
                        oDrMain = null;
                        oDrMain = oDSNucleus.Tables["INPUT_MAIN"].NewRow();
                        oDrMain["TASK_ID"] = iTask_ID;
                        oDrMain["PROCESS_ID"] = 1;
                        oDSNucleus.Tables["INPUT_MAIN"].Rows.Add(oDrMain);


                        for (int iCnt6 = 0; iCnt6 < oDsTempTask.Tables[1].Rows.Count; iCnt6++)
                        {
                            int.TryParse(oDsTempTask.Tables[1].Rows[iCnt6]["IS_SUCCESS"].ToString(), out iSuccess);
                            if (iSuccess == 1)
                            {
                                oDrConstruct = null;
                                oDrConstruct = oDSNucleus.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].NewRow();
                                oDrConstruct["PROCESS_ID"] = 1;
                                oDrConstruct["LINK_TYPE"] = oDsTempTask.Tables[1].Rows[iCnt6]["RELATION"];
                                oDrConstruct["OBJECT_ID"] = oDsTempTask.Tables[1].Rows[iCnt6]["DOCUMENT_ID"];
                                oDrConstruct["OBJECT_TYPE"] = 0;
                                oDrConstruct["WEIGHTAGE"] = 1;
                                oDSNucleus.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Add(oDrConstruct);
                            }
                        }

                        if (oDSNucleus.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Count > 0)
                        {
                            // A failed ManageTask shows the returned text as a warning and keeps
                            // the form open. Success assigns the document genealogy to the task
                            // and closes the form.
                            if (ALRARO.ManageTask(Shared.NucleusEnumerators.Task.Operations.ManageDefinition, ref oDSNucleus, ref query) != Shared.NucleusEnumerators.ReturnCode_Nucleus.OK)
                            {
                                MessageBox.Show(query, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                            Shared.IShowObjects oIShowObject = oTools.oIShowObj;
                            oIShowObject.AssignDocumentGenealogyintoTask(iTask_ID, ref sErr);   
                            Close();
                        }
                    }
                }
                if (rbtnAddEmailAttach.Checked == true)
                {
                    // Attachment mode: the rows sent are the ticked ones, or the single dragged
                    // row in drag mode.
                    iAttachment = 1;
                    if (IAttachDrag != 1)// mail attach only
                    {
                        
                        // Outside drag mode at least one ticked row is required, otherwise M_2203
                        // is shown.
                        for (int counter = 0; counter < odtAttachments.Rows.Count; counter++)
                        {
                            if (int.Parse(odtAttachments.Rows[counter]["Check"].ToString()) == 1)
                                iCnt = 1;
                        }
                        if (iCnt == 0)
                        {
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_2203"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                    }
                    // DOC_NO and SHEET_NO usually exist already from Load. LINK_TYPE is added here
                    // and set to 0 for Link rows and 1 otherwise.
                    if (!odtAttachments.Columns.Contains("DOC_NO"))
                    {
                        odtAttachments.Columns.Add("DOC_NO");
                    }
                    if (!odtAttachments.Columns.Contains("SHEET_NO"))
                    {
                        odtAttachments.Columns.Add("SHEET_NO");
                    }
                    if (!odtAttachments.Columns.Contains("LINK_TYPE"))
                    {
                        odtAttachments.Columns.Add("LINK_TYPE");
                    }
                    for (int iCnt2 = 0; iCnt2 < odtAttachments.Rows.Count; iCnt2++)
                    {
                        if (odtAttachments.Rows[iCnt2]["Relation"].ToString() == "Link")
                            odtAttachments.Rows[iCnt2]["LINK_TYPE"] = 0;
                        else
                            odtAttachments.Rows[iCnt2]["LINK_TYPE"] = 1;
                    }

                    // Only ticked rows are checked. A row with ATT_ID 0 through count-1 and an
                    // empty Relation or Operation gives M_1975, and a ticked Replace row without a
                    // TaskDocument gives M_3714.
                    if (IAttachDrag != 1) // mail attach only
                    {
                        for (int counter = 0; counter < odtAttachments.Rows.Count; counter++)
                        {
                            foreach (DataRow Attachmentsrow in odtAttachments.Select("ATT_ID=" + counter))
                            {
                                if ((Attachmentsrow["Relation"] == DBNull.Value || Attachmentsrow["Operation"] == DBNull.Value) && int.Parse(Attachmentsrow["Check"].ToString()) == 1)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_1975"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                            }
                        }
                        //If Operation is replace and the Task Document 
                        //has not been selected then display an error
                        foreach (DataRow row in odtAttachments.Select("Operation='Replace'"))
                        {
                            if (row["TaskDocument"] == DBNull.Value && int.Parse(row["Check"].ToString()) == 1)
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_3714") , oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                        }
                    }
                    else // Drag attachment only
                    {
                        // Drag mode checks only Relation, which Load preset to Link.
                        for (int counter = 0; counter < odtAttachments.Rows.Count; counter++)
                        {
                            foreach (DataRow Attachmentsrow in odtAttachments.Select("ATT_ID=" + counter))
                            {
                                if (Attachmentsrow["Relation"] == DBNull.Value )
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_1975"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                            }
                        }
                    }
                    // oDt receives the rows to send: the ticked rows outside drag mode, and every
                    // row in drag mode. The Link counting and the DOC_NO and SHEET_NO rules then
                    // run on oDt exactly as in the mail branch.
                    oDt = odtAttachments.Clone();
                    if (IAttachDrag != 1) // mail attach only
                    {
                        int iChecked = 1;
                        foreach (DataRow Attachmentsrow in odtAttachments.Select("check= " + iChecked))
                        {
                            oDt.ImportRow(Attachmentsrow);
                        }

                    }
                    else // Drag attachment only
                    {
                        oDt = odtAttachments.Copy();
                    }

                    for (int iCnt2 = 0; iCnt2 < oDt.Rows.Count; iCnt2++)
                    {
                        if (oDt.Rows[iCnt2]["Relation"] != DBNull.Value && oDt.Rows[iCnt2]["Relation"].ToString() == "Link")
                        {
                            iTrueCount++;
                        }
                    }

                    for (int iCnt3 = 0; iCnt3 < oDt.Rows.Count; iCnt3++)
                    {
                        oDt.Rows[iCnt3]["DOC_NO"] = string.Empty;
                        oDt.Rows[iCnt3]["SHEET_NO"] = string.Empty;
                    }

                    if (oDsTempTask != null && oDsTempTask.Tables["Tasks"].Rows.Count > 0)
                    {
                        if (iTrueCount > 0)
                        {
                            if (oDsTempTask.Tables["Tasks"].Rows[0]["DOC_NO"].ToString() != "" && oDsTempTask.Tables["Tasks"].Rows[0]["SHEET_NO"].ToString() != "")
                            {
                                if (iTrueCount > 1)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_847") , oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                                else if (iTrueCount == 1)
                                {
                                    foreach (DataRow dr in oDt.Select("Relation='Link'"))
                                    {
                                        dr["DOC_NO"] = oDsTempTask.Tables["Tasks"].Rows[0]["DOC_NO"].ToString();
                                        dr["SHEET_NO"] = oDsTempTask.Tables["Tasks"].Rows[0]["SHEET_NO"].ToString();
                                    }
                                }
                            }

                            if (oDsTempTask.Tables["Tasks"].Rows[0]["DOC_NO"].ToString() != "" && oDsTempTask.Tables["Tasks"].Rows[0]["SHEET_NO"].ToString() == "")
                            {
                                foreach (DataRow dr in oDt.Select("Relation='Link'"))
                                {
                                    dr["DOC_NO"] = oDsTempTask.Tables["Tasks"].Rows[0]["DOC_NO"].ToString();
                                    dr["SHEET_NO"] = oDsTempTask.Tables["Tasks"].Rows[0]["SHEET_NO"].ToString();
                                }

                            }
                        }
                    }

                    // Using temp DataTable "Attachments for SendDs(for correct plain attachment and link on task opertions in export space for e-mails)
                    SendDs.Tables.Add("Attachments");
                    // SendDs has a fixed schema. ImportRow copies values only for columns whose
                    // names exist here, so grid-only columns such as Check, Operation and Relation
                    // are left behind, and the derived LINK_TYPE carries the relation.
                    SendDs.Tables["Attachments"].Columns.Add("ATT_ID", System.Type.GetType("System.Int32"));
                    SendDs.Tables["Attachments"].Columns.Add("MAIL_ID", System.Type.GetType("System.Int32"));
                    SendDs.Tables["Attachments"].Columns.Add("DisplayName", System.Type.GetType("System.String"));
                    SendDs.Tables["Attachments"].Columns.Add("FileName", System.Type.GetType("System.String"));
                    SendDs.Tables["Attachments"].Columns.Add("PathName", System.Type.GetType("System.String"));
                    SendDs.Tables["Attachments"].Columns.Add("Position", System.Type.GetType("System.Int32"));
                    SendDs.Tables["Attachments"].Columns.Add("AttachmentFilePath", System.Type.GetType("System.String"));
                    SendDs.Tables["Attachments"].Columns.Add("Subject", System.Type.GetType("System.String"));
                    SendDs.Tables["Attachments"].Columns.Add("LINK_TYPE", System.Type.GetType("System.Int32"));
                    
                    SendDs.Tables["Attachments"].Columns.Add("DOC_NO", System.Type.GetType("System.String"));
                    SendDs.Tables["Attachments"].Columns.Add("SHEET_NO", System.Type.GetType("System.String"));

                    SendDs.AcceptChanges();
                    foreach (DataRow firstrow in oDt.Rows)
                    {
                        SendDs.Tables[0].ImportRow(firstrow);
                    }

                    // Same call as in the mail branch, but with iAttachment set to 1 and the
                    // chosen attachments in SendDs.
                    oShowMultipleAddUI = oTools.oIShowObj;
                    oShowMultipleAddUI.ShowMultipleDocumentUI_AddEmailAsLinked(ref oTools, ref iTask_ID, ref oDsEmail, ref SendDs, ref oDsTempTask, ref iGenoKey, ref iAttachment);
                    oTools.GetDate(ref sServerDate, ref sErr);
                    for (int iCnt7 = 0; iCnt7 < oDsTempTask.Tables[1].Rows.Count; iCnt7++)
                    {
                        if (oDsTempTask.Tables[1].Rows[iCnt7]["IS_SUCCESS"].ToString() == "1")
                            iFlaginsert++;
                    }
                    // Registration works as in the mail branch, except that PROCESS_ID numbers
                    // each row by its position in table 1 plus one; for example, the third row
                    // gets 3.
                    if (iFlaginsert > 0)
                    {
                        cWorkBreakdownStructure ALRARO = new cWorkBreakdownStructure(ref oTools);
                        if (ALRARO.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.ManageDefinition, ref oDSNucleus, ref query) != Shared.NucleusEnumerators.ReturnCode_Nucleus.OK)
                            throw new Exception(query);

                        oDrMain = null;
                        oDrMain = oDSNucleus.Tables["INPUT_MAIN"].NewRow();
                        oDrMain["TASK_ID"] = iTask_ID;
                        oDrMain["PROCESS_ID"] = 1;
                        oDSNucleus.Tables["INPUT_MAIN"].Rows.Add(oDrMain);


                        for (int iCnt8 = 0; iCnt8 < oDsTempTask.Tables[1].Rows.Count; iCnt8++)
                        {
                            int.TryParse(oDsTempTask.Tables[1].Rows[iCnt8]["IS_SUCCESS"].ToString(), out iSuccess);
                            if (iSuccess == 1)
                            {
                                oDrConstruct = null;
                                oDrConstruct = oDSNucleus.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].NewRow();
                                oDrConstruct["PROCESS_ID"] = iCnt8+1;
                                oDrConstruct["LINK_TYPE"] = oDsTempTask.Tables[1].Rows[iCnt8]["Relation"];
                                oDrConstruct["OBJECT_ID"] = oDsTempTask.Tables[1].Rows[iCnt8]["DOCUMENT_ID"];
                                oDrConstruct["OBJECT_TYPE"] = 0;
                                oDrConstruct["WEIGHTAGE"] = 1;
                                oDSNucleus.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Add(oDrConstruct);
                            }
                        }

                        if (oDSNucleus.Tables["INPUT_TASK_RELATED_ITEMS_CREATE"].Rows.Count > 0)
                        {
                            // A failure keeps the form open with the returned text; success
                            // assigns the genealogy to the task and closes the form.
                            if (ALRARO.ManageTask(Shared.NucleusEnumerators.Task.Operations.ManageDefinition, ref oDSNucleus, ref query) != Shared.NucleusEnumerators.ReturnCode_Nucleus.OK)
                            {
                                MessageBox.Show(query, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                            Shared.IShowObjects oIShowObject = oTools.oIShowObj;
                            oIShowObject.AssignDocumentGenealogyintoTask(iTask_ID, ref sErr);  
                            Close();
                        }
                    }
                    

                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Disposes the designer components only when called with disposing true, then lets the
        /// base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panels, grid, column editors and buttons, and binds each grid column to its
        /// field name. It loads captions and combo items from the form's resources and wires the
        /// Load, click, combo and radio events that drive the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddEmailAttachments));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.gcEmailDocs = new DevExpress.XtraGrid.GridControl();
            this.gcvEmailDocs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.MailAttachemnts = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rcmbRelation = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ricmbRelation = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.RelatedItems = new DevExpress.XtraGrid.Columns.GridColumn();
            this.Task_doc_button = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rcmbOperation = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ricmbOperation = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.rcChecked = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.EMail = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.rbtnAddEmailAttach = new System.Windows.Forms.RadioButton();
            this.rbtnAddEmail = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcEmailDocs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcvEmailDocs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricmbRelation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Task_doc_button)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricmbOperation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.panel3.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel5);
            this.panel1.Controls.Add(this.panel3);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.gcEmailDocs);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // gcEmailDocs
            // 
            resources.ApplyResources(this.gcEmailDocs, "gcEmailDocs");
            this.gcEmailDocs.MainView = this.gcvEmailDocs;
            this.gcEmailDocs.Name = "gcEmailDocs";
            this.gcEmailDocs.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ricmbOperation,
            this.repositoryItemCheckEdit1,
            this.ricmbRelation,
            this.Task_doc_button});
            this.gcEmailDocs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gcvEmailDocs});
            // 
            // gcvEmailDocs
            // 
            this.gcvEmailDocs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.MailAttachemnts,
            this.rcmbRelation,
            this.RelatedItems,
            this.rcmbOperation,
            this.rcChecked,
            this.EMail});
            this.gcvEmailDocs.GridControl = this.gcEmailDocs;
            this.gcvEmailDocs.Name = "gcvEmailDocs";
            this.gcvEmailDocs.OptionsSelection.MultiSelect = true;
            this.gcvEmailDocs.OptionsView.ShowGroupPanel = false;
            // 
            // MailAttachemnts
            // 
            resources.ApplyResources(this.MailAttachemnts, "MailAttachemnts");
            this.MailAttachemnts.FieldName = "FileName";
            this.MailAttachemnts.Name = "MailAttachemnts";
            this.MailAttachemnts.OptionsColumn.ReadOnly = true;
            // 
            // rcmbRelation
            // 
            resources.ApplyResources(this.rcmbRelation, "rcmbRelation");
            this.rcmbRelation.ColumnEdit = this.ricmbRelation;
            this.rcmbRelation.FieldName = "Relation";
            this.rcmbRelation.Name = "rcmbRelation";
            this.rcmbRelation.OptionsColumn.FixedWidth = true;
            // 
            // ricmbRelation
            // 
            resources.ApplyResources(this.ricmbRelation, "ricmbRelation");
            this.ricmbRelation.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ricmbRelation.Buttons"))))});
            this.ricmbRelation.HideSelection = false;
            this.ricmbRelation.Items.AddRange(new object[] {
            resources.GetString("ricmbRelation.Items"),
            resources.GetString("ricmbRelation.Items1")});
            this.ricmbRelation.Name = "ricmbRelation";
            this.ricmbRelation.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.ricmbRelation.SelectedIndexChanged += new System.EventHandler(this.ricmbRelation_SelectedIndexChanged);
            // 
            // RelatedItems
            // 
            resources.ApplyResources(this.RelatedItems, "RelatedItems");
            this.RelatedItems.ColumnEdit = this.Task_doc_button;
            this.RelatedItems.FieldName = "Object_Description";
            this.RelatedItems.Name = "RelatedItems";
            // 
            // Task_doc_button
            // 
            resources.ApplyResources(this.Task_doc_button, "Task_doc_button");
            this.Task_doc_button.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.Task_doc_button.Name = "Task_doc_button";
            this.Task_doc_button.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.Task_doc_button.Click += new System.EventHandler(this.Task_doc_button_Click);
            // 
            // rcmbOperation
            // 
            resources.ApplyResources(this.rcmbOperation, "rcmbOperation");
            this.rcmbOperation.ColumnEdit = this.ricmbOperation;
            this.rcmbOperation.FieldName = "Operation";
            this.rcmbOperation.Name = "rcmbOperation";
            // 
            // ricmbOperation
            // 
            resources.ApplyResources(this.ricmbOperation, "ricmbOperation");
            this.ricmbOperation.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ricmbOperation.Buttons"))))});
            this.ricmbOperation.Items.AddRange(new object[] {
            resources.GetString("ricmbOperation.Items"),
            resources.GetString("ricmbOperation.Items1")});
            this.ricmbOperation.Name = "ricmbOperation";
            this.ricmbOperation.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.ricmbOperation.SelectedIndexChanged += new System.EventHandler(this.ricmbOperation_SelectedIndexChanged);
            // 
            // rcChecked
            // 
            resources.ApplyResources(this.rcChecked, "rcChecked");
            this.rcChecked.ColumnEdit = this.repositoryItemCheckEdit1;
            this.rcChecked.FieldName = "Check";
            this.rcChecked.Name = "rcChecked";
            this.rcChecked.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            // 
            // repositoryItemCheckEdit1
            // 
            resources.ApplyResources(this.repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Grayed;
            this.repositoryItemCheckEdit1.RadioGroupIndex = 0;
            this.repositoryItemCheckEdit1.ValueChecked = 1;
            this.repositoryItemCheckEdit1.ValueUnchecked = 0;
            // 
            // EMail
            // 
            resources.ApplyResources(this.EMail, "EMail");
            this.EMail.FieldName = "Subject";
            this.EMail.Name = "EMail";
            this.EMail.OptionsColumn.ReadOnly = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel7);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.rbtnAddEmailAttach);
            this.panel7.Controls.Add(this.rbtnAddEmail);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // rbtnAddEmailAttach
            // 
            resources.ApplyResources(this.rbtnAddEmailAttach, "rbtnAddEmailAttach");
            this.rbtnAddEmailAttach.Name = "rbtnAddEmailAttach";
            this.rbtnAddEmailAttach.TabStop = true;
            this.rbtnAddEmailAttach.UseVisualStyleBackColor = true;
            // 
            // rbtnAddEmail
            // 
            resources.ApplyResources(this.rbtnAddEmail, "rbtnAddEmail");
            this.rbtnAddEmail.Name = "rbtnAddEmail";
            this.rbtnAddEmail.TabStop = true;
            this.rbtnAddEmail.UseVisualStyleBackColor = true;
            this.rbtnAddEmail.CheckedChanged += new System.EventHandler(this.rbtnAddEmail_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOK);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmAddEmailAttachments
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddEmailAttachments";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAddEmailAttachments_Load);
            this.panel1.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcEmailDocs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcvEmailDocs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricmbRelation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Task_doc_button)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricmbOperation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
