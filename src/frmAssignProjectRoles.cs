/*
 * Lets an administrator or project editor tick which of a selected user's groups act as roles on
 * each of that user's projects, then saves the changes. LoadDetails queries project/group pairs
 * into odsProjRes, and the Load handler binds that table to the grid grouped by project. Each
 * checkbox toggle records in ROW_STATUS whether the pair must be added ('N'), removed ('D') or
 * left alone ('O'). OK then runs AssignRole, which turns the 'N' and 'D' rows into an update
 * dataset for cProject.UpdateProject. LoadDetails must fill odsProjRes before AssignRole runs,
 * since AssignRole reads Tables[0] directly.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;
using Nucleus_GateWay;

namespace Utilities
{
    /// <summary>
    /// To assign project roles to a user
    /// </summary>
    public partial class frmAssignProjectRoles : Form
    {
        /// <summary>
        /// Shared helper object from the caller; it supplies data access, logging, the logged-in
        /// user name and the application name used as message box captions.
        /// </summary>
        private Tools oTools = null;
        /// <summary>
        /// Login name of the user whose project roles are edited; every query filters on it and
        /// every saved role row is written for it.
        /// </summary>
        private string sLoginName = string.Empty;
        /// <summary>
        /// Grid data filled by LoadDetails, bound in the Load handler, updated through the grid,
        /// and read back by AssignRole.
        /// </summary>
        private DataSet odsProjRes = null;

      
        /// <summary>
        /// Initializes a new instance of the <see cref="frmAssignProjectRoles"/> class.
        /// </summary>
        /// <param name="roTools">The ro tools.</param>
        /// <param name="sReferedLoginName">Name of the s refered login.</param>
        public frmAssignProjectRoles(ref Tools roTools, ref string sReferedLoginName)
        {
            // Controls must exist before the form is used, so the designer setup runs before the
            // fields are stored.
            InitializeComponent();
            this.oTools = roTools;
            this.sLoginName = sReferedLoginName;
        }

        /// <summary>
        /// Loads the details.
        /// </summary>
        /// <param name="sErr">The s err.</param>
        /// <returns></returns>
        public int LoadDetails(ref string sErr)
        {
            // Returns 1 when rows were found, -2 with a message in sErr when none were, and -1
            // after logging an exception.
            sErr = string.Empty;
            try
            {
                string[] sSQL = new string[2];

                // The uppercase comparison matches the logged-in name "admin" in any letter case;
                // that account sees every project of the selected user without the edit-right
                // checks of the second query.
                if (oTools.LoginName.ToUpper().Equals("ADMIN"))
                {
                    // Each row is one project/group pair for the selected user; STATUS is 1 when
                    // ORDER_RES_GROUP already links that group, login and order, else 0.
                    // OLD_STATUS keeps the starting value, and ROW_STATUS starts as 'O'
                    // (unchanged).
                    sSQL[0] = string.Format(@"*,select Distinct OM.ORDER_ID,
                                        OM.ORDER_NO +'('+ OM.ORDER_DESCRIPTION+')' AS PROJECTDESC,UGM.GROUP_CODE,UGM.GROUP_DESC,ISNULL(ST.STATUS,0) STATUS,
                                        ISNULL(ST.STATUS,0) OLD_STATUS,'O' ROW_STATUS from 
                                        USERS_IN_GROUP uig
                                        inner join USER_GROUP_MSTR UGM  ON UGM.GROUP_CODE=uig.GROUP_CODE
                                        inner join ORDER_RESOURCES ors on ors.LOGIN_NAME=uig.LOGIN_NAME
                                        inner join ORDER_MASTER om on om.order_id=ors.ORDER_ID
                                         OUTER APPLY(SELECT 1 AS STATUS FROM ORDER_RES_GROUP ORGP 
			                                                                        WHERE ORGP.USER_GROUP_ID=ugm.GROUP_CODE
			                                                                        AND ORGP.ORDER_ID=ORS.ORDER_ID
			                                                                        AND LOGIN_NAME=uig.LOGIN_NAME)ST
                                        where uig.LOGIN_NAME=N'{0}'", oTools.CompileSQL(this.sLoginName));
                }
                else
                {
                    // {0} is the logged-in user and {1} the selected user. Projects appear only if
                    // the logged-in user can edit them through a user-level genealogy entry, or
                    // through a group-level entry not overridden by a user-level entry with
                    // CAN_EDIT=0 for the same GENO_KEY.
                    sSQL[0] = string.Format(@"*,SELECT DISTINCT OM.ORDER_ID,
                            OM.ORDER_NO +'('+ OM.ORDER_DESCRIPTION+')' AS PROJECTDESC,UGM.GROUP_CODE,UGM.GROUP_DESC,ISNULL(ST.STATUS,0) STATUS,
                            ISNULL(ST.STATUS,0) OLD_STATUS,'O' ROW_STATUS FROM 
                            USERS_IN_GROUP UIG
                            INNER JOIN USER_GROUP_MSTR UGM  ON UGM.GROUP_CODE=UIG.GROUP_CODE
                            INNER JOIN ORDER_RESOURCES ORS ON ORS.LOGIN_NAME=UIG.LOGIN_NAME

                            CROSS APPLY
                            (
	                            SELECT DISTINCT ORDER_ID FROM
	                            (
		                            SELECT OM.ORDER_ID FROM ORDER_RESOURCES ORS
		                            INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID=ORS.ORDER_ID
		                            INNER JOIN SEC_GENEALOGY_USER GU ON GU.GENO_KEY=OM.GENO_KEY  AND GU.OBJECT_TYPE=5  AND ORS.LOGIN_NAME=GU.LOGIN_NAME 
		                            WHERE ORS.LOGIN_NAME=N'{0}'  AND ORS.EDIT_PROJECT=1 AND CAN_EDIT =1 AND ORS.EDIT_PROJECT=1
		                            UNION ALL
		                            SELECT OM.ORDER_ID FROM ORDER_RESOURCES ORS
		                            INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID=ORS.ORDER_ID
		                            INNER JOIN USERS_IN_GROUP UIN ON UIN.LOGIN_NAME=ORS.LOGIN_NAME
		                            INNER JOIN SEC_GENEALOGY_USER_GRP GU ON GU.GENO_KEY=OM.GENO_KEY AND OBJECT_TYPE=5  AND GU.USER_GROUP_ID=UIN.GROUP_CODE 
		                            WHERE ORS.LOGIN_NAME=N'{0}' AND ORS.EDIT_PROJECT=1 AND CAN_EDIT =1 AND ORS.EDIT_PROJECT=1
		                            AND NOT EXISTS
		                            (
			                            SELECT OM1.GENO_KEY FROM ORDER_RESOURCES ORS
			                            INNER JOIN ORDER_MASTER OM1 ON OM1.ORDER_ID=ORS.ORDER_ID
			                            INNER JOIN SEC_GENEALOGY_USER GU ON GU.GENO_KEY=OM1.GENO_KEY  AND GU.OBJECT_TYPE=5  AND ORS.LOGIN_NAME=GU.LOGIN_NAME 
			                            WHERE ORS.LOGIN_NAME=N'{0}'  AND ORS.EDIT_PROJECT=1 AND CAN_EDIT =0 AND OM.GENO_KEY=OM1.GENO_KEY
		                            )
	                            ) ORD
                            ) ORD
                            INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID=ORS.ORDER_ID AND ORD.ORDER_ID=OM.ORDER_ID
                                OUTER APPLY(SELECT 1 AS STATUS FROM ORDER_RES_GROUP ORGP 
			                                                            WHERE ORGP.USER_GROUP_ID=UGM.GROUP_CODE
			                                                            AND ORGP.ORDER_ID=ORS.ORDER_ID
			                                                            AND LOGIN_NAME=UIG.LOGIN_NAME)ST
                            WHERE UIG.LOGIN_NAME=N'{1}' 
                            ORDER BY ORDER_ID,GROUP_CODE  ", oTools.CompileSQL(oTools.LoginName), oTools.CompileSQL(this.sLoginName));
                }

                // A negative result from GetData becomes an exception, so the catch below logs it
                // and the method returns -1.
                if (oTools.GetData(oTools.Native, sSQL, ref odsProjRes, ref sErr) < 0) throw new System.ApplicationException(sErr);
                if ((!odsProjRes.Tables[0].Rows.Count.Equals(0) && odsProjRes  != null) && (!odsProjRes.Tables.Count.Equals(0)))
                {
                    return 1;
                }
                else
                {
                    // An empty result is not an error: sErr carries the explanation and the caller
                    // gets -2.
                    sErr = "You do not have edit Project right for the projects of the selected user or the selected user is not Project resource of any project.";
                    return -2;
                }
            }
            catch (Exception err)
            {
                this.oTools.ErrorLog(err.ToString(), err.Message, "AssignProjectRoles", this.Name, "Utilities");
                return -1;
            }


        }

        /// <summary>
        /// Handles the Load event of the frmAssignProjectRoles control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void frmAssignProjectRoles_Load(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // LoadDetails runs here only when the caller has not already filled the data set,
                // so a form loaded in advance does not query twice.
                if ((odsProjRes == null) || (odsProjRes.Tables.Count.Equals(0)) || odsProjRes.Tables[0].Rows.Count.Equals(0))
                {
                    LoadDetails(ref sErr);
                    // Shows sErr whatever LoadDetails returned; for -2 this is the "no edit right"
                    // explanation.
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                if ((odsProjRes != null) && (odsProjRes.Tables.Count > 0))
                {
                    // The grid is bound to the same table that AssignRole later filters, so edits
                    // made in the grid land directly in odsProjRes.
                    grdAssignProjectRoles.DataSource = odsProjRes.Tables[0];
                    if (odsProjRes.Tables[0].Rows.Count > 0)
                        gvClasses.ExpandGroupRow(-1);
                }
            }
            catch (Exception err)
            {
                this.oTools.ErrorLog(err.ToString(), err.Message, "AssignProjectRoles", this.Name, "Utilities");
            }

        }
        // sets the expand all option
        private void rdbExpandAll_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for both checking and unchecking, so acting only when Checked
            // is true keeps the unchecked radio button from undoing the other's action.
            if (rdbExpandAll.Checked == true)
            {
                gvClasses.ExpandAllGroups();
            }
        }

        // sets the Collapseall option
        private void rdbCollapseAll_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbCollapseAll.Checked == true)
            {
                gvClasses.CollapseAllGroups();
            }
        }
        // assigns role to the user
        private void AssignRole()
        {
            try
            {
                // Collects rows marked 'N' or 'D', groups them per project, and saves them in one
                // UpdateProject call. On success it closes the form; on FAILURE it shows the error
                // and keeps the form open.
                Int32 nOrderId = 0;
                cProject CurrProject = null;
                NucleusEnumerators.ReturnCode_Nucleus nRC = NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                DataSet dsUpdateSchema = null;
                Int32[] nVersionNo = new Int32[1];
                string sErr = string.Empty;
                DataRow drNewRow_Main = null;
                DataRow drNewRow = null;

                CurrProject = new cProject(ref oTools);
                //post the state of rows  
                gvClasses.PostEditor();

                // The version number is passed as-is to GetSchemaUpdateProject, which fills
                // dsUpdateSchema with the empty update tables.
                nVersionNo[0] = 3;
                if (CurrProject.GetSchemaUpdateProject(ref dsUpdateSchema, nVersionNo, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    throw new Exception(sErr);
                }
                // All three tables are filled below, so a schema lacking any of them is rejected
                // before any row is built.
                if ((dsUpdateSchema == null) || (dsUpdateSchema.Tables.Count == 0) || (!dsUpdateSchema.Tables.Contains("INPUT_MAIN"))
                    || (!dsUpdateSchema.Tables.Contains("ADD_USER_ROLE")) || (!dsUpdateSchema.Tables.Contains("REMOVE_USER_ROLE")))
                {
                    throw new Exception("Invalid schema.");
                }

                // PROJECTDESC and GROUP_DESC are added only when the schema lacks them, so the
                // built rows can carry readable descriptions next to the codes.
                if (!dsUpdateSchema.Tables["INPUT_MAIN"].Columns.Contains("PROJECTDESC"))
                {
                    dsUpdateSchema.Tables["INPUT_MAIN"].Columns.Add("PROJECTDESC", typeof(string));
                }

                if (!dsUpdateSchema.Tables["ADD_USER_ROLE"].Columns.Contains("GROUP_DESC"))
                {
                    dsUpdateSchema.Tables["ADD_USER_ROLE"].Columns.Add("GROUP_DESC", typeof(string));
                }
                if (!dsUpdateSchema.Tables["REMOVE_USER_ROLE"].Columns.Contains("GROUP_DESC"))
                {
                    dsUpdateSchema.Tables["REMOVE_USER_ROLE"].Columns.Add("GROUP_DESC", typeof(string));
                }

                if (!dsUpdateSchema.Tables["ADD_USER_ROLE"].Columns.Contains("PROJECTDESC"))
                {
                    dsUpdateSchema.Tables["ADD_USER_ROLE"].Columns.Add("PROJECTDESC", typeof(string));
                }
                if (!dsUpdateSchema.Tables["REMOVE_USER_ROLE"].Columns.Contains("PROJECTDESC"))
                {
                    dsUpdateSchema.Tables["REMOVE_USER_ROLE"].Columns.Add("PROJECTDESC", typeof(string));
                }

                // Only changed pairs are sent; 'O' rows, including ones toggled back to their
                // starting value, are left out.
                odsProjRes.Tables[0].DefaultView.RowFilter = "ROW_STATUS='D' OR ROW_STATUS='N'  ";

                DataTable dt = odsProjRes.Tables[0].DefaultView.ToTable();
                DataRow[] drProject = null;
                DataView dv = new DataView(dt);
                // The distinct ORDER_ID/PROJECTDESC pairs give one INPUT_MAIN row per project.
                // Example: project 12 with group A marked 'N' and group B marked 'D' yields one
                // INPUT_MAIN row for 12, one ADD_USER_ROLE row for A and one REMOVE_USER_ROLE row
                // for B.
                DataTable dtProjects = dv.ToTable(true, new string[] { "ORDER_ID", "PROJECTDESC" });

                if ((dtProjects != null) && (dtProjects.Rows.Count > 0))
                {
                    for (int K = 0; K < dtProjects.Rows.Count; K++)
                    {
                        nOrderId = oTools.ConvertToInt(dtProjects.Rows[K]["ORDER_ID"].ToString());
                        drProject = dt.Select("ORDER_ID=" + nOrderId.ToString());


                        if (drProject.Length != 0)
                        {
                            drNewRow_Main = dsUpdateSchema.Tables["INPUT_MAIN"].NewRow();
                            // PROCESS_ID is set to the order id in the main row and in every role
                            // row, linking each role row to its project row.
                            drNewRow_Main["PROCESS_ID"] = nOrderId;
                            drNewRow_Main["ORDER_ID"] = nOrderId;
                            drNewRow_Main["PROJECTDESC"] = dtProjects.Rows[K]["PROJECTDESC"];
                            dsUpdateSchema.Tables["INPUT_MAIN"].Rows.Add(drNewRow_Main);

                            for (int J = 0; J < drProject.Length; J++)
                            {
                                // The row filter above admits only 'D' and 'N', so one of these
                                // two branches always creates drNewRow.
                                if (drProject[J]["ROW_STATUS"].ToString().Equals("D"))
                                {
                                    drNewRow = dsUpdateSchema.Tables["REMOVE_USER_ROLE"].NewRow();
                                }
                                else if (drProject[J]["ROW_STATUS"].ToString().Equals("N"))
                                {
                                    drNewRow = dsUpdateSchema.Tables["ADD_USER_ROLE"].NewRow();
                                }
                                drNewRow["PROCESS_ID"] = nOrderId;
                                drNewRow["LOGIN_NAME"] = this.sLoginName;
                                drNewRow["USER_GROUP_ID"] = drProject[J]["GROUP_CODE"];
                                drNewRow["PROJECTDESC"] = dtProjects.Rows[K]["PROJECTDESC"];
                                drNewRow["GROUP_DESC"] = drProject[J]["GROUP_DESC"];

                                if (drProject[J]["ROW_STATUS"].ToString().Equals("D"))
                                {
                                    dsUpdateSchema.Tables["REMOVE_USER_ROLE"].Rows.Add(drNewRow);
                                }
                                else if (drProject[J]["ROW_STATUS"].ToString().Equals("N"))
                                {
                                    dsUpdateSchema.Tables["ADD_USER_ROLE"].Rows.Add(drNewRow);
                                }
                            }
                        }
                    }


                    // Marks every built row as unchanged before the data set is handed to
                    // UpdateProject.
                    dsUpdateSchema.AcceptChanges();

                    nRC = CurrProject.UpdateProject(ref dsUpdateSchema, ref sErr);
                    // Only FAILURE is treated as an error; any other return code is reported as
                    // success and closes the form.
                    if (nRC == NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    else
                    {
                        MessageBox.Show("Roles assigned successfully.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        this.Close();
                    }
                }
                else
                {
                    // With nothing marked 'N' or 'D' there is nothing to save, so the form simply
                    // closes.
                    this.Close();
                }
            }
            catch (Exception err)
            {
                this.oTools.ErrorLog(err.ToString(), err.Message, "AssignProjectRoles", this.Name, "Utilities");
                MessageBox.Show(err.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
              // The grid shows this table's DefaultView, so clearing the filter brings back the
              // unchanged rows whether or not the save succeeded.
              odsProjRes.Tables[0].DefaultView.RowFilter = "";
            }
        }

        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits any checkbox still being edited so its ROW_STATUS is set before
                // AssignRole reads it.
                gvClasses.PostEditor();
                // Marks every row unchanged; what to add or remove is carried in the ROW_STATUS
                // column, not in the DataRow state.
                odsProjRes.Tables[0].AcceptChanges();

                AssignRole();

            }
            catch (Exception err)
            {
                this.oTools.ErrorLog(err.ToString(), err.Message, "AssignProjectRoles", this.Name, "Utilities");
            }
        }

        /// <summary>
        /// Event to assign rows with status 'N' to new rows to be inserted and rows with status 'D' for deleting the existing rows
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void chkSelect_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Posting the editor first writes the new checkbox value into STATUS, so the
                // comparison below sees the value just clicked.
                gvClasses.PostEditor();
                // Only the first selected row handle is updated.
                int[] selectedHandles = gvClasses.GetSelectedRows();
                //update Row status
                if (gvClasses.GetRowCellValue(selectedHandles[0], "STATUS").ToString() != gvClasses.GetRowCellValue(selectedHandles[0], "OLD_STATUS").ToString())
                {
                    // A change to 1 means the role must be added ('N'); a change to 0 means an
                    // existing role must be removed ('D').
                    if (gvClasses.GetRowCellValue(selectedHandles[0], "STATUS").ToString() == "1")
                        gvClasses.SetRowCellValue(selectedHandles[0], "ROW_STATUS", "N");
                    else
                        gvClasses.SetRowCellValue(selectedHandles[0], "ROW_STATUS", "D");
                }
                else
                {
                    gvClasses.SetRowCellValue(selectedHandles[0], "ROW_STATUS", "O");
                }
            }
            catch (Exception err)
            {
                this.oTools.ErrorLog(err.ToString(), err.Message, "AssignProjectRoles", this.Name, "Utilities");
            }
        }

        /// <summary>
        /// Click event to close the form
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without saving; changes made in the grid are discarded with the form.
            this.Close();
        }
    }
}
