using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>Shows the attribute values a template maps (standard and custom); Continue sets iContinue to 1.</summary>
    public class frmTemplateAttributeValues : Form
    {
        public int iContinue = 0;

        public frmTemplateAttributeValues(DataSet oDsMapInfo, DataSet oDsMapInfoCustom, ref Tools roTools)
        {
            DialogLayout.Setup(this, "Template Attribute Values", 640, 440);
            DataSet oDs = new DataSet();
            AddTable(oDs, oDsMapInfo, "Standard Properties");
            AddTable(oDs, oDsMapInfoCustom, "Custom Properties");
            Controls.Add(DialogLayout.Tabs(oDs));
            Button btnContinue = DialogLayout.Button("btnContinue", "Continue", DialogResult.OK);
            btnContinue.Click += (s, e) => iContinue = 1;
            DialogLayout.Buttons(this, DialogLayout.Button("btnCancel", "Cancel", DialogResult.Cancel), btnContinue);
        }

        private static void AddTable(DataSet oDs, DataSet oDsFrom, string sName)
        {
            if (oDsFrom == null || oDsFrom.Tables.Count == 0) return;
            DataTable oDt = oDsFrom.Tables[0].Copy();
            oDt.TableName = sName;
            oDs.Tables.Add(oDt);
        }
    }

    /// <summary>Edits the properties of the tasks handed in (oDsTasks, first table); OK keeps the edits.</summary>
    public class frmTaskProperties : Form
    {
        public DataSet oDsTasks = null;

        public frmTaskProperties(ref Tools roTools)
        {
            DialogLayout.Setup(this, "Task Properties", 720, 440);
            Panel pnlGrid = new Panel { Dock = DockStyle.Fill };
            Controls.Add(pnlGrid);
            DialogLayout.Buttons(this, DialogLayout.Button("btnCancel", "Cancel", DialogResult.Cancel), DialogLayout.Button("btnOK", "OK", DialogResult.OK));
            Load += (s, e) => pnlGrid.Controls.Add(DialogLayout.Grid("grdTasks", oDsTasks != null && oDsTasks.Tables.Count > 0 ? oDsTasks.Tables[0] : null, false));
            // The typed cell and its row: the caller copies the rows' current values.
            FormClosing += (s, e) => { foreach (DataGridView c in pnlGrid.Controls) { c.EndEdit(); if (c.DataSource != null) c.BindingContext[c.DataSource].EndCurrentEdit(); } };
        }
    }

    /// <summary>Shows the documents of a task with their Specter files or comments (oDsObjects, a tab per table).</summary>
    public class frmViewSpectre : Form
    {
        public DataSet oDsObjects = null;

        public frmViewSpectre(ref Tools roTools)
        {
            DialogLayout.Setup(this, "View Specter", 720, 440);
            DialogLayout.Buttons(this, DialogLayout.Button("btnClose", "Close", DialogResult.Cancel));
            Load += (s, e) =>
            {
                Control oTabs = DialogLayout.Tabs(oDsObjects);
                Controls.Add(oTabs);
                oTabs.BringToFront();
            };
        }
    }

    /// <summary>Shows the login details handed in (a tab per table).</summary>
    public class frmLoginDetails : Form
    {
        public frmLoginDetails(ref DataSet roDsDetails, ref Tools roTools)
        {
            DialogLayout.Setup(this, "Login Details", 560, 400);
            Controls.Add(DialogLayout.Tabs(roDsDetails));
            DialogLayout.Buttons(this, DialogLayout.Button("btnClose", "Close", DialogResult.Cancel));
        }
    }

    /// <summary>
    /// Lists the Windows logins (USER_AUTHENTICATION_DETAILS) of a user; Add and Edit map one more or change the picked one
    /// through frmAddAuthenticationDetails, which saves and updates the list.
    /// </summary>
    public class frmAuthenticationSettings : Form
    {
        /// <summary>What frmAddAuthenticationDetails does with a Windows login of the user.</summary>
        public enum WindowsUser
        {
            insert = 0,
            update = 1
        }

        private Tools oTools;
        private string sLoginName;
        private DataSet oDsLogins = new DataSet();
        private DataGridView grdLogins;

        public frmAuthenticationSettings(ref Tools roTools, string sLoginName)
        {
            oTools = roTools;
            this.sLoginName = sLoginName;
            DialogLayout.Setup(this, "Authentication Settings");
            try
            {
                oDsLogins.Tables.Add(roTools.Query("SELECT LOGIN_NAME, DOMAIN_MACID, WINDOWS_USER_NAME FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME = @p0 ORDER BY WINDOWS_USER_NAME", sLoginName));
            }
            catch (Exception ex)
            {
                roTools.ErrorLog(ex.ToString(), ex.Message, "frmAuthenticationSettings", Name, "Utilities");
            }
            grdLogins = DialogLayout.Grid("grdLogins", oDsLogins.Tables.Count > 0 ? oDsLogins.Tables[0] : null);
            grdLogins.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Controls.Add(grdLogins);
            Button btnAdd = DialogLayout.Button("btnAdd", "Add");
            Button btnEdit = DialogLayout.Button("btnEdit", "Edit");
            btnAdd.Click += (s, e) => OpenDetails(WindowsUser.insert);
            btnEdit.Click += (s, e) => OpenDetails(WindowsUser.update);
            DialogLayout.Buttons(this, DialogLayout.Button("btnClose", "Close", DialogResult.Cancel), btnEdit, btnAdd);
        }

        private void OpenDetails(WindowsUser eMode)
        {
            if (oDsLogins.Tables.Count == 0) return;
            DataRowView oRow = grdLogins.CurrentRow == null ? null : grdLogins.CurrentRow.DataBoundItem as DataRowView;
            if (eMode == WindowsUser.update && oRow == null) return;
            frmAddAuthenticationDetails oForm = new frmAddAuthenticationDetails(ref oTools, oDsLogins, eMode, sLoginName);
            if (eMode == WindowsUser.update)
            {
                oForm.sWinLoginName = Convert.ToString(oRow["WINDOWS_USER_NAME"]);
                oForm.sWinDomainName = Convert.ToString(oRow["DOMAIN_MACID"]);
            }
            oForm.ShowDialog(this);
        }
    }

    /// <summary>The notification settings screen of the suite.</summary>
    public class frmNotificationSetting : Form
    {
        public frmNotificationSetting(ref Tools roTools)
        {
            DialogLayout.Setup(this, "frmNotificationSetting");
        }
    }

    /// <summary>The project correspondence settings screen of the suite.</summary>
    public class frmProjectCorrSettings : Form
    {
        public frmProjectCorrSettings(ref Tools roTools)
        {
            DialogLayout.Setup(this, "frmProjectCorrSettings");
        }
    }

    /// <summary>The user master options screen of the suite.</summary>
    public class frmUserMasterOptions : Form
    {
        public frmUserMasterOptions(ref Tools roTools)
        {
            DialogLayout.Setup(this, "frmUserMasterOptions");
        }
    }

    /// <summary>The user view settings screen of the suite.</summary>
    public class frmUserViewSetting : Form
    {
        public frmUserViewSetting(ref Tools roTools)
        {
            DialogLayout.Setup(this, "frmUserViewSetting");
        }
    }
}
