/*
 * A lookup dialog that lists the allowed values for one attribute and returns the one the user
 * picks. The constructor stores the attribute id and data type, and the Load event then fills the
 * shared DataSet oDsAttributes. The data type picks which value table is queried. The first
 * table's DefaultView is bound to the tree list. Typing in the look-for box, changing the
 * search-in choice, or pressing Search sets a RowFilter on that same view, which narrows the list
 * in place. Choosing a row copies its value and id into the public fields sLOVvalues and iLOVID,
 * and then hides the form so the caller can read them.
 */
namespace Utilities
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using Shared;

    /// <summary>
    /// Summary description for frmAttributeSearchLOV.
    /// </summary>
    public class frmAttributeSearchLOV : System.Windows.Forms.Form
    {
        /// <summary>
        /// Supplies data access (GetData, Native), the text cleaning used in filters (CompileSQL),
        /// error logging, and the caption for message boxes.
        /// </summary>
        private Tools oTools;
        private int iAttributeID = -1;
        /// <summary>
        /// 0 and 2 read the numeric table, 1 the text table and 3 the date table; any other value
        /// makes LoadAtrributeLov throw.
        /// </summary>
        private int iDatatype = -1;
        /// <summary>
        /// Output for the caller; SelectLOV resets it to empty before each pick, so a pick with no
        /// row selected returns an empty string.
        /// </summary>
        public string sLOVvalues = string.Empty;
        /// <summary>
        /// Output for the caller; SelectLOV does not reset it, so it keeps its previous value (-1
        /// at first) when nothing is picked.
        /// </summary>
        public int iLOVID = -1;
        /// <summary>
        /// Holds the loaded values; its first table's DefaultView is both the grid's data source
        /// and the target of every RowFilter.
        /// </summary>
        private DataSet oDsAttributes = new DataSet();

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private DevExpress.XtraTreeList.TreeList xtlLOVSelect;
        private TreeListColumn tlcLOVvalue;
        private TreeListColumn tlcLOVDes;
        private System.Windows.Forms.ToolStripComboBox tsmSearchIn;
        private System.Windows.Forms.ToolStripLabel lbl_SearchIn;
        private System.Windows.Forms.ToolStripComboBox tsmcbLookFor;
        private System.Windows.Forms.ToolStripLabel lbl_Lookfor;
        private System.Windows.Forms.ToolStripButton tsmbtnSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rickSelect;
        private System.Windows.Forms.GroupBox gbSearchLogic;
        private System.Windows.Forms.RadioButton rdbAnd;
        private System.Windows.Forms.RadioButton rdbOr;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripButton tslSelect;
        private System.Windows.Forms.ToolStripButton tslClear;
        private System.Windows.Forms.ToolStripButton tslClose;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only stores its arguments; no data is read until the Load event runs.
        /// </summary>
        public frmAttributeSearchLOV(ref Tools roTools, int iAttID, int iData)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            oTools = roTools;          
            iAttributeID = iAttID;
            iDatatype = iData;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void frmAttributeSearchLOV_Load(object sender, EventArgs e)
        {
            try
            {                
                // This fires SelectedIndexChanged before any data is loaded; that handler then
                // does nothing, because the new DataSet has no tables yet.
                tsmSearchIn.SelectedIndex = 0;
                LoadAtrributeLov();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The logging call has its own empty catch, so a failure while logging cannot
                // escape the event handler after the message has been shown.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "frmAttributeSearchLOV ", "frmAttributeSearchLOV", " Utilities");
                }
                catch
                {
                }
            }            
        }


        /// <summary>
        /// Builds a query from the data type and attribute id, fills oDsAttributes through
        /// oTools.GetData, and binds the first table's view. Failures are shown and logged rather
        /// than thrown. For example, data type 1 with attribute 42 reads from ATTRIBUTE_TEXT_LOV
        /// WHERE ATTRIBUTE_ID= 42.
        /// </summary>
        private void LoadAtrributeLov()
        {
            string sError = string.Empty;
            string sLOVTable = string.Empty;
            string[] arrSQLs = new string[1];            
            int iRes = -1;
            RepositoryItemTextEdit oRepoTxtLOVDes = new RepositoryItemTextEdit();

            // A fresh text editor is created and assigned to the column on every call, including
            // each reload from Clear.
            tlcLOVDes.ColumnEdit = oRepoTxtLOVDes;
           
            try
            {                
                switch (iDatatype)
                {
                    case 0:
                    case 2:
                        sLOVTable = "ATTRIBUTE_NUM_LOV";
                        break;

                    case 1:
                        sLOVTable = "ATTRIBUTE_TEXT_LOV";
                        break;

                    case 3:
                        sLOVTable = "ATTRIBUTE_DATE_LOV";
                        break;

                    default:
                        throw new Exception("Invalid data type");
                }

                arrSQLs[0] = "*, SELECT LOV_VALUE,LOV_DESCRIPTION,LOV_ID FROM " + sLOVTable + " WHERE ATTRIBUTE_ID= " + iAttributeID.ToString();
                iRes = oTools.GetData(oTools.Native, arrSQLs, ref oDsAttributes, ref  sError);
                // GetData signals success only by returning 1; any other result is raised with the
                // error text it filled in.
                if (iRes != 1)
                    throw new Exception(sError);

                if (oDsAttributes != null  && oDsAttributes.Tables.Count > 0 )
                {
                    xtlLOVSelect.DataSource = oDsAttributes.Tables[0].DefaultView;
                }                
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "LoadAtrributeLov ", "frmAttributeSearchLOV", " Utilities");
                }
                catch
                {
                }
            }
            
        }

        #region "Button Events"

        private void tslSelect_Click(object sender, System.EventArgs e)
        {
            SelectLOV();
        }

        /// <summary>
        /// Pushes any pending editor value into the data, then looks up the first selected node's
        /// LOV_ID in the table. An id of 17 becomes the filter "LOV_ID =17". When a row matches,
        /// its value and id are copied out. The form is hidden even when no row is selected.
        /// </summary>
        private void SelectLOV()
        {
            try
            {
                sLOVvalues = string.Empty;

                if (xtlLOVSelect.Selection.Count > 0)
                {
                    // PostEditor and EndCurrentEdit run before AcceptChanges and Select, so the
                    // lookup sees the committed row values.
                    xtlLOVSelect.PostEditor();
                    xtlLOVSelect.EndCurrentEdit();
                    oDsAttributes.AcceptChanges();
                    DataRow[] oRows = oDsAttributes.Tables[0].Select("LOV_ID =" + Convert.ToInt32(xtlLOVSelect.Selection[0]["LOV_ID"]).ToString());
                    if (oRows.Length > 0)
                    {
                        sLOVvalues = oRows[0]["LOV_VALUE"].ToString();
                        iLOVID = int.Parse(oRows[0]["LOV_ID"].ToString());
                    }
                }
                // Hide leaves the form object alive, so the caller can still read sLOVvalues and
                // iLOVID.
                this.Hide();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void tslClose_Click(object sender, System.EventArgs e)
        {
            // Closing leaves sLOVvalues and iLOVID at whatever they last held.
            Close();
        }


        private void tslClear_Click(object sender, System.EventArgs e)
        {
            string sError = string.Empty;
            try
            {
                tsmSearchIn.SelectedIndex = 0;
                // Emptying the text raises TextChanged, and FilterLOV then resets the row filter
                // before the data is reloaded.
                tsmcbLookFor.Text = "";
                LoadAtrributeLov();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "tslClear_Click ", "frmAttributeSearchLOV", " Utilities");
                }
                catch
                {
                }
            }
           
        }


        /// <summary>
        /// Resets the row filter only while the look-for text is empty; otherwise it rebinds the
        /// view with its current filter unchanged.
        /// </summary>
        private void tsmSearchIn_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (oDsAttributes != null && oDsAttributes.Tables.Count > 0 && oDsAttributes.Tables[0].Rows.Count > 0)
                {
                    if (tsmSearchIn.SelectedIndex != -1 && tsmcbLookFor.Text == "")
                    {
                        oDsAttributes.Tables[0].DefaultView.RowFilter = "LOV_VALUE <> '-999'";
                        oDsAttributes.AcceptChanges();
                    }
                    xtlLOVSelect.DataSource = oDsAttributes.Tables[0].DefaultView;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void tsmcbLookFor_TextChanged(object sender, System.EventArgs e)
        {
            FilterLOV();
        }

        /// <summary>
        /// Sets the row filter from the search-in index and the typed text. Index 0 matches
        /// LOV_VALUE prefixes and index 1 matches LOV_DESCRIPTION prefixes. If CompileSQL leaves
        /// "AB" unchanged, index 0 gives "LOV_VALUE LIKE 'AB%'". With index -1 and some text typed,
        /// no branch applies and the previous filter stays.
        /// </summary>
        private void FilterLOV()
        {
            try
            {
                if (oDsAttributes != null && oDsAttributes.Tables.Count > 0 && oDsAttributes.Tables[0].Rows.Count > 0)
                {

                    if (tsmSearchIn.SelectedIndex != -1 && tsmcbLookFor.Text == "")
                    {
                        oDsAttributes.Tables[0].DefaultView.RowFilter = "LOV_VALUE <> '-999'";
                        oDsAttributes.AcceptChanges();
                    }
                    else if (tsmSearchIn.SelectedIndex == 0 && tsmcbLookFor.Text != "")
                    {
                        oDsAttributes.Tables[0].DefaultView.RowFilter = "LOV_VALUE LIKE '" + oTools.CompileSQL(tsmcbLookFor.Text) + "%'";
                        oDsAttributes.AcceptChanges();
                    }
                    else if (tsmSearchIn.SelectedIndex == 1 && tsmcbLookFor.Text != "")
                    {
                        oDsAttributes.Tables[0].DefaultView.RowFilter = "LOV_DESCRIPTION LIKE '" + oTools.CompileSQL(tsmcbLookFor.Text) + "%'";
                        oDsAttributes.AcceptChanges();
                    }

                    xtlLOVSelect.DataSource = oDsAttributes.Tables[0].DefaultView;
                    // After each filter, focus moves to the first remaining node.
                    xtlLOVSelect.SetFocusedNode(xtlLOVSelect.Nodes.FirstNode);
                }
            }
            catch (System.Exception)
            {
            }
        }


        private void tsmcbLookFor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Pressing Enter in the look-for box picks the current selection without clicking
                // Select.
                if (e.KeyCode == Keys.Return)
                {
                    SelectLOV();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void tsmbtnSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                FilterLOV();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion


        /// <summary>
        /// A double-click anywhere on the list runs the same selection as the Select button.
        /// </summary>
        private void xtlLOVSelect_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                SelectLOV();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Wires the handlers. The column named tlcLOVvalue is bound to LOV_DESCRIPTION and
        /// tlcLOVDes to LOV_VALUE, and nodes are keyed on LOV_ID. The search-in box is a drop-down
        /// list with two items, whose order matches indexes 0 and 1 in FilterLOV.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAttributeSearchLOV));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.lbl_Lookfor = new System.Windows.Forms.ToolStripLabel();
            this.tsmcbLookFor = new System.Windows.Forms.ToolStripComboBox();
            this.lbl_SearchIn = new System.Windows.Forms.ToolStripLabel();
            this.tsmSearchIn = new System.Windows.Forms.ToolStripComboBox();
            this.tsmbtnSearch = new System.Windows.Forms.ToolStripButton();
            this.tslSelect = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tslClear = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tslClose = new System.Windows.Forms.ToolStripButton();
            this.xtlLOVSelect = new DevExpress.XtraTreeList.TreeList();
            this.tlcLOVvalue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcLOVDes = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.rickSelect = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gbSearchLogic = new System.Windows.Forms.GroupBox();
            this.rdbAnd = new System.Windows.Forms.RadioButton();
            this.rdbOr = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlLOVSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rickSelect)).BeginInit();
            this.gbSearchLogic.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbl_Lookfor,
            this.tsmcbLookFor,
            this.lbl_SearchIn,
            this.tsmSearchIn,
            this.tsmbtnSearch,
            this.tslSelect,
            this.toolStripSeparator1,
            this.tslClear,
            this.toolStripSeparator2,
            this.tslClose});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // lbl_Lookfor
            // 
            this.lbl_Lookfor.Name = "lbl_Lookfor";
            resources.ApplyResources(this.lbl_Lookfor, "lbl_Lookfor");
            // 
            // tsmcbLookFor
            // 
            this.tsmcbLookFor.Name = "tsmcbLookFor";
            resources.ApplyResources(this.tsmcbLookFor, "tsmcbLookFor");
            this.tsmcbLookFor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tsmcbLookFor_KeyDown);
            this.tsmcbLookFor.TextChanged += new System.EventHandler(this.tsmcbLookFor_TextChanged);
            // 
            // lbl_SearchIn
            // 
            this.lbl_SearchIn.Name = "lbl_SearchIn";
            resources.ApplyResources(this.lbl_SearchIn, "lbl_SearchIn");
            // 
            // tsmSearchIn
            // 
            this.tsmSearchIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsmSearchIn.Items.AddRange(new object[] {
            resources.GetString("tsmSearchIn.Items"),
            resources.GetString("tsmSearchIn.Items1")});
            this.tsmSearchIn.Name = "tsmSearchIn";
            resources.ApplyResources(this.tsmSearchIn, "tsmSearchIn");
            this.tsmSearchIn.SelectedIndexChanged += new System.EventHandler(this.tsmSearchIn_SelectedIndexChanged);
            // 
            // tsmbtnSearch
            // 
            resources.ApplyResources(this.tsmbtnSearch, "tsmbtnSearch");
            this.tsmbtnSearch.Name = "tsmbtnSearch";
            this.tsmbtnSearch.Click += new System.EventHandler(this.tsmbtnSearch_Click);
            // 
            // tslSelect
            // 
            resources.ApplyResources(this.tslSelect, "tslSelect");
            this.tslSelect.Name = "tslSelect";
            this.tslSelect.Click += new System.EventHandler(this.tslSelect_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tslClear
            // 
            resources.ApplyResources(this.tslClear, "tslClear");
            this.tslClear.Name = "tslClear";
            this.tslClear.Click += new System.EventHandler(this.tslClear_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tslClose
            // 
            resources.ApplyResources(this.tslClose, "tslClose");
            this.tslClose.Name = "tslClose";
            this.tslClose.Click += new System.EventHandler(this.tslClose_Click);
            // 
            // xtlLOVSelect
            // 
            this.xtlLOVSelect.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcLOVvalue,
            this.tlcLOVDes});
            this.xtlLOVSelect.KeyFieldName = "LOV_ID";
            resources.ApplyResources(this.xtlLOVSelect, "xtlLOVSelect");
            this.xtlLOVSelect.Name = "xtlLOVSelect";
            this.xtlLOVSelect.OptionsMenu.EnableColumnMenu = false;
            this.xtlLOVSelect.OptionsMenu.EnableFooterMenu = false;
            this.xtlLOVSelect.OptionsView.ShowRoot = false;
            this.xtlLOVSelect.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rickSelect});
            this.xtlLOVSelect.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.xtlLOVSelect_MouseDoubleClick);
            // 
            // tlcLOVvalue
            // 
            resources.ApplyResources(this.tlcLOVvalue, "tlcLOVvalue");
            this.tlcLOVvalue.FieldName = "LOV_DESCRIPTION";
            this.tlcLOVvalue.Name = "tlcLOVvalue";
            this.tlcLOVvalue.OptionsColumn.AllowEdit = false;
            this.tlcLOVvalue.OptionsColumn.AllowMove = false;
            this.tlcLOVvalue.OptionsColumn.AllowSort = false;
            this.tlcLOVvalue.OptionsColumn.ReadOnly = true;
            // 
            // tlcLOVDes
            // 
            resources.ApplyResources(this.tlcLOVDes, "tlcLOVDes");
            this.tlcLOVDes.FieldName = "LOV_VALUE";
            this.tlcLOVDes.Name = "tlcLOVDes";
            this.tlcLOVDes.OptionsColumn.AllowEdit = false;
            this.tlcLOVDes.OptionsColumn.AllowMove = false;
            this.tlcLOVDes.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcLOVDes.OptionsColumn.AllowSort = false;
            this.tlcLOVDes.OptionsColumn.ReadOnly = true;
            this.tlcLOVDes.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcLOVDes.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            // 
            // rickSelect
            // 
            resources.ApplyResources(this.rickSelect, "rickSelect");
            this.rickSelect.Name = "rickSelect";
            this.rickSelect.ValueChecked = 1;
            this.rickSelect.ValueUnchecked = 0;
            // 
            // gbSearchLogic
            // 
            this.gbSearchLogic.Controls.Add(this.rdbAnd);
            this.gbSearchLogic.Controls.Add(this.rdbOr);
            this.gbSearchLogic.Controls.Add(this.label1);
            resources.ApplyResources(this.gbSearchLogic, "gbSearchLogic");
            this.gbSearchLogic.Name = "gbSearchLogic";
            this.gbSearchLogic.TabStop = false;
            // 
            // rdbAnd
            // 
            resources.ApplyResources(this.rdbAnd, "rdbAnd");
            this.rdbAnd.Name = "rdbAnd";
            this.rdbAnd.UseVisualStyleBackColor = true;
            // 
            // rdbOr
            // 
            resources.ApplyResources(this.rdbOr, "rdbOr");
            this.rdbOr.Checked = true;
            this.rdbOr.Name = "rdbOr";
            this.rdbOr.TabStop = true;
            this.rdbOr.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // frmAttributeSearchLOV
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbSearchLogic);
            this.Controls.Add(this.xtlLOVSelect);
            this.Controls.Add(this.toolStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAttributeSearchLOV";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAttributeSearchLOV_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlLOVSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rickSelect)).EndInit();
            this.gbSearchLogic.ResumeLayout(false);
            this.gbSearchLogic.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
