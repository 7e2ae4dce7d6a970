/*
 * Shows and saves the BOM configuration, held in the CONFIG_BOM table, as seven check boxes and a
 * revision series. On load, ShowControlSettings reads CONFIG_BOM joined to its revision series
 * description and fills the controls from the first row. The button replaces the series through
 * RevisionManagement and keeps its id in the text box Tag. GetQueryForExecution turns the Tag and
 * check boxes into an INSERT or UPDATE and appends it to the caller's list. All of these use the
 * Shared.Tools instance passed to the constructor.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
namespace Utilities
{
    public class frmBOMSettings : System.Windows.Forms.Form
    {
        #region > Windows Custom Variable Declaration <

        private System.Windows.Forms.Panel panel1;
        private CheckBox chkQtySameasGrossWt;
        private CheckBox chkBOMRouting;
        private CheckBox chkRestrictDeletedItems;
        private CheckBox chkPartNumberDuplication;
        private CheckBox chkComRevBOMParentPartNotRelease;
        private CheckBox chkComBOMChildPartRelease;
        private CheckBox chkComBOMChildBOMRelease;
        private Button btnBOMRevSeries;
        private TextBox txtBOMRevSeries;
        private Label label38;
       
        #endregion

        #region > Windows Custom Tool Logic <
        /// <summary>
        /// Tools instance given to the constructor; it is used for status messages, data reads and
        /// error logging, and is passed on to RevisionManagement and CWEIManager.
        /// </summary>
        Shared.Tools oTools = null;
        private System.ComponentModel.IContainer components = null;


        #endregion

        #region > Windows Custom Constructor <
        /// <summary>
        /// InitializeComponent runs before the tools are stored, so the controls exist first; no
        /// data is read here, that happens in the Load handler.
        /// </summary>
        public frmBOMSettings(ref Shared.Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
        }
   
        #endregion

        #region > Windows Custom function <

        #region > BOM Rev Series<
        /// <summary>
        /// Asks RevisionManagement for the BOM revision series and takes the first row only when
        /// the call returns above zero and a row exists; otherwise the current selection stays. Tag
        /// gets the raw column value here but a string in ShowControlSettings; GetQueryForExecution
        /// copes with both through ToString and TryParse.
        /// </summary>
        private void btnBOMRevSeries_Click(object sender, EventArgs e)
        {
            string Err = "";

            DataSet ds = new DataSet();
            RevisionManagement.RevisionManagement revMgmt = new RevisionManagement.RevisionManagement(ref oTools);
            if (revMgmt.Get_RevisionSeries(WBizLogics.CEnum.RevisionSeries.BOM, ref ds, ref Err) > 0)
            {
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    txtBOMRevSeries.Text = ds.Tables[0].Rows[0]["DESCR"].ToString();
                    txtBOMRevSeries.Tag = ds.Tables[0].Rows[0]["REV_SERIES_ID"];
                }
            }
        }
        #endregion

        #region >  Function to Show Control Box  setting Value<
        /// <summary>
        /// Fills the controls from the first CONFIG_BOM row. The empty catch means a conversion
        /// error stops filling at that point and leaves later controls unchanged, and the exitForm
        /// label always clears the status message and restores the cursor.
        /// </summary>
        private void ShowControlSettings()
        {
            int lnColCount = -1;
            string sMsg = "";
            string[] arrQuery = new string[11];
            DataSet pods = new DataSet();


            oTools.Msg("Initilising...");
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                arrQuery[0] = @"*, Select C.*,R.DESCR From CONFIG_BOM C left outer join REV_SERIES_HDR_MST R on c.REV_SERIES_ID=r.REV_SERIES_ID";

                // Any result other than 1 is treated as failure: the returned message is shown and
                // nothing is filled.
                lnColCount = oTools.GetData(oTools.Native, arrQuery, ref pods, ref sMsg);

                if (lnColCount != 1)
                {
                    MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    goto exitForm;
                }

                if (pods is null) { goto exitForm; }
                if (pods.Tables.Count == 0) { goto exitForm; }
                if (pods.Tables[0].Rows.Count == 0) { goto exitForm; }


               
                if (pods.Tables[0].Rows.Count > 0)
                {

                    // An empty value, which is what a database null gives through ToString, or 0
                    // means no series: Tag and Text are cleared, so a later save writes NULL. A
                    // non-numeric value throws here and skips every check box below.
                    if (pods.Tables[0].Rows[0]["REV_SERIES_ID"].ToString() != string.Empty && Convert.ToInt32(pods.Tables[0].Rows[0]["REV_SERIES_ID"].ToString()) != 0)
                    {
                        txtBOMRevSeries.Tag = pods.Tables[0].Rows[0]["REV_SERIES_ID"].ToString();
                        txtBOMRevSeries.Text = pods.Tables[0].Rows[0]["DESCR"].ToString();
                    }
                    else { txtBOMRevSeries.Tag = "";
                    txtBOMRevSeries.Text = ""; } 
                       

                    // The same rule holds for each of the seven flag columns: empty gives
                    // unchecked; otherwise the text is parsed as an int, 0 gives unchecked and any
                    // other value, such as 1 or 2, gives checked.
                    if (pods.Tables[0].Rows[0]["COMP_BOM_CHILD_BOM_REL"].ToString().Equals(""))
                    {
                        chkComBOMChildBOMRelease.Checked = false;
                    }
                    else
                    {
                        if (Convert.ToInt32(pods.Tables[0].Rows[0]["COMP_BOM_CHILD_BOM_REL"].ToString()) == 0)
                        {
                            chkComBOMChildBOMRelease.Checked = false;
                        }
                        else
                        {
                            chkComBOMChildBOMRelease.Checked = true;
                        }
                    }

                    if (pods.Tables[0].Rows[0]["COMP_BOM_CHILD_PART_REL"].ToString().Equals(""))
                    {
                        chkComBOMChildPartRelease.Checked = false;
                    }
                    else
                    {
                        if (Convert.ToInt32(pods.Tables[0].Rows[0]["COMP_BOM_CHILD_PART_REL"].ToString()) == 0)
                        {
                            chkComBOMChildPartRelease.Checked = false;
                        }
                        else
                        {
                            chkComBOMChildPartRelease.Checked = true;
                        }
                    }

                    if (pods.Tables[0].Rows[0]["COMP_BOM_PARENT_PART_NOT_REL"].ToString().Equals(""))
                    {
                        chkComRevBOMParentPartNotRelease.Checked = false;
                    }
                    else
                    {
                        if (Convert.ToInt32(pods.Tables[0].Rows[0]["COMP_BOM_PARENT_PART_NOT_REL"].ToString()) == 0)
                        {
                            chkComRevBOMParentPartNotRelease.Checked = false;
                        }
                        else
                        {
                            chkComRevBOMParentPartNotRelease.Checked = true;
                        }
                    }

                    if (pods.Tables[0].Rows[0]["ALLOW_PART_NO_DUPLICATE_BOM"].ToString().Equals(""))
                    {
                        chkPartNumberDuplication.Checked = false;
                    }
                    else
                    {
                        if (Convert.ToInt32(pods.Tables[0].Rows[0]["ALLOW_PART_NO_DUPLICATE_BOM"].ToString()) == 0)
                        {
                            chkPartNumberDuplication.Checked = false;
                        }
                        else
                        {
                            chkPartNumberDuplication.Checked = true;
                        }
                    }

                    if (pods.Tables[0].Rows[0]["RESTRICT_DELETED_ITEM_IN_BOM"].ToString().Equals(""))
                    {
                        chkRestrictDeletedItems.Checked = false;
                    }
                    else
                    {
                        if (Convert.ToInt32(pods.Tables[0].Rows[0]["RESTRICT_DELETED_ITEM_IN_BOM"].ToString()) == 0)
                        {
                            chkRestrictDeletedItems.Checked = false;
                        }
                        else
                        {
                            chkRestrictDeletedItems.Checked = true;
                        }
                    }

                    if (pods.Tables[0].Rows[0]["BOM_ROUTING"].ToString().Equals(""))
                    {
                        chkBOMRouting.Checked = false;
                    }
                    else
                    {
                        if (Convert.ToInt32(pods.Tables[0].Rows[0]["BOM_ROUTING"].ToString()) == 0)
                        {
                            chkBOMRouting.Checked = false;
                        }
                        else
                        {
                            chkBOMRouting.Checked = true;
                        }
                    }

                    if (pods.Tables[0].Rows[0]["QTY_SAME_GROSS_WT"].ToString().Equals(""))
                    {
                        chkQtySameasGrossWt.Checked = false;
                    }
                    else
                    {
                        if (Convert.ToInt32(pods.Tables[0].Rows[0]["QTY_SAME_GROSS_WT"].ToString()) == 0)
                        {
                            chkQtySameasGrossWt.Checked = false;
                        }
                        else
                        {
                            chkQtySameasGrossWt.Checked = true;
                        }
                    }
                }


                
            }
            catch { }
        // Reached by each goto on failure, after normal completion and after a swallowed exception
        // alike.
        exitForm:
            oTools.Msg();
            Cursor.Current = Cursors.Default;
        }
        #endregion



        #region > Event Handler< 
        /// <summary>
        /// Loads the settings before initialising CWEIManager on this form; the result of
        /// Initialise is not acted on and any exception is swallowed, so the form still opens.
        /// </summary>
        private void frmBOMSettings_Load(object sender, System.EventArgs e)
        {
            try
            {
                ShowControlSettings();
                Shared.CWEIManager o_CW = null;
                object o = null;
                o_CW = new Shared.CWEIManager(ref oTools);
                o = this;
                string sErr = string.Empty;
                // Passes the running assembly's module file name and this form's Name; the form
                // itself goes by reference through the object variable.
                if (o_CW.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref o, ref sErr) == 1)
                {
                }
            }
            catch
            {
            }
        }

        #region > Show Query< 

        /// <summary>
        /// Builds the save statement for the caller to run. Returns 1 after appending two entries,
        /// the statement and then an empty string; returns -1 with rsErr set when the row count
        /// fails or an exception occurs, and then nothing is appended.
        /// </summary>
        public int GetQueryForExecution(ref ArrayList roArLstSQL, ref string rsErr)
        {
            int retVal = -1;
            int count = 0;
            string sQry = string.Empty;

            try
            {
                string ver = string.Empty;
                int revSeriesId;

                // A null or non-integer Tag becomes the SQL literal NULL; for example, Tag "5"
                // gives ver "5", while Tag "" gives "NULL".
                if (txtBOMRevSeries.Tag != null && int.TryParse(txtBOMRevSeries.Tag.ToString(), out revSeriesId))
                    ver = revSeriesId.ToString();
                else
                    ver = "NULL";


                // Counts every row of CONFIG_BOM, since the filter is empty; zero rows leads to an
                // INSERT, any other count to an UPDATE.
                if (WBizLogics.CAccessGateway.GetCount("CONFIG_BOM", "", ref count, ref rsErr) == WBizLogics.CEnum.ReturnCodes.CODES_COUNT_SUCCESSFULL)
                {
                    if (count == 0)
                    {
                        // The value order must match the column list; each flag is written as 1
                        // when checked and 0 when not, and ver is inserted unquoted so NULL stays
                        // a SQL null.
                        sQry = "insert into CONFIG_BOM " +
                                " (REV_SERIES_ID" +
                                ",COMP_BOM_CHILD_BOM_REL" +
                                ",COMP_BOM_CHILD_PART_REL" +
                                ",COMP_BOM_PARENT_PART_NOT_REL" +
                                ",ALLOW_PART_NO_DUPLICATE_BOM" +
                                ",RESTRICT_DELETED_ITEM_IN_BOM" +
                                ",BOM_ROUTING" +
                                ",QTY_SAME_GROSS_WT" +
                                ") Values( " +
                                 ver +
                                "," + (chkComBOMChildBOMRelease.Checked ? 1 : 0).ToString() +
                                "," + (chkComBOMChildPartRelease.Checked ? 1 : 0).ToString() +
                                "," + (chkComRevBOMParentPartNotRelease.Checked ? 1 : 0).ToString() +
                                "," + (chkPartNumberDuplication.Checked ? 1 : 0).ToString() +
                                "," + (chkRestrictDeletedItems.Checked ? 1 : 0).ToString() +
                                "," + (chkBOMRouting.Checked ? 1 : 0).ToString() +
                                "," + (chkQtySameasGrossWt.Checked ? 1 : 0).ToString() +
                                ")";

                    }
                    else
                    {
                        // The UPDATE has no WHERE clause, so every row in CONFIG_BOM receives the
                        // same values.
                        sQry = "Update CONFIG_BOM " +
                                " Set " +
                                " REV_SERIES_ID=" + ver +
                                " ,COMP_BOM_CHILD_BOM_REL=" + (chkComBOMChildBOMRelease.Checked ? 1 : 0).ToString() +
                                " ,COMP_BOM_CHILD_PART_REL=" + (chkComBOMChildPartRelease.Checked ? 1 : 0).ToString() +
                                " ,COMP_BOM_PARENT_PART_NOT_REL=" + (chkComRevBOMParentPartNotRelease.Checked ? 1 : 0).ToString() +
                                " ,ALLOW_PART_NO_DUPLICATE_BOM=" + (chkPartNumberDuplication.Checked ? 1 : 0).ToString() +
                                ",RESTRICT_DELETED_ITEM_IN_BOM=" + (chkRestrictDeletedItems.Checked ? 1 : 0).ToString() +
                                " ,BOM_ROUTING=" + (chkBOMRouting.Checked ? 1 : 0).ToString() +
                                " ,QTY_SAME_GROSS_WT=" + (chkQtySameasGrossWt.Checked ? 1 : 0).ToString();
                    }


                    // The statement goes first and the empty string second; sQry is reset before
                    // the second Add.
                    roArLstSQL.Add(sQry);
                    sQry = string.Empty;
                    roArLstSQL.Add(sQry);
                    retVal = 1;
                }
                else
                    retVal = -1;
            }
            catch (Exception excp)
            {
                rsErr = excp.Message;
                retVal = -1;
                // A failure while logging is ignored so that the original error message is still
                // returned in rsErr.
                try { oTools.ErrorLog(excp.ToString(), excp.Message, "", this.Name, "Utilities"); }
                catch { }
            }
            return retVal;
        }
        #endregion

        #endregion
        #endregion

        #region > Windows Generated Code <
        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base Form release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: sizes and text come from the form's resources, the Click and Load
        /// handlers are wired here, and the series text box is read-only, so the series can only
        /// change through the button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBOMSettings));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkQtySameasGrossWt = new System.Windows.Forms.CheckBox();
            this.chkBOMRouting = new System.Windows.Forms.CheckBox();
            this.chkRestrictDeletedItems = new System.Windows.Forms.CheckBox();
            this.chkPartNumberDuplication = new System.Windows.Forms.CheckBox();
            this.chkComRevBOMParentPartNotRelease = new System.Windows.Forms.CheckBox();
            this.chkComBOMChildPartRelease = new System.Windows.Forms.CheckBox();
            this.chkComBOMChildBOMRelease = new System.Windows.Forms.CheckBox();
            this.btnBOMRevSeries = new System.Windows.Forms.Button();
            this.txtBOMRevSeries = new System.Windows.Forms.TextBox();
            this.label38 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkQtySameasGrossWt);
            this.panel1.Controls.Add(this.chkBOMRouting);
            this.panel1.Controls.Add(this.chkRestrictDeletedItems);
            this.panel1.Controls.Add(this.chkPartNumberDuplication);
            this.panel1.Controls.Add(this.chkComRevBOMParentPartNotRelease);
            this.panel1.Controls.Add(this.chkComBOMChildPartRelease);
            this.panel1.Controls.Add(this.chkComBOMChildBOMRelease);
            this.panel1.Controls.Add(this.btnBOMRevSeries);
            this.panel1.Controls.Add(this.txtBOMRevSeries);
            this.panel1.Controls.Add(this.label38);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // chkQtySameasGrossWt
            // 
            resources.ApplyResources(this.chkQtySameasGrossWt, "chkQtySameasGrossWt");
            this.chkQtySameasGrossWt.Name = "chkQtySameasGrossWt";
            this.chkQtySameasGrossWt.UseVisualStyleBackColor = true;
            // 
            // chkBOMRouting
            // 
            resources.ApplyResources(this.chkBOMRouting, "chkBOMRouting");
            this.chkBOMRouting.Name = "chkBOMRouting";
            this.chkBOMRouting.UseVisualStyleBackColor = true;
            // 
            // chkRestrictDeletedItems
            // 
            resources.ApplyResources(this.chkRestrictDeletedItems, "chkRestrictDeletedItems");
            this.chkRestrictDeletedItems.Name = "chkRestrictDeletedItems";
            this.chkRestrictDeletedItems.UseVisualStyleBackColor = true;
            // 
            // chkPartNumberDuplication
            // 
            resources.ApplyResources(this.chkPartNumberDuplication, "chkPartNumberDuplication");
            this.chkPartNumberDuplication.Name = "chkPartNumberDuplication";
            this.chkPartNumberDuplication.UseVisualStyleBackColor = true;
            // 
            // chkComRevBOMParentPartNotRelease
            // 
            resources.ApplyResources(this.chkComRevBOMParentPartNotRelease, "chkComRevBOMParentPartNotRelease");
            this.chkComRevBOMParentPartNotRelease.Name = "chkComRevBOMParentPartNotRelease";
            this.chkComRevBOMParentPartNotRelease.UseVisualStyleBackColor = true;
            // 
            // chkComBOMChildPartRelease
            // 
            resources.ApplyResources(this.chkComBOMChildPartRelease, "chkComBOMChildPartRelease");
            this.chkComBOMChildPartRelease.Name = "chkComBOMChildPartRelease";
            this.chkComBOMChildPartRelease.UseVisualStyleBackColor = true;
            // 
            // chkComBOMChildBOMRelease
            // 
            resources.ApplyResources(this.chkComBOMChildBOMRelease, "chkComBOMChildBOMRelease");
            this.chkComBOMChildBOMRelease.Name = "chkComBOMChildBOMRelease";
            this.chkComBOMChildBOMRelease.UseVisualStyleBackColor = true;
            // 
            // btnBOMRevSeries
            // 
            resources.ApplyResources(this.btnBOMRevSeries, "btnBOMRevSeries");
            this.btnBOMRevSeries.Name = "btnBOMRevSeries";
            this.btnBOMRevSeries.UseVisualStyleBackColor = true;
            this.btnBOMRevSeries.Click += new System.EventHandler(this.btnBOMRevSeries_Click);
            // 
            // txtBOMRevSeries
            // 
            resources.ApplyResources(this.txtBOMRevSeries, "txtBOMRevSeries");
            this.txtBOMRevSeries.Name = "txtBOMRevSeries";
            this.txtBOMRevSeries.ReadOnly = true;
            // 
            // label38
            // 
            resources.ApplyResources(this.label38, "label38");
            this.label38.Name = "label38";
            // 
            // frmBOMSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "frmBOMSettings";
            this.Load += new System.EventHandler(this.frmBOMSettings_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
