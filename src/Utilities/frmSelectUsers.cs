using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Picks who gets the mail about an object: the users handed in (LOGIN_NAME, USER_NAME) all ticked,
    /// the subject and message to send, and "do not show again". After OK, PropoDsUsers holds the ticked
    /// users with the SUBJECT and MESSAGE typed.
    /// </summary>
    public class frmSelectUsers : Form
    {
        private readonly DataSet oDsUsers;
        private readonly CheckedListBox lstUsers = new CheckedListBox { Name = "lstUsers", Location = new Point(12, 12), Size = new Size(396, 124), CheckOnClick = true };
        private readonly TextBox txtSubject = new TextBox { Name = "txtSubject", Location = new Point(12, 146), Size = new Size(396, 20) };
        private readonly TextBox txtMessage = new TextBox { Name = "txtMessage", Location = new Point(12, 174), Size = new Size(396, 90), Multiline = true };
        private readonly CheckBox chkDoNotShow = new CheckBox { Name = "chkDoNotShow", Location = new Point(12, 272), Size = new Size(230, 20), Text = "Do not show this again" };
        private readonly Button btnOK = new Button { Name = "btnOK", Location = new Point(252, 270), Text = "OK" };
        private readonly Button btnCancel = new Button { Name = "btnCancel", Location = new Point(333, 270), Text = "Cancel", DialogResult = DialogResult.Cancel };

        public int IForDocUpdationMail { get; set; }
        public string SObjectType { get; set; }
        public int IObjectId { get; set; }
        public bool BShowMailConfigure { get; set; }
        public DataSet PropoDsUsers { get; private set; }
        public bool BOKButtonClicked { get; private set; }
        public int IDoNotShowMessage { get; private set; }

        public frmSelectUsers(ref Shared.Tools roTools, ref DataSet roDsUsers, string sSubject, string sMessage, Shared.NucleusEnumerators.Nucleus_Objects eObject)
        {
            oDsUsers = roDsUsers;
            ClientSize = new Size(420, 302);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lstUsers, txtSubject, txtMessage, chkDoNotShow, btnOK, btnCancel });
            txtSubject.Text = sSubject;
            txtMessage.Text = sMessage;
            if (oDsUsers != null && oDsUsers.Tables.Count > 0)
                foreach (DataRow oRow in oDsUsers.Tables[0].Rows)
                    lstUsers.Items.Add(oRow["LOGIN_NAME"] + (oRow.Table.Columns.Contains("USER_NAME") ? " - " + oRow["USER_NAME"] : ""), true);
            btnOK.Click += btnOK_Click;
            Load += (s, e) => chkDoNotShow.Visible = BShowMailConfigure;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            DataTable oDt = oDsUsers.Tables[0].Clone();
            foreach (string sCol in new[] { "SUBJECT", "MESSAGE" })
                if (!oDt.Columns.Contains(sCol)) oDt.Columns.Add(sCol, typeof(string));
            foreach (int i in lstUsers.CheckedIndices)
            {
                oDt.ImportRow(oDsUsers.Tables[0].Rows[i]);
                DataRow oRow = oDt.Rows[oDt.Rows.Count - 1];
                oRow["SUBJECT"] = txtSubject.Text;
                oRow["MESSAGE"] = txtMessage.Text;
                if (oDt.Columns.Contains("_W_SEARCH_RESULT_ID")) oRow["_W_SEARCH_RESULT_ID"] = oDt.Rows.Count;
            }
            oDt.AcceptChanges();
            PropoDsUsers = new DataSet();
            PropoDsUsers.Tables.Add(oDt);
            IDoNotShowMessage = chkDoNotShow.Checked ? 1 : 0;
            BOKButtonClicked = true;
            DialogResult = DialogResult.OK;
        }
    }
}
