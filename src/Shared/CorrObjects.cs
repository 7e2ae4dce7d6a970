/*
 * Declares the correspondence hook the library calls and a plain implementation of it. The
 * implementation builds a small modal dialog in code and loads the login's stored signature into a
 * text box. It writes the text back only when editing is allowed and the user presses OK.
 */
using System;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>What the suite's correspondence module does for the library (oTools.oICorrObj); the Host hands in CorrObjects.</summary>
    public interface ICorrObj
    {
        /// <summary>Shows (and, where bEdit, lets the user change) the e-mail signature of the login.</summary>
        void ShowEmailSignature(string sLoginName, bool bEdit);
    }

    /// <summary>The plain correspondence module: the e-mail signature of a user is USER_MSTR.EMAIL_SIGNATURE.</summary>
    public class CorrObjects : ICorrObj
    {
        private Tools oTools;

        public CorrObjects(ref Tools roTools)
        {
            oTools = roTools;
        }

        public void ShowEmailSignature(string sLoginName, bool bEdit)
        {
            using (Form oForm = new Form { Text = "E-mail Signature - " + sLoginName, Width = 480, Height = 300, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, ShowInTaskbar = false })
            {
                TextBox txtSignature = new TextBox { Name = "txtSignature", Multiline = true, Dock = DockStyle.Fill, ReadOnly = !bEdit, ScrollBars = ScrollBars.Vertical };
                System.Data.DataTable oDt = oTools.Query("SELECT EMAIL_SIGNATURE FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLoginName);
                // An unknown login shows an empty box, and a NULL signature also converts to empty
                // text.
                txtSignature.Text = oDt.Rows.Count == 0 ? string.Empty : Convert.ToString(oDt.Rows[0][0]);
                // Right-to-left flow puts the first-added Cancel at the right edge, with OK to its
                // left.
                FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
                Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
                // In view-only mode OK is disabled, so Enter does not accept and only Cancel or
                // closing ends the dialog.
                Button btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Enabled = bEdit };
                pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
                oForm.Controls.Add(txtSignature);
                oForm.Controls.Add(pnlButtons);
                oForm.AcceptButton = btnOK;
                oForm.CancelButton = btnCancel;
                // The bEdit test guards the save as well. An unknown login matches no row, so
                // nothing is written.
                if (oForm.ShowDialog() == DialogResult.OK && bEdit)
                    oTools.Execute("UPDATE USER_MSTR SET EMAIL_SIGNATURE = @p0 WHERE LOGIN_NAME = @p1", txtSignature.Text, sLoginName);
            }
        }
    }
}
