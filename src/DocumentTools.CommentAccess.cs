/*
 * Decides whether the current login may add client comments to a document or a task, and replaces
 * the file behind a document association. The comment checks run as a chain of gates. HasWorkFlow
 * and CurrUsrInActStage decide whether a workflow applies and whether the user sits in its active
 * stage. IsReleaseStage reads the current stage type, then a transmittal count query and an
 * AddClientComment security check decide the rest. A document with no workflow of its own falls
 * back to the task it is linked to, found through CheckCurrUserInTaskWorkFlow. Results mostly
 * travel as int codes, 1 for a decision or success and -1 for failure, with messages passed back
 * through ref error strings.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;
using WMsg;
using Shared;
using WBizLogics;
using Nucleus_GateWay;
using cDocument = Nucleus_GateWay.cDocument;
using DevExpress.XtraGrid;



namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Replaces the file of an existing association and then updates its purpose and
        /// description. An empty path opens a file picker, and cancelling it returns 1 with nothing
        /// changed, so 1 alone does not prove a replacement happened. Otherwise 1 means the upload,
        /// the core replace and the DOC_INFO_ASSO update all succeeded, and -1 means a check or
        /// step failed, with the reason in rsErr. All file checks run before anything is uploaded.
        /// </summary>
        public int Replace_Associated(String vsAssociatedFilePath, int iDocIdAsso, int iFileID, string sNewAssoPurpose, string sNewDesc, ref string rsErr)
        {
            int iSuccess = -1;
            int iReturn = -1;

            bool bReadOnly = false;

            String sNew_Tiltle = "";
            String sCurrentDate = "";
          

            string[] sSQL = new string[3];
            string[] liProgExe = new string[1];

            FileStream fRead = null;

            if (vsAssociatedFilePath.Trim().Equals(""))
            {
                OpenFileDialog oFileDialog = new OpenFileDialog();
                oFileDialog.RestoreDirectory = true;
                oFileDialog.CheckFileExists = true;
                oFileDialog.Multiselect = false;

                if (oFileDialog.ShowDialog() == DialogResult.Cancel)
                {
                    iReturn = 1;
                    return iReturn;
                }

                vsAssociatedFilePath = oFileDialog.FileName;
            }


            // The path is checked here even when it came from the dialog, because a
            // caller-supplied path skips the dialog and its CheckFileExists setting.
            if (!File.Exists(vsAssociatedFilePath))
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6996"), 2020108, true);
                return iReturn;
            }

            // IsReadOnly reports failure through its return value and the attribute through
            // bReadOnly. A failed check returns -1 with whatever rsErr it set.
            iSuccess = IsReadOnly(vsAssociatedFilePath, ref bReadOnly, ref rsErr);

            if (iSuccess != 1)
            {
                return iReturn;
            }

            if (bReadOnly)
            {
                rsErr = oTools.GetMessage("The file selected to add is 'ReadOnly' and you cannot add a 'ReadOnly' file to 'Wrench'.  Please change the 'ReadOnly' file property of the selected file and try again", 2020109, true);
                return iReturn;
            }

           
            sNew_Tiltle = Path.GetFileName(vsAssociatedFilePath);


            // Only the file name counts toward the 200-character limit, so a 201-character name is
            // rejected even when the folder part is short.
            if (sNew_Tiltle.Length > 200)
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_3832"), 702023, true);
                return iReturn;
            }
            try
            {
                // Opening the file proves it can be read and gives its length. A locked or
                // unreadable file is logged and reported with a general message.
                fRead = File.OpenRead(vsAssociatedFilePath);
            }
            catch (Exception ex)
            {
                rsErr = MsgManager.GetMessage("M_5845");
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "DocumentTools ", "","Document");
                }
                catch
                {
                }

                return iReturn;
            }
            // A file of length 0 is refused. The stream is closed on both branches because it is
            // opened only for these checks, and UploadFile is later given the path, not this
            // stream.
            if (fRead.Length == 0)
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_4562"), 702023, true);
                fRead.Close();
                return iReturn;
            }
            else
            {
                fRead.Close();
            }


            // The date is fetched and normalised to yyyy/MM/dd HH:mm in en-US form. A failure here
            // throws outside the try block below, so the exception reaches the caller instead of
            // being logged and turned into -1.
            iSuccess = oTools.GetDate(ref sCurrentDate, ref rsErr);
            if (iSuccess != 1)
            {
                throw new Exception(MsgManager.GetMessage("M_6009"));
            }
            sCurrentDate = Convert.ToDateTime(sCurrentDate).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
            try
            {
                cDocument oNucDocu = new cDocument(ref oTools);

                cFileManager oFile = new cFileManager(ref oTools);

                NucleusEnumerators.ReturnCode_Nucleus eSuccess = (NucleusEnumerators.ReturnCode_Nucleus)(-1);
                cUtilities oUtil = new cUtilities(ref oTools);

                DataRow oDocRow = null;
                DataSet rODS_Schema = new DataSet();
                string sTemp_URL = string.Empty;

                int iCustomerFileID = 0;

                // The upload hands back a temporary URL and a customer file id. The URL is carried
                // into the TEMP_FILE_URL column of the replace input below.
                iSuccess = oFile.UploadFile(vsAssociatedFilePath, ref sTemp_URL, ref iCustomerFileID, ref rsErr, 0, null);
                if (iSuccess < 1)
                {
                    return iReturn;
                }

                // GetSchemaReplace supplies the DataSet shape that Replace expects, and only its
                // INPUT_MAIN table is filled here.
                eSuccess = oNucDocu.GetSchemaReplace(ref rODS_Schema, ref rsErr);

                if (eSuccess == (NucleusEnumerators.ReturnCode_Nucleus)(-1))
                {
                    throw new Exception(rsErr);
                }

                //In order to use updator for replace of associatd file we need to fill up this process id and file id
                oDocRow = rODS_Schema.Tables["INPUT_MAIN"].NewRow();
                oDocRow["PROCESS_ID"] = 1;
                oDocRow["FILE_ID"] = iFileID; // need to udate the file id here this will force new file id has been generated inside core layer 
                oDocRow["TEMP_FILE_URL"] = sTemp_URL;
                // Name and extension come from the local path, so the stored file type keeps its
                // leading dot; for example, report.pdf gives .pdf.
                oDocRow["ORIGINAL_F_NAME"] = Path.GetFileName(vsAssociatedFilePath);
                oDocRow["FILE_TYPE"] = Path.GetExtension(vsAssociatedFilePath);
                oDocRow["SOURCE_LOCATION"] = vsAssociatedFilePath;
                oDocRow["FILE_COMPOSITION"] = 0;


                // AcceptChanges marks the added row as unchanged before the dataset is handed to
                // Replace.
                rODS_Schema.Tables["INPUT_MAIN"].Rows.Add(oDocRow);
                rODS_Schema.AcceptChanges();

                eSuccess = oNucDocu.Replace(ref rODS_Schema, ref rsErr);
                if (eSuccess == (NucleusEnumerators.ReturnCode_Nucleus)(-1))
                {
                    throw new Exception(rsErr);
                }

                // Purpose and description are free text and go through CompileSQL before being
                // placed in N'' Unicode literals, while the int association id is appended
                // directly. This update runs only after Replace succeeded, so a failed replace
                // leaves the old purpose and description in place.
                sSQL[0] = "UPDATE DOC_INFO_ASSO " +
                           " SET " +
                           " ASSOC_PURPOSE =  N'" + oTools.CompileSQL(sNewAssoPurpose) + "'" +
                           ", DESCRIPTION =  N'" + oTools.CompileSQL(sNewDesc) + "'" +
                           " WHERE DOC_ID_ASSO = " + iDocIdAsso;


                // A failed update returns -1 even though the file has already been replaced at
                // this point.
                iSuccess = oTools.ExecuteSQL(oTools.Native, sSQL, ref liProgExe, ref rsErr);
                if (iSuccess != 1)
                {
                    return iReturn;
                }


            }
            catch (Exception exp)
            {
                // Any exception from the upload through the update is logged and returned as -1,
                // with its message in rsErr.
                rsErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                return iReturn;
            }
            iReturn = 1;
            return iReturn;
        }

        /// <summary>
        /// Turns grid filtering on only for visible columns whose FieldName is also a column of the
        /// first table in oDsSource, and off for every other column of the focused view. For
        /// example, a hidden column bound to an existing field still has filtering switched off.
        /// Any exception, such as a focused view that is not a GridView or a dataset with no
        /// tables, is logged and swallowed. Columns handled before the exception keep their new
        /// settings.
        /// </summary>
        public void RemoveCoustomFilter(ref GridControl oGridControl, DataSet oDsSource)
        {
            try
            {
                foreach (DevExpress.XtraGrid.Columns.GridColumn oGridCol in ((DevExpress.XtraGrid.Views.Grid.GridView)oGridControl.FocusedView).Columns)
                {
                    if (oDsSource.Tables[0].Columns.Contains(oGridCol.FieldName) && oGridCol.Visible == true)
                    {
                        oGridCol.OptionsFilter.AllowAutoFilter = true;
                        oGridCol.OptionsFilter.AllowFilter = true;
                    }
                    else
                    {
                        oGridCol.OptionsFilter.AllowAutoFilter = false;
                        oGridCol.OptionsFilter.AllowFilter = false;
                    }
                }
            }
            catch (Exception exp)
            {
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }

            }
        }

        //Task 2116 Enable client comment based on transmittal
        public int CheckClientCommentAccess(int iDocID, string sObjectType, ref int iCommnetAccess, ref string srErr)
        {
            // Decides whether the current login may add a client comment to document iDocID. The
            // method returns 1 whenever it reaches a decision, including a denial, so callers must
            // read iCommnetAccess: 1 grants access, -1 denies it, and srErr holds the reason for a
            // denial. A return of -1 means an unexpected exception came before any decision. A
            // user at the release stage of the governing workflow is granted access without the
            // transmittal and security checks.
            int iReturn = -1;

            int iSucees = -1;
            int iWorkFlow = 0;
            string strErr = string.Empty;
            string[] oSqlString = null;
            DataSet oDsSucc = null, oDsSecurity = null;
            cSecurity oNucSec = null;
            NucleusEnumerators.ReturnCode_Nucleus eRetundCode = NucleusEnumerators.ReturnCode_Nucleus.Failure;
            NucleusEnumerators.SecurityAccess oSucessType = NucleusEnumerators.SecurityAccess.NONE;
            try
            {
                // Access starts denied, so every throw below leaves it at -1.
                iCommnetAccess = -1;
                bool bIsReleaseStage = false;
                bool bIsCurrUserActiveStage = false;
                bool bIsHasWF = false;
                int iTaskId = 0;

                // HasWorkFlow sets bIsHasWF. A result of 0 or less is turned into a denial that
                // carries its error text.
                iSucees = HasWorkFlow(iDocID, sObjectType, ref bIsHasWF, ref iWorkFlow, ref strErr);


                //If task or document has workflow we need to check current user is in activestage or relsease stage
                if (iSucees > 0)
                {
                    //check user is active user and It's a release stage
                    if (bIsHasWF)
                    {
                        // With its own workflow, the release-stage check runs only when the user
                        // is in the active stage. IsReleaseStage's return value is ignored, so a
                        // failed lookup leaves bIsReleaseStage false.
                        if (CurrUsrInActStage(iDocID, sObjectType, ref bIsCurrUserActiveStage, ref strErr) == 1)
                        {
                            if (bIsCurrUserActiveStage)
                                IsReleaseStage(iDocID, sObjectType, ref bIsReleaseStage, ref strErr);
                        }

                    }
                    //if doc or task is not added in WF then we need to check associated tasks is in workflow and current user is in active stage
                    else
                    {
                        // Without its own workflow, the document borrows the workflow of its
                        // linked task. The task id comes back in iTaskId, and the release check is
                        // run on that task as TSK.
                        iSucees = CheckCurrUserInTaskWorkFlow(iDocID, ref iTaskId, ref bIsHasWF, ref bIsCurrUserActiveStage, ref strErr);
                        if (iSucees == 1)
                        {
                            if (bIsCurrUserActiveStage)
                                IsReleaseStage(iTaskId, "TSK", ref bIsReleaseStage, ref strErr);
                        }
                    }
                }
                else
                {
                    // iReturn is set to 1 before throwing, so the catch block produces a denial
                    // rather than a failure code.
                    iReturn = 1;
                    throw (new Exception(strErr));
                }

                //if user is not in release stage then we need to check 
                if (!bIsReleaseStage)
                {
                    //First check transmittal released or not if not then no need to check security it will disable client comment
                    oSqlString = new string[1];
                    oDsSucc = new DataSet();
                    oDsSecurity = new DataSet();

                    // Counts transmittals of categories 1, 2 or 3 that list this document, and a
                    // count of 0 denies access before any security lookup. If the query fails or
                    // returns no row, this gate is passed and only the security check decides.
                    oSqlString[0] = "*,SELECT COUNT(*) AS CNT FROM TRANS_DOC_DET TDE INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TDE.TRANS_ID "
                                     + " WHERE IDOC_ID=" + iDocID + " AND (TM.TRANS_CATEGORY = 1 OR TM.TRANS_CATEGORY = 2 OR TM.TRANS_CATEGORY = 3)";


                    iSucees = oTools.GetData(oTools.Native, oSqlString, ref oDsSucc, ref strErr);
                    if (iSucees == 1)
                    {
                        if (oDsSucc != null && oDsSucc.Tables.Count > 0 && oDsSucc.Tables[0].Rows.Count > 0)
                        {
                            int iCount = 0;
                            int.TryParse(oDsSucc.Tables[0].Rows[0]["CNT"].ToString(), out iCount);
                            if (iCount == 0)
                            {
                                iReturn = 1;
                                throw (new Exception(MsgManager.GetMessage("M_17289")));
                            }
                        }
                    }

                    //If transmittal released we need to check current user has Client Comment Access
                    if (oNucSec == null)
                        oNucSec = new cSecurity(ref oTools);

                    // The rights check is for AddClientComment on this document and the current
                    // LoginName. A non-Success code or an access of NONE denies, with the security
                    // layer's message in srErr.
                    eRetundCode = oNucSec.CheckSecurity<NucleusEnumerators.Document.Security>(iDocID, NucleusEnumerators.Nucleus_Objects.Document,
                        NucleusEnumerators.Document.Security.AddClientComment, oTools.LoginName, ref oSucessType, ref strErr);


                    if (eRetundCode != NucleusEnumerators.ReturnCode_Nucleus.Success || oSucessType == NucleusEnumerators.SecurityAccess.NONE)
                    {
                        iReturn = 1;
                        throw (new Exception(strErr));
                    }
                }
                iReturn = 1;
                iCommnetAccess = 1;

            }
            catch (Exception exp)
            {
                srErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }
            finally
            {
                oSqlString = null;
                oDsSucc = null;
                oDsSecurity = null;
                oSqlString = null;
            }

            return iReturn;

        }


        public int CheckCurrUserInTaskWorkFlow(int viDocID, ref int riTaskId, ref bool bHasWF, ref bool bUserInActvieStage, ref string rsErr)
        {
            // Finds the task a document is linked to, then reports whether that task has a
            // workflow and whether the current user is in its active stage. Only the first
            // ALRARO_OBJECTS row for the document is used. Every normal outcome returns 1,
            // including no link or a blank TASK_ID, where nothing is set. It returns -1 when a
            // query or helper fails. The flags are written only by HasWorkFlow and
            // CurrUsrInActStage and are otherwise left as passed in.
            int iReturn = -1;
            int iHasWF = 0;
            int iSuccess = -1;

            int iLinkType = 0;
            string[] sSQL = new string[1];
            DataSet ods = new DataSet();

            try
            {
                sSQL[0] = "*, " + "SELECT TASK_ID,LINK_TYPE FROM ALRARO_OBJECTS WHERE OBJECT_TYPE=" + (int)NucleusEnumerators.StampObject_Type.Document + " AND OBJECT_ID = " + viDocID;
                iSuccess = oTools.GetData(oTools.Native, sSQL, ref ods, ref rsErr);
                if (iSuccess != 1)
                {
                    return iReturn;
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document");
                }
                catch
                {
                }
                return iReturn;
            }

            // A missing result table sets an error message and falls through to return -1.
            if (ods == null || ods.Tables.Count == 0)
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6106"), 700137, true);
            }
            else
            {
                // No ALRARO link or a blank TASK_ID is a normal case: returns 1 with no task id and
                // no active-stage flag.
                if (ods.Tables[0].Rows.Count == 0 || ods.Tables[0].Rows[0]["TASK_ID"].ToString().Trim().Equals(""))
                {
                    iReturn = 1;
                    return iReturn;
                }

                // riTaskId is set before the link type is examined, so a reference link still
                // hands the task id back. A non-numeric TASK_ID or LINK_TYPE throws here, outside
                // both try blocks, and the exception reaches the caller.
                riTaskId = Convert.ToInt32(ods.Tables[0].Rows[0]["TASK_ID"].ToString());

                iLinkType = Convert.ToInt32(ods.Tables[0].Rows[0]["LINK_TYPE"].ToString());

                try
                {
                    // A reference link ends the check with 1 and no workflow flags, so the caller
                    // treats the document as outside any task workflow.
                    if (iLinkType == (Int32)NucleusEnumerators.Document.DocumentLinkType.ReferenceLink)
                    {
                        iSuccess = 1;
                        return iSuccess;
                    }
                    // The task's own workflow decides the flags. If bHasWF comes back false or
                    // iHasWF is 1, the method returns 1 before the active-stage lookup and leaves
                    // bUserInActvieStage as passed in.
                    iSuccess = HasWorkFlow(riTaskId, "TSK", ref bHasWF, ref iHasWF, ref rsErr);
                    if (iSuccess <= 0)
                    {
                        return iReturn;
                    }
                    else
                    {
                        //work flow not awailable
                        if (!bHasWF)
                        {
                            iReturn = 1;
                            return iReturn;
                        }

                        if (iHasWF == 1)
                        {
                            iReturn = 1;
                            return iReturn;
                        }

                        iSuccess = CurrUsrInActStage(riTaskId, "TSK", ref bUserInActvieStage, ref rsErr);
                        if (iSuccess <= 0)
                        {
                            //Failure
                            return iReturn;
                        }
                    }

                }
                catch (Exception e)
                {
                    rsErr = e.Message;
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document");
                    }
                    catch
                    {
                    }
                    return iReturn;
                }
                iReturn = 1;
            }
            return iReturn;
        }

        private int IsReleaseStage(int iObjectID, string sObject, ref bool bReleaseStage, ref string sErr)
        {
            // Reports whether the workflow run of a DOC or TSK object currently sits at a stage
            // whose STAGE_TYPE is 3. It joins the run to its routing history rows with STATUS=0
            // and to the team stage those rows were sent to, then reads only the first row. The
            // flag is set to true only on a 3, other stage types leave it as the caller passed it,
            // and a failed or empty query forces it false. The method returns 1 in all these cases
            // and -1 only when an exception is caught.
            string[] sSQL = new string[1];
            string[] sqlStatements = new string[1];
            StringBuilder sbWfSQL;
            DataSet dsUserID = new DataSet();
            DataSet ods;
            int iresult = 0;
            WSecurity.Tools oSecTools = new WSecurity.Tools(ref oTools);
            ALRAROPublicTools oALRAROTools = new ALRAROPublicTools(ref oTools);
            int iReturn = 0;


            try
            {
                //WORKFLOW CONDITIONS.

                sbWfSQL = new StringBuilder();

                // The DOC and TSK branches differ only in the OBJECT_TYPE literal.
                if (sObject == "DOC")
                {
                    sbWfSQL.Append("*,SELECT WTSD.STAGE_TYPE FROM WF_RUN WR ");
                    sbWfSQL.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID=WR.RUN_ID AND RH.STATUS=0 ");
                    sbWfSQL.Append(" INNER JOIN WF_TEAM_STAGE_DET WTSD ON WTSD.WF_TEAM_ID=WR.WF_TEAM_ID ");
                    sbWfSQL.Append(" AND WTSD.STAGE_ID=RH.SENT_TO_STAGE_ID ");
                    sbWfSQL.Append(" WHERE WR.OBJECT_TYPE='DOC' AND WR.OBJECT_ID=" + iObjectID);
                }

                if (sObject == "TSK")
                {
                    sbWfSQL.Append("*,SELECT WTSD.STAGE_TYPE FROM WF_RUN WR ");
                    sbWfSQL.Append(" INNER JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID=WR.RUN_ID AND RH.STATUS=0 ");
                    sbWfSQL.Append(" INNER JOIN WF_TEAM_STAGE_DET WTSD ON WTSD.WF_TEAM_ID=WR.WF_TEAM_ID ");
                    sbWfSQL.Append(" AND WTSD.STAGE_ID=RH.SENT_TO_STAGE_ID ");
                    sbWfSQL.Append(" WHERE WR.OBJECT_TYPE='TSK' AND WR.OBJECT_ID=" + iObjectID);
                }

                sSQL[0] = sbWfSQL.ToString();
                ods = new DataSet();
                iresult = oTools.GetData(oTools.Native, sSQL, ref ods, ref sErr);

                if (iresult != 1)
                {
                    bReleaseStage = false;
                }

                if (ods == null || ods.Tables.Count == 0 || ods.Tables[0].Rows.Count == 0)
                {
                    bReleaseStage = false;
                }


                if (ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                {
                    int iStage = 0;
                    // TryParse leaves iStage at 0 for a null or non-numeric value, which never
                    // counts as release.
                    int.TryParse(ods.Tables[0].Rows[0]["STAGE_TYPE"].ToString(), out iStage);

                    if (iStage == 3)
                        bReleaseStage = true;
                }
                return 1;

            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
                sErr = e.Message;
                return -1;
            }
            finally
            {
            }


        }

        /// <summary>
        /// To check current task is unguided type
        /// </summary>
        /// <param name="iGUIDED_UNGUIDED"></param>
        /// <param name="iTaskId"></param>
        /// <param name="bCanUpdateStatus"></param>
        private int CheckUnguidedTaskInTransSatge(int iGUIDED_UNGUIDED, int iTaskId, ref bool bCanUpdateStatus)
        {
            // Looks up the latest stage status of an unguided task's workflow and clears
            // bCanUpdateStatus when that stage type is NOT_SEND_FOR_REVIEW. Rows are sorted by
            // ROUTING_ID descending, so the first row is the most recent routing. The flag is only
            // ever cleared, never set to true. The method returns 1 after a successful query, 0
            // when the task is not unguided, iTaskId is 0 or less, or the query fails, and -1 on
            // an exception, whose message is not kept.
            int iReturn = 0;
            int iSuccess = -1;
            string[] sSQL = new string[1];
            DataSet ods = new DataSet();
            string strErr = string.Empty;

            try
            {
                if (iGUIDED_UNGUIDED == (Int32)NucleusEnumerators.Task.TaskControlType.UnGuided && iTaskId > 0)
                {

                    sSQL[0] = "*," +
                          "SELECT WRSS.STAGE_TYPE " +
                          " FROM WF_RUN WR " +
                          " INNER JOIN WF_RUN_ROUTING_HISTORY RH " +
                          " ON RH.RUN_ID=WR.RUN_ID " +
                          " AND RH.STATUS=0  " +
                          " INNER JOIN WF_TEAM_STAGE_DET WTSD ON WTSD.WF_TEAM_ID=WR.WF_TEAM_ID " +
                          " INNER JOIN WF_RUN_STAGE_STATUS WRSS ON WRSS.ROUTING_ID= RH.ROUTING_ID " +
                          " AND WTSD.STAGE_ID=RH.SENT_TO_STAGE_ID " +
                          " WHERE WR.OBJECT_TYPE='TSK' " +
                          " AND WR.OBJECT_ID= " + iTaskId + "   ORDER BY WRSS.ROUTING_ID DESC ";


                    iSuccess = oTools.GetData(oTools.Native, sSQL, ref ods, ref strErr);
                    if (iSuccess == 1)
                    {
                        if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                        {
                            int iStage = 0;
                            int.TryParse(ods.Tables[0].Rows[0]["STAGE_TYPE"].ToString(), out iStage);
                            if (iStage == (Int32)NucleusEnumerators.StageType.NOT_SEND_FOR_REVIEW)
                            {
                                // transmittal type should not validate when rejection to anystage
                                bCanUpdateStatus = false;
                            }
                        }

                        //Success
                        iReturn = 1;
                    }
                }
            }
            catch (Exception)
            {
                iReturn = -1;
            }

            return iReturn;
        }

        public int GetAutoAttachSpector(int iDoc_id, int iRev_no, int iVer_No,
            ref DataSet oDsSpectors, ref string rsErr)
        {
            // Loads the auto-attached spec associations of one document revision and version into
            // oDsSpectors. Each row holds the association id and version, original file name, file
            // id and internal revision. A link whose LINK_OBJECT_TYPE is null counts as a document
            // link through ISNULL. The method returns 1 only when at least one row comes back; no
            // rows, a failed query or an exception all give -1. oDsSpectors is replaced by a new
            // DataSet before the query runs.
            int iRetVal = -1;
            string[] sSQL = null;
            string strErr = string.Empty;
            StringBuilder sbQuery = null;
            int iSuccess = -1;
            try
            {
                sbQuery = new StringBuilder();
                sbQuery.Append("*, " + "SELECT DOC_ID_ASSO,ASSO_VER_NO,FILE_INDEX.ORIGINAL_F_NAME,DOC_INFO_ASSO.FILE_ID,ASSO_INT_REV_NO");
                sbQuery.Append(" FROM DOC_INFO_ASSO ");
                sbQuery.Append(" INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID= DOC_INFO_ASSO.FILE_ID");
                sbQuery.Append(" Where LINK_OBJECT_ID=" + iDoc_id);
                sbQuery.Append(" and ASSOCIATION_TYPE=" + (Int32)NucleusEnumerators.Document.DocumentAssociationType.Spec);
                sbQuery.Append(" AND ISNULL(LINK_OBJECT_TYPE," + (Int32)NucleusEnumerators.StampObject_Type.Document + ")= N'" + (Int32)NucleusEnumerators.StampObject_Type.Document + "' AND LINK_OBJECT_INT_REV_NO =" + iRev_no);
                sbQuery.Append(" AND LINK_OBJECT_VER_NO= " + iVer_No + " AND AUTO_ATTACH=1");
                sSQL = new string[1];
                oDsSpectors = new DataSet();
                sSQL[0] = sbQuery.ToString();
                iSuccess = oTools.GetData(oTools.Native, sSQL, ref oDsSpectors, ref strErr);
                if (iSuccess == 1)
                {
                    if (oDsSpectors != null && oDsSpectors.Tables.Count > 0 && oDsSpectors.Tables[0].Rows.Count > 0)
                        iRetVal = 1;
                    else
                        iRetVal = -1;
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, " ", "DocumentTools", " Document");
                }
                catch
                {
                }
            }
            finally
            {
                sSQL = null;
                sbQuery = null;
            }
            return iRetVal;
        }


        public int CheckClientCommentAccessTasks(int iTaskID, ref int iCommnetAccess, ref int iApprovalStatuscode, int iIsExternalStage, DataSet oDsSecurity, ref string srErr)
        {
            // Task counterpart of CheckClientCommentAccess, checking the documents in a
            // caller-supplied security DataSet instead of a single document id. Besides
            // iCommnetAccess, it sets iApprovalStatuscode to 1 when the task is at its release
            // stage. It does the same when AddResponseForAllTasks passes after a successful
            // active-stage lookup. Return values follow the same rule: 1 for any grant or denial
            // and -1 only for an unexpected exception.
            int iReturn = -1;
            int iSucees = -1;
            int iWorkFlow = 0;
            string strErr = string.Empty;
            string[] oSqlString = null;
            DataSet oDsSucc = null;
            
            try
            {
                iCommnetAccess = -1;
                iApprovalStatuscode = -1;
                bool bIsReleaseStage = false;
                bool bIsCurrUserActiveStage = false;
                bool bIsHasWF = false;
                int iTaskId = 0;

                iSucees = HasWorkFlow(iTaskID, "TSK", ref bIsHasWF, ref iWorkFlow, ref strErr);

                //If task or document has workflow we need to check current user is in activestage or relsease stage
                if (iSucees > 0)
                {
                    //check user is active user and It's a release stage
                    if (bIsHasWF)
                    {
                        if (CurrUsrInActStage(iTaskID, "TSK", ref bIsCurrUserActiveStage, ref strErr) == 1)
                        {
                            if (bIsCurrUserActiveStage)
                                IsReleaseStage(iTaskID, "TSK", ref bIsReleaseStage, ref strErr);

                            // The CSecurity instance is kept on the oCsecurity field and created
                            // only on first use, so later calls on this instance reuse it.
                            if (oCsecurity == null)
                                oCsecurity = new WSecurity.CSecurity(ref oTools);
                            bool bResult = false;
                            bResult = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Task, ref oDsSecurity,  oTools.LoginName, WSecurity.CSecurity.SecurityAccess.AddResponseForAllTasks);

                            if (bResult)
                                iApprovalStatuscode = 1;
                        }
                    }

                    if (bIsReleaseStage)
                        iApprovalStatuscode = 1;

                }
                else
                {
                    iReturn = 1;
                    throw (new Exception(strErr));
                }

                //if user is not in release stage then we need to check 
                if (!bIsReleaseStage && !(iIsExternalStage == 1))
                {
                    //First check transmittal released or not if not then no need to check security it will disable client comment
                    oSqlString = new string[1];
                    oDsSucc = new DataSet();

                    // Counts TRANS_QUEUE rows for this task with the TransmittalAccepted status,
                    // and zero denies with a fixed message. A failed query or missing row lets the
                    // check move on to security.
                    oSqlString[0] = "*,SELECT COUNT(*) AS CNT FROM TRANS_QUEUE"
                                   + " WHERE OBJECT_ID=" + iTaskID + " AND STATUS=" + (Int32)NucleusEnumerators.Transmittal.TransmittalQueueStatus.TransmittalAccepted;


                    iSucees = oTools.GetData(oTools.Native, oSqlString, ref oDsSucc, ref strErr);
                    if (iSucees == 1)
                    {
                        if (oDsSucc != null && oDsSucc.Tables.Count > 0 && oDsSucc.Tables[0].Rows.Count > 0)
                        {
                            int iCount = 0;
                            int.TryParse(oDsSucc.Tables[0].Rows[0]["CNT"].ToString(), out iCount);
                            if (iCount == 0)
                            {
                                iReturn = 1;
                                throw (new Exception("Cannot add client comment . There is no transmittal  released for this document."));
                            }
                        }
                    }

                    NucleusEnumerators.SecurityAccess eSecurityAccess = NucleusEnumerators.SecurityAccess.NONE;

                    // Every document listed in oDsSecurity must grant AddClientComment, and the
                    // first refusal or error denies access with its message.
                    NucleusEnumerators.ReturnCode_Nucleus eSuccess = CheckDocBulkSecurity(oDsSecurity, ref eSecurityAccess, NucleusEnumerators.Document.Security.AddClientComment, ref strErr);
                    if (eSuccess != NucleusEnumerators.ReturnCode_Nucleus.Success || eSecurityAccess == NucleusEnumerators.SecurityAccess.NONE)
                    {
                        iReturn = 1;
                        throw (new Exception(strErr));
                    }

                }
                iReturn = 1;
                iCommnetAccess = 1;
                


            }
            catch (Exception exp)
            {
                srErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }
            finally
            {
                oSqlString = null;
                oDsSucc = null;
                oDsSecurity = null;
                oSqlString = null;
            }

            return iReturn;

        }


        public NucleusEnumerators.ReturnCode_Nucleus CheckDocBulkSecurity(DataSet oDsSecurity, ref NucleusEnumerators.SecurityAccess eSecurityAccess,
            NucleusEnumerators.Document.Security rtSecurityType, ref string sErr)
        {
            // Checks one document right for the current login against every OBJECT_ID in the first
            // table of oDsSecurity and stops at the first non-Success code or access of NONE. The
            // returned code and eSecurityAccess belong to the last document checked, so Success
            // with an access other than NONE means each parsed id passed. Empty or non-numeric ids
            // are skipped; for example, ids 5, x and 7 check only 5 and 7. The method returns
            // Failure when no check runs: a null or empty dataset, no OBJECT_ID column, or no
            // integer ids.
            int iDocID = -1;

            NucleusEnumerators.ReturnCode_Nucleus eSuccess = NucleusEnumerators.ReturnCode_Nucleus.Failure;
            try
            {
                if (oDsSecurity != null && oDsSecurity.Tables.Count > 0 && oDsSecurity.Tables[0].Rows.Count > 0)
                {
                    //Check data set has Object_Id column or not
                    if (oDsSecurity.Tables[0].Columns.Contains("OBJECT_ID"))
                    {
                        // The cSecurity instance is cached on oNucSecurity and created only when
                        // there is at least one row to check.
                        if (oNucSecurity == null)
                            oNucSecurity = new cSecurity(ref oTools);

                        for (int iCount = 0; iCount < oDsSecurity.Tables[0].Rows.Count; iCount++)
                        {
                            if (Convert.ToString(oDsSecurity.Tables[0].Rows[iCount]["OBJECT_ID"]).Length > 0)
                            {
                                if (Int32.TryParse(Convert.ToString(oDsSecurity.Tables[0].Rows[iCount]["OBJECT_ID"]), out iDocID))
                                {
                                    eSuccess = oNucSecurity.CheckSecurity(iDocID, NucleusEnumerators.Nucleus_Objects.Document,
                                        rtSecurityType, oTools.LoginName, ref eSecurityAccess, ref sErr);
                                    if (eSuccess != NucleusEnumerators.ReturnCode_Nucleus.Success || eSecurityAccess == NucleusEnumerators.SecurityAccess.NONE)
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // An exception forces Failure and returns its message in sErr.
                eSuccess = NucleusEnumerators.ReturnCode_Nucleus.Failure;
                sErr = exp.Message;
            }

            return eSuccess;
        }
    }
}
