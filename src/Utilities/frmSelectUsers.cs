/*
 * A mail recipient picker in which a subject and message editor sits above a pick list of the
 * users handed in, all ticked at load. On OK the picked rows lose the tick column and gain
 * SUBJECT, MESSAGE and, where missing, a row id. They are handed back as PropoDsUsers together
 * with the tick-box answer. frmSelectUsersAdvanced reuses this layout and enlarges the top panel
 * to hold a grid of the documents the mail concerns.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Search;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Picks who gets a mail: the users handed in (all ticked), the mail's subject and message (editable), and, with
    /// BShowMailConfigure, "Do not show this again" (IDoNotShowMessage 1). On OK (BOKButtonClicked) PropoDsUsers
    /// holds the ticked users, each with the SUBJECT and MESSAGE shown.
    /// </summary>
    public class frmSelectUsers : Form
    {
        protected Tools oTools;
        private readonly DataSet oDsUsers;
        private readonly PickList oList;
        private readonly TextBox txtSubject = new TextBox { Name = "txtSubject", Dock = DockStyle.Fill };
        private readonly TextBox txtMessage = new TextBox { Name = "txtMessage", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
        private readonly CheckBox chkDontShow = new CheckBox { Name = "chkDontShow", Text = "Do not show this again", AutoSize = true };
        /// <summary>
        /// Protected so the subclass can grow it and add its documents grid.
        /// </summary>
        protected readonly Panel pnlTop = new Panel { Dock = DockStyle.Top, Height = 130 };

        public int IForDocUpdationMail = 0;
        public int iClientCommentBulk = 0;
        public bool BShowMailConfigure = false;
        public int IObjectId = 0;
        public string SObjectType = string.Empty;
        public bool BOKButtonClicked = false;
        public object PropoDsUsers = null;
        public int IDoNotShowMessage = 0;

        public frmSelectUsers(ref Tools roTools, ref DataSet roDsUsers, string sSubject, string sMessage)
            : this(ref roTools, ref roDsUsers, sSubject, sMessage, NucleusEnumerators.Nucleus_Objects.UNKNOWN) { }

        public frmSelectUsers(ref Tools roTools, ref DataSet roDsUsers, string sSubject, string sMessage, NucleusEnumerators.Nucleus_Objects eObject)
        {
            oTools = roTools;
            oDsUsers = roDsUsers;
            oList = new PickList(this, "Select Users");
            Size = new Size(620, 520);
            TableLayoutPanel pnlMail = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            pnlMail.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            pnlMail.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            pnlMail.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            pnlMail.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            pnlMail.Controls.Add(new Label { Text = "Subject", AutoSize = true }, 0, 0);
            pnlMail.Controls.Add(txtSubject, 1, 0);
            pnlMail.Controls.Add(new Label { Text = "Message", AutoSize = true }, 0, 1);
            pnlMail.Controls.Add(txtMessage, 1, 1);
            pnlTop.Controls.Add(pnlMail);
            Controls.Add(pnlTop);
            // The last child index docks first, so the panel claims the top strip before the pick
            // list's controls fill the rest.
            Controls.SetChildIndex(pnlTop, Controls.Count - 1);
            oList.pnlButtons.Controls.Add(chkDontShow);
            txtSubject.Text = sSubject ?? string.Empty;
            txtMessage.Text = sMessage ?? string.Empty;
            Load += frmSelectUsers_Load;
            oList.btnOK.Click += btnOK_Click;
        }

        private void frmSelectUsers_Load(object sender, EventArgs e)
        {
            chkDontShow.Visible = BShowMailConfigure;
            // The users table is copied, so ticking leaves the caller's DataSet untouched; a
            // missing or table-less set gives an empty table.
            DataTable oDt = oDsUsers != null && oDsUsers.Tables.Count > 0 ? oDsUsers.Tables[0].Copy() : new DataTable();
            // LOGIN_NAME is added when missing, so an empty table still has it.
            if (!oDt.Columns.Contains("LOGIN_NAME")) oDt.Columns.Add("LOGIN_NAME", typeof(string));
            oList.Bind(oDt, true, "ICHK", null, null, "_W_SEARCH_RESULT_ID", "SUBJECT", "MESSAGE");
            // Every user starts ticked; this runs after Bind so that the ICHK column is in place.
            foreach (DataRow oRow in oDt.Rows) oRow["ICHK"] = 1;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            DataTable oDt = oList.Picked();
            oDt.Columns.Remove("ICHK");
            if (!oDt.Columns.Contains("SUBJECT")) oDt.Columns.Add("SUBJECT", typeof(string));
            if (!oDt.Columns.Contains("MESSAGE")) oDt.Columns.Add("MESSAGE", typeof(string));
            if (!oDt.Columns.Contains("_W_SEARCH_RESULT_ID")) oDt.Columns.Add("_W_SEARCH_RESULT_ID", typeof(int));
            for (int i = 0; i < oDt.Rows.Count; i++)
            {
                oDt.Rows[i]["SUBJECT"] = txtSubject.Text;
                oDt.Rows[i]["MESSAGE"] = txtMessage.Text;
                // A row without a result id is numbered by its position from 1, so the third
                // picked row gets 3; existing ids are kept.
                if (oDt.Rows[i]["_W_SEARCH_RESULT_ID"] == DBNull.Value) oDt.Rows[i]["_W_SEARCH_RESULT_ID"] = i + 1;
            }
            // AcceptChanges marks the filled rows unchanged, so callers see them as original
            // rather than modified.
            oDt.AcceptChanges();
            DataSet oDsPicked = new DataSet();
            oDsPicked.Tables.Add(oDt);
            PropoDsUsers = oDsPicked;
            // The tick counts only while the box is visible, which requires BShowMailConfigure.
            IDoNotShowMessage = chkDontShow.Visible && chkDontShow.Checked ? 1 : 0;
            BOKButtonClicked = true;
        }
    }

    /// <summary>frmSelectUsers that also lists the documents the mail is about (sOperation: "Checkin", "Release").</summary>
    public class frmSelectUsersAdvanced : frmSelectUsers
    {
        public frmSelectUsersAdvanced(ref Tools roTools, ref DataSet roDsUsers, string sSubject, string sMessage, ref DataSet roDsDocuments,
            NucleusEnumerators.Nucleus_Objects eObject, string sOperation) : base(ref roTools, ref roDsUsers, sSubject, sMessage, eObject)
        {
            Text = "Select Users" + (string.IsNullOrEmpty(sOperation) ? string.Empty : " - " + sOperation);
            // The form and the top panel grow by the same 160 pixels, the height of the documents
            // grid docked at the panel's bottom.
            Height += 160;
            pnlTop.Height += 160;
            // With no documents DataSet, or one with no table, the grid is built with a null
            // source.
            DataTable oDtDocs = roDsDocuments != null && roDsDocuments.Tables.Count > 0 ? roDsDocuments.Tables[0] : null;
            DataGridView grdDocuments = DialogLayout.Grid("grdDocuments", oDtDocs);
            grdDocuments.Dock = DockStyle.Bottom;
            grdDocuments.Height = 160;
            pnlTop.Controls.Add(grdDocuments);
        }
    }
}
