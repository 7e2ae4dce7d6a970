/*
 * Lets the user edit the subject, HTML body and optional reminder date of workflow notification
 * mails, one mail per stage transition and response, and returns the edited set through oDsMail.
 * On Load, FillWFStageDetails runs the stage and mail queries into oDsStageDtls and appends any
 * mail set the caller passed in. FillObjectDetails then fills the object and property combos that
 * btnInsert uses to add <<field>> placeholders. Changing a stage or response combo makes
 * ShowMessage load the matching row of table 1 into the controls. Apply writes the controls back
 * into that row, and OK copies table 1 into oDsMail before closing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Nucleus_GateWay;
using Shared;
using WMsg;
using System.IO;
using WrenchEditorControl;
namespace Utilities
{
    public partial class frmConfigureMail : Form
    {
        #region Data Members

        /// <summary>
        /// Result of the object-type query in FillObjectCmbBoxForMailConfig; its table 0 is bound
        /// to cboObject with OBJECT_TYPE as the value.
        /// </summary>
        DataSet oDsObject = new DataSet();
        /// <summary>
        /// Property lists from FillObjectCmbBoxForMailConfig: table 0 holds only the '&lt;&lt;
        /// Select from List &gt;&gt;' row, and table 1 holds that row plus the field names;
        /// FilterCombo chooses between them.
        /// </summary>
        DataSet oDsProperties = new DataSet();
        /// <summary>
        /// Backing store for the oDsMail property, shared with the caller: a prior mail set comes
        /// in through it, and the edited copy of table 1 goes out on OK.
        /// </summary>
        DataSet oDsMailDtls = new DataSet();
        /// <summary>
        /// Working set that drives the whole form: table 0 lists the stages for cboCurrentStage,
        /// and table 1 holds one mail row per SOURCE_STAGE_ID, DESTINATION_STAGE_ID and LINK_TEXT.
        /// ShowMessage reads those rows and Apply edits them in place.
        /// </summary>
        DataSet oDsStageDtls = new DataSet();
        /// <summary>
        /// Distinct destinations of the selected source stage, rebuilt by
        /// cboCurrentStage_SelectedIndexChanged and bound to cboNextStage.
        /// </summary>
        DataTable oDtDestStage = new DataTable();
        /// <summary>
        /// Workflow team id from the caller. Values below 1 stop FillWFStageDetails with a message,
        /// and 1 selects the single-stage branch, which uses fixed stage ids and hides the stage
        /// combos.
        /// </summary>
        int iWFTId = -1;
        int iObjectType=-1;
        Tools oTools;
        /// <summary>
        /// Server date parsed in Load after both fill methods have run. Reminder dates whose year
        /// is earlier than its year are shown unchecked.
        /// </summary>
        DateTime dCurDate = new DateTime();
        /// <summary>
        /// Caret position in txtSubject, taken when the box is clicked. btnInsert_Click splices the
        /// placeholder in here and then moves it past the inserted text, so repeated inserts follow
        /// one another.
        /// </summary>
        int iPos = 0;
        int iObjectID = -1;
        /// <summary>
        /// Stage id from the caller. In the iWFTId 1 branch it becomes the destination stage
        /// written by Apply, and it chooses which mapping query is built.
        /// </summary>
        int iOWfStageId = -1;
        /// <summary>
        /// In the iWFTId 1 branch, selects whether the subject and body are seeded from query table
        /// 1 (count 1) or table 2 (count 2, or count 1 when table 1 is empty).
        /// </summary>
        int iOObjectCount = -1;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds only the controls. oTools stays null and iWFTId stays -1, so Load can do no
        /// useful work with this instance.
        /// </summary>
        public frmConfigureMail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the caller's context; nothing is queried until Load. Only the reference held
        /// by roTools is kept, so later changes to that object are visible here.
        /// </summary>
        public frmConfigureMail(int riWFTId, ref Tools roTools, int riObjectType, int iObjID, int iWfStageId, int iObjectCount )
        {
            InitializeComponent();
            oTools = roTools;
            iWFTId = riWFTId;
            iObjectType = riObjectType;
            iObjectID = iObjID;
            iOWfStageId = iWfStageId;
            iOObjectCount = iObjectCount;
        }
        #endregion

        #region Properties

        /// <summary>
        /// FillWFStageDetails reads this to decide whether to reuse a previous edit. btnOK_Click
        /// replaces it with a copy of table 1, and btnCancel_Click replaces it with an empty
        /// DataSet.
        /// </summary>
        public System.Data.DataSet oDsMail
        {
            get
            {
                return oDsMailDtls;
            }
            set
            {
                oDsMailDtls = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fills oDsStageDtls and seeds the editor. If a caller's set belongs to another team, the
        /// set is dropped. A query array is built for either the iWFTId 1 branch or the general
        /// branch, and one GetData call runs it. A caller's single-table set is appended to the
        /// results. Finally the stage combo is bound, or, for team 1, the subject and body are
        /// loaded from one of the query tables.
        /// </summary>
        private void FillWFStageDetails()
        {
            string[] sSqlArr = new string[3];
            string sSql = string.Empty;
            string ssubjectDefault = string.Empty;
            string smessageDefault = string.Empty;
            string sErr = string.Empty;
            int iRes = -1;

            DataSet oDs = new DataSet();
            DataRow[] oMailDtlRows = null;
            oDsStageDtls = new DataSet();
            cUtilities oUtilities = new cUtilities(ref oTools);

            string sMessage = string.Empty;
            DataSet oDsDtls = new DataSet();
            try
            {
                // WFT_ID stays 0 when there are no rows or the value does not parse. Any valid
                // team id then differs from it, and the caller's set is discarded. A set saved for
                // team 5 and opened for team 7 is discarded the same way.
                int WFT_ID = 0;
                // Validate 
                if (oDsMail != null && oDsMail.Tables.Count > 0 && oDsMail.Tables[0].Rows.Count > 0)
                    int.TryParse(oDsMail.Tables[0].Rows[0]["WFT_ID"].ToString(), out WFT_ID);

                if (WFT_ID != iWFTId)
                    oDsMail = new DataSet();

                // Stops before any query runs; the form stays open with empty combos.
                if (iWFTId < 1)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_4505"),
                        oTools.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                    return;
                }

                // Team 1 has no stage picker: the stage group is hidden, the mail group fills the
                // panel, and the editor group grows to 230 pixels. Table 0 gets only the stage 1
                // row of the team.
                if (iWFTId == 1)
                {
                    cboCurrentStage.Enabled = false;
                    cboNextStage.Enabled = false;
                    cboResponse.Enabled = false;
                    groupBox4.Visible = false;
                    groupBox1.Dock = DockStyle.Fill;
                    groupBox3.Height = 230;

                    sSqlArr[0] = "*,SELECT STAGE_ID,STAGE_NAME,IS_COND FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID=" + iWFTId + " and stage_id=1";
                    // Mapping queries are built only when no prior mail set survived. Otherwise
                    // the caller's table supplies the rows. With iOWfStageId 1 only that
                    // destination is read. For any other value, destination 2 rows are added by
                    // UNION ALL, so duplicates between the two parts are kept.
                    if (oDsMail != null && oDsMail.Tables.Count == 0)
                    {
                        if (iOWfStageId == 1)
                            sSqlArr[1] = string.Format(@"*,SELECT  1 as WFT_ID ,-1 SOURCE_STAGE_ID, '' DEST_STAGE_NAME ,
                                                    DESTINATION_STAGE_ID,
                                                    'OK' LINK_TEXT, SUBJECT,Message  CONTENT,'' REMINDER_DATE,-1 LINK_TYPE 
                                                    FROM wf_team_mail_mapping_dtls WHERE WF_TEAM_ID=1  AND DESTINATION_STAGE_ID={0} 
                                                    and len(SUBJECT) > 0 and object_type={1} ", iOWfStageId, iObjectType);
                        else
                            sSqlArr[1] = string.Format(@"*,SELECT  1 as WFT_ID ,-1 SOURCE_STAGE_ID, '' DEST_STAGE_NAME ,
                                                DESTINATION_STAGE_ID,
                                                'OK' LINK_TEXT, SUBJECT,Message  CONTENT,'' REMINDER_DATE,-1 LINK_TYPE 
                                                FROM wf_team_mail_mapping_dtls WHERE WF_TEAM_ID=1  AND DESTINATION_STAGE_ID={0} 
                                                and len(SUBJECT) > 0 and object_type={1}
                                                union all
                                                SELECT  1 as WFT_ID ,-1 SOURCE_STAGE_ID, '' DEST_STAGE_NAME ,
                                                DESTINATION_STAGE_ID,
                                                'OK' LINK_TEXT, SUBJECT,Message  CONTENT,'' REMINDER_DATE,-1 LINK_TYPE 
                                                FROM wf_team_mail_mapping_dtls WHERE WF_TEAM_ID=1  AND DESTINATION_STAGE_ID=2 
                                                and len(SUBJECT) > 0 and object_type={1} ", iOWfStageId, iObjectType);

                        // Table 2 is a single default row built from stage 1 of the team. It has a
                        // fixed subject and a body that ends with the login name, passed through
                        // CompileSQL.
                        sSqlArr[2] = "*,SELECT  1 as WFT_ID ,-1 SOURCE_STAGE_ID, '' DEST_STAGE_NAME ,-1	DESTINATION_STAGE_ID, 'OK' LINK_TEXT,'For your Action/Information' SUBJECT,'Workflow started\r\n\r\nRegards,\r\n" + oTools.CompileSQL(oTools.LoginName) + "' CONTENT,'' REMINDER_DATE,-1 LINK_TYPE  FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID=" + iWFTId + " AND STAGE_ID=1";
                    }

                }
                else
                {
                    // For every other team the stage combos are enabled;
                    // cboCurrentStage_SelectedIndexChanged and cboNextStage_SelectedIndexChanged
                    // fill them.
                    cboCurrentStage.Enabled = true;
                    cboNextStage.Enabled = true;
                    cboResponse.Enabled = true;
                    // Any result other than Success becomes an exception. The catch at the end
                    // shows its message, and nothing else in the form is filled.
                    if (oUtilities.GetMailMappingDetails(ref oDsDtls, iWFTId, iObjectType, 0, ref sMessage, -999, -999, -999) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        throw new Exception(sMessage);
                    }

                    DataTable oDtDetails = new DataTable();
                    // The first table of the mapping result is copied before being added, because
                    // a DataTable cannot belong to two DataSets.
                    oDtDetails = oDsDtls.Tables[0].Copy();
                    oDs.Tables.Add(oDtDetails);

                    sSqlArr = new string[2];
                    // The stage list gets an extra row with STAGE_ID -1 and an empty name
                    // alongside the real stages of the team.
                    sSqlArr[0] = "*, SELECT  -1 STAGE_ID,'' STAGE_NAME,0 IS_COND FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID=" + iWFTId + " UNION SELECT STAGE_ID,STAGE_NAME,IS_COND FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID=" + iWFTId;
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {

                        // The saved start mail, from source -1 to destination 1, supplies the
                        // default subject and body for new start rows. When it is missing or
                        // blank, the literals below are used.
                        oMailDtlRows = oDs.Tables[0].Select("SOURCE_STAGE_ID='-1' AND  DESTINATION_STAGE_ID='1'");
                        if (oMailDtlRows != null && oMailDtlRows.Length > 0)
                        {
                            ssubjectDefault = oMailDtlRows[0]["SUBJECT"].ToString();
                            smessageDefault = oMailDtlRows[0]["MESSAGE"].ToString();
                        }
                        if (ssubjectDefault.Length == 0)
                            ssubjectDefault = "<<For your Action/Information>>";
                        if (smessageDefault.Length == 0)
                            smessageDefault = "Workflow started\r\n\r\nRegards,\r\n" + oTools.CompileSQL(oTools.LoginName);
                    }

                    // Table 1 is the UNION of three parts. Start rows run from source -1 to every
                    // stage with STAGE_TYPE 1 and carry the defaults. Each link row is 'OK' when
                    // LINK_TYPE is 0 and 'REJECTED' otherwise, with its saved mail joined on
                    // RESPONSE=LINK_TYPE. 'MORE INFO' rows cover LINK_TYPE 1 links leaving a stage
                    // with IS_COND 1, joined on RESPONSE=2. UNION drops identical rows.
                    if (oDsMail != null && oDsMail.Tables.Count == 0)
                        sSqlArr[1] = @"*,SELECT " + iWFTId + " as WFT_ID ,-1 SOURCE_STAGE_ID, STAGE_NAME AS DEST_STAGE_NAME ,STAGE_ID AS	DESTINATION_STAGE_ID, 'OK' LINK_TEXT,N'" + oTools.CompileSQL(ssubjectDefault) + "' SUBJECT,N'" + oTools.CompileSQL(smessageDefault) + "' CONTENT,'' REMINDER_DATE,0 LINK_TYPE  FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID=" + iWFTId + " AND STAGE_TYPE=1" +

                        " UNION" +
                        " SELECT " + iWFTId + @" as WFT_ID , WTLD.SOURCE_STAGE_ID,WTSD.STAGE_NAME AS DEST_STAGE_NAME,WTLD.DESTINATION_STAGE_ID, CASE WTLD.LINK_TYPE WHEN 0 THEN 'OK' ELSE 'REJECTED' END LINK_TEXT ,SUBJECT , MESSAGE AS CONTENT,'' REMINDER_DATE,LINK_TYPE  
                        FROM WF_TEAM_LINK_DET WTLD  
                        INNER JOIN WF_TEAM_STAGE_DET WTSD ON WTLD.WF_TEAM_ID=WTSD.WF_TEAM_ID AND  WTLD.DESTINATION_STAGE_ID=WTSD.STAGE_ID  
                        LEFT JOIN WF_TEAM_MAIL_MAPPING_DTLS WTM ON WTLD.DESTINATION_STAGE_ID=WTM.DESTINATION_STAGE_ID AND  WTLD.SOURCE_STAGE_ID=WTM.SOURCE_STAGE_ID AND WTLD.WF_TEAM_ID=WTM.WF_TEAM_ID AND RESPONSE=LINK_TYPE  
                        WHERE WTLD.WF_TEAM_ID=" + iWFTId + @"
                        UNION 
                         SELECT " + iWFTId + " as WFT_ID ,WTLD.SOURCE_STAGE_ID,WTSD.STAGE_NAME AS DEST_STAGE_NAME,WTLD.DESTINATION_STAGE_ID, 'MORE INFO' LINK_TEXT ,SUBJECT , MESSAGE AS CONTENT,'' REMINDER_DATE ,LINK_TYPE FROM WF_TEAM_LINK_DET WTLD  INNER JOIN WF_TEAM_STAGE_DET WTSD ON WTLD.WF_TEAM_ID=WTSD.WF_TEAM_ID AND  WTLD.SOURCE_STAGE_ID=WTSD.STAGE_ID AND IS_COND=1  " +

                        " LEFT JOIN WF_TEAM_MAIL_MAPPING_DTLS WTM ON WTLD.DESTINATION_STAGE_ID=WTM.DESTINATION_STAGE_ID AND  WTLD.SOURCE_STAGE_ID=WTM.SOURCE_STAGE_ID AND WTLD.WF_TEAM_ID=WTM.WF_TEAM_ID AND RESPONSE=2  WHERE WTLD.LINK_TYPE=1 and WTLD.WF_TEAM_ID=" + iWFTId;
                }

                // GetData returns 1 on success; any other value shows the M_6142 message and
                // leaves the form unfilled.
                iRes = oTools.GetData(oTools.Native,sSqlArr, ref oDsStageDtls, ref sErr);

                if (iRes == 1)
                {

                    // A caller's set with exactly one table is appended after the query tables.
                    // Sets with more tables are ignored.
                    if (oDsMail != null && oDsMail.Tables.Count == 1)
                    {
                        oDsStageDtls.Tables.Add(oDsMail.Tables[0].Copy());
                        // For team 1 the first row of the caller's table is loaded directly. Its
                        // reminder date is restored only when the parsed year is not earlier than
                        // dCurDate's.
                        if (iWFTId == 1 && oDsMail.Tables[0].Rows.Count > 0)
                        {
                            txtSubject.Text = oDsMail.Tables[0].Rows[0]["SUBJECT"].ToString();
                            // The temp folder is rebuilt on every load: each file is deleted, then
                            // the folder itself, then it is created again, so the editor only ever
                            // sees one fresh HTML file. Directory.Delete without recursion throws
                            // if a subfolder exists, and the outer catch then shows the error.
                            if (Directory.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent"))
                            {
                                DirectoryInfo di = new DirectoryInfo(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                                foreach (FileInfo file in di.GetFiles())
                                {
                                    file.Delete();
                                }
                                Directory.Delete(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                            }
                            if (!Directory.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent"))
                                Directory.CreateDirectory(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                            if (File.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html"))
                                File.Delete(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html");
                            // Stored content is passed through ReplaceTags with false when it is
                            // loaded into the editor. Apply and CasheMessage use true when they
                            // store the editor text.
                            File.WriteAllText(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html", oTools.ReplaceTags(oDsMail.Tables[0].Rows[0]["CONTENT"].ToString(), false, ref sErr));
                            lambEditor.URI = oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html";
                            string s;
                            s = string.Empty;
                            s = oDsMail.Tables[0].Rows[0]["REMINDER_DATE"].ToString();
                            if (s != string.Empty)
                            {
                                DateTime dDate;
                                dDate = new DateTime();
                                // If parsing fails, dDate keeps DateTime's default of year 1.
                                DateTime.TryParse(s, out dDate);
                                if (dDate.Year >= dCurDate.Year)
                                {
                                    dtpReminderDate.Checked = true;
                                    dtpReminderDate.Value = dDate;
                                }
                            }
                            else
                            {
                                dtpReminderDate.Checked = false;
                            }
                        }
                    }

                    // Binding the data source and then setting the index to -1 and back to 0
                    // raises SelectedIndexChanged even when the index was already 0. That runs
                    // cboCurrentStage_SelectedIndexChanged, which fills the next-stage and
                    // response combos.
                    if (iWFTId > 1)
                    {
                        cboCurrentStage.DataSource = oDsStageDtls.Tables[0];
                        cboCurrentStage.DisplayMember = "STAGE_NAME";
                        cboCurrentStage.ValueMember = "STAGE_ID";
                        cboCurrentStage.SelectedIndex = -1;
                        cboCurrentStage.SelectedIndex = 0;
                    }
                    else if (iWFTId == 1)
                    {
                        // No prior mail row was loaded, so the editor is seeded from a query
                        // table. With iOObjectCount 1 the mapping rows in table 1 are used. With
                        // count 2, or with count 1 when table 1 is empty, the default row in table
                        // 2 is used.
                        if (oDsStageDtls != null && oDsStageDtls.Tables.Count > 1 && oDsStageDtls.Tables[1].Rows.Count > 0 && iOObjectCount == 1)
                        {
                            txtSubject.Text = oDsStageDtls.Tables[1].Rows[0]["SUBJECT"].ToString();
                            if (Directory.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent"))
                            {
                                DirectoryInfo di = new DirectoryInfo(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                                foreach (FileInfo file in di.GetFiles())
                                {
                                    file.Delete();
                                }
                                Directory.Delete(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                            }
                            if (!Directory.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent"))
                                Directory.CreateDirectory(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                            if (File.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html"))
                                File.Delete(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html");
                            File.WriteAllText(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html", oTools.ReplaceTags(oDsStageDtls.Tables[1].Rows[0]["CONTENT"].ToString(), false, ref sErr));
                            lambEditor.URI = oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html";
                        }
                        else if ((oDsStageDtls != null && oDsStageDtls.Tables.Count > 2 && oDsStageDtls.Tables[2].Rows.Count > 0 && iOObjectCount == 2) ||
                            (oDsStageDtls != null && oDsStageDtls.Tables.Count > 1 && oDsStageDtls.Tables[1].Rows.Count == 0 && iOObjectCount == 1))
                        {
                            txtSubject.Text = oDsStageDtls.Tables[2].Rows[0]["SUBJECT"].ToString();
                            if (Directory.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent"))
                            {
                                DirectoryInfo di = new DirectoryInfo(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                                foreach (FileInfo file in di.GetFiles())
                                {
                                    file.Delete();
                                }
                                Directory.Delete(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                            }
                            if (!Directory.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent"))
                                Directory.CreateDirectory(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                            if (File.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html"))
                                File.Delete(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html");
                            File.WriteAllText(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html", oTools.ReplaceTags(oDsStageDtls.Tables[2].Rows[0]["CONTENT"].ToString(), false, ref sErr));
                            lambEditor.URI = oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html";
                        }
                    }
                    // Apply and ShowMessage read cboResponse.Text as the LINK_TEXT key. Setting
                    // Text to "OK" selects that item.
                    cboResponse.Items.Add("OK");
                    cboResponse.Text = "OK";
                }
                else
                {
                    MessageBox.Show(MsgManager.GetMessage("M_6142"),
                       oTools.ApplicationName,
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Exclamation);

                    return;
                }

            }
            catch (Exception f)
            {
                MessageBox.Show(f.Message,
                        oTools.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Returns the GetData result, where 1 or more means success, or -1 on failure with sErr
        /// set. The first query maps OBJECT_TYPE to a display name with a CASE expression. Then the
        /// rows for integrations switched off in oTools, plus the Workflow row, are removed if
        /// present. The second query returns two result sets into oDsProperties: the placeholder
        /// row alone, and the placeholder plus the display names of that type's fields, excluding
        /// two workflow tables.
        /// </summary>
        private int FillObjectCmbBoxForMailConfig(int iObjectType, ref System.Data.DataSet oDsObject, ref System.Data.DataSet oDsProperties, ref string sErr)
        {
            string[] sSqlArr = new string[1];
            DataRow[] oRows = null;
            int iRes = -1;

            try
            {
                sSqlArr[0] = "*, SELECT  DISTINCT OBJECT_TYPE,  CASE OBJECT_TYPE WHEN 0 THEN 'DOCUMENT' " +
                              " WHEN 1 THEN 'TASK' " +
                               " WHEN 2 THEN 'PART' " +
                               " WHEN 3 THEN 'CHANGE REQUEST' " +
                               " WHEN 8 THEN 'PRODUCT STRUCTURE' " +
                               " WHEN 12 THEN 'WORKFLOW ' " +
                               "WHEN 13 THEN 'TRANSMITTAL' END AS OBJECT_NAME FROM MAPPING_MASTER WHERE OBJECT_TYPE =" + iObjectType;

                                iRes = oTools.GetData(oTools.Native,sSqlArr, ref oDsObject, ref sErr);

                // When the object query fails, oDsProperties is left untouched.
                if (iRes == -1)
                {
                    return iRes;
                }

                if (oTools.IntegratePart == 0)
                {

                    // DataTable.Select compares case-insensitively by default, so this name can
                    // match the upper-case CASE output. Only the first matching row is removed.
                    oRows = oDsObject.Tables[0].Select("OBJECT_NAME='Part'");
                    if (oRows != null && oRows.Length > 0)
                    {
                        oDsObject.Tables[0].Rows.Remove(oRows[0]);
                    }
                }

                if (oTools.IntegrateBOM == 0)
                {

                    oRows = oDsObject.Tables[0].Select("OBJECT_NAME='Product Structure'");
                    if (oRows != null && oRows.Length > 0)
                    {
                        oDsObject.Tables[0].Rows.Remove(oRows[0]);
                    }
                }

                if (oTools.IntegrateFactoryOrder == 0)
                {

                    oRows = oDsObject.Tables[0].Select("OBJECT_NAME='Factory Order'");
                    if (oRows != null && oRows.Length > 0)
                    {
                        oDsObject.Tables[0].Rows.Remove(oRows[0]);
                    }
                }

                oRows = oDsObject.Tables[0].Select("OBJECT_NAME='Workflow'");
                if (oRows != null && oRows.Length > 0)
                {
                    oDsObject.Tables[0].Rows.Remove(oRows[0]);
                }

                sSqlArr = new string[1];
                sSqlArr[0] = @"*, SELECT distinct '<< Select from List >>' as FIELD_DESCR,'-1'  as OBJECT_NAME FROM MAPPING_MASTER;
                               SELECT distinct '<< Select from List >>' as FIELD_DESCR,'-1'  as OBJECT_NAME FROM MAPPING_MASTER UNION SELECT FIELD_NAME_DISPLAY FIELD_DESCR,
                               CASE OBJECT_TYPE 
                               WHEN 0 THEN 'DOCUMENT' 
                               WHEN 1 THEN 'TASK' 
                               WHEN 2 THEN 'PART' 
                               WHEN 3 THEN 'CHANGE REQUEST' 
                               WHEN 8 THEN 'PRODUCT STRUCTURE' 
                               WHEN 12 THEN 'WORKFLOW '
                               WHEN 13 THEN 'TRANSMITTAL' END AS OBJECT_NAME FROM MAPPING_MASTER WHERE OBJECT_TYPE=" + iObjectType + " AND TABLE_NAME NOT IN('WF_RUN_ROUTING_HISTORY','WF_TEAM_STAGE_DET') ";

                
                iRes = oTools.GetData(oTools.Native,sSqlArr, ref oDsProperties, ref sErr);

                if (iRes == -1)
                {
                    return iRes;
                }
                return iRes;
            }
            catch (Exception ex)
            {
                iRes = -1;
                sErr = ex.Message;

                try
                {
                   // Logging is wrapped in its own try so that a logging failure cannot escape;
                   // the caller still receives -1.
                   oTools.ErrorLog(ex.ToString(), ex.Message, "", "cWorkFlow", "Workflow");
                }
                catch
                {
                }
                return iRes;
            }
        }

        /// <summary>
        /// Same steps as the overload above, but it lists every object name in
        /// FIELD_MAPPING_DETAILS behind a placeholder row. Its property placeholder carries
        /// OBJECT_NAME '1', which FilterCombo's filter keeps for any chosen object.
        /// </summary>
        private int FillObjectCmbBoxForMailConfig(ref System.Data.DataSet oDsObject, ref System.Data.DataSet oDsProperties, ref string sErr)
        {
            string[] sSqlArr = new string[1];
            DataRow[] oRows = null;
            int iRes = -1;

            try
            {
                // UNION with ORDER BY sorts the placeholder among the names by text value.
                sSqlArr[0] = "*, SELECT '<< Select from List >>' as OBJECT_NAME FROM FIELD_MAPPING_DETAILS UNION " +
                        " SELECT DISTINCT OBJECT_NAME FROM FIELD_MAPPING_DETAILS ORDER BY OBJECT_NAME ";


                iRes = oTools.GetData(oTools.Native, sSqlArr, ref oDsObject, ref sErr);

                if (iRes == -1)
                {
                    return iRes;
                }



                if (oTools.IntegratePart == 0)
                {

                    oRows = oDsObject.Tables[0].Select("OBJECT_NAME='Part'");
                    if (oRows != null && oRows.Length > 0)
                    {
                        oDsObject.Tables[0].Rows.Remove(oRows[0]);
                    }
                }

                if (oTools.IntegrateBOM == 0)
                {

                    oRows = oDsObject.Tables[0].Select("OBJECT_NAME='Product Structure'");
                    if (oRows != null && oRows.Length > 0)
                    {
                        oDsObject.Tables[0].Rows.Remove(oRows[0]);
                    }
                }

                if (oTools.IntegrateFactoryOrder == 0)
                {

                    oRows = oDsObject.Tables[0].Select("OBJECT_NAME='Factory Order'");
                    if (oRows != null && oRows.Length > 0)
                    {
                        oDsObject.Tables[0].Rows.Remove(oRows[0]);
                    }
                }

                oRows = oDsObject.Tables[0].Select("OBJECT_NAME='Workflow'");
                if (oRows != null && oRows.Length > 0)
                {
                    oDsObject.Tables[0].Rows.Remove(oRows[0]);
                }

                sSqlArr = new string[1];
                sSqlArr[0] = "*, SELECT distinct '<< Select from List >>' as FIELD_DESCR,'1'  as OBJECT_NAME FROM FIELD_MAPPING_DETAILS ; " +
                    "SELECT distinct '<< Select from List >>' as FIELD_DESCR,'1'  as OBJECT_NAME FROM FIELD_MAPPING_DETAILS UNION SELECT FIELD_DESCR," +
                    "OBJECT_NAME FROM FIELD_MAPPING_DETAILS ORDER BY OBJECT_NAME ";


                iRes = oTools.GetData(oTools.Native, sSqlArr, ref oDsProperties, ref sErr);

                if (iRes == -1)
                {
                    return iRes;
                }
                return iRes;
            }
            catch (Exception ex)
            {
                iRes = -1;
                sErr = ex.Message;

                try
                {
                   oTools.ErrorLog(ex.ToString(), ex.Message, "", "cWorkFlow", "Workflow");
                }
                catch
                {
                }
                return iRes;
            }
        }


        /// <summary>
        /// With iObjectType -1 no query runs, and iResult stays -1. The message box then opens with
        /// an empty sMessage.
        /// </summary>
        private void FillObjectDetails()
        {
            try
            {
                int iResult = -1;
                string sMessage = string.Empty;
                if (iObjectType > -1)
                {
                    iResult = FillObjectCmbBoxForMailConfig(iObjectType, ref oDsObject, ref oDsProperties, ref sMessage);
                }

                // Success from GetData is 1 or more, so 0 and -1 both count as failures here.
                if (iResult < 1)
                {
                    MessageBox.Show(sMessage,
                        oTools.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                else
                {
                    if (oDsObject != null && oDsObject.Tables.Count > 0 && oDsObject.Tables[0].Rows.Count > 0)
                    {
                        // Binding to DefaultView makes the combo follow any later filter on that
                        // table's default view.
                        cboObject.DataSource = oDsObject.Tables[0].DefaultView;
                        cboObject.DisplayMember = "OBJECT_NAME";
                        cboObject.ValueMember = "OBJECT_TYPE";
                    }
                    if (oDsProperties != null && oDsProperties.Tables.Count > 0 && oDsProperties.Tables[0].Rows.Count > 0)
                    {
                        cboProperties.DataSource = oDsProperties.Tables[0].DefaultView;
                        cboProperties.DisplayMember = "FIELD_DESCR";
                        cboProperties.ValueMember = "FIELD_DESCR";
                            
                    }

                    if (oDsObject != null && oDsObject.Tables.Count > 0 && oDsObject.Tables[0].Rows.Count > 0)
                    {
                        // The first object is preselected and the property list is filtered by its
                        // display text, just as a user pick does in
                        // cboObject_SelectionChangeCommitted.
                        cboObject.SelectedValue = (oDsObject.Tables[0].Rows[0])["OBJECT_TYPE"].ToString();
                        string sObject = cboObject.Text;
                        FilterCombo(sObject);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                            oTools.ApplicationName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);

            }
        }

        /// <summary>
        /// Rebinds cboProperties for a chosen object name. The placeholder selects table 0
        /// unfiltered. Any other name keeps the table 1 rows whose OBJECT_NAME is '1' or that name,
        /// sorted by OBJECT_NAME. For "TASK", the kept rows are TASK fields plus any row tagged
        /// '1'. A name containing a single quote breaks the filter expression, and the catch
        /// reports it.
        /// </summary>
        private void FilterCombo(string sObject)
        {
            DataSet oDsCboItems = new DataSet();
            string sort = string.Empty;
            try
            {
                sort = "OBJECT_NAME ASC";
                if (oDsProperties != null && oDsProperties.Tables.Count > 0 && sObject == "<< Select from List >>")
                {
                    cboProperties.DataSource = oDsProperties.Tables[0].DefaultView;
                    cboProperties.DisplayMember = "FIELD_DESCR";
                    cboProperties.ValueMember = "FIELD_DESCR";
                    
                }
                else
                    if (oDsProperties != null && oDsProperties.Tables.Count > 0)
                    {
                        DataRow[] foundRows;
                        foundRows = oDsProperties.Tables[1].Select("OBJECT_NAME='1' or OBJECT_NAME='" + sObject + "'", sort);
                        if (foundRows != null)
                        {
                            // Merge copies the found rows into a new table in oDsCboItems, so the
                            // binding does not depend on table 1's row order. The source is
                            // unbound first; with no rows found it stays unbound.
                            oDsCboItems.Merge(foundRows);
                            cboProperties.DataSource = null;
                            if (foundRows.Length > 0)
                            {
                                cboProperties.DataSource = oDsCboItems.Tables[0].DefaultView;
                                cboProperties.DisplayMember = "FIELD_DESCR";
                                cboProperties.ValueMember = "FIELD_DESCR";
                                
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                            oTools.ApplicationName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Workflow");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Validates the subject and editor body, checks them with MailMessageInterpreter, and
        /// writes them into the matching row of table 1. Returns 1 when validation passes, even if
        /// no row matched, and -1 after showing a message. btnOK_Click depends on this return
        /// value.
        /// </summary>
        private int Apply()
        {
            cUtilities oUtilities = new cUtilities(ref oTools);

            string sErr = string.Empty;

            try
            {
                int iSourceStageId = -2;
                int iDestinationStgeId = -2;
                string sResponse = string.Empty;


                // Both the subject and the body must be non-empty after trimming and CompileSQL,
                // or nothing is stored.
                if (oTools.CompileSQL(txtSubject.Text.Trim()) == string.Empty || oTools.CompileSQL(lambEditor.DocumentText.Trim()) == string.Empty)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2453"), oTools.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return -1;

                }

                NucleusEnumerators.ReturnCode_Nucleus riRetCode = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                string[] saMessages = new string[2];
                saMessages[0] = txtSubject.Text.Trim();
                // The body is checked in the same ReplaceTags(true) form that is stored below.
                // Success and SucceedWithAlteration are both accepted. The array passed by ref is
                // not read afterwards; the row is written from the controls again.
                saMessages[1] = oTools.ReplaceTags(lambEditor.DocumentText.Trim(), true, ref sErr);

                riRetCode = oUtilities.MailMessageInterpreter(ref saMessages, iObjectType, iObjectID, ref sErr, 0, 0, 0);
                if (riRetCode != NucleusEnumerators.ReturnCode_Nucleus.Success && riRetCode != NucleusEnumerators.ReturnCode_Nucleus.SucceedWithAlteration)
                {
                    MessageBox.Show(sErr,
                        oTools.ApplicationName,
                       MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return -1;
                }

                // For team 1 the key is fixed: source -1, destination iOWfStageId, response OK.
                // This matches the rows built by the team 1 queries.
                if (iWFTId == 1)
                {
                    iSourceStageId = -1;
                    iDestinationStgeId = iOWfStageId;
                    sResponse = "OK";
                }
                else
                {
                    
                    // A null SelectedValue throws, and the catch returns -1. Non-numeric text
                    // makes TryParse write 0.
                    int.TryParse(cboCurrentStage.SelectedValue.ToString(), out iSourceStageId);
                    int.TryParse(cboNextStage.SelectedValue.ToString(), out iDestinationStgeId);
                    sResponse = cboResponse.Text;
                }

                if (iSourceStageId != -2 && iDestinationStgeId != -2)
                {
                    DataRow[] oRows = null;

                    // A row is keyed by source stage, destination stage and LINK_TEXT, so the
                    // texts in cboResponse must match the literals 'OK', 'REJECTED' and 'MORE
                    // INFO' from the query. Only the first match is updated. In start mode a
                    // missing row is added first; otherwise with no match nothing is stored, yet
                    // 1 is still returned.
                    oRows = oDsStageDtls.Tables[1].Select("SOURCE_STAGE_ID=" + iSourceStageId.ToString() + " and DESTINATION_STAGE_ID=" + iDestinationStgeId.ToString() + " AND LINK_TEXT='" + sResponse + "'");
                    if (oRows.Length == 0 && iWFTId == 1)
                    {
                        // LINK_TYPE -1 matches the rows produced by the team 1 mapping queries.
                        // The subject, content and reminder date are filled just below.
                        DataRow oNewRow = oDsStageDtls.Tables[1].NewRow();
                        oNewRow["WFT_ID"] = iWFTId;
                        oNewRow["SOURCE_STAGE_ID"] = iSourceStageId;
                        oNewRow["DEST_STAGE_NAME"] = string.Empty;
                        oNewRow["DESTINATION_STAGE_ID"] = iDestinationStgeId;
                        oNewRow["LINK_TEXT"] = sResponse;
                        oNewRow["LINK_TYPE"] = -1;
                        oDsStageDtls.Tables[1].Rows.Add(oNewRow);
                        oRows = new DataRow[] { oNewRow };
                    }
                    if (oRows.Length > 0)
                    {
                        oRows[0]["SUBJECT"] = txtSubject.Text;
                        // CONTENT is stored in ReplaceTags(true) form. ShowMessage reverses it
                        // with false when the row is displayed again.
                        oRows[0]["CONTENT"] = oTools.ReplaceTags(lambEditor.DocumentText, true, ref sErr);
                        // The reminder date is stored as DateTime.ToString in the current culture.
                        // Readers parse it back with DateTime.TryParse, so the string round-trips
                        // only under the same culture.
                        if (dtpReminderDate.Checked)
                            oRows[0]["REMINDER_DATE"] = dtpReminderDate.Value.ToString();
                        else
                            oRows[0]["REMINDER_DATE"] = "";
                        // AcceptChanges clears the row states. Callers receive the data by copying
                        // table 1, not through change tracking.
                        oDsStageDtls.Tables[1].AcceptChanges();
                    }

                }

                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName,
                       MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "Apply", this.Name, "Workflow");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// Loads the subject, body and reminder date of the table 1 row for this source,
        /// destination and cboResponse text. If no row matches, the controls keep whatever the
        /// caller cleared them to. Errors are only logged, never shown.
        /// </summary>
        private void ShowMessage(int iSourceId, int iDestID)
        {
            try
            {
                string soMessage = string.Empty;
                string sResponse = string.Empty;

                sResponse = cboResponse.Text;

                if (iSourceId != -2 && iDestID != -2)
                {
                    DataRow[] oRows = null;

                    // The response text is part of the key. With destination 3 and response
                    // "REJECTED", only the REJECTED row for that link is shown, never its OK or
                    // MORE INFO row.
                    oRows = oDsStageDtls.Tables[1].Select("SOURCE_STAGE_ID=" + iSourceId.ToString() + " and DESTINATION_STAGE_ID=" + iDestID.ToString() + " and LINK_TEXT ='" + sResponse + "'");

                    if (oRows.Length > 0)
                    {
                        txtSubject.Text = oRows[0]["SUBJECT"].ToString();
                        // The temp folder is recreated just as in FillWFStageDetails, and the
                        // editor is pointed at the new file through its URI.
                        if (Directory.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent"))
                        {
                            DirectoryInfo di = new DirectoryInfo(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                            foreach (FileInfo file in di.GetFiles())
                            {
                                file.Delete();
                            }
                            Directory.Delete(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                        }
                        if (!Directory.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent"))
                            Directory.CreateDirectory(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent");
                        if (File.Exists(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html"))
                            File.Delete(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html");
                        File.WriteAllText(oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html", oTools.ReplaceTags(oRows[0]["CONTENT"].ToString(), false, ref soMessage));
                        lambEditor.URI = oTools.LocalUserAppDataPath + "\\WrenchHtmlMailContent\\HtmlMailContent.html";
                        if (oRows[0]["REMINDER_DATE"].ToString().Trim() != string.Empty)
                        {
                            DateTime dRemDate;
                            dRemDate = new DateTime();
                            DateTime.TryParse(oRows[0]["REMINDER_DATE"].ToString().Trim(), out dRemDate);
                            // A failed parse leaves year 1, which is below DateTimePicker's
                            // minimum. Setting Value then throws, and the catch logs the error.
                            dtpReminderDate.Value = dRemDate;
                            dtpReminderDate.Checked = true;
                        }
                        else
                        {
                            dtpReminderDate.Checked = false;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                try
                {
                   oTools.ErrorLog(ex.ToString(), ex.Message, "cboNextStage_SelectedIndexChanged ", "frmConfigureMail", "Utilities");
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Persists or restores a remembered mail in WrenchConfig.xml next to the executable, under
        /// section WF_ASSIGN_MAIL, through Shared.Manager. "WRITE" stores the controls when the box
        /// is checked and blanks every key otherwise. "READ" restores them when REMEMBER_ME is
        /// "YES" and clears the controls otherwise. Any other sType does nothing. Return codes are
        /// collected in iRes but not checked.
        /// </summary>
        private void CasheMessage(String sType)
        {
            try
            {
                string sAppPath = string.Empty;
                int iRes = -1;
                string sChkMail = string.Empty;
                string sMemoSubject = string.Empty;
                string sMemoContent = string.Empty;
                string sErrMsg = string.Empty;
                string dReminderDate = string.Empty;
                sAppPath = System.Windows.Forms.Application.StartupPath;

                // A trailing backslash is added only when missing, so "C:\App" and "C:\App\" both
                // become "C:\App\WrenchConfig.xml".
                if (!sAppPath[sAppPath.Length - 1].ToString().Equals("\\"))
                {
                    sAppPath = sAppPath + "\\";
                }

                sAppPath = sAppPath + "WrenchConfig.xml";

                // A reminder date is stored only when the picker is checked; otherwise an empty
                // string is written, and READ treats that as unchecked.
                if (sType == "WRITE")
                {
                    if (!File.Exists(sAppPath))
                    {
                        File.Create(sAppPath);
                    }
                    if (chkRememberMe.CheckState == CheckState.Checked)
                    {
                        iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "REMEMBER_ME", "YES", sAppPath, ref sErrMsg);
                        iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "SUBJECT", txtSubject.Text, sAppPath, ref sErrMsg);
                        iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "CONTENT", oTools.ReplaceTags(lambEditor.DocumentText, true, ref sErrMsg), sAppPath, ref sErrMsg);
                        if (dtpReminderDate.Checked)
                            iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "REMINDER_DATE", dtpReminderDate.Value.ToString(), sAppPath, ref sErrMsg);
                        else
                            iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "REMINDER_DATE", "", sAppPath, ref sErrMsg);
                    }
                    else
                    {
                        iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "REMEMBER_ME", "NO", sAppPath, ref sErrMsg);
                        iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "SUBJECT", "", sAppPath, ref sErrMsg);
                        iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "CONTENT", "", sAppPath, ref sErrMsg);
                        iRes = Shared.Manager.WriteData("WF_ASSIGN_MAIL", "REMINDER_DATE", "", sAppPath, ref sErrMsg);
                    }
                }
                else if (sType == "READ")
                {
                    // With no config file there is nothing to restore, and the controls are left
                    // unchanged.
                    if (!File.Exists(sAppPath))
                    {
                        return;
                    }

                    iRes = Shared.Manager.ReadData("WF_ASSIGN_MAIL", "REMEMBER_ME", ref sChkMail, sAppPath, ref sErrMsg);

                    if (sChkMail == "YES")
                    {
                        iRes = Shared.Manager.ReadData("WF_ASSIGN_MAIL", "SUBJECT", ref sMemoSubject, sAppPath, ref sErrMsg);
                        iRes = Shared.Manager.ReadData("WF_ASSIGN_MAIL", "CONTENT", ref sMemoContent, sAppPath, ref sErrMsg);
                        iRes = Shared.Manager.ReadData("WF_ASSIGN_MAIL", "REMINDER_DATE", ref dReminderDate, sAppPath, ref sErrMsg);
                        chkRememberMe.CheckState = CheckState.Checked;
                        txtSubject.Text = sMemoSubject;
                        lambEditor.DocumentText = oTools.ReplaceTags(sMemoContent, false, ref sErrMsg);
                        if (dReminderDate != string.Empty)
                        {
                            DateTime dDate;
                            dDate = new DateTime();
                            DateTime.TryParse(dReminderDate, out dDate);
                            // A remembered date from an earlier year than the server date is
                            // dropped, leaving the picker unchecked.
                            if (dDate.Year < dCurDate.Year)
                            {
                                dtpReminderDate.Checked = false;
                            }
                            else
                            {
                                dtpReminderDate.Value = dDate;
                                dtpReminderDate.Checked = true;
                            }
                        }
                        else
                        {
                            dtpReminderDate.Checked = false;
                        }
                    }
                    else
                    {
                        txtSubject.Text = string.Empty;
                        lambEditor.DocumentText = string.Empty;
                        chkRememberMe.CheckState = CheckState.Unchecked;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "CasheMessage", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Commits the user's object choice and refilters the property combo by the chosen object's
        /// display text.
        /// </summary>
        private void cboObject_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string sObject = string.Empty;
            try
            {
                cboObject.SelectedIndex = cboObject.SelectedIndex;
                sObject = cboObject.Text;
                FilterCombo(sObject);
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Inserts the chosen field as a placeholder into the control last marked in oTextBox1. A
        /// marker named "txtMessage" means the editor: the entity-encoded form is inserted at its
        /// caret. Otherwise oTextBox1 is txtSubject, and "&lt;&lt;field&gt;&gt;" is spliced in at
        /// iPos. The placeholder entry does nothing, and with no marked target a message is shown.
        /// </summary>
        private void btnInsert_Click(object sender, EventArgs e)
        {
            try
            {
                string sText = string.Empty;
                string sText1 = string.Empty;
                string sText2 = string.Empty;
                string sText3 = string.Empty;
                int iLen = 0;

                if (cboProperties.Text != "<< Select from List >>")
                {
                    if (oTextBox1 != null)
                    {
                        if (oTextBox1.Name == "txtMessage")
                        {
                            if ((oTextBox1.Text.Length + sText.Length) > oTextBox1.MaxLength)
                                return;
                            sText = "&lt&lt" + cboProperties.Text + "&gt&gt";
                            lambEditor.InsertTextAtPosition(sText);
                        }
                        else
                        {
                            
                            // iPos is clamped to the text length. For "Hello" with iPos 9, the
                            // value becomes 5 and the placeholder is appended.
                            if (iPos < 0)
                            {
                                iPos = oTextBox1.Text.Length;
                            }

                            if (iPos >= oTextBox1.Text.Length)
                            {
                                iPos = oTextBox1.Text.Length;
                            }

                            // The text is split at iPos. For "Hello", iPos 2 and field Name, the
                            // pieces are "He" and "llo", the result is "He<<Name>>llo", and iPos
                            // moves to 10.
                            sText1 = oTextBox1.Text.Substring(0, iPos);
                            iLen = oTextBox1.Text.Length - iPos;
                            sText3 = oTextBox1.Text.Substring(iPos, iLen);

                            sText = "<<" + cboProperties.Text + ">>";
                            // The insertion is skipped entirely when the result would exceed the
                            // box's MaxLength.
                            if ((oTextBox1.Text.Length + sText.Length) > oTextBox1.MaxLength)
                                return;
                            sText2 = oTextBox1.Text;
                            oTextBox1.Text = sText2 + sText;

                            oTextBox1.Text = sText1 + sText + sText3;
                            iPos += sText.Length;
                        }
                    }
                    else
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_2843"), oTools.ApplicationName,
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            { 
                MessageBox.Show(ex.Message, oTools.ApplicationName,
                         MessageBoxButtons.OK,
                        MessageBoxIcon.Information); 
                
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnInsert_Click", this.Name, "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Order matters here. The stage fill binds the combos and runs their handlers. The object
        /// fill comes next. Only then is the server date read into dCurDate. CWEIManager.Initialise
        /// runs last with the module and form names, and its result is ignored.
        /// </summary>
        private void frmConfigureMail_Load(object sender, EventArgs e)
        {
            try
            {
                FillWFStageDetails();
                FillObjectDetails();
                string sDate = string.Empty;
                string sTime = string.Empty;
                int iRes = -1;

                // Until this call dCurDate holds its default value, so year checks made during the
                // fills compare against year 1.
                iRes = oTools.GetDate(ref sDate, ref sTime);
                DateTime.TryParse(sDate, out dCurDate);

                CWEIManager oCWEIMgr = null;
                Object oParent = null;
                oCWEIMgr = new CWEIManager(ref oTools);
                oParent = this;
                String sErr = String.Empty;

                if (oCWEIMgr.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oParent, ref sErr) != 1) { }
                   
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "frmConfigureMail_Load ", "frmConfigureMail", "Utilities");
                }
                catch
                {
                }
            }
        }

        private void txtContent_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Marks txtSubject as the insert target and records its caret position for
        /// btnInsert_Click.
        /// </summary>
        private void txtSubject_Click(object sender, EventArgs e)
        {
            try
            {
                iPos = txtSubject.SelectionStart;
                oTextBox1 = txtSubject;
                
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "txtSubject_Click ", "frmConfigureMail", "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Rebuilds the next-stage choices for the selected source stage and shows the mail of its
        /// first destination. Text and editor are cleared first, so a source without mail rows
        /// leaves them empty.
        /// </summary>
        private void cboCurrentStage_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int iSourceStageId = -2;
                int iDestinationStgeId = -2;
                DataTable oTableDestStg = new DataTable();

                // TryParse gives 0 when SelectedValue is not numeric, for example while the data
                // binding is still being set up; the handler then stops.
                int.TryParse(cboCurrentStage.SelectedValue.ToString(), out iSourceStageId);
                if (iSourceStageId == 0)
                    return;
                txtSubject.Text = string.Empty;
                lambEditor.DocumentText = string.Empty;
                oDtDestStage = new DataTable();
                cboResponse.Items.Clear();


                // RowFilter stays on table 1's shared default view after this call. 'MORE INFO'
                // rows are left out, because they share a destination with the REJECTED row of the
                // same link.
                oDsStageDtls.Tables[1].DefaultView.RowFilter = "SOURCE_STAGE_ID=" + iSourceStageId.ToString() + " and LINK_TEXT <>'MORE INFO'";
                oDtDestStage = oDsStageDtls.Tables[1].DefaultView.ToTable();

                DataTable distinctTable = new DataTable();

                // Distinct on the three columns yields one entry per destination, even when
                // several responses lead there.
                distinctTable = new DataView(oDtDestStage).ToTable(true, new string[] { "SOURCE_STAGE_ID", "DEST_STAGE_NAME", "DESTINATION_STAGE_ID" });
                oDtDestStage = distinctTable;

                // Binding cboNextStage raises cboNextStage_SelectedIndexChanged, which fills
                // cboResponse for the first destination.
                cboNextStage.DataSource = oDtDestStage;
                cboNextStage.DisplayMember = "DEST_STAGE_NAME";
                cboNextStage.ValueMember = "DESTINATION_STAGE_ID";

                // With no outgoing links, subject editing and insertion are disabled until another
                // source stage is chosen.
                if (oDtDestStage.Rows.Count > 0)
                {
                    txtSubject.Enabled = true;
                    btnInsert.Enabled = true;
                    int.TryParse(oDtDestStage.Rows[0]["DESTINATION_STAGE_ID"].ToString(), out iDestinationStgeId);

                    ShowMessage(iSourceStageId, iDestinationStgeId);
                }
                else
                {
                    txtSubject.Enabled = false;
                    btnInsert.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "cboCurrentStage_SelectedIndexChanged ", "frmConfigureMail", "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Fills cboResponse from the LINK_TYPE of the first row for this source and destination.
        /// Type 0 gives "OK", and type 1 gives "REJECTED" and "MORE INFO". Any other type leaves
        /// the list empty, and the later SelectedIndex assignment throws into the catch.
        /// </summary>
        private void cboNextStage_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int iSourceStageId = -2;
                int iDestinationStgeId = -2;

                DataTable oTableDestStg = new DataTable();
                int LinkType = 0;

                txtSubject.Text = string.Empty;
                lambEditor.DocumentText = string.Empty;
                cboResponse.Items.Clear();

                int.TryParse(cboCurrentStage.SelectedValue.ToString(), out iSourceStageId);
                int.TryParse(cboNextStage.SelectedValue.ToString(), out iDestinationStgeId);

                // Stage ids are numbers, so the filter needs no quotes around them.
                DataRow[] oRows = oDsStageDtls.Tables[1].Select(" DESTINATION_STAGE_ID=" + iDestinationStgeId.ToString() + " and SOURCE_STAGE_ID=" + iSourceStageId.ToString());

                if (oRows != null && oRows.Length > 0)
                {
                    int.TryParse(oRows[0]["LINK_TYPE"].ToString(), out LinkType);
                    if (LinkType == 0)
                    {
                        cboResponse.Items.Add("OK");
                    }
                    else if (LinkType == 1)
                    {
                        cboResponse.Items.Add("REJECTED");
                        cboResponse.Items.Add("MORE INFO");
                    }
                    // Selecting index 0 raises cboResponse_SelectedIndexChanged, which already
                    // calls ShowMessage for the first response.
                    cboResponse.SelectedIndex = 0;
                }
                ShowMessage(iSourceStageId, iDestinationStgeId);


            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "cboNextStage_SelectedIndexChanged ", "frmConfigureMail", "Utilities");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The caller then sees a DataSet with no tables in oDsMail. If that set is passed to a new
        /// dialog, FillWFStageDetails treats it as having no prior mail.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            oDsMailDtls = new DataSet();
            this.Close();
        }

        /// <summary>
        /// Apply shows its own messages; its return value does not affect the dialog here.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                Apply();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "cboNextStage_SelectedIndexChanged ", "frmConfigureMail", "Utilities");
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// If the subject or the body has text, Apply must return 1 or the dialog stays open. When
        /// both are empty Apply is skipped, and table 1 is returned as it stands. A copy is handed
        /// out, so later changes on the form do not reach the caller's set.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (oTools.CompileSQL(txtSubject.Text.Trim()) != string.Empty || oTools.CompileSQL(lambEditor.DocumentText.Trim()) != string.Empty)
                {
                    if (Apply() != 1)
                        return;
                }
                oDsStageDtls.AcceptChanges();
                oDsMail = new DataSet();
                oDsMail.Tables.Add(oDsStageDtls.Tables[1].Copy());
                this.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "cboNextStage_SelectedIndexChanged ", "frmConfigureMail", "Utilities");
                }
                catch
                {
                }
                
                
            }
        }

        /// <summary>
        /// Reloads the subject, body and reminder date for the newly chosen response on the current
        /// link.
        /// </summary>
        private void cboResponse_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int iSourceStageId = -2;
                int iDestinationStgeId = -2;


                int.TryParse(cboCurrentStage.SelectedValue.ToString(), out iSourceStageId);
                int.TryParse(cboNextStage.SelectedValue.ToString(), out iDestinationStgeId);

                ShowMessage(iSourceStageId, iDestinationStgeId);
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "cboNextStage_SelectedIndexChanged ", "frmConfigureMail", "Utilities");
                }
                catch
                {
                }
            }
        }

        private void dtpReminderDate_ValueChanged(object sender, EventArgs e)
        {
        }


        private void lblContent_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A detached TextBox named "txtMessage" marks the editor as the insert target for
        /// btnInsert_Click. Its Text copy is used only for the MaxLength check, and a TextBox's
        /// MaxLength defaults to 32767.
        /// </summary>
        private void lambEditor_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    oTextBox1 = new System.Windows.Forms.TextBox();
                    oTextBox1.Name = "txtMessage";
                    oTextBox1.Text = lambEditor.DocumentText.ToString();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message,
                        oTools.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " u");
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
            }
        }
        /// <summary>
        /// Re-creates the editor marker after validation, so oTextBox1 also points at the editor
        /// when focus leaves it.
        /// </summary>
        private void lambEditor_Validated(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    oTextBox1 = new System.Windows.Forms.TextBox();
                    oTextBox1.Name = "txtMessage";
                    oTextBox1.Text = lambEditor.DocumentText.ToString();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message,
                        oTools.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " u");
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
            }
        }
        #endregion
    }
}
