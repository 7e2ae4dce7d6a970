using System;
using System.Data;
using System.Windows.Forms;

namespace Search
{
    /// <summary>The suite's pickers. (Only the server picker is here yet: the members frmLogin needs.)</summary>
    public partial class CommomSearch
    {
        private Shared.Tools oTools;

        public CommomSearch(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        public int Get_Servers(ref DataSet roDs, Form oOwnerForm, ref string rsErr)
        {
            return Get_Servers(ref roDs, oOwnerForm, -1, ref rsErr);
        }

        /// <summary>
        /// Lets the user pick one of the enabled servers (SERVER_MST), iSelectedServerID chosen first. roDs gets the
        /// picked row (SERVER_ID, SERVER_DESC), or no rows where the user cancels. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int Get_Servers(ref DataSet roDs, Form oOwnerForm, int iSelectedServerID, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT SERVER_ID, SERVER_DESC FROM SERVER_MST WHERE DISABLED = 0 ORDER BY SERVER_DESC");
                using (Form oPicker = new Form { Text = oTools.ApplicationName, StartPosition = FormStartPosition.CenterParent, ClientSize = new System.Drawing.Size(300, 240) })
                {
                    ListBox lstServers = new ListBox { Left = 8, Top = 8, Width = 284, Height = 190, DataSource = oDt, DisplayMember = "SERVER_DESC", ValueMember = "SERVER_ID" };
                    Button btnOk = new Button { Left = 136, Top = 206, Width = 75, Text = "OK", DialogResult = DialogResult.OK };
                    Button btnCancel = new Button { Left = 217, Top = 206, Width = 75, Text = "Cancel", DialogResult = DialogResult.Cancel };
                    oPicker.Controls.AddRange(new Control[] { lstServers, btnOk, btnCancel });
                    oPicker.AcceptButton = btnOk;
                    oPicker.CancelButton = btnCancel;
                    oPicker.Load += (s, e) => { if (iSelectedServerID > 0) lstServers.SelectedValue = iSelectedServerID; };
                    DataTable oPicked = oDt.Clone();
                    if (oPicker.ShowDialog(oOwnerForm) == DialogResult.OK && lstServers.SelectedIndex >= 0)
                        oPicked.ImportRow(((DataRowView)lstServers.SelectedItem).Row);
                    roDs = new DataSet();
                    roDs.Tables.Add(oPicked);
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}
