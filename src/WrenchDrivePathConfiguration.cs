/*
 * Dialog that edits how document storage paths are built: a display-format choice, a dynamic or
 * fixed creation type and, for the dynamic type, an ordered list of properties. On load it runs
 * three queries through the shared Tools object to fill the property picker, the grid of current
 * path properties and the saved settings, then sets the controls from the first settings row. The
 * grid is bound to the PathConfiguration table, and the add, remove, up and down buttons edit that
 * table's rows and their SL_NO order in place. OK writes the settings and, for a dynamic path, the
 * renumbered property list inside one database transaction, and closes the dialog only when that
 * succeeds. When OrderId is above zero the settings are read from and written to the per-order
 * table instead of the general one.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Shared;

namespace Utilities
{
    /// <summary>
    /// Represents the dialog to configure the path for store the documents in the path which has dynamic occurrence.
    /// </summary>
    public class WrenchDrivePathConfiguration : Form
    {
        #region Class Variables
        /// <summary>
        /// Shared helper passed to the constructor; it runs every query, transaction, conversion
        /// and error log in this dialog.
        /// </summary>
        private Tools oTools = null;
        /// <summary>
        /// Above zero selects the per-order settings table for both load and save; any other value,
        /// such as this initial one, selects the general table.
        /// </summary>
        private int OrderId = -2;
        /// <summary>
        /// When true, SetUIMode disables the settings box, the path grid box and the OK button,
        /// leaving the dialog read-only.
        /// </summary>
        private bool ViewMode = false;
        /// <summary>
        /// Read from the settings row at load only for an order, and written back unchanged by
        /// SavePath.
        /// </summary>
        private string OrderRootPath = string.Empty;
        /// <summary>
        /// Result table 0: DISPLAY_MEMBER text and VALUE_MEMBER "type-field" pairs offered in the
        /// property picker.
        /// </summary>
        private DataTable Properties = null;
        /// <summary>
        /// Result table 1, bound to the grid; its SL_NO values give the path order and are swapped
        /// by the up and down buttons.
        /// </summary>
        private DataTable PathConfiguration = null;
        /// <summary>
        /// Result table 2; only its first row is read, for display style, creation type and order
        /// root path.
        /// </summary>
        private DataTable Settings = null;
        #endregion

        #region Designer Variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gpbSettings;
        private System.Windows.Forms.RadioButton rbFixedPath;
        private System.Windows.Forms.RadioButton rbDynamicPath;
        private System.Windows.Forms.ComboBox cboDisplayFormat;
        private System.Windows.Forms.Label lblDisplayFormat;
        private System.Windows.Forms.GroupBox gbPath;
        private System.Windows.Forms.GroupBox gbSamplePath;
        private DevExpress.XtraGrid.GridControl gcDynamicPath;
        private DevExpress.XtraGrid.Views.Grid.GridView gvDynamicPath;
        private System.Windows.Forms.TextBox txtsamplePath;
        /// <summary>
        /// The SL_NO column is read-only in the grid, so the order changes only through the up and
        /// down buttons and the numbering of new rows.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcSlno;
        private DevExpress.XtraGrid.Columns.GridColumn gcProperty;
        private DevExpress.XtraGrid.Columns.GridColumn gcPropertyType;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        /// <summary>
        /// This column and the PROPERTY_TYPE column receive the two parts of the picked value, and
        /// SavePath writes both into each saved path row.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcPropertyFieldName;
        /// <summary>
        /// Editor for the PROPERTY_NAME column; its items are added at load from Properties, and
        /// its selection handler fills the type and field-name cells.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpicboProperty;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.TabControl tcPathConfiguration;
        private System.Windows.Forms.TabPage tPDynamicPath;
        private System.Windows.Forms.TabPage tPFixedPath;
        private System.Windows.Forms.ToolTip toolTip1;
        #endregion

        #region Constructors
        /// <summary>
        /// Only the reference is kept; all loading waits for the Load event, after
        /// InitializeComponent has built the controls.
        /// </summary>
        public WrenchDrivePathConfiguration(ref Shared.Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
        }
        #endregion

        #region Events

        private void WrenchDrivePathConfiguration_Load(object sender, EventArgs e)
        {
            try
            {
                // Must run first, because the picker items, the grid binding and the settings
                // below all read the tables it fills.
                FetchLoadDataFromDB();
               
                if (Properties != null && Properties.Rows.Count > 0)
                {
                    for (int count = 0; count < Properties.Rows.Count; count++)
                    {
                        // Each item shows the name and carries a value such as "3-X" or "18-X",
                        // which the picker's handler later splits.
                        rpicboProperty.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(Properties.Rows[count]["DISPLAY_MEMBER"].ToString(), Properties.Rows[count]["VALUE_MEMBER"].ToString()));
                    }
                }

                gcDynamicPath.DataSource = PathConfiguration.DefaultView;

                if (Settings != null && Settings.Rows.Count > 0)
                {
                    // The stored style is used as the index into the two display-format items, and
                    // SavePath writes the index back the same way.
                    cboDisplayFormat.SelectedIndex =  oTools.ConvertToInt(Settings.Rows[0]["GEN_DISP_STYLE"].ToString());
                    // Creation type 0 means dynamic and any other value means fixed, matching the
                    // 0 or 1 that SavePath writes.
                    if (oTools.ConvertToInt(Settings.Rows[0]["PATH_CREATION_TYPE"].ToString()) == 0)
                        rbDynamicPath.Checked = true;
                    else
                        rbFixedPath.Checked = true;


                    if (OrderId > 0)
                        OrderRootPath = Settings.Rows[0]["ORDER_ROOT_PATH"].ToString();
                }
                else
                {
                    // Without a settings row the dialog starts on the first display format and a
                    // dynamic path.
                    cboDisplayFormat.SelectedIndex = 0;
                    rbDynamicPath.Checked = true;
                }

                // Called explicitly because setting a radio button that is already checked raises
                // no CheckedChanged, so the handler may not have run.
                SetUIMode();
            }
            catch (Exception ex)
            {
                // Load errors are only logged; no message box is shown here.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "WrenchDrivePathConfiguration_Load", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
        }

        private void FetchLoadDataFromDB()
        {
            string sMsg = string.Empty;
            string[] asStoreProcedures = null;
            DataSet oResults = null;
            try
            {
                // Three statements run together by GetData; their result tables come back in this
                // order and are matched by index below.
                asStoreProcedures = new string[3];

                // Level names get the prefix 3 and custom characteristics the prefix 18, the same
                // numbers stored as FIELD_MODULE_TYPE in the saved path rows.
                asStoreProcedures[0] = "*, select LEVEL_NAME as DISPLAY_MEMBER, '3-' + LEVEL_FIELD_NAME as VALUE_MEMBER \r\n" +
                                    "FROM LEVEL_MASTER where object = 0 AND LEVEL_NUMBER >= 0\r\n\r\n" +
                                    "union all \r\n\r\n" +
                                    "select distinct CCM.CHAR_NAME as DISPLAY_MEMBER, '18-' + COT.FIELD_NAME as VALUE_MEMBER \r\n" + 
                                    "from CUSTOM_OBJ_TYPE_CLASS_LINK COCL\r\n" +
                                    "inner join CUSTOM_CLASS_CHAR_MSTR CCCM on COCL.CLASS_ID = CCCM.CLASS_ID\r\n" +
                                    "inner join CUSTOM_CHAR_MSTR CCM on CCCM.CHAR_ID = CCM.CHAR_ID\r\n" +
                                    "INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 0\r\n" +
                                    "where COCL.OBJ_TYPE = 0 and CCM.LOV_TYPE = 1";

                // Current path rows: each half joins the saved field name to its display name for
                // one module type, and the union is ordered by SL_NO so the grid starts in path
                // order.
                asStoreProcedures[1] = "*, select DET.SL_NO, LM.LEVEL_NAME as PROPERTY_NAME, \r\n" +
                                        "DET.FIELD_NAME as PROPERTY_FIELD_NAME, FIELD_MODULE_TYPE as PROPERTY_TYPE \r\n" +
                                        "from WRENCH_DRIVE_PATH_DYNAMIC_DET DET\r\n" +
                                        "inner join LEVEL_MASTER LM ON LM.LEVEL_FIELD_NAME = DET.FIELD_NAME\r\n" +
                                        "where FIELD_MODULE_TYPE = 3\r\n\r\n" +

                                        "union all\r\n\r\n" +

                                        "select DET.SL_NO, CCM.CHAR_NAME as PROPERTY_NAME, \r\n" +
                                        "DET.FIELD_NAME as PROPERTY_FIELD_NAME, FIELD_MODULE_TYPE as PROPERTY_TYPE \r\n" +
                                        "from WRENCH_DRIVE_PATH_DYNAMIC_DET DET\r\n" +
                                        "inner join CUSTOM_CHAR_MSTR CCM ON CCM.FIELD_NAME = DET.FIELD_NAME\r\n" +
                                        "where FIELD_MODULE_TYPE = 18 order by DET.SL_NO";

                // The third table decides which settings the dialog edits, matching the table
                // SavePath later writes.
                if (OrderId > 0)
                    asStoreProcedures[2] = "*, select * from ORDER_CONFIG_WRENCH_DRIVE where ORDER_ID = " + OrderId.ToString();
                else
                    asStoreProcedures[2] = "*, select * from GEN_CONFIG_WRENCH_DRIVE";

                // A negative result counts as failure, but it throws only when a message came
                // back; otherwise the method goes on with whatever oResults holds.
                if (oTools.GetData(oTools.Native, asStoreProcedures, ref oResults, ref sMsg) < 0)
                    if (sMsg.Length > 0)
                        throw (new Exception(sMsg));

                // Tables are copied so the dialog keeps them after the result set is dropped in
                // finally; a table missing from the result leaves its field null, and the load
                // then uses its defaults for settings.
                if (oResults != null)
                {
                    if (oResults.Tables.Count > 0)
                    {
                        this.Properties = oResults.Tables[0].Copy();
                        if (oResults.Tables.Count > 1)
                            this.PathConfiguration = oResults.Tables[1].Copy();
                        if (oResults.Tables.Count > 2)
                            this.Settings = oResults.Tables[2].Copy();
                    }
                }
            }
            catch (Exception exp)
            {
                // The exception is shown and logged, not rethrown, so the Load handler carries on
                // with whatever tables were filled.
                System.Windows.Forms.MessageBox.Show(exp.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "FetchLoadDataFromDB", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
            finally
            {
                asStoreProcedures = null;
                oResults = null;
            }
        }

        private void rpicboProperty_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var oImageCombo = sender as DevExpress.XtraEditors.ImageComboBoxEdit;

                // The edit value is the VALUE_MEMBER of the chosen item, for example "18-X".
                string sValueMember = oImageCombo.EditValue.ToString();

                string[] splitdata = sValueMember.Split('-');

                // The whole value, prefix included, is written into the PROPERTY_NAME cell.
                gvDynamicPath.SetFocusedRowCellValue(gcProperty, oImageCombo.EditValue.ToString());

                // Trace: "18-X" splits into "18" and "X", giving PROPERTY_TYPE 18 and
                // PROPERTY_FIELD_NAME "X"; a value with more or fewer than one hyphen fills
                // neither cell, and SavePath skips a row whose field name is blank.
                if (splitdata != null && splitdata.Length == 2)
                {
                    gvDynamicPath.SetFocusedRowCellValue(gcPropertyType, oTools.ConvertToInt(splitdata[0]));
                    gvDynamicPath.SetFocusedRowCellValue(gcPropertyFieldName, splitdata[1]);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "rpicboProperty_SelectedIndexChanged", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid's InitNewRow handler numbers the new row one past the largest SL_NO.
                gvDynamicPath.AddNewRow();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnAdd_Click", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                // Rows are deleted only after the user confirms; the remaining rows keep their
                // SL_NO gaps until SavePath renumbers them.
                if (gvDynamicPath.RowCount > 0 && gvDynamicPath.SelectedRowsCount > 0)
                {
                    if (System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_287"), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        gvDynamicPath.DeleteSelectedRows();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnRemove_Click", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
        }

        /// <summary>
        /// Swaps the SL_NO of the first selected row with the row numbered one less, then re-sorts
        /// so the row moves up one place. Example: selected row 3 and row 2 become 2 and 3. When no
        /// row has exactly that number, as for row 1, nothing changes.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            int FocusedRow = -1;
            int iSlnoFocused = 0;
            int iSlnoAbove = 0;
            string sMsg = string.Empty;
            DataRow[] ResultSet = null;
            DataRow SelectedRow = null;

            try
            {
                if (gvDynamicPath.RowCount == 0)
                    return;

                FocusedRow = gvDynamicPath.FocusedRowHandle;
                
                if (FocusedRow < 0)
                    return;

                // The first selected row is the one moved; the focused handle is only checked to
                // be a real row.
                SelectedRow = gvDynamicPath.GetDataRow(gvDynamicPath.GetSelectedRows()[0]);

                if (SelectedRow == null)
                    return;

                // A value that does not parse leaves 0, so the lookup below searches for -1 and
                // finds nothing.
                int.TryParse(SelectedRow["SL_NO"].ToString(), out iSlnoFocused);

                iSlnoAbove = iSlnoFocused;

                iSlnoAbove--;

                ResultSet = PathConfiguration.Select("SL_NO=" + iSlnoAbove.ToString());

                if (ResultSet != null && ResultSet.Length != 0)
                {
                    ResultSet[0]["SL_NO"] = iSlnoFocused;

                    SelectedRow["SL_NO"] = iSlnoAbove;

                    // AcceptChanges commits the swap, and sorting the default view the grid is
                    // bound to shows the rows in their new order.
                    PathConfiguration.AcceptChanges();
                                       
                    PathConfiguration.DefaultView.Sort = "SL_NO ASC";

                    PathConfiguration.AcceptChanges();
                }
            }
            catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnUp_Click", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
            finally
            {
                ResultSet = null;
                SelectedRow = null;
            }
        }

        /// <summary>
        /// Mirror of btnUp: swaps with the row numbered one more, so the last row cannot move down.
        /// Example: selected row 2 and row 3 become 3 and 2.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            int FocusedRow = -1;
            int iSlnoFocused = 0;
            int iSlnoAbove = 0;
            string sMsg = string.Empty;
            DataRow[] ResultSet = null;
            DataRow SelectedRow = null;

            try
            {
                if (gvDynamicPath.RowCount == 0)
                    return;

                FocusedRow = gvDynamicPath.FocusedRowHandle;

                if (FocusedRow < 0)
                    return;

                SelectedRow = gvDynamicPath.GetDataRow(gvDynamicPath.GetSelectedRows()[0]);

                if (SelectedRow == null)
                    return;

                int.TryParse(SelectedRow["SL_NO"].ToString(), out iSlnoFocused);

                iSlnoAbove = iSlnoFocused;

                iSlnoAbove++;

                ResultSet = PathConfiguration.Select("SL_NO=" + iSlnoAbove.ToString());

                if (ResultSet.Length != 0)
                {
                    ResultSet[0]["SL_NO"] = iSlnoFocused;

                    SelectedRow["SL_NO"] = iSlnoAbove;

                    PathConfiguration.AcceptChanges();

                    PathConfiguration.DefaultView.Sort = "SL_NO ASC";

                    PathConfiguration.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnDown_Click", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
            finally
            {
                ResultSet = null;
                SelectedRow = null;
            }
        }

        /// <summary>
        /// Numbers a new row one past the largest SL_NO in the table, or 1 when the table is empty.
        /// Example: rows 1, 2 and 5 give 6.
        /// </summary>
        private void gvDynamicPath_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {
            int iSerialNo = 0;
            try
            {
                if (PathConfiguration.Rows.Count > 0)
                    iSerialNo = oTools.ConvertToInt(PathConfiguration.Compute("MAX(SL_NO)", "").ToString());

                iSerialNo++;

                gvDynamicPath.SetRowCellValue(e.RowHandle, gcSlno, iSerialNo);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "gvDynamicPath_InitNewRow", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // SavePath closes the dialog itself only on success; on failure the dialog stays open
            // with the edits.
            SavePath();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // The designer sets this button's DialogResult to Cancel, so closing here returns
                // Cancel and nothing is written.
                this.Close();
            }
            catch (Exception exp)
            {
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "btnCancel_Click", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Runs after load and on every change of the dynamic radio button; grid editing needs both
        /// the dynamic type and an editable dialog, and the shown tab follows the chosen type.
        /// </summary>
        private void SetUIMode()
        {
            try
            {
                // A dynamic path is made of the properties listed in the grid; a fixed path uses none of them.
                bool bDynamic = rbDynamicPath.Checked;
                gpbSettings.Enabled = !ViewMode;
                gbPath.Enabled = bDynamic && !ViewMode;
                btnOk.Enabled = !ViewMode;
                tcPathConfiguration.SelectedTab = bDynamic ? tPDynamicPath : tPFixedPath;
            }
            catch (Exception exp)
            {
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "SetUIMode", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
        }
        
        /// <summary>
        /// Writes the settings and path rows as one transaction, then closes with OK. Any failure,
        /// including a begin or commit call that does not return 1, leads to the rollback call,
        /// shows the message and leaves the dialog open.
        /// </summary>
        private void SavePath()
        {
            string sErr = string.Empty;
            try
            {
                // Pushes a value still in the open cell editor into the table, so a property just
                // picked is included.
                gvDynamicPath.PostEditor();
                // PATH_CREATION_TYPE 0 is a dynamic path, any other value the fixed one, as the load reads it.
                int iCreationType = rbDynamicPath.Checked ? 0 : 1;
                // Every write below lies between this call and the one with "C"; the catch makes
                // the call with "R".
                if (oTools.DBTransaction("B", ref sErr) != 1) throw new Exception(sErr);
                if (OrderId > 0)
                {
                    // Settings are replaced by delete then insert, leaving one row for this order
                    // that carries the root path read at load.
                    oTools.Execute("DELETE FROM ORDER_CONFIG_WRENCH_DRIVE WHERE ORDER_ID = @p0", OrderId);
                    oTools.Execute("INSERT INTO ORDER_CONFIG_WRENCH_DRIVE (ORDER_ID, GEN_DISP_STYLE, PATH_CREATION_TYPE, ORDER_ROOT_PATH) VALUES (@p0, @p1, @p2, @p3)",
                        OrderId, cboDisplayFormat.SelectedIndex, iCreationType, OrderRootPath);
                }
                else
                {
                    // The general table is emptied and given a single row.
                    oTools.Execute("DELETE FROM GEN_CONFIG_WRENCH_DRIVE");
                    oTools.Execute("INSERT INTO GEN_CONFIG_WRENCH_DRIVE (GEN_DISP_STYLE, PATH_CREATION_TYPE) VALUES (@p0, @p1)", cboDisplayFormat.SelectedIndex, iCreationType);
                }
                // The properties of the dynamic path, in the grid's SL_NO order and numbered from 1; rows without a property are left out.
                if (rbDynamicPath.Checked)
                {
                    // The whole detail table is emptied before inserting, so the grid becomes the
                    // complete list; in fixed mode this block is skipped and the saved rows stay.
                    oTools.Execute("DELETE FROM WRENCH_DRIVE_PATH_DYNAMIC_DET");
                    int iSlNo = 1;
                    // Rows marked deleted are not returned by Select. Example: grid rows numbered
                    // 2, 5 and 7 where row 5 has no field name are stored as 1 from row 2 and 2
                    // from row 7.
                    foreach (DataRow oRow in PathConfiguration.Select("", "SL_NO ASC"))
                    {
                        if (oRow["PROPERTY_FIELD_NAME"].ToString().Trim().Length == 0) continue;
                        oTools.Execute("INSERT INTO WRENCH_DRIVE_PATH_DYNAMIC_DET (SL_NO, FIELD_NAME, FIELD_MODULE_TYPE) VALUES (@p0, @p1, @p2)",
                            iSlNo++, oRow["PROPERTY_FIELD_NAME"].ToString(), oTools.ConvertToInt(oRow["PROPERTY_TYPE"].ToString()));
                    }
                }
                if (oTools.DBTransaction("C", ref sErr) != 1) throw new Exception(sErr);
                // Set before Close so a caller using ShowDialog receives OK.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception exp)
            {
                oTools.DBTransaction("R", ref sErr);
                System.Windows.Forms.MessageBox.Show(exp.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "SavePath", this.Name, "Utilities");
                }
                catch (Exception exx)
                {
                }
            }
        }
        
        /// <summary>
        /// Only this radio button is wired; choosing the fixed one unchecks it, so this handler
        /// covers both choices.
        /// </summary>
        private void rbDynamicPath_CheckedChanged(object sender, EventArgs e)
        {
            SetUIMode();
        }
        #endregion

        #region Designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container, which holds the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout; it also wires every event handler above, including Load, so the
        /// dialog's own logic starts with the Load event.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WrenchDrivePathConfiguration));
            this.gpbSettings = new System.Windows.Forms.GroupBox();
            this.lblNote = new System.Windows.Forms.Label();
            this.cboDisplayFormat = new System.Windows.Forms.ComboBox();
            this.lblDisplayFormat = new System.Windows.Forms.Label();
            this.rbFixedPath = new System.Windows.Forms.RadioButton();
            this.rbDynamicPath = new System.Windows.Forms.RadioButton();
            this.gbPath = new System.Windows.Forms.GroupBox();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.gbSamplePath = new System.Windows.Forms.GroupBox();
            this.txtsamplePath = new System.Windows.Forms.TextBox();
            this.gcDynamicPath = new DevExpress.XtraGrid.GridControl();
            this.gvDynamicPath = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSlno = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcProperty = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcPropertyFieldName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcPropertyType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpicboProperty = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.tcPathConfiguration = new System.Windows.Forms.TabControl();
            this.tPDynamicPath = new System.Windows.Forms.TabPage();
            this.tPFixedPath = new System.Windows.Forms.TabPage();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.gpbSettings.SuspendLayout();
            this.gbPath.SuspendLayout();
            this.gbSamplePath.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcDynamicPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDynamicPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpicboProperty)).BeginInit();
            this.panel1.SuspendLayout();
            this.tcPathConfiguration.SuspendLayout();
            this.tPDynamicPath.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpbSettings
            // 
            this.gpbSettings.Controls.Add(this.lblNote);
            this.gpbSettings.Controls.Add(this.cboDisplayFormat);
            this.gpbSettings.Controls.Add(this.lblDisplayFormat);
            this.gpbSettings.Controls.Add(this.rbFixedPath);
            this.gpbSettings.Controls.Add(this.rbDynamicPath);
            resources.ApplyResources(this.gpbSettings, "gpbSettings");
            this.gpbSettings.Name = "gpbSettings";
            this.gpbSettings.TabStop = false;
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, "lblNote");
            this.lblNote.Name = "lblNote";
            // 
            // cboDisplayFormat
            // 
            this.cboDisplayFormat.FormattingEnabled = true;
            this.cboDisplayFormat.Items.AddRange(new object[] {
            resources.GetString("cboDisplayFormat.Items"),
            resources.GetString("cboDisplayFormat.Items1")});
            resources.ApplyResources(this.cboDisplayFormat, "cboDisplayFormat");
            this.cboDisplayFormat.Name = "cboDisplayFormat";
            // 
            // lblDisplayFormat
            // 
            resources.ApplyResources(this.lblDisplayFormat, "lblDisplayFormat");
            this.lblDisplayFormat.Name = "lblDisplayFormat";
            // 
            // rbFixedPath
            // 
            resources.ApplyResources(this.rbFixedPath, "rbFixedPath");
            this.rbFixedPath.Name = "rbFixedPath";
            this.rbFixedPath.TabStop = true;
            this.rbFixedPath.UseVisualStyleBackColor = true;
            // 
            // rbDynamicPath
            // 
            resources.ApplyResources(this.rbDynamicPath, "rbDynamicPath");
            this.rbDynamicPath.Name = "rbDynamicPath";
            this.rbDynamicPath.TabStop = true;
            this.rbDynamicPath.UseVisualStyleBackColor = true;
            this.rbDynamicPath.CheckedChanged += new System.EventHandler(this.rbDynamicPath_CheckedChanged);
            // 
            // gbPath
            // 
            this.gbPath.Controls.Add(this.btnRemove);
            this.gbPath.Controls.Add(this.btnAdd);
            this.gbPath.Controls.Add(this.btnDown);
            this.gbPath.Controls.Add(this.btnUp);
            this.gbPath.Controls.Add(this.gbSamplePath);
            this.gbPath.Controls.Add(this.gcDynamicPath);
            resources.ApplyResources(this.gbPath, "gbPath");
            this.gbPath.Name = "gbPath";
            this.gbPath.TabStop = false;
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.toolTip1.SetToolTip(this.btnRemove, resources.GetString("btnRemove.ToolTip"));
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDown
            // 
            this.btnDown.Image = global::Utilities.Properties.Resources.nbiMoveDown_SmallImage;
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Name = "btnDown";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Image = global::Utilities.Properties.Resources.nbiMoveUp_SmallImage;
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.Name = "btnUp";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // gbSamplePath
            // 
            this.gbSamplePath.Controls.Add(this.txtsamplePath);
            resources.ApplyResources(this.gbSamplePath, "gbSamplePath");
            this.gbSamplePath.Name = "gbSamplePath";
            this.gbSamplePath.TabStop = false;
            // 
            // txtsamplePath
            // 
            resources.ApplyResources(this.txtsamplePath, "txtsamplePath");
            this.txtsamplePath.Name = "txtsamplePath";
            this.txtsamplePath.ReadOnly = true;
            // 
            // gcDynamicPath
            // 
            resources.ApplyResources(this.gcDynamicPath, "gcDynamicPath");
            this.gcDynamicPath.MainView = this.gvDynamicPath;
            this.gcDynamicPath.Name = "gcDynamicPath";
            this.gcDynamicPath.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpicboProperty});
            this.gcDynamicPath.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvDynamicPath});
            // 
            // gvDynamicPath
            // 
            this.gvDynamicPath.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSlno,
            this.gcProperty,
            this.gcPropertyFieldName,
            this.gcPropertyType});
            this.gvDynamicPath.GridControl = this.gcDynamicPath;
            this.gvDynamicPath.Name = "gvDynamicPath";
            this.gvDynamicPath.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvDynamicPath.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvDynamicPath.OptionsCustomization.AllowGroup = false;
            this.gvDynamicPath.OptionsView.ShowGroupPanel = false;
            this.gvDynamicPath.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.gvDynamicPath_InitNewRow);
            // 
            // gcSlno
            // 
            resources.ApplyResources(this.gcSlno, "gcSlno");
            this.gcSlno.FieldName = "SL_NO";
            this.gcSlno.MaxWidth = 55;
            this.gcSlno.Name = "gcSlno";
            this.gcSlno.OptionsColumn.AllowEdit = false;
            this.gcSlno.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcSlno.OptionsColumn.AllowMove = false;
            this.gcSlno.OptionsColumn.AllowShowHide = false;
            // 
            // gcProperty
            // 
            resources.ApplyResources(this.gcProperty, "gcProperty");
            this.gcProperty.ColumnEdit = this.rpicboProperty;
            this.gcProperty.FieldName = "PROPERTY_NAME";
            this.gcProperty.Name = "gcProperty";
            this.gcProperty.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcProperty.OptionsColumn.AllowMove = false;
            this.gcProperty.OptionsColumn.AllowShowHide = false;
            // 
            // gcPropertyFieldName
            // 
            resources.ApplyResources(this.gcPropertyFieldName, "gcPropertyFieldName");
            this.gcPropertyFieldName.FieldName = "PROPERTY_FIELD_NAME";
            this.gcPropertyFieldName.Name = "gcPropertyFieldName";
            // 
            // gcPropertyType
            // 
            resources.ApplyResources(this.gcPropertyType, "gcPropertyType");
            this.gcPropertyType.FieldName = "PROPERTY_TYPE";
            this.gcPropertyType.Name = "gcPropertyType";
            // 
            // rpicboProperty
            // 
            resources.ApplyResources(this.rpicboProperty, "rpicboProperty");
            this.rpicboProperty.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpicboProperty.Buttons"))))});
            this.rpicboProperty.Name = "rpicboProperty";
            this.rpicboProperty.SelectedIndexChanged += new System.EventHandler(this.rpicboProperty_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tcPathConfiguration
            // 
            this.tcPathConfiguration.Controls.Add(this.tPDynamicPath);
            this.tcPathConfiguration.Controls.Add(this.tPFixedPath);
            resources.ApplyResources(this.tcPathConfiguration, "tcPathConfiguration");
            this.tcPathConfiguration.Name = "tcPathConfiguration";
            this.tcPathConfiguration.SelectedIndex = 0;
            // 
            // tPDynamicPath
            // 
            this.tPDynamicPath.Controls.Add(this.gbPath);
            resources.ApplyResources(this.tPDynamicPath, "tPDynamicPath");
            this.tPDynamicPath.Name = "tPDynamicPath";
            this.tPDynamicPath.UseVisualStyleBackColor = true;
            // 
            // tPFixedPath
            // 
            resources.ApplyResources(this.tPFixedPath, "tPFixedPath");
            this.tPFixedPath.Name = "tPFixedPath";
            this.tPFixedPath.UseVisualStyleBackColor = true;
            // 
            // WrenchDrivePathConfiguration
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tcPathConfiguration);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.gpbSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "WrenchDrivePathConfiguration";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.WrenchDrivePathConfiguration_Load);
            this.gpbSettings.ResumeLayout(false);
            this.gpbSettings.PerformLayout();
            this.gbPath.ResumeLayout(false);
            this.gbSamplePath.ResumeLayout(false);
            this.gbSamplePath.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcDynamicPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDynamicPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpicboProperty)).EndInit();
            this.panel1.ResumeLayout(false);
            this.tcPathConfiguration.ResumeLayout(false);
            this.tPDynamicPath.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
