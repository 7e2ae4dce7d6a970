using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// The user's smart folders of one object type (getFolderType); OK puts the given objects (OBJECT_ID, OBJECT_NAME)
    /// into the chosen folder, or (bFromcopyRule) only hands the folder back as iFolderID.
    /// </summary>
    public class frmPersonalFolderList : Form
    {
        private Tools oTools;
        private readonly DataTable oDtObjects;
        private DataGridView grdFolders;

        /// <summary>Opened from "send to personal folder" (the objects go into the folder picked).</summary>
        public bool bWindowCallForSendToPersonalFolder;

        /// <summary>The object type of the folders listed (PERSONAL_FOLDER.OBJECT_TYPE).</summary>
        public int getFolderType { get; set; }

        /// <summary>The sub type of the folders listed, when above 0 (copying a rule lists only folders of the same kind).</summary>
        public int iSubType = -1;
        /// <summary>Opened from the smart-folder dialog's "copy rule from" (the folder picked is only handed back).</summary>
        public bool bPersonalFolderButton, bFromcopyRule;
        /// <summary>The folder picked (-1: none).</summary>
        public int iFolderID = -1;

        public frmPersonalFolderList(ref Tools roTools) : this(ref roTools, null)
        {
        }

        public frmPersonalFolderList(ref Tools roTools, DataTable oDtObjectList)
        {
            oTools = roTools;
            oDtObjects = oDtObjectList;
            DialogLayout.Setup(this, oTools.ApplicationName, 480, 360);
            Button btnOk = DialogLayout.Button("btnOk", "OK");
            Button btnCancel = DialogLayout.Button("btnCancel", "Cancel", DialogResult.Cancel);
            btnOk.Click += btnOk_Click;
            grdFolders = DialogLayout.Grid("grdFolders", null);
            grdFolders.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grdFolders.MultiSelect = false;
            Controls.Add(grdFolders);
            DialogLayout.Buttons(this, btnCancel, btnOk);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>The login's folders of the type (FOLDER_ID, FOLDER_NAME) in roDs, also listed in the dialog. Returns 1 or -1.</summary>
        public int GetPFolderList(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            int iRet = oTools.GetData(oTools.Native, new[] { "FOLDERS, SELECT FOLDER_ID, FOLDER_NAME FROM PERSONAL_FOLDER WHERE LOGIN_NAME = N'"
                + oTools.CompileSQL(oTools.LoginName) + "' AND OBJECT_TYPE = " + getFolderType
                + (iSubType > 0 ? " AND OBJECT_SUB_TYPE = " + iSubType : "") + " ORDER BY FOLDER_NAME" }, ref roDs, ref rsErr);
            if (iRet == 1) grdFolders.DataSource = roDs.Tables[0];
            return iRet;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (grdFolders.CurrentRow == null) return;
            int iFolderId = oTools.ConvertToInt(((DataRowView)grdFolders.CurrentRow.DataBoundItem)["FOLDER_ID"]);
            if (bFromcopyRule)
            {
                iFolderID = iFolderId;
                DialogResult = DialogResult.OK;
                return;
            }
            string sErr = string.Empty;
            if (new DocumentTools(ref oTools).Object_Link_Delink_To_SmartFolder(iFolderId, oDtObjects, 4, ref sErr) == 1)
                DialogResult = DialogResult.OK;
        }
    }
}
