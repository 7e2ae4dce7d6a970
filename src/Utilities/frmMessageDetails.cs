/*
 * Builds a question dialog at load time from public fields the caller fills in between
 * construction and showing it: the message, the caller tag UIFrom and the rows to list. A hidden
 * details panel holds the detail text and a tab view of the rows, and the Details button toggles
 * it and resizes the form. Every answer button goes through Answer, which records the caption and
 * the tick box; for a "User disable" Yes it also writes the disable flag to the database.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// A question with its details: sShowMessage over a "Details >>" panel with sDetailedMsg and the rows handed in
    /// (oDsValues, oDsDetails or TaskRelations). UIFrom names the caller: "Transmittal Queue" asks Yes / No / Cancel,
    /// "User disable" Yes / No (Yes disables the user LoginName), others OK / Cancel; "TASK_RELATIONSHIP" and
    /// "PartDoc" also offer "Do not show this message again" (iDontShow 1). DialogResult is the caption clicked.
    /// </summary>
    public class frmMessageDetails : Form
    {
        private Tools oTools;
        private readonly MessageBoxIcon eIcon;
        private readonly CheckBox chkDontShow = new CheckBox { Name = "chkDontShow", Text = "Do not show this message again", AutoSize = true };

        public string sShowMessage = string.Empty;
        public string sDetailedMsg = string.Empty;
        public string UIFrom = string.Empty;
        public string LoginName = string.Empty;
        public DataSet oDsValues = null;
        public DataSet oDsDetails = null;
        public DataTable TaskRelations = null;
        public new string DialogResult = string.Empty;
        public int iDontShow = 0;

        public frmMessageDetails(MessageBoxIcon eIcon, ref Tools roTools)
        {
            oTools = roTools;
            this.eIcon = eIcon;
            DialogLayout.Setup(this, oTools.ApplicationName, 520, 190);
            // Layout waits for Load because it reads fields the caller sets after the constructor
            // returns.
            Load += frmMessageDetails_Load;
        }

        private void frmMessageDetails_Load(object sender, EventArgs e)
        {
            // oDsValues wins over oDsDetails. TaskRelations is used only when both are null, and
            // it goes in as a copy because a DataTable can belong to just one DataSet.
            DataSet oDs = oDsValues ?? oDsDetails;
            if (oDs == null && TaskRelations != null)
            {
                oDs = new DataSet();
                oDs.Tables.Add(TaskRelations.Copy());
            }
            Panel pnlDetails = new Panel { Name = "pnlDetails", Dock = DockStyle.Fill, Visible = false };
            pnlDetails.Controls.Add(DialogLayout.Tabs(oDs));
            if (sDetailedMsg.Length > 0) pnlDetails.Controls.Add(new Label { Text = sDetailedMsg, Dock = DockStyle.Top, Height = 32 });
            Controls.Add(pnlDetails);
            DialogLayout.Message(this, sShowMessage, eIcon).Height = 70;

            Button btnDetails = DialogLayout.Button("btnDetails", "Details >>");
            btnDetails.Click += (s, a) =>
            {
                pnlDetails.Visible = !pnlDetails.Visible;
                btnDetails.Text = pnlDetails.Visible ? "<< Details" : "Details >>";
                // The height toggles between 460 with the details open and the 190 set at startup.
                Height = pnlDetails.Visible ? 460 : 190;
            };
            // Captions go into the button strip in this order; any UIFrom not matched, including
            // empty, gets Cancel / OK.
            string[] saButtons = UIFrom == "Transmittal Queue" ? new[] { "Cancel", "No", "Yes" } : UIFrom == "User disable" ? new[] { "No", "Yes" } : new[] { "Cancel", "OK" };
            FlowLayoutPanel pnlButtons = DialogLayout.Buttons(this);
            foreach (string sButton in saButtons)
            {
                // Every answer button carries DialogResult.OK, so any of them closes the form; the
                // caption stored in the string field DialogResult is what tells them apart.
                Button oButton = DialogLayout.Button("btn" + sButton, sButton, System.Windows.Forms.DialogResult.OK);
                oButton.Click += (s, a) => Answer(sButton);
                pnlButtons.Controls.Add(oButton);
            }
            pnlButtons.Controls.Add(btnDetails);
            chkDontShow.Visible = UIFrom == "TASK_RELATIONSHIP" || UIFrom == "PartDoc";
            pnlButtons.Controls.Add(chkDontShow);
        }

        private void Answer(string sButton)
        {
            DialogResult = sButton;
            // A ticked box counts only while it is visible, so callers other than
            // TASK_RELATIONSHIP and PartDoc always get 0.
            iDontShow = chkDontShow.Visible && chkDontShow.Checked ? 1 : 0;
            if (UIFrom == "User disable" && sButton == "Yes")
            {
                try
                {
                    oTools.Execute("UPDATE USER_MSTR SET USERDISABLED = 1 WHERE LOGIN_NAME = @p0", LoginName.Trim());
                }
                catch (Exception ex)
                {
                    // A failed update is shown and logged, but the recorded answer stays Yes.
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    oTools.ErrorLog(ex.ToString(), ex.Message, "Answer", Name, "Utilities");
                }
            }
        }
    }
}
