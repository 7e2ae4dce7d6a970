/*
 * Lets a user arrange the fields of one customised object into a named layout: which fields are
 * visible, which group each belongs to and in what order they appear. On load, FillDetails runs a
 * single batch that fills oDsViews. Table 0 holds the field rows bound to the grid and table 1
 * holds the groups offered in the group drop-down. Grid events edit table 0 in place: visibility
 * checks, group changes through an external group editor, and up/down buttons that swap SL_NO
 * between neighbouring rows. OK writes table 0 back either as per-login personalised rows or as a
 * view's field rows, deleting the old set and inserting the current one in one ExecuteSQL batch.
 * Callers set the public flags and sViewName before showing the form, because Load reads them
 * once.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Summary description for frmCustomisedView.
    /// </summary>
    public class frmCustomisedView : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraGrid.GridControl grdViews;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gcGroupCode;
        private DevExpress.XtraGrid.Columns.GridColumn gcField_name;
        private DevExpress.XtraGrid.Columns.GridColumn gcFieldCaption;
        private DevExpress.XtraGrid.Columns.GridColumn gcIsMandatory;
        private DevExpress.XtraGrid.Columns.GridColumn gcVisible;
        private DevExpress.XtraGrid.Columns.GridColumn gcDataType;
        private DevExpress.XtraGrid.Columns.GridColumn gcField_Size;
        private DevExpress.XtraGrid.Columns.GridColumn gcCanEdit;
        private DevExpress.XtraGrid.Columns.GridColumn gcSlNo;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpiStatus;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiCheckList;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiButton;
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit rpiDate;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rpiGroup;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TextBox txtViewName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit rpiSpin;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiMandatory;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiVisible;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnMovUp;
        private System.Windows.Forms.Button btnMoveDown;

     /// <summary>
     /// Shared helper for every query, conversion, login name and error log call. Only the
     /// four-argument constructor sets it; the parameterless one leaves it null, yet Load, the grid
     /// events and the save path all call into it.
     /// </summary>
     private Tools oTools=null;
        /// <summary>
        /// View being edited. Zero means a new view built from the master field list. SaveView
        /// writes the view's ID back here in its finally block, so the caller can read the ID of a
        /// newly created view after the dialog closes.
        /// </summary>
        public int iViewID=0;
        /// <summary>
        /// Copied into the name box on load and refreshed from the box after every save attempt.
        /// </summary>
        public string sViewName =string.Empty; 
        /// <summary>
        /// Table 0 holds the field rows shown in the grid and table 1 the group list.
        /// CustomizeGroup may add a copy of the groups as table 2, and after that it reads the
        /// drop-down entries from table 2.
        /// </summary>
        private DataSet oDsViews = new DataSet();
        /// <summary>
        /// Matched against GENEALOGY.OBJECT in every query; the value 3 also switches
        /// iCustomizeGroup in Load.
        /// </summary>
        private int iObject = 0;
        /// <summary>
        /// CUSTOMIZE_OBJECT key that scopes all field rows. SaveView's duplicate-name check also
        /// uses it as CUSTOMIZE_VIEW.
        /// </summary>
        private int iCustmizedObject = 0;
        /// <summary>
        /// GROUP_ID of the focused row, captured on focus change. CustomizeGroup puts it back when
        /// a row's group is changed to 0.
        /// </summary>
        private int iCurGrpId = 0;
        /// <summary>
        /// When true, Load fixes the view name and FillDetails first looks for this login's own
        /// rows. SaveView then skips the duplicate-name check and saves through
        /// SavePersonalizeView.
        /// </summary>
        public bool bForPersoniseView = false;
        public bool bForViewOnly = false;
        /// <summary>
        /// CUSTOMIZE_GROUP key used for the group list and for the 'Custom Details' group that
        /// custom fields join. It stays -1 unless Load sees iObject equal to 3.
        /// </summary>
        private int iCustomizeGroup = -1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer constructor; oTools stays null, so this instance cannot load or save data.
        /// </summary>
        public frmCustomisedView()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        /// <summary>
        /// roTools is passed by reference but only stored. All four values must be in place before
        /// Load, because FillDetails embeds them in its SQL.
        /// </summary>
        public frmCustomisedView(ref Tools roTools, int iView, int iObj, int iCustmizedObj)
        {
            InitializeComponent();
            iViewID = iView;
            oTools = roTools;
            iObject = iObj;
            iCustmizedObject =iCustmizedObj;
        }
      
        /// <summary>
        /// Applies the mode flags, then loads the data. The order matters: the personalised branch
        /// runs after the view-only branch, so it replaces the name taken from sViewName.
        /// iCustomizeGroup must be set before FillDetails because the queries embed it.
        /// </summary>
        private void frmCustomisedView_Load(object sender, System.EventArgs e)
        {
            try
            {
                txtViewName.Text = sViewName;
                // The mandatory column is locked in every mode. Nothing in this form sets it back
                // to true.
                gcIsMandatory.OptionsColumn.AllowEdit = false;
                // View-only mode leaves the grid readable but blocks edits, reordering and saving.
                if (bForViewOnly)
                {
                    this.gridView1.OptionsBehavior.Editable = false;
                    btnMoveDown.Enabled = false;
                    btnMovUp.Enabled = false;
                    btnOK.Enabled = false;
                    txtViewName.Enabled = false;
                }
                if (bForPersoniseView)
                {
                    txtViewName.Text = "Personalised View";
                    txtViewName.Enabled = false;
                }
                // Object 3 uses group set 4 for its groups and its 'Custom Details' group; every
                // other object keeps -1.
                if (iObject==3)
                {
                    iCustomizeGroup = 4;
                }
                FillDetails();
            }
            catch (Exception ex)
                {
                }
        }
       
        /// <summary>
        /// Builds one of three field queries plus the group query, fetches both into oDsViews,
        /// gives SL_NO values to rows that have none, binds table 0 to the grid and fills the group
        /// drop-down from table 1. Every failure after the fetch is swallowed, which leaves the
        /// grid as it was.
        /// </summary>
        private void FillDetails()
        {
            string[] sSQL = new string[2];
            string sErrMsg = string.Empty;
            int iData = 0;
            DataRow dRow = null;
            try
            {
                if (bForPersoniseView)
                {
                    // Personalised mode starts a T-SQL IF EXISTS on this login's rows for the
                    // object. When such rows exist, the result unions three sets: the user's
                    // non-custom rows joined to the master for descriptions; the user's custom
                    // rows, shown whenever their class marks them mandatory; and custom
                    // characteristics the user has no row for yet, with SL_NO 0. The trailing ELSE
                    // makes whichever query is appended next the fallback when the user has no
                    // rows.
                    sSQL[0] = "IF EXISTS (SELECT * FROM "
                        + " OBJECT_GENO_FIELDS_PERSONALIZE WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' "
                        + " AND CUSTOMIZE_OBJECT=" + iCustmizedObject.ToString() + ") " // CHECK AVAILABLE DATA
                        + " SELECT P.FIELD_NAME,OFM.FIELD_DESCRIPTION ,P.IS_MANDATORY ,P.IS_MANDATORY IS_MANDATORY_ORG, P.DISPLAY AS IS_VISIBLE,P.GROUP_ID,OFM.GROUP_ID AS GROUP_ID_ORG,"
                        + "OFM.FIELD_SIZE,OFM.DATA_TYPE,P.SL_NO,0 as IS_CUSTOM,OGG.GROUP_DESCRIPTION  "
                        + " FROM OBJECT_GENO_FIELDS_PERSONALIZE P "
                        + " INNER JOIN GENEALOGY G ON G.GENO_KEY=P.GENO_KEY "
                        + " INNER JOIN OBJECT_GENO_GROUP OGG ON OGG.GROUP_ID=P.GROUP_ID "
                        + " LEFT JOIN OBJECT_FIELD_MSTR OFM ON P.FIELD_NAME=OFM.FIELD_NAME "
                        + "AND P.CUSTOMIZE_OBJECT=OFM.CUSTOMIZE_OBJECT "
                        + " WHERE P.LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "'"
                        + " AND P.CUSTOMIZE_OBJECT=" + iCustmizedObject.ToString() + " AND P.IS_CUSTOM=0 "
                        + " UNION "
                        + " SELECT OGF.FIELD_NAME,CCM.CHAR_NAME AS FIELD_DESCRIPTION,OGF.IS_MANDATORY,CM.IS_MANDATORY IS_MANDATORY_ORG,	"
                        + " CASE WHEN CM.IS_MANDATORY=1 THEN 1 ELSE OGF.DISPLAY END AS IS_VISIBLE,OGF.GROUP_ID,OG.GROUP_ID as GROUP_ID_ORG,CCM.FIELD_SIZE,"
                        + "CCM.DATA_TYPE,OGF.SL_NO,OGF.IS_CUSTOM ,OG.GROUP_DESCRIPTION   "
                        + " FROM OBJECT_GENO_FIELDS_PERSONALIZE OGF "
                        + " INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT	ON OGF.FIELD_NAME = COT.FIELD_NAME 	AND OGF.IS_CUSTOM=1"
                        + " INNER JOIN CUSTOM_CHAR_MSTR CCM ON CCM.CHAR_ID=COT.CHAR_ID "
                        + " INNER JOIN CUSTOM_CLASS_CHAR_MSTR CM ON CM.CHAR_ID=CCM.CHAR_ID "
                        + " INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CCL ON CCL.CLASS_ID=CM.CLASS_ID "
                        + " INNER JOIN GENEALOGY G ON G.GENO_KEY=CCL.OBJ_TYPE_ID "
                        + " LEFT JOIN OBJECT_GENO_GROUP OG on  OG.CUSTOMIZE_GROUP= " + iCustomizeGroup.ToString() + " and GROUP_DESCRIPTION='Custom Details' "
                        + " WHERE OGF.CUSTOMIZE_OBJECT= " + iCustmizedObject.ToString()
                        + " and G.OBJECT=" + iObject.ToString()
                        + " AND G.LEVEL_NUMBER=-1 "
                        + " UNION "
                        + " SELECT  COT.FIELD_NAME,char_name as FIELD_DESCRIPTION,CM.IS_MANDATORY,CM.IS_MANDATORY IS_MANDATORY_ORG,"
                        + " CM.IS_MANDATORY as IS_VISIBLE,OG.GROUP_ID,OG.GROUP_ID as GROUP_ID_ORG,FIELD_SIZE,DATA_TYPE,0 as SL_NO,1 as IS_CUSTOM ,OG.GROUP_DESCRIPTION  "
                        + " FROM  "
                        + " CUSTOM_CHAR_MSTR CCM    "
                        + " INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID "
                        + " INNER JOIN CUSTOM_CLASS_CHAR_MSTR CM ON CM.CHAR_ID=CCM.CHAR_ID "
                        + " INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CCL ON CCL.CLASS_ID=CM.CLASS_ID "
                        + " INNER JOIN GENEALOGY G ON G.GENO_KEY=CCL.OBJ_TYPE_ID "
                        + " LEFT JOIN OBJECT_GENO_GROUP OG on  CUSTOMIZE_GROUP= " + iCustomizeGroup.ToString() + " and GROUP_DESCRIPTION='Custom Details' "
                        + " WHERE G.OBJECT= " + iObject.ToString() + " "
                        + " AND G.LEVEL_NUMBER=-1 AND NOT EXISTS (SELECT FIELD_NAME FROM OBJECT_GENO_FIELDS_PERSONALIZE "
                        + " OGF1   WHERE COT.FIELD_NAME= OGF1.FIELD_NAME  and IS_CUSTOM=1 AND LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' AND CUSTOMIZE_OBJECT="
                        + iCustmizedObject.ToString() + ") " // CHECK AVAILABLE DATA

                        + " ORDER BY IS_VISIBLE,  GROUP_ID ,SL_NO "
                        + " ELSE ";

                }
                // New view: every master field for the object, each visible and with SL_NO 0,
                // followed by all custom characteristics of the object placed in the 'Custom
                // Details' group. In personalised mode this is the ELSE branch.
                if (iViewID == 0) // For Default View 
                {

                    sSQL[0] = sSQL[0]
                    + "  SELECT OFM.FIELD_NAME,OFM.FIELD_DESCRIPTION,OFM.IS_MANDATORY,OFM.IS_MANDATORY IS_MANDATORY_ORG,1 as IS_VISIBLE,OFM.GROUP_ID,"
                     + "  OFM.GROUP_ID as GROUP_ID_ORG,OFM.FIELD_SIZE,OFM.DATA_TYPE,0 as SL_NO,0 as IS_CUSTOM ,OGG.GROUP_DESCRIPTION  "
                     + "  FROM OBJECT_FIELD_MSTR OFM "
                     + "  INNER JOIN OBJECT_GENO_GROUP OGG ON OGG.GROUP_ID=OFM.GROUP_ID "
                     + "  WHERE OFM.CUSTOMIZE_OBJECT= " + iCustmizedObject.ToString()
                     + " UNION ALL "
                       + "  SELECT  COT.FIELD_NAME,char_name as FIELD_DESCRIPTION,CM.IS_MANDATORY,CM.IS_MANDATORY IS_MANDATORY_ORG,1 as IS_VISIBLE,OG.GROUP_ID,OG.GROUP_ID as GROUP_ID_ORG  "
                       + "  ,FIELD_SIZE,DATA_TYPE,0 as SL_NO,1 as IS_CUSTOM ,OG.GROUP_DESCRIPTION "
                       + "  FROM  "
                       + "  CUSTOM_CHAR_MSTR CCM   "
                       + "  INNER JOIN CUSTOM_CLASS_CHAR_MSTR CM ON CM.CHAR_ID=CCM.CHAR_ID"
                       + "  INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CCL ON CCL.CLASS_ID=CM.CLASS_ID "
                       + "  INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CCL.FIELD_OBJECT_TYPE "
                       + "  INNER JOIN GENEALOGY G ON G.GENO_KEY=CCL.OBJ_TYPE_ID "
                       + "  LEFT JOIN OBJECT_GENO_GROUP OG on  CUSTOMIZE_GROUP= " + iCustomizeGroup.ToString() + " and GROUP_DESCRIPTION='Custom Details' " +
                       "  AND IS_BASIC=0   WHERE G.OBJECT=" + iObject.ToString() +" AND G.LEVEL_NUMBER=-1 "
                       + "  ORDER BY " + "  GROUP_DESCRIPTION,SL_NO,IS_VISIBLE  ";
                }
                else
                {
                    // Stored view: the view's non-custom rows joined to the master, then the
                    // view's custom rows. These are followed by custom characteristics the view
                    // does not hold yet, which come back with SL_NO 0 and are visible only if
                    // mandatory, so the next block appends them at the end of the numbering.
                    sSQL[0] = sSQL[0] + " SELECT OGF.FIELD_NAME,FIELD_DESCRIPTION,OGF.IS_MANDATORY,OFM.IS_MANDATORY IS_MANDATORY_ORG, OGF.DISPLAY AS IS_VISIBLE,OGF.GROUP_ID,OFM.GROUP_ID as GROUP_ID_ORG,FIELD_SIZE,OFM.DATA_TYPE,OGF.SL_NO,OGF.IS_CUSTOM ,OGG.GROUP_DESCRIPTION  "
                        + " FROM OBJECT_GENO_FIELDS OGF "
                        + " INNER JOIN OBJECT_GENO_GROUP OGG ON OGG.GROUP_ID=OGF.GROUP_ID "
                        + " INNER JOIN OBJECT_FIELD_MSTR OFM ON OFM.FIELD_NAME=OGF.FIELD_NAME AND OGF.IS_CUSTOM=0 "
                        + " and OGF.CUSTOMIZE_OBJECT=OFM.CUSTOMIZE_OBJECT "
                        + " WHERE OGF.CUSTOMIZE_OBJECT=" + iCustmizedObject.ToString() + " AND OGF.VIEW_ID= " + iViewID.ToString()
                        + " UNION ALL "
                        + " SELECT OGF.FIELD_NAME,CCM.CHAR_NAME AS FIELD_DESCRIPTION,CM.IS_MANDATORY,CM.IS_MANDATORY IS_MANDATORY_ORG,	"
                        + " CASE WHEN CM.IS_MANDATORY=1 THEN 1 ELSE OGF.DISPLAY END AS IS_VISIBLE,OGF.GROUP_ID,OG.GROUP_ID as GROUP_ID_ORG,CCM.FIELD_SIZE,CCM.DATA_TYPE,OGF.SL_NO,OGF.IS_CUSTOM "
                        + " ,OG.GROUP_DESCRIPTION  "
                        + " FROM OBJECT_GENO_FIELDS OGF  "
                        +" INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON OGF.FIELD_NAME = COT.FIELD_NAME AND OGF.IS_CUSTOM =1 " 
                        + " INNER JOIN CUSTOM_CHAR_MSTR CCM ON CCM.CHAR_ID=COT.CHAR_ID "
                        + " INNER JOIN CUSTOM_CLASS_CHAR_MSTR CM ON CM.CHAR_ID=CCM.CHAR_ID "
                        + " INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CCL ON CCL.CLASS_ID=CM.CLASS_ID " +
                        " INNER JOIN GENEALOGY G ON G.GENO_KEY=CCL.OBJ_TYPE_ID " +
   " LEFT JOIN OBJECT_GENO_GROUP OG on  CUSTOMIZE_GROUP=  " + iCustomizeGroup.ToString() + "  and GROUP_DESCRIPTION='Custom Details' "
                        + " WHERE OGF.CUSTOMIZE_OBJECT= " + iCustmizedObject.ToString() + " "
                        + " AND OGF.VIEW_ID=   " + iViewID.ToString()
                        + " and G.OBJECT= " + iObject.ToString() + " "
                        + " AND G.LEVEL_NUMBER=-1 " +
                        " UNION  SELECT  COT.FIELD_NAME,char_name as FIELD_DESCRIPTION,CM.IS_MANDATORY,CM.IS_MANDATORY IS_MANDATORY_ORG,"
                        + "CM.IS_MANDATORY as IS_VISIBLE,OG.GROUP_ID,OG.GROUP_ID as GROUP_ID_ORG,FIELD_SIZE,DATA_TYPE,0 as SL_NO,1 as IS_CUSTOM,OG.GROUP_DESCRIPTION  " +
                        " FROM  " +
                        "  CUSTOM_CHAR_MSTR CCM   " +
                        " INNER JOIN CUSTOM_CLASS_CHAR_MSTR CM ON CM.CHAR_ID=CCM.CHAR_ID  " +
                        " INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CCL ON CCL.CLASS_ID=CM.CLASS_ID  " +
                        " INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CCL.FIELD_OBJECT_TYPE "+
                        " INNER JOIN GENEALOGY G ON G.GENO_KEY=CCL.OBJ_TYPE_ID  " +
                        " LEFT JOIN OBJECT_GENO_GROUP OG on  CUSTOMIZE_GROUP=  " + iCustomizeGroup.ToString() + "  and GROUP_DESCRIPTION='Custom Details' " +
                        " WHERE G.OBJECT= " + iObject.ToString() + " "+
                        " AND G.LEVEL_NUMBER=-1 and not exists (SELECT FIELD_NAME FROM OBJECT_GENO_FIELDS " +
                        " OGF1   where COT.FIELD_NAME= OGF1.FIELD_NAME AND OGF1.VIEW_ID=" + iViewID.ToString() + " and IS_CUSTOM=1) "
                        +"  ORDER BY GROUP_DESCRIPTION,SL_NO,IS_VISIBLE ";
                    
                }
                // Both statements carry the same "*," prefix that SaveView's GetData call uses.
                // The code below reads the first result as table 0 (fields) and the second as
                // table 1 (groups).
                sSQL[0] = "*," + sSQL[0];
                sSQL[1] = "*,SELECT GROUP_ID,GROUP_DESCRIPTION,CUSTOMIZE_GROUP FROM OBJECT_GENO_GROUP WHERE CUSTOMIZE_GROUP= " + iCustomizeGroup.ToString() + " ORDER BY GROUP_DESCRIPTION";

                iData = oTools.GetData(oTools.Native, sSQL, ref oDsViews, ref sErrMsg);
                // GetData reports success as 1; any other value shows the error text and leaves
                // the grid unbound.
                if (iData != 1)
                {
                    MessageBox.Show("Failed to retrieve default view details. Error : " + sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (oDsViews != null && oDsViews.Tables.Count > 0)
                {
                    // A new view's rows all arrive with SL_NO 0, so they are numbered 1..n in the
                    // order returned: three rows become 1, 2, 3. The choice depends on iViewID
                    // alone, so a personalised load with iViewID 0 also renumbers the user's rows
                    // in the order returned by that query. AcceptChanges clears the row states
                    // that the assignments created.
                    if (iViewID ==0)
                    {
                        if (oDsViews.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < oDsViews.Tables[0].Rows.Count; i++)
                            {
                                oDsViews.Tables[0].Rows[i]["SL_NO"] = i + 1;
                            }
                        }
                        oDsViews.Tables[0].AcceptChanges();
                    }
                    else
                    {
                        // In a stored view only the newly added custom fields have SL_NO 0, and
                        // they are numbered after the current highest. With a maximum of 7 and two
                        // such rows, they get 8 and 9. If no row has SL_NO above 0, Compute
                        // returns DBNull, TryParse fails, iMax stays 0 and the rows get 1 and 2.
                        DataRow[] dr = oDsViews.Tables[0].Select(" SL_NO=0");
                        int iMax = 0;
                        if (dr.Length>0)
                        {
                            int.TryParse(oDsViews.Tables[0].Compute("MAX(SL_NO)","SL_NO >0").ToString(),out iMax);
                            for (int cnt = 0; cnt < dr.Length; cnt++)
                            {
                                iMax++;
                                dr[cnt]["SL_NO"] = iMax;
                            }
                            oDsViews.Tables[0].AcceptChanges();
                        }
                    }
                    // Sorting the bound view by group and then SL_NO makes the previous and next
                    // visible rows used by MoveUpOrDown match the stored sequence. The grid also
                    // groups by the group column, which is why all groups are expanded next.
                    oDsViews.Tables[0].DefaultView.Sort = "GROUP_DESCRIPTION,SL_NO";
                    grdViews.DataSource = oDsViews.Tables[0].DefaultView;
                   
                    gridView1.ExpandAllGroups();
                }
                // The first drop-down item, "--New Group--", has value 0. Choosing it sets the
                // row's GROUP_ID to 0, which is what CustomizeGroup reacts to. The loop walks
                // Rows, which the DefaultView sort does not reorder, so entries follow the query's
                // ORDER BY GROUP_DESCRIPTION.
                if (oDsViews.Tables[1].Rows.Count > 0)
                {
                    int iValue = 0;
                    rpiGroup.Items.Clear();
                    iValue = 0;
                    string sCaption = string.Empty;
                    sCaption = "--New Group--";
                    rpiGroup.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(sCaption, iValue, -1));
                    oDsViews.Tables[1].DefaultView.Sort = "GROUP_DESCRIPTION";
                    for (int i = 0; i < oDsViews.Tables[1].Rows.Count; i++)
                    {
                        dRow = oDsViews.Tables[1].Rows[i];
                        iValue = oTools.ConvertToInt(dRow["GROUP_ID"].ToString());
                        sCaption = dRow["GROUP_DESCRIPTION"].ToString();
                        rpiGroup.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(sCaption, iValue, -1));
                    }
                }
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Mandatory rows must stay visible. PostEditor first pushes the check editor's pending
        /// value into the row, so the test below sees the new value and not the old one.
        /// </summary>
        private void rpiMandatory_CheckStateChanged(object sender, System.EventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView oView;
            DataRow oRow;
            int iRow = 0;
            try
            {
                this.gridView1.PostEditor(); // FOR COMMITING THE GRID IN DATASOURCE BEFORE FIRING DATACURRENT CHANGE
                oView = grdViews.DefaultView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (oView.RowCount < 1)
                {
                    return;
                }
                if (oView.GetSelectedRows().Length < 1)
                {
                    return;
                }
                oRow = (DataRow)oView.GetDataRow(oView.GetSelectedRows()[0]);
                if (oRow == null) return;
                // When the row is mandatory, either by its source or as edited, IS_VISIBLE is
                // forced to 1. AcceptChanges on the whole DataSet drops row states; saving builds
                // its SQL from the current values, so no change is lost.
                if (oTools.ConvertToInt(oRow["IS_MANDATORY_ORG"].ToString()) == 1 ||
                   oTools.ConvertToInt(oRow["IS_MANDATORY"].ToString()) == 1)
                {
                    oRow["IS_VISIBLE"] = 1;
                }
                oDsViews.AcceptChanges();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Records the focused row's group before any group edit so CustomizeGroup can restore it.
        /// It also locks the Visible column for rows that are mandatory by origin and unlocks it
        /// otherwise.
        /// </summary>
        private void gridView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView oView = grdViews.DefaultView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (oView.RowCount < 1)
                {
                    return;
                }
                if (oView.GetSelectedRows().Length < 1)
                {
                    return;
                }
                DataRow oRow = (DataRow)oView.GetDataRow(oView.GetSelectedRows()[0]);
                if (oRow == null) return;
                iCurGrpId = oTools.ConvertToInt(oRow["GROUP_ID"].ToString());
                // The mandatory column is locked here only; the else branch re-enables Visible
                // alone.
                if(oTools.ConvertToInt(oRow["IS_MANDATORY_ORG"].ToString())==1)
                {
                    gcVisible.OptionsColumn.AllowEdit = false;
                    gcIsMandatory.OptionsColumn.AllowEdit = false;

                }
                else
                {
                    gcVisible.OptionsColumn.AllowEdit = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Delegates to MoveUpOrDown; errors are already handled inside it.
        /// </summary>
        private void btnMovUp_Click(object sender, System.EventArgs e)
        {
            try
            {
                MoveUpOrDown("UP");
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Moves the selected row one step by swapping its SL_NO with the neighbouring visible row,
        /// then re-sorts. Example: current 5 and previous 4 become 4 and 5, and after the sort the
        /// row sits one place higher. FocusedRowChanged is detached during the change so the
        /// refresh does not re-run its column locking. The finally block re-attaches it only when
        /// it was detached, so the handler is never added twice.
        /// </summary>
        private void MoveUpOrDown(string sOperation)
        {
            int iTransitNextRow = -1;
            int iTransitPreviousRow = -2;
            DataRow dPreviousRow = null;
            DataRow dNextRow = null;
            DataRow dCurrentRow = null;
            int iSLNO = -1; 
            bool bRowChanged = false;
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView oView = this.gridView1;
                if (oView.GetSelectedRows().Length == 0) return;
                dCurrentRow = oView.GetDataRow(oView.GetSelectedRows()[0]);
                if (sOperation == "DOWN")
                {
                    bRowChanged = true;
                    gridView1.FocusedRowChanged -= gridView1_FocusedRowChanged;

                    iTransitNextRow = oView.GetNextVisibleRow(oView.GetSelectedRows()[0]);
                    dNextRow = oView.GetDataRow(iTransitNextRow);
                    // When the neighbour has no data row, as at the edge of the list or at a group
                    // header, nothing is swapped.
                    if (dNextRow != null)
                    {
                        // An empty or non-numeric SL_NO parses to 0, so the neighbour receives 0.
                        int.TryParse(dCurrentRow["SL_NO"].ToString(), out iSLNO);
                        dCurrentRow["SL_NO"] = dNextRow["SL_NO"] ;
                        dNextRow["SL_NO"] = iSLNO;
                    }
                }
                else if (sOperation == "UP")
                {
                    bRowChanged = true;
                    gridView1.FocusedRowChanged -= gridView1_FocusedRowChanged;
                   iTransitPreviousRow=oView.GetPrevVisibleRow(oView.GetSelectedRows()[0]);
                   dPreviousRow = oView.GetDataRow(iTransitPreviousRow);
                    if (dPreviousRow != null)
                    {
                        int.TryParse(dCurrentRow["SL_NO"].ToString(), out iSLNO);
                        dCurrentRow["SL_NO"] = dPreviousRow["SL_NO"];
                        dPreviousRow["SL_NO"] = iSLNO;
                    }
                }
                // AcceptChanges clears row states, RefreshData repaints, and setting the sort
                // again reorders the bound view by the swapped numbers.
                oDsViews.Tables[0].AcceptChanges();
                oView.RefreshData();
                oDsViews.Tables[0].DefaultView.Sort = "GROUP_DESCRIPTION,SL_NO";
            }
            catch (Exception ex)
            {
                try
                {
                    // The exception is logged through oTools. If logging itself fails, that is
                    // swallowed so the finally block still restores the handler.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "LEVEL MGR");
                }
                catch { }
            }
            finally
            {
                if(bRowChanged)
                gridView1.FocusedRowChanged += gridView1_FocusedRowChanged;
            }
        }
        private void btnMoveDown_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Same path as the up button but with the next visible row.
                MoveUpOrDown("DOWN");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Mirrors the mandatory handler: unchecking a row that is mandatory by origin or by edit
        /// puts IS_VISIBLE back to 1 straight away.
        /// </summary>
        private void rpiVisible_CheckStateChanged(object sender, System.EventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView oView;
            DataRow oRow;
            int iRow = 0;
            try
            {
                this.gridView1.PostEditor(); // FOR COMMITING THE GRID IN DATASOURCE BEFORE FIRING DATACURRENT CHANGE
                oView = grdViews.DefaultView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (oView.RowCount < 1)
                {
                    return;
                }
                if (oView.GetSelectedRows().Length < 1)
                {
                    return;
                }
                oRow = (DataRow)oView.GetDataRow(oView.GetSelectedRows()[0]);
                if (oRow == null) return;
                if (oTools.ConvertToInt(oRow["IS_MANDATORY_ORG"].ToString()) == 1 ||
                   oTools.ConvertToInt(oRow["IS_MANDATORY"].ToString()) == 1)
                {
                    oRow["IS_VISIBLE"] = 1;
                }
                oDsViews.AcceptChanges();
            }
            catch (Exception ex)
            {
            }

        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            SaveView();
        }
        /// <summary>
        /// Validates the name, then either saves a personalised layout or creates or updates a
        /// shared view. For a shared view it replaces all of the view's field rows with the grid's
        /// current rows in one batch. iTempViewID carries the view ID through the method, and the
        /// finally block copies it back to iViewID.
        /// </summary>
        private void SaveView()
        {
            string[] sSQL = new string[2];
            string[] sCompileSQL = new string[1];
            DataSet oRetDs = new DataSet();
            DataRow dRow = null;
            string sErrMsg = string.Empty;
            int iRet = 0;
            int iTempViewID = iViewID;
            int iGenoKey = 0;
            int iRet1=0;
            try
            {
                // Nothing is saved when no field rows were loaded.
                if (oDsViews == null || oDsViews.Tables.Count==0 || oDsViews.Tables[0].Rows.Count==0)
                {
                    return;
                }
                if (txtViewName.Text.Trim().Length == 0)
                {
                    MessageBox.Show("Please specify view name. ", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
              
                // Validate Details
                sSQL[0] = "*,SELECT * from OBJECT_GENO_VIEWS " +
                          " where CUSTOMIZE_VIEW=" + iCustmizedObject.ToString() + " AND VIEW_NAME=N'" + oTools.CompileSQL(txtViewName.Text) + "'" +
                          " and VIEW_ID<>" + iViewID.ToString();
                sSQL[1] = "*,SELECT GENO_KEY FROM GENEALOGY WHERE OBJECT=" + iObject.ToString();
                
                iRet = oTools.GetData(oTools.Native, sSQL, ref oRetDs, ref sErrMsg);
                if (iRet != 1)
                {
                    MessageBox.Show("Failed to retrieve view details.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (oRetDs != null && oRetDs.Tables.Count>  0)
                {
                    // Without a genealogy row there is no GENO_KEY to write, so the save stops.
                    if (oRetDs.Tables[1].Rows.Count==0)
                    {
                        MessageBox.Show("Failed to retrieve object details.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    iGenoKey = oTools.ConvertToInt(oRetDs.Tables[1].Rows[0]["GENO_KEY"].ToString());

                    // Name uniqueness applies only to shared views; the personalised name is fixed
                    // and not checked.
                    if (!bForPersoniseView && oRetDs.Tables[0].Rows.Count > 0)
                    {
                        MessageBox.Show("View name already existing. Please provide a unique view name.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
                
                // SavePersonalizeView shows its own result messages and returns nothing, so the
                // dialog closes with OK in either case.
                if (bForPersoniseView)
                {
                    SavePersonalizeView(iGenoKey);
                    DialogResult = DialogResult.OK;
                    this.Close();
                    return;
                }

                // A new view takes its ID from the NEXT_OBJ_GENO_VIEW_ID counter and gets a header
                // row with IS_BASIC 1 before any field rows are written.
                if (iViewID <= 0)
                {
                    // Get Next ID
                    oTools.GetNextID("NEXT_OBJ_GENO_VIEW_ID", "SYS_COUNTERS",
                                                    ref iTempViewID, ref sErrMsg);

                    sSQL = new string[1];
                    sSQL[0] = "INSERT INTO OBJECT_GENO_VIEWS(VIEW_ID,VIEW_NAME,IS_BASIC,CUSTOMIZE_VIEW) VALUES( " +
                        iTempViewID.ToString() + ",N'" + oTools.CompileSQL(txtViewName.Text) + "',1," + iCustmizedObject.ToString() + ")";
                    iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sCompileSQL, ref sErrMsg);
                    if (iRet != 1)
                    {
                        MessageBox.Show("Failed to create this view.", oTools.ApplicationName, MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                        return;
                    }
                }
                else
                {
                    iTempViewID = iViewID;
                }
                
                // Write order: by group, then visible rows before hidden ones, then SL_NO. ToTable
                // takes a snapshot in that order for the loop below.
                oDsViews.Tables[0].DefaultView.Sort = "GROUP_DESCRIPTION,IS_VISIBLE DESC ,SL_NO";
                DataTable dt = new DataTable();
                dt = oDsViews.Tables[0].DefaultView.ToTable();
              
                // Slot 0 renames the view, slot 1 deletes all of its field rows, and each grid row
                // then gets one INSERT from index 2 onward. Deleting before inserting makes the
                // batch a full replacement. Example: five rows need seven statements.
                sSQL = new string[oDsViews.Tables[0].Rows.Count + 2];
                sCompileSQL = new string[oDsViews.Tables[0].Rows.Count + 2];
             
                sSQL[0] = "UPDATE OBJECT_GENO_VIEWS SET VIEW_NAME=N'" + oTools.CompileSQL(txtViewName.Text) + "' WHERE VIEW_ID=" + iTempViewID.ToString();
                sSQL[1] = "DELETE FROM OBJECT_GENO_FIELDS   WHERE VIEW_ID=" + iTempViewID.ToString();
                iRet1 = 2;
                
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dRow = dt.Rows[i];
                    sSQL[iRet1] = "INSERT INTO OBJECT_GENO_FIELDS "
                     + " (GENO_KEY,GROUP_ID,FIELD_NAME,"
                     + "IS_MANDATORY,VIEW_ID "
                     + " ,IS_SELECTED_VIEW,IS_MODIFIED,"
                     + "IS_CUSTOM ,SL_NO,DISPLAY,CUSTOMIZE_OBJECT,DEFAULT_VALUE,DEFAULT_VALUE_INTERNAL) "
                     + " VALUES(" + iGenoKey + "," + dRow["GROUP_ID"].ToString() + ",N'" + oTools.CompileSQL(dRow["FIELD_NAME"].ToString()) + "'," + dRow["IS_MANDATORY"].ToString() + ","
                     + iTempViewID.ToString() + ",0,0," + dRow["IS_CUSTOM"].ToString() + "," + (i) + 1 + "," + dRow["IS_VISIBLE"].ToString() + "," + iCustmizedObject.ToString() + ",'','')";
                     iRet1++;

                }
                // The whole batch goes to the server in one ExecuteSQL call. sCompileSQL is sized
                // to match sSQL.
                iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sCompileSQL, ref sErrMsg);
                if (iRet != 1)
                {
                    MessageBox.Show("Failed to create this view. " + sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The message depends only on whether the form was opened for a new view; both
                // branches close with OK.
                if (iViewID <= 0)
                {
                    MessageBox.Show("View created successfully.", oTools.ApplicationName, MessageBoxButtons.OK,
                       MessageBoxIcon.Information);
                    DialogResult = DialogResult.OK;
                    this.Close();
                }
                else if (iViewID > 0)
                {
                    MessageBox.Show("View updated successfully.", oTools.ApplicationName, MessageBoxButtons.OK,
                                          MessageBoxIcon.Information);
                    DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                // Runs even after a failure or an early return. If the header insert succeeded but
                // the field batch failed, iViewID already holds the new ID, so a second OK updates
                // that view instead of creating another.
                iViewID = iTempViewID;
                sViewName = txtViewName.Text;
            }
        }
        /// <summary>
        /// Replaces this login's personalised rows for the object and GENO_KEY with the grid's
        /// rows. It uses the same ordering as SaveView and numbers SL_NO 1..n by write position.
        /// Example: three rows make four statements, one DELETE and three INSERTs numbered 1, 2, 3.
        /// </summary>
        private void SavePersonalizeView(int iGenoKey)
        {
            string[] sSQL = new string[2];
            string[] sCompileSQL = new string[2];
            string sErrMsg = string.Empty;
            int iRet = 0;
            DataTable dt = new DataTable();
            DataRow dRow = null;

            try
            {
                // One slot for the DELETE plus one per row; this replaces the two-slot arrays
                // created above.
                sSQL = new string[oDsViews.Tables[0].Rows.Count + 1];
                sCompileSQL = new string[oDsViews.Tables[0].Rows.Count + 1];
                sSQL[0] = "DELETE FROM OBJECT_GENO_FIELDS_PERSONALIZE WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' "
                    + " AND  CUSTOMIZE_OBJECT=" + iCustmizedObject.ToString() + " AND GENO_KEY="+iGenoKey.ToString();

                oDsViews.Tables[0].DefaultView.Sort = "GROUP_DESCRIPTION,IS_VISIBLE DESC ,SL_NO";
                 dt = oDsViews.Tables[0].DefaultView.ToTable();
                 for (int i = 0; i < dt.Rows.Count; i++)
                 {
                     dRow = dt.Rows[i];
                     
                     // VIEW_ID stores the view the form was opened with, and IS_SELECTED_VIEW is
                     // written as 1.
                     sSQL[i + 1] = "INSERT INTO OBJECT_GENO_FIELDS_PERSONALIZE "
                    + " ( GENO_KEY  , GROUP_ID  , FIELD_NAME  , IS_MANDATORY  , DEFAULT_VALUE  , IS_CORRESPONDENCE  , "
                    + " VIEW_ID     , IS_SELECTED_VIEW  ,IS_MODIFIED  , DEFAULT_VALUE_INTERNAL  , DEFAULT_VALUE_INTERNAL_ID  , IS_CUSTOM     , "
                    + " SL_NO  , DISPLAY  , LOGIN_NAME  , CUSTOMIZE_OBJECT ) "
                    + " VALUES ( " + iGenoKey.ToString() + ",  " + dRow["GROUP_ID"].ToString() + ",N'" + oTools.CompileSQL(dRow["FIELD_NAME"].ToString()) + "',"
                    + dRow["IS_MANDATORY"].ToString() + ",'',0,"
                    + iViewID.ToString() + ",1,0,'',0," + dRow["IS_CUSTOM"].ToString() + ","
                    + (i + 1).ToString() + "," + dRow["IS_VISIBLE"].ToString() + ",N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iCustmizedObject.ToString() + ")";
                 }

                iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sCompileSQL, ref sErrMsg);
                if (iRet != 1)
                {
                    MessageBox.Show("Failed to personalise this view. " + sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                MessageBox.Show("Personalised view created successfully. ", oTools.ApplicationName, MessageBoxButtons.OK,
                       MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK,
                       MessageBoxIcon.Exclamation);
            }
            finally
            {
              
            }

        }
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Closes without saving; edits exist only in oDsViews and are discarded with the form.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Both this event and Click call CustomizeGroup, so one pick can run it more than once. It
        /// acts only while the row's GROUP_ID is 0.
        /// </summary>
        private void rpiGroup_SelectedValueChanged(object sender, EventArgs e)
        {
            CustomizeGroup();
        }
        /// <summary>
        /// Handles "--New Group--" (GROUP_ID 0). It restores the row's previous group and opens the
        /// external group editor on oDsViews. If anything changed, it rebuilds the drop-down from
        /// table 2 and sends rows of listed groups back to their original group.
        /// </summary>
        private void CustomizeGroup()
        {
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView oView;
                DataRow oRow;
                // PostEditor writes the drop-down value into the row, so GROUP_ID below reflects
                // the new choice.
                this.gridView1.PostEditor(); // FOR COMMITING THE GRID IN DATASOURCE BEFORE FIRING DATACURRENT CHANGE
                oView = grdViews.DefaultView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (oView.RowCount < 1)
                {
                    return;
                }
                if (oView.GetSelectedRows().Length < 1)
                {
                    return;
                }
                oRow = (DataRow)oView.GetDataRow(oView.GetSelectedRows()[0]);
                if (oRow == null) return;
                oDsViews.Tables[0].AcceptChanges();
                if (oTools.ConvertToInt(oRow["GROUP_ID"].ToString()) == 0)
                {
                    if (iCurGrpId > 0)
                    {
                        // Returns the row to the group captured by FocusedRowChanged. If none was
                        // captured, the row keeps 0.
                        oRow["GROUP_ID"] = iCurGrpId;
                    }
                    int iRet = 0;
                    int iNewGroupId = -1;
                    string sErrMsg = string.Empty, sUpdateGrpRows = string.Empty, sNewGrpLabel = string.Empty;
                    // On the first call the group table is copied as table 2, named "View Groups",
                    // for the editor. Later calls find three tables and reuse that copy.
                    if (oDsViews != null && oDsViews.Tables.Count == 2)
                    {
                        DataTable dt = new DataTable();
                        dt = oDsViews.Tables[1].Copy();
                        dt.TableName = "View Groups";
                        oDsViews.Tables.Add(dt.Copy());
                        dt = null;
                    }
                    if (oTools.oIShowObj.CustomizeGenoGroups(ref oTools, ref oDsViews, iObject, ref iRet, ref sUpdateGrpRows, ref sNewGrpLabel, ref sErrMsg) != 1)
                    {
                        MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    // A result of 1, a non-empty group list or a new label all trigger a rebuild
                    // of the drop-down and a reset of rows.
                    if (iRet == 1 || sUpdateGrpRows.Length > 0 || sNewGrpLabel.Length > 0)
                    {
                        this.rpiGroup.Items.Clear();
                        int iValue = 0;
                        iValue = 0;
                        string sCaption = string.Empty;
                        sCaption = "--New Group--";
                        DataRow dRow = null;
                        this.rpiGroup.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(sCaption, iValue, -1));
                        oDsViews.Tables[2].DefaultView.Sort = "GROUP_DESCRIPTION";
                        for (int i = 0; i < oDsViews.Tables[2].Rows.Count; i++)
                        {
                            dRow = oDsViews.Tables[2].Rows[i];
                            iValue = oTools.ConvertToInt(dRow["GROUP_ID"].ToString());
                            sCaption = dRow["GROUP_DESCRIPTION"].ToString();
                            this.rpiGroup.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(sCaption, iValue, -1));
                        }
                        string[] sUpdateGroupRows = null;
                        // sUpdateGrpRows is treated as comma-separated GROUP_ID values. For
                        // "12,15", every field row in group 12 or 15 gets its GROUP_ID_ORG back.
                        if (sUpdateGrpRows.Length > 0)
                            sUpdateGroupRows = sUpdateGrpRows.Split(',');
                        DataRow[] dRows = null;
                        if (sUpdateGroupRows != null && sUpdateGroupRows.Length > 0)
                        {
                            for (int iCnt = 0; iCnt < sUpdateGroupRows.Length; iCnt++)
                            {
                                dRows = oDsViews.Tables[0].Select("GROUP_ID=" + sUpdateGroupRows[iCnt]);
                                if (dRows.Length > 0)
                                {
                                    for (int j = 0; j < dRows.Length; j++)
                                    {
                                        dRows[j]["GROUP_ID"] = dRows[j]["GROUP_ID_ORG"];
                                    }
                                }
                            }
                        }
                    }
                }
                // Clears the row states left by the group changes.
                oDsViews.AcceptChanges();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the same group handling on a click, even when the selected value does not change.
        /// </summary>
        private void rpiGroup_Click(object sender, EventArgs e)
        {
            CustomizeGroup();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds only non-control designer components; base.Dispose disposes the
            // form's child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCustomisedView));
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.grdViews = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcGroupCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiGroup = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gcField_name = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFieldCaption = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcIsMandatory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiMandatory = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcVisible = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcDataType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcField_Size = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCanEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSlNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiStatus = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.rpiCheckList = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiDate = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.rpiSpin = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtViewName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnMovUp = new System.Windows.Forms.Button();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdViews)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMandatory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiVisible)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheckList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDate.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSpin)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 630);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(685, 40);
            this.panel1.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnOK);
            this.groupBox2.Controls.Add(this.btnCancel);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(685, 40);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(503, 11);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(594, 11);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(6);
            this.panel2.Size = new System.Drawing.Size(685, 630);
            this.panel2.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.splitContainer1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(6, 60);
            this.panel4.Name = "panel4";
            this.panel4.Padding = new System.Windows.Forms.Padding(6);
            this.panel4.Size = new System.Drawing.Size(673, 564);
            this.panel4.TabIndex = 4;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(6, 6);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.grdViews);
            this.splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(6);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
            this.splitContainer1.Size = new System.Drawing.Size(661, 552);
            this.splitContainer1.SplitterDistance = 596;
            this.splitContainer1.TabIndex = 3;
            // 
            // grdViews
            // 
            this.grdViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdViews.Location = new System.Drawing.Point(6, 6);
            this.grdViews.MainView = this.gridView1;
            this.grdViews.Name = "grdViews";
            this.grdViews.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiStatus,
            this.rpiCheckList,
            this.rpiButton,
            this.rpiDate,
            this.rpiGroup,
            this.rpiSpin,
            this.rpiMandatory,
            this.rpiVisible});
            this.grdViews.Size = new System.Drawing.Size(584, 540);
            this.grdViews.TabIndex = 2;
            this.grdViews.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcGroupCode,
            this.gcField_name,
            this.gcFieldCaption,
            this.gcIsMandatory,
            this.gcVisible,
            this.gcDataType,
            this.gcField_Size,
            this.gcCanEdit,
            this.gcSlNo});
            this.gridView1.GridControl = this.grdViews;
            this.gridView1.GroupCount = 1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsView.ShowAutoFilterRow = true;
            this.gridView1.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gcGroupCode, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView1.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView1_FocusedRowChanged);
            // 
            // gcGroupCode
            // 
            this.gcGroupCode.Caption = "Group Code";
            this.gcGroupCode.ColumnEdit = this.rpiGroup;
            this.gcGroupCode.FieldName = "GROUP_ID";
            this.gcGroupCode.FieldNameSortGroup = "GROUP_ID";
            this.gcGroupCode.Name = "gcGroupCode";
            this.gcGroupCode.Visible = true;
            this.gcGroupCode.VisibleIndex = 0;
            this.gcGroupCode.Width = 125;
            // 
            // rpiGroup
            // 
            this.rpiGroup.AutoHeight = false;
            this.rpiGroup.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rpiGroup.Name = "rpiGroup";
            this.rpiGroup.SelectedValueChanged += new System.EventHandler(this.rpiGroup_SelectedValueChanged);
            this.rpiGroup.Click += new System.EventHandler(this.rpiGroup_Click);
            // 
            // gcField_name
            // 
            this.gcField_name.Caption = "Field Name";
            this.gcField_name.FieldName = "FIELD_NAME";
            this.gcField_name.Name = "gcField_name";
            this.gcField_name.OptionsColumn.AllowEdit = false;
            this.gcField_name.OptionsColumn.ShowInCustomizationForm = false;
            this.gcField_name.Width = 76;
            // 
            // gcFieldCaption
            // 
            this.gcFieldCaption.Caption = "Field Caption";
            this.gcFieldCaption.FieldName = "FIELD_DESCRIPTION";
            this.gcFieldCaption.Name = "gcFieldCaption";
            this.gcFieldCaption.OptionsColumn.AllowEdit = false;
            this.gcFieldCaption.Visible = true;
            this.gcFieldCaption.VisibleIndex = 0;
            this.gcFieldCaption.Width = 413;
            // 
            // gcIsMandatory
            // 
            this.gcIsMandatory.Caption = "Is Mandatory";
            this.gcIsMandatory.ColumnEdit = this.rpiMandatory;
            this.gcIsMandatory.FieldName = "IS_MANDATORY";
            this.gcIsMandatory.Name = "gcIsMandatory";
            this.gcIsMandatory.OptionsColumn.AllowEdit = false;
            this.gcIsMandatory.Visible = true;
            this.gcIsMandatory.VisibleIndex = 1;
            this.gcIsMandatory.Width = 76;
            // 
            // rpiMandatory
            // 
            this.rpiMandatory.AutoHeight = false;
            this.rpiMandatory.Name = "rpiMandatory";
            this.rpiMandatory.ValueChecked = 1;
            this.rpiMandatory.ValueUnchecked = 0;
            this.rpiMandatory.CheckStateChanged += new System.EventHandler(this.rpiMandatory_CheckStateChanged);
            // 
            // gcVisible
            // 
            this.gcVisible.Caption = "Is Visible";
            this.gcVisible.ColumnEdit = this.rpiVisible;
            this.gcVisible.FieldName = "IS_VISIBLE";
            this.gcVisible.Name = "gcVisible";
            this.gcVisible.Visible = true;
            this.gcVisible.VisibleIndex = 2;
            // 
            // rpiVisible
            // 
            this.rpiVisible.AutoHeight = false;
            this.rpiVisible.Name = "rpiVisible";
            this.rpiVisible.ValueChecked = 1;
            this.rpiVisible.ValueUnchecked = 0;
            this.rpiVisible.CheckStateChanged += new System.EventHandler(this.rpiVisible_CheckStateChanged);
            // 
            // gcDataType
            // 
            this.gcDataType.Caption = "Data Type";
            this.gcDataType.FieldName = "DATA_TYPE";
            this.gcDataType.Name = "gcDataType";
            this.gcDataType.OptionsColumn.AllowEdit = false;
            this.gcDataType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcField_Size
            // 
            this.gcField_Size.Caption = "Field Size";
            this.gcField_Size.FieldName = "FIELD_SIZE";
            this.gcField_Size.Name = "gcField_Size";
            this.gcField_Size.OptionsColumn.AllowEdit = false;
            this.gcField_Size.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcCanEdit
            // 
            this.gcCanEdit.Caption = "Can Edit";
            this.gcCanEdit.FieldName = "CAN_EDIT";
            this.gcCanEdit.Name = "gcCanEdit";
            this.gcCanEdit.OptionsColumn.AllowEdit = false;
            this.gcCanEdit.OptionsColumn.ShowInCustomizationForm = false;
            this.gcCanEdit.Width = 76;
            // 
            // gcSlNo
            // 
            this.gcSlNo.Caption = "SL_NO";
            this.gcSlNo.FieldName = "SL_NO";
            this.gcSlNo.Name = "gcSlNo";
            this.gcSlNo.OptionsColumn.AllowEdit = false;
            this.gcSlNo.OptionsColumn.ShowInCustomizationForm = false;
            this.gcSlNo.Width = 84;
            // 
            // rpiStatus
            // 
            this.rpiStatus.AutoHeight = false;
            this.rpiStatus.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rpiStatus.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Open", 0, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Forwarded", 1, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Approved", 2, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Rejected", 3, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Submitted", 4, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Closed", 5, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Unknown", 6, -1)});
            this.rpiStatus.Name = "rpiStatus";
            // 
            // rpiCheckList
            // 
            this.rpiCheckList.AutoHeight = false;
            this.rpiCheckList.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiCheckList.Name = "rpiCheckList";
            // 
            // rpiButton
            // 
            this.rpiButton.AutoHeight = false;
            this.rpiButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiButton.Name = "rpiButton";
            // 
            // rpiDate
            // 
            this.rpiDate.AutoHeight = false;
            this.rpiDate.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rpiDate.Name = "rpiDate";
            this.rpiDate.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // rpiSpin
            // 
            this.rpiSpin.AutoHeight = false;
            this.rpiSpin.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiSpin.Name = "rpiSpin";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnMovUp);
            this.groupBox3.Controls.Add(this.btnMoveDown);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(61, 552);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.groupBox1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(6, 6);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(673, 54);
            this.panel3.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtViewName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(673, 54);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // txtViewName
            // 
            this.txtViewName.Location = new System.Drawing.Point(81, 19);
            this.txtViewName.MaxLength = 64;
            this.txtViewName.Name = "txtViewName";
            this.txtViewName.Size = new System.Drawing.Size(508, 21);
            this.txtViewName.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "View Name :";
            // 
            // btnMovUp
            // 
            this.btnMovUp.Image = ((System.Drawing.Image)(resources.GetObject("btnMovUp.Image")));
            this.btnMovUp.Location = new System.Drawing.Point(8, 245);
            this.btnMovUp.Name = "btnMovUp";
            this.btnMovUp.Size = new System.Drawing.Size(45, 28);
            this.btnMovUp.TabIndex = 5;
            this.btnMovUp.UseVisualStyleBackColor = true;
            this.btnMovUp.Click += new System.EventHandler(this.btnMovUp_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveDown.Image")));
            this.btnMoveDown.Location = new System.Drawing.Point(8, 279);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(45, 28);
            this.btnMoveDown.TabIndex = 6;
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // frmCustomisedView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(685, 670);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCustomisedView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Customised View";
            this.Load += new System.EventHandler(this.frmCustomisedView_Load);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdViews)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMandatory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiVisible)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiCheckList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDate.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSpin)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
