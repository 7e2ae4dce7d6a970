/*
 * Shows the customised views stored for one customised-object id in a grid, and lets an admin
 * pick, create, rename or delete them, while any user can open one read-only. On load the grid is
 * bound to the first table of a single DataSet, and new, edit and delete then change that table in
 * place, so the grid updates without a fresh query. Admin status is read once on load into
 * IsAdminUser. That flag disables the toolbar buttons and is checked again inside the edit, delete
 * and select handlers. Select stores iSelViewID and sViewName and closes with OK so the caller can
 * read them, and deleting that same view clears them again.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using WSecurity;
using Shared;

namespace Utilities
{
	public class frmCRCustomisedViewsList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolStrip TSUsers;
		private System.Windows.Forms.ToolStripButton tsbClose;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolStripButton tsbNew;
        private System.Windows.Forms.ToolStripButton tsbEdit;
        private System.Windows.Forms.ToolStripButton tsbDelete;
		private DevExpress.XtraGrid.GridControl grdViews;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gcViewID;
        private DevExpress.XtraGrid.Columns.GridColumn gcViewName;
        /// <summary>
        /// Its first table is the grid's data source, and the new, edit and delete handlers change
        /// it directly, so Tables[0] must exist before those handlers run.
        /// </summary>
        private DataSet oDsViews = new DataSet();
        private Tools oTools = null;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiCheck;
        private ToolStripButton tsbSelect;
        private ToolStripButton tsbView;
        /// <summary>
        /// iObject and iCustmizedObject are passed unchanged to every frmCustomisedView, and
        /// iCustmizedObject also filters the list query; both stay -1 when the parameterless
        /// constructor is used.
        /// </summary>
        int iObject = -1;
        int iCustmizedObject = -1;
        /// <summary>
        /// sViewName and iSelViewID are results read by the caller after the dialog closes; 0 and
        /// an empty string mean no view was selected.
        /// </summary>
        public string sViewName = string.Empty;
        public int iSelViewID = 0;
        bool IsAdminUser = false;
        private System.ComponentModel.IContainer components = null;


		public frmCRCustomisedViewsList()
		{
			InitializeComponent();
		}
        /// <summary>
        /// oTools is stored for every query, command and message box, so Load needs it to be set.
        /// </summary>
        public frmCRCustomisedViewsList(ref Tools roTools, int iObj, int iCustmizedObj)
        {
            InitializeComponent();

            oTools = roTools;
            iObject = iObj;
            iCustmizedObject = iCustmizedObj;
        }

        #region Fill  Fields
        private void frmCRCustomisedViewsList_Load(object sender, EventArgs e)
        {
            string sException = string.Empty;
            try
            {
                FillViews();

                // UserInAdminGroup writes its answer into IsAdminUser through the ref argument.
                oTools.oIShowObj.UserInAdminGroup(ref IsAdminUser, ref sException);

                if (!IsAdminUser)
                {
                    tsbDelete.Enabled = false;
                    tsbEdit.Enabled = false;
                    tsbNew.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the admin check falls back to non-admin, so the editing
                // buttons stay disabled.
                IsAdminUser = false;
                tsbDelete.Enabled = false;
                tsbEdit.Enabled = false;
                tsbNew.Enabled = false;
            }
        }

        private void FillViews()
        {
            string[] sCmds = new string[1];
            string sException = string.Empty;
            int iReturn = 0;

            try
            {
                // The query returns VIEW_ID and VIEW_NAME, which match the FieldName of the two
                // grid columns set in InitializeComponent.
                sCmds[0] = "*,SELECT VIEW_ID,VIEW_NAME " +
                           " FROM OBJECT_GENO_VIEWS WHERE CUSTOMIZE_VIEW=" + iCustmizedObject.ToString();

                        iReturn = oTools.GetData(oTools.Native, sCmds, ref oDsViews, ref sException);

                        // GetData signals success by returning 1; any other value, or an empty
                        // DataSet, leaves the grid unbound and shows the returned error text.
                        if (iReturn == 1 && oDsViews != null && oDsViews.Tables.Count > 0)
                        {
                            grdViews.DataSource = oDsViews.Tables[0];
                        }
                        else
                        {
                            MessageBox.Show("Field to retrieve view(s) details. " + sException, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        private void tsbNew_Click(object sender, EventArgs e)
        {
            DataRow oDr = null;

            try
            {
                // A view id of 0 opens the editor for a new view, and the editor reports the saved
                // view back through iViewID and sViewName.
                frmCustomisedView oFrm = new frmCustomisedView(ref oTools, 0,iObject,iCustmizedObject);
                oFrm.ShowDialog();

                if (oFrm.DialogResult == DialogResult.OK)
                {
                    // The new row is added locally instead of re-querying, and AcceptChanges marks
                    // it unchanged so the table holds no pending additions.
                    oDr = oDsViews.Tables[0].NewRow();

                    oDr["VIEW_ID"] = oFrm.iViewID;
                    oDr["VIEW_NAME"] = oFrm.sViewName;

                    oDsViews.Tables[0].Rows.Add(oDr);
                    oDsViews.Tables[0].AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void tsbEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The button is already disabled for non-admins, but the handler checks the flag
                // as well.
                if(!IsAdminUser) return;

                // PostEditor commits any open cell editor before the selected row is read.
                gridView1.PostEditor();

                GridView grdRecords = grdViews.DefaultView as GridView;

                if (grdRecords.RowCount < 1)
                {
                    return;
                }

                if (grdRecords.GetSelectedRows().Length < 1)
                {
                    return;
                }

                // Only the first selected row is used; GetDataRow returns null for a handle that
                // is not a data row, such as the auto-filter row.
                DataRow oDrRecords = grdRecords.GetDataRow(grdRecords.GetSelectedRows()[0]);

                if (oDrRecords == null) return;

                frmCustomisedView oFrm = new frmCustomisedView(ref oTools, oTools.ConvertToInt(oDrRecords["VIEW_ID"].ToString()), iObject, iCustmizedObject);
                oFrm.sViewName = oDrRecords["VIEW_NAME"].ToString();
                oFrm.ShowDialog();

                if (oFrm.DialogResult == DialogResult.OK)
                {
                    // Only the name is copied back, because the view id of an existing view does
                    // not change.
                    oDrRecords["VIEW_NAME"] = oFrm.sViewName;
                    oDsViews.Tables[0].AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void tsbDelete_Click(object sender, EventArgs e)
        {
            string[] sCmds = new string[3];
            string[] sRes = new string[3];
            int iExecute = 0;
            string sException = string.Empty;

            try
            {
                if (!IsAdminUser) return;

                gridView1.PostEditor();

                GridView grdRecords = grdViews.DefaultView as GridView;

                if (grdRecords.RowCount < 1)
                {
                    return;
                }

                if (grdRecords.GetSelectedRows().Length < 1)
                {
                    return;
                }

                DataRow oDrRecords = grdRecords.GetDataRow(grdRecords.GetSelectedRows()[0]);

                if (oDrRecords == null) return;

                if (MessageBox.Show("Do you want delete the selected view?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

                // The cell text is passed through ConvertToInt and back to a string, so the
                // commands hold the integer form of the id.
                string sViewID = oTools.ConvertToInt(oDrRecords["VIEW_ID"].ToString()).ToString();

                // The view's field rows are deleted first, then the view row itself, and then any
                // CONFIG_CR default pointing at the view is reset to 0; ExecuteSQL returns 1 on
                // success.
                sCmds[0] = "DELETE FROM OBJECT_GENO_FIELDS WHERE VIEW_ID=" + sViewID;
                sCmds[1] = "DELETE FROM OBJECT_GENO_VIEWS  WHERE VIEW_ID=" + sViewID;
                sCmds[2] = "UPDATE CONFIG_CR SET DEF_CR_VIEW_ID =0 WHERE DEF_CR_VIEW_ID =" + sViewID;

                iExecute = oTools.ExecuteSQL(oTools.Native, sCmds, ref sRes, ref sException);

                if (iExecute != 1)
                {
                    MessageBox.Show("Failed to delete the selected view. " + sException, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }


                MessageBox.Show("View deleted successfully. " + sException, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // The id is compared before the row is removed; if the deleted view is the one
                // picked earlier in this dialog, the results are cleared so the caller does not
                // receive a deleted id.
                if (iSelViewID == oTools.ConvertToInt(oDrRecords["VIEW_ID"].ToString()))
                {
                    iSelViewID = 0;
                    sViewName = string.Empty;
                }
                // Rows.Remove takes the row out of the table outright, so no AcceptChanges call is
                // needed here.
                oDsViews.Tables[0].Rows.Remove(oDrRecords);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void tsbClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void gridView1_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on the grid behaves the same as the Select button.
            Select();
        }

        private void Select()
        {
            try
            {
                if (!IsAdminUser)
                {
                    // For a non-admin, setting DialogResult to Cancel closes a modally shown form
                    // without a choice.
                    DialogResult = DialogResult.Cancel;
                    return;
                }

                gridView1.PostEditor();

                GridView grdRecords = grdViews.DefaultView as GridView;

                if (grdRecords.RowCount < 1)
                {
                    return;
                }

                if (grdRecords.GetSelectedRows().Length < 1)
                {
                    return;
                }

                DataRow oDrRecords = grdRecords.GetDataRow(grdRecords.GetSelectedRows()[0]);

                if (oDrRecords == null) return;

                // For example, a row with VIEW_ID 12 sets iSelViewID to 12 and sViewName to that
                // row's name before the form closes with OK.
                iSelViewID = oTools.ConvertToInt(oDrRecords["VIEW_ID"].ToString());
                sViewName = oDrRecords["VIEW_NAME"].ToString();

                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void tsbSelect_Click(object sender, EventArgs e)
        {
            Select();
        }

        /// <summary>
        /// This handler has no admin check; it opens the editor with bForViewOnly set and ignores
        /// the result.
        /// </summary>
        private void tsbView_Click(object sender, EventArgs e)
        {
            try
            {
                gridView1.PostEditor();

                GridView grdRecords = grdViews.DefaultView as GridView;

                if (grdRecords.RowCount < 1)
                {
                    return;
                }
                if (grdRecords.GetSelectedRows().Length < 1)
                {
                    return;
                }
                DataRow oDrRecords = grdRecords.GetDataRow(grdRecords.GetSelectedRows()[0]);

                if (oDrRecords == null) return;

                frmCustomisedView oFrm = new frmCustomisedView(ref oTools, oTools.ConvertToInt(oDrRecords["VIEW_ID"].ToString()), iObject, iCustmizedObject);
                oFrm.sViewName = oDrRecords["VIEW_NAME"].ToString();
                oFrm.bForViewOnly = true;
                oFrm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #region "Dispose"
        /// <summary>
        /// Disposes the designer's component container when disposing is true, then lets the base
        /// form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Designer layout: it wires each toolbar button, the grid double-click and the Load
        /// handler, and binds the two read-only columns to VIEW_ID and VIEW_NAME.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCRCustomisedViewsList));
            this.TSUsers = new System.Windows.Forms.ToolStrip();
            this.tsbSelect = new System.Windows.Forms.ToolStripButton();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbView = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grdViews = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcViewID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcViewName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.panel2 = new System.Windows.Forms.Panel();
            this.TSUsers.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdViews)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheck)).BeginInit();
            this.SuspendLayout();
            // 
            // TSUsers
            // 
            this.TSUsers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSelect,
            this.tsbNew,
            this.tsbEdit,
            this.tsbDelete,
            this.tsbView,
            this.tsbClose});
            resources.ApplyResources(this.TSUsers, "TSUsers");
            this.TSUsers.Name = "TSUsers";
            // 
            // tsbSelect
            // 
            this.tsbSelect.Image = global::Utilities.Properties.Resources.btnSelect_Image;
            resources.ApplyResources(this.tsbSelect, "tsbSelect");
            this.tsbSelect.Name = "tsbSelect";
            this.tsbSelect.Click += new System.EventHandler(this.tsbSelect_Click);
            // 
            // tsbNew
            // 
            this.tsbNew.Image = global::Utilities.Properties.Resources.btnAdd_Image;
            resources.ApplyResources(this.tsbNew, "tsbNew");
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Click += new System.EventHandler(this.tsbNew_Click);
            // 
            // tsbEdit
            // 
            this.tsbEdit.Image = global::Utilities.Properties.Resources.btnProperties_Image;
            resources.ApplyResources(this.tsbEdit, "tsbEdit");
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Image = global::Utilities.Properties.Resources.tsmDelete_Image;
            resources.ApplyResources(this.tsbDelete, "tsbDelete");
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // tsbView
            // 
            this.tsbView.Image = global::Utilities.Properties.Resources.btnSearch_Image;
            resources.ApplyResources(this.tsbView, "tsbView");
            this.tsbView.Name = "tsbView";
            this.tsbView.Click += new System.EventHandler(this.tsbView_Click);
            // 
            // tsbClose
            // 
            resources.ApplyResources(this.tsbClose, "tsbClose");
            this.tsbClose.Image = global::Utilities.Properties.Resources.tsbtnStopSearch_Image;
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grdViews);
            this.panel1.Controls.Add(this.panel2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // grdViews
            // 
            resources.ApplyResources(this.grdViews, "grdViews");
            this.grdViews.MainView = this.gridView1;
            this.grdViews.Name = "grdViews";
            this.grdViews.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiCheck});
            this.grdViews.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcViewID,
            this.gcViewName});
            this.gridView1.GridControl = this.grdViews;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView1.OptionsView.ShowAutoFilterRow = true;
            this.gridView1.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.DoubleClick += new System.EventHandler(this.gridView1_DoubleClick);
            // 
            // gcViewID
            // 
            resources.ApplyResources(this.gcViewID, "gcViewID");
            this.gcViewID.FieldName = "VIEW_ID";
            this.gcViewID.Name = "gcViewID";
            this.gcViewID.OptionsColumn.AllowEdit = false;
            this.gcViewID.OptionsColumn.AllowMove = false;
            this.gcViewID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcViewName
            // 
            resources.ApplyResources(this.gcViewName, "gcViewName");
            this.gcViewName.FieldName = "VIEW_NAME";
            this.gcViewName.Name = "gcViewName";
            this.gcViewName.OptionsColumn.AllowEdit = false;
            this.gcViewName.OptionsColumn.AllowMove = false;
            // 
            // rpiCheck
            // 
            resources.ApplyResources(this.rpiCheck, "rpiCheck");
            this.rpiCheck.Name = "rpiCheck";
            this.rpiCheck.ValueChecked = 1;
            this.rpiCheck.ValueUnchecked = 0;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // frmCRCustomisedViewsList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.TSUsers);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCRCustomisedViewsList";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmCRCustomisedViewsList_Load);
            this.TSUsers.ResumeLayout(false);
            this.TSUsers.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdViews)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheck)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
	}
}
