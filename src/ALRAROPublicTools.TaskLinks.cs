/*
 * Releases, links and validates the objects attached to a task. Every query goes through oTools,
 * and results travel as DataSets. ReleaseLinkedObjects runs all of its checks first. Only then
 * does it approve parts, BOMs and documents inside one database transaction. The link and de-link
 * methods add rows to a schema returned by GetSchema_Task and pass it to ManageTask.
 * ValidateTaskRelation finds the task behind each object, gathers constraint warnings, and lets
 * Prompt decide whether to go on, using a stored answer for the current login when one exists.
 * Outcomes come back as int codes plus a ref error string, and exceptions are caught inside each
 * method.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using WBizLogics;
using CEnum = WBizLogics.CEnum;
using Nucleus_GateWay;

using WMsg;

using Microsoft.Win32;
using System.Management;

namespace Utilities
{
    public partial class ALRAROPublicTools
    {
        /// <summary>
        /// Get config alraro setting AllowStartWFWithoutScheduling
        /// </summary>
        /// <returns></returns>
        public int AllowStartWFWithoutScheduling()
        {
            string[] sQry = new string[1];
            string sErr = string.Empty;
            System.Data.DataSet oDs = new System.Data.DataSet();

            int iResult = 0;
            int iReturn = -1;
            try
            {
                // The result depends only on whether a row comes back; the GetData return code is
                // not checked.
                sQry[0] = "*, SELECT ALLOW_START_WF_WITHOUT_SCHEDULING " +
                            " FROM CONFIG_ALRARO";
                iReturn = oTools.GetData(oTools.Native, sQry, ref oDs, ref sErr);
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    // int.TryParse writes 0 when it fails, so a null or non-numeric setting gives
                    // 0 and a stored "1" gives 1.
                    int.TryParse(oDs.Tables[0].Rows[0]["ALLOW_START_WF_WITHOUT_SCHEDULING"].ToString(), out iResult);
                }
                return iResult;
            }
            catch (Exception ex)
            {
                // On an exception this returns whatever iResult holds, which is 0 unless a value
                // was already parsed.
                return iResult;
            }
        }



        /// <summary>
        /// Returns Success or Falied and puts the failure message in rsErr. Every check (checkouts,
        /// data loads, open action items) runs before the transaction starts, so a failed check
        /// changes no data.
        /// </summary>
        public int ReleaseLinkedObjects(int viTaskID, ref string rsErr)
        {
            int iReturn = -1;
            int iDocCount = 0;
            int iCheckoutCount = 0;
            int iTransaction = -1;
            string[] sQry = new string[1];
            string[] sIN = new string[1];
            System.Data.DataSet oDsTaskDocuments = new System.Data.DataSet();
            System.Data.DataSet oDsDocumentsOnly = new System.Data.DataSet();
            System.Data.DataSet oDsParts = new System.Data.DataSet();
            System.Data.DataSet oDsBomDocuments = new System.Data.DataSet();
            System.Data.DataSet oDsPartsDocuments = new System.Data.DataSet();
            System.Data.DataSet oDsActionItems = new System.Data.DataSet();

            try
            {
                #region Validate if all are available to release

                /// <summary>
                /// Check if any checkout is there
                /// </summary>
                iReturn = IS_CheckedOut(viTaskID, ref iCheckoutCount, ref rsErr);

                // IS_CheckedOut is tested against Success, but the Get_Task* helpers below signal
                // failure with -1.
                if (iReturn != (int)Shared.NucleusEnumerators.ReturnCode.Success)
                    throw new Exception(rsErr);
                if (iCheckoutCount == 1)
                    throw new Exception("Some documents are checked out");

                /// <summary>
                /// Get all the documents related to the task
                /// </summary>
                iReturn = Get_TaskDocuments(viTaskID, 0, ref oDsDocumentsOnly, ref rsErr);

                if (iReturn == -1)
                {
                    throw new Exception(rsErr);
                }

                /// <summary>
                /// Get all the BOM and Parts from linked Task
                /// </summary>
                System.Data.DataSet oBOMParentPartParts = new System.Data.DataSet();
                // Fills two DataSets: the BOM documents, and oBOMParentPartParts. The second one
                // feeds both the parts-documents lookup and the release of parent parts further
                // down.
                iReturn = Get_TaskBOMs(viTaskID, 0, ref oDsBomDocuments, ref oBOMParentPartParts, ref rsErr);
                if (iReturn == -1)
                {
                    throw new Exception(rsErr);
                }

                iReturn = Get_TaskParts(viTaskID, 0, ref oDsParts, ref rsErr);
                if (iReturn == -1)
                {
                    throw new Exception(rsErr);
                }

                // Fetches the documents of the BOM parent parts, not of the task's directly linked
                // parts.
                iReturn = Get_TaskPartsDocuments(oBOMParentPartParts, 0, ref oDsPartsDocuments, ref rsErr);

                if (iReturn == -1)
                {
                    throw new Exception(rsErr);
                }


                // Merge joins tables that share a name, so the parent-part documents are approved
                // in the same Approve call as the task documents. The count and approval below
                // look only at Tables[0].
                oDsDocumentsOnly.Merge(oDsPartsDocuments);

                /// <summary>
                /// Query to verify if any action items are there and not closed even if closure by e signature is not set
                /// Only if the closure mode is set as optional or mandatory in the config alraro setting
                /// </summary>
                sQry[0] = "*, SELECT COUNT(*)" +
                            " FROM ALRARO_OBJECTS WO" +
                                " INNER JOIN MOM_DETAILS MD ON WO.OBJECT_ID=MD.ITEM_ID " +
                            " WHERE MD.STATUS=0" +
                                " AND (WO.PROGRESS_AND_CLOSURE=1 OR WO.PROGRESS_AND_CLOSURE=2)" +
                                " AND WO.TASK_ID =" + viTaskID.ToString();

                // The query counts MOM_DETAILS rows with STATUS 0 on task objects whose
                // PROGRESS_AND_CLOSURE is 1 or 2. For example, three such rows block the release.
                iReturn = oTools.GetData(oTools.Native, sQry, ref oDsActionItems, ref rsErr);
                if (iReturn != (int)Shared.NucleusEnumerators.ReturnCode.Success)
                {
                    throw new Exception(rsErr);
                }

                if (oDsActionItems != null && oDsActionItems.Tables.Count > 0 && oDsActionItems.Tables[0].Rows.Count > 0)
                {
                    // iReturn is reused to hold the count. A non-numeric result parses to 0 and
                    // lets the release go on.
                    int.TryParse(oDsActionItems.Tables[0].Rows[0][0].ToString(), out iReturn);
                    if (iReturn > 0)
                        throw new Exception("Some of the action items attached to the task is not complete.");
                }


                #endregion

                #region Release


                // "B" begins the transaction. A result of 1 is what later triggers the commit
                // ("C") here and the rollback ("R") in the finally block.
                iTransaction = oTools.DBTransaction("B", ref rsErr);
                if (iTransaction == -1)
                    throw new Exception("Server transaction could not be started.\n\n" + rsErr);


                #region Parts

                if (oDsParts != null && oDsParts.Tables.Count > 0 && oDsParts.Tables[0].Rows.Count > 0)
                {
                    /// <summary>
                    /// Approave and Release Parts
                    /// </summary>
                    PartTools oPartTools = new PartTools(ref oTools);
                    System.Data.DataSet oDsPartResults = new System.Data.DataSet();
                    // Parts linked directly to the task are released with the flag false.
                    if (oPartTools.ApproveAndReleasePart(oDsParts, false, ref oDsPartResults, ref rsErr) != CEnum.ReturnCodes.Success)
                    {
                        throw new Exception(rsErr);
                    }

                }

                // Parent parts are released only when the BOM query returned a PART_ID column.
                // They are released with the flag true.
                if (oBOMParentPartParts != null && oBOMParentPartParts.Tables.Count > 0 && oBOMParentPartParts.Tables[0].Rows.Count > 0
                    && oBOMParentPartParts.Tables[0].Columns.Contains("PART_ID"))
                {

                    /// <summary>
                    /// Approave and Release parent Parts
                    /// </summary>
                    PartTools oPartTools = new PartTools(ref oTools);
                    System.Data.DataSet oDsPartResults = new System.Data.DataSet();
                    if (oPartTools.ApproveAndReleasePart(oBOMParentPartParts, true, ref oDsPartResults, ref rsErr) != CEnum.ReturnCodes.Success)
                    {
                        throw new Exception(rsErr);
                    }


                }

                #endregion

                #region BOMS
              

                if (oDsBomDocuments != null && oDsBomDocuments.Tables.Count > 0 && oDsBomDocuments.Tables[0].Rows.Count > 0)
                {
                    // BOMs are released after parts, inside the same transaction, so a BOM failure
                    // rolls back the part releases too.
                    if (CompleteAndReleaseBOM(oDsBomDocuments, ref rsErr) != (int)CEnum.ReturnCodes.Success)
                    {
                        throw new Exception(rsErr);
                    }
                    
                }
                #endregion

                #region Documents
                // Documents are approved only when the iReviseReleasePurpose field equals Release.
                // For any other purpose, parts and BOMs are still released.
                if (iReviseReleasePurpose == Shared.Enumerators.Document.TaskOperationPurpose.Release)
                {
                    if (oDsDocumentsOnly != null && oDsDocumentsOnly.Tables.Count > 0 && oDsDocumentsOnly.Tables[0].Rows.Count > 0)
                    {
                        iDocCount = oDsDocumentsOnly.Tables[0].Rows.Count;
                        /// <summary>
                        /// Approve the Documents
                        /// </summary>
                         DocumentTools oDocumentTools = new DocumentTools(ref oTools);
                        iReturn = oDocumentTools.Approve(ref oDsDocumentsOnly, ref rsErr);

                        if (iReturn != (int)CEnum.ReturnCodes.Success)
                        {
                            throw new Exception("Failed to approve documents within the task.\r\n"
                                + rsErr);
                        }

                    }
                }
                
                #endregion

                // A commit result other than 1 throws, which sends control to the catch and then
                // to the rollback in finally.
                if (iTransaction == 1)
                {
                    iReturn = oTools.DBTransaction("C", ref rsErr);
                    if (iReturn != 1)
                        throw new Exception(rsErr);
                }
                #endregion

                return (int)Shared.NucleusEnumerators.ReturnCode.Success;

            }
            catch (Exception ex)
            {
                // The short message goes back to the caller and the full exception goes to the
                // log. A failure while logging is swallowed so Falied is still returned.
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "ALRAROPublicTools", "Utilities");
                }
                catch { }
                return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
            }
            finally
            {
                /// <summary>
                /// Database transaction
                /// </summary>
                if (iTransaction == 1)
                    oTools.DBTransaction("R", ref rsErr);
            }
        }
        #region link to Task

        /// <summary>
        /// Sends one ManageTask request that holds an INPUT_MAIN row for the task and an
        /// ATTACH_CORRESPONDENCE row for the correspondence. Both rows use PROCESS_ID 1. If the
        /// schema has no ATTACH_CORRESPONDENCE table, only the INPUT_MAIN row is sent and the call
        /// can still report Success.
        /// </summary>
        public int LinkCorrespondenceToTask(Int32 iTaskID, Int32 iCorrespondenceId, String sGroupCaption, ref String rsErr)
        {
            cWorkBreakdownStructure oWorkBreakdownStructure = new cWorkBreakdownStructure(ref oTools);
            System.Data.DataSet oDataset = new System.Data.DataSet();
            Shared.NucleusEnumerators.ReturnCode_Nucleus eReturnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed;
            System.Data.DataRow oDataRow;
            try
            {
                eReturnCode = oWorkBreakdownStructure.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.Manage, ref oDataset, ref rsErr);
                // rsErr is left as GetSchema_Task set it.
                if (eReturnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
                
                if (oDataset == null || oDataset.Tables.Count == 0)
                {
                    rsErr = "Failed to get schema for linking correspondence";
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
                }

                // A schema without an INPUT_MAIN table makes this indexer return null, and NewRow
                // then throws into the catch.
                oDataRow = oDataset.Tables["INPUT_MAIN"].NewRow();
                oDataRow["PROCESS_ID"] = 1;
                oDataRow["TASK_ID"] = iTaskID;
                oDataset.Tables["INPUT_MAIN"].Rows.Add(oDataRow);
                // AcceptChanges marks the added rows as Unchanged before the DataSet is passed to
                // ManageTask.
                oDataset.AcceptChanges();

                if (oDataset.Tables.Contains("ATTACH_CORRESPONDENCE"))
                {
                    oDataRow = null;
                    oDataRow = oDataset.Tables["ATTACH_CORRESPONDENCE"].NewRow();
                    oDataRow["PROCESS_ID"] = 1;
                    oDataRow["CORR_ID"] = iCorrespondenceId;
                    oDataRow["GROUP_CAPTION"] = sGroupCaption;
                    oDataset.Tables["ATTACH_CORRESPONDENCE"].Rows.Add(oDataRow);
                    oDataset.AcceptChanges();
                }

                eReturnCode = oWorkBreakdownStructure.ManageTask(Shared.NucleusEnumerators.Task.Operations.Manage, ref oDataset, ref rsErr);
                if (eReturnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
            }
            catch (Exception ex)
            {
                // Exceptions fill rsErr and return the failure code, like the explicit return
                // paths above.
                rsErr = ex.Message.ToString();
                return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
            }
            finally
            {
                // Clearing the locals does not affect the return value, which is already chosen
                // when finally runs.
                oWorkBreakdownStructure = null;
                oDataset = null;
                oDataRow = null;
            }

            // Reached only when ManageTask returned Success.
            return (int)Shared.NucleusEnumerators.ReturnCode.Success;
        }

        /// <summary>
        /// Array form of the link method. Every id goes in as its own ATTACH_CORRESPONDENCE row in
        /// a single ManageTask call. An empty array sends only the INPUT_MAIN row. A null array
        /// throws at Length, and that path returns Falied with rsErr set.
        /// </summary>
        public int LinkCorrespondenceToTask(Int32 iTaskID, Int32 [] iCorrespondenceIds, String sGroupCaption, ref String rsErr)
        {
            cWorkBreakdownStructure oWorkBreakdownStructure = new cWorkBreakdownStructure(ref oTools);
            System.Data.DataSet oDataset = new System.Data.DataSet();
            Shared.NucleusEnumerators.ReturnCode_Nucleus eReturnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed;
            System.Data.DataRow oDataRow;
            Int32 i = -1;
            Int32 iLength = -1;
            try
            {
                // Reading Length first makes a null array fail before any schema call.
                iLength = iCorrespondenceIds.Length;

                eReturnCode = oWorkBreakdownStructure.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.Manage, ref oDataset, ref rsErr);
                if (eReturnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;

                if (oDataset == null || oDataset.Tables.Count == 0)
                {
                    rsErr = "Failed to get schema for linking correspondence";
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
                }


                oDataRow = oDataset.Tables["INPUT_MAIN"].NewRow();
                oDataRow["PROCESS_ID"] = 1;
                oDataRow["TASK_ID"] = iTaskID;
                oDataset.Tables["INPUT_MAIN"].Rows.Add(oDataRow);
                oDataset.AcceptChanges();

                // This version does not check that ATTACH_CORRESPONDENCE exists. If it is missing,
                // NewRow throws for any non-empty array and the method returns Falied. Ids {5, 9}
                // give two rows, both with PROCESS_ID 1 and the same group caption.
                for (i = 0; i < iLength; i++)
                {
                    oDataRow = null;
                    oDataRow = oDataset.Tables["ATTACH_CORRESPONDENCE"].NewRow();
                    oDataRow["PROCESS_ID"] = 1;
                    oDataRow["CORR_ID"] = iCorrespondenceIds[i];
                    oDataRow["GROUP_CAPTION"] = sGroupCaption;
                    oDataset.Tables["ATTACH_CORRESPONDENCE"].Rows.Add(oDataRow);
                    oDataset.AcceptChanges();
                }

                // All attach rows go in this one call, so one ManageTask result covers every id.
                eReturnCode = oWorkBreakdownStructure.ManageTask(Shared.NucleusEnumerators.Task.Operations.Manage, ref oDataset, ref rsErr);
                if (eReturnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message.ToString();
                return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
            }
            finally
            {
                oWorkBreakdownStructure = null;
                oDataset = null;
                oDataRow = null;
            }

            return (int)Shared.NucleusEnumerators.ReturnCode.Success;
        }
        #endregion

        #region De-link

        /// <summary>
        /// Mirror of the single link method, using the DETACH_CORRESPONDENCE table. The same rules
        /// apply: if the table is missing, only INPUT_MAIN is sent, and exceptions return
        /// Falied.
        /// </summary>
        public int DeLinkCorrespondenceFromTask(int iTaskID, int iCorrespondenceId, string sGroupCaption, ref string rsErr)
        {
            cWorkBreakdownStructure oWorkBreakdownStructure = new cWorkBreakdownStructure(ref oTools);
            System.Data.DataSet oDataset = new System.Data.DataSet();
            Shared.NucleusEnumerators.ReturnCode_Nucleus eReturnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed;
            System.Data.DataRow oDataRow;
            try
            {
                // Uses the same Manage schema as linking; only the table filled below differs.
                eReturnCode = oWorkBreakdownStructure.GetSchema_Task(Shared.NucleusEnumerators.Task.Operations.Manage, ref oDataset, ref rsErr);
                if (eReturnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;

                if (oDataset == null || oDataset.Tables.Count == 0)
                {
                    rsErr = "Failed to get schema for linking correspondence";
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
                }

                oDataRow = oDataset.Tables["INPUT_MAIN"].NewRow();
                oDataRow["PROCESS_ID"] = 1;
                oDataRow["TASK_ID"] = iTaskID;
                oDataset.Tables["INPUT_MAIN"].Rows.Add(oDataRow);
                oDataset.AcceptChanges();

                if (oDataset.Tables.Contains("DETACH_CORRESPONDENCE"))
                {
                    oDataRow = null;
                    oDataRow = oDataset.Tables["DETACH_CORRESPONDENCE"].NewRow();
                    oDataRow["PROCESS_ID"] = 1;
                    oDataRow["CORR_ID"] = iCorrespondenceId;
                    oDataRow["GROUP_CAPTION"] = sGroupCaption;
                    oDataset.Tables["DETACH_CORRESPONDENCE"].Rows.Add(oDataRow);
                    oDataset.AcceptChanges();
                }


                // The de-link result depends on ManageTask alone; there is no separate check that
                // the correspondence was linked.
                eReturnCode = oWorkBreakdownStructure.ManageTask(Shared.NucleusEnumerators.Task.Operations.Manage, ref oDataset, ref rsErr);
                if (eReturnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message.ToString();
                return (int)Shared.NucleusEnumerators.ReturnCode.Falied;
            }
            finally
            {
                oWorkBreakdownStructure = null;
                oDataset = null;
                oDataRow = null;
            }

            return (int)Shared.NucleusEnumerators.ReturnCode.Success;
        }

        #endregion



        #region Relations

        /// <summary>
        /// Called while Task Association, BOM end product
        /// </summary>
        /// <param name="oDs"></param>
        /// <param name="eStart_complete"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int ValidateTaskRelation(DataSet oDs, Shared.NucleusEnumerators.Task.Start_Complete eStart_complete,  ref string sErr)
        {
            // Returns 1 when no constraint warnings come back, Prompt's answer (1 to continue, 0
            // otherwise, or a stored value) when there are warnings, and -1 on error or when oDs
            // is null or has no tables. Each row of Tables[0] must have OBJECT_TYPE and OBJECT_ID
            // columns.
            int iReturn = -1;
            cWorkBreakdownStructure oBreakdownStructure = null;
            int iTaskID = -1;
            DataSet oDsOutput = new DataSet();
            int iType = -1;
            int iOBID = -1;
            DataTable oDtValidations = new DataTable("VALIDATIONS");
            string sPreTaskName = string.Empty;
            string sTaskName = string.Empty;
            try
            {
                if (oDs != null && oDs.Tables.Count > 0)
                {
                    for (int i = 0; i < oDs.Tables[0].Rows.Count; i++)
                    {
                        int.TryParse(oDs.Tables[0].Rows[i]["OBJECT_TYPE"].ToString(), out iType);
                        int.TryParse(oDs.Tables[0].Rows[i]["OBJECT_ID"].ToString(), out iOBID);

                        // Rows whose OBJECT_ID parses to 0 or less are skipped.
                        if (iOBID > 0)
                        {
                            // A document resolves to the running task it is associated with;
                            // HasLinkedTask sets -1 when there is none. A task row uses its own
                            // id.
                            if (iType == (int)Shared.Enumerators.ALRARO.LinkingObjectType.DOCUMENT)
                                HasLinkedTask(iOBID, out iTaskID);
                            else if (iType == (int)Shared.Enumerators.ALRARO.LinkingObjectType.TASK)
                                iTaskID = iOBID;

                            if (iTaskID != -1)
                            {
                                oBreakdownStructure = new cWorkBreakdownStructure(ref oTools);
                                // Success from ValidateTaskLinkingConstraints adds nothing. A
                                // failure that returns warning rows is collected. A failure with
                                // no rows throws sErr, making the whole call return -1.
                                if (oBreakdownStructure.ValidateTaskLinkingConstraints
                                    (
                                    iTaskID
                                    , eStart_complete
                                    , ref oDsOutput
                                    , ref sErr
                                )
                                != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                                {
                                    if (oDsOutput != null && oDsOutput.Tables.Count >= 1 && oDsOutput.Tables[0].Rows.Count >= 1)
                                    {
                                        // oDtValidations starts with no columns, so the first set
                                        // of warnings clones the output schema. The clone copies
                                        // structure only, and the identifying columns are added
                                        // after it.
                                        if (oDtValidations == null || oDtValidations.Columns.Count < 1)
                                            oDtValidations = oDsOutput.Tables[0].Clone();

                                        if (!oDtValidations.Columns.Contains("TASK_ID"))
                                            oDtValidations.Columns.Add("TASK_ID", typeof(System.Int32));

                                        if (!oDtValidations.Columns.Contains("OBJECT_ID"))
                                            oDtValidations.Columns.Add("OBJECT_ID", typeof(System.Int32));

                                        if (!oDtValidations.Columns.Contains("OBJECT_TYPE"))
                                            oDtValidations.Columns.Add("OBJECT_TYPE", typeof(System.Int32));

                                        if (!oDtValidations.Columns.Contains("PRE_TASK_NAME"))
                                            oDtValidations.Columns.Add("PRE_TASK_NAME", typeof(System.String));

                                        if (!oDtValidations.Columns.Contains("TASK_NAME"))
                                            oDtValidations.Columns.Add("TASK_NAME", typeof(System.String));

                                        for (int row = 0; row < oDsOutput.Tables[0].Rows.Count; row++)
                                        {
                                            DataRow Drow = oDtValidations.NewRow();
                                            // PRE_TASK_ID and WARNING come from the cloned output
                                            // schema, so that output must always contain them.
                                            Drow["PRE_TASK_ID"] = oDsOutput.Tables[0].Rows[row]["PRE_TASK_ID"];
                                            sPreTaskName = string.Empty;
                                            sTaskName = string.Empty;
                                            // Two name lookups run for each warning row. The
                                            // current task's name is the same for every row of one
                                            // task. An empty name is stored when a lookup finds
                                            // nothing.
                                            oTools.GetFieldValue("TASK_NAME", "ALRARO_DETAILS", "TASK_ID = " + oDsOutput.Tables[0].Rows[row]["PRE_TASK_ID"].ToString().Trim(), ref sPreTaskName, ref sErr);
                                            oTools.GetFieldValue("TASK_NAME", "ALRARO_DETAILS", "TASK_ID = " + iTaskID.ToString(), ref sTaskName, ref sErr);

                                            Drow["PRE_TASK_NAME"] = sPreTaskName;
                                            Drow["TASK_NAME"] = sTaskName;
                                            Drow["WARNING"] = oDsOutput.Tables[0].Rows[row]["WARNING"];
                                            Drow["TASK_ID"] = iTaskID;
                                            Drow["OBJECT_ID"] = iOBID;
                                            Drow["OBJECT_TYPE"] = iType;
                                            oDtValidations.Rows.Add(Drow);
                                        }
                                    }
                                    else
                                        throw new Exception(sErr);
                                }
                            }
                        }
                    }

                    if (oDtValidations != null && oDtValidations.Rows.Count > 0)
                    {                        
                        // All warnings from every object are shown together in one prompt.
                        iReturn = Prompt(oDtValidations);
                    }
                    else
                    {
                        iReturn = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                iReturn = -1;
                sErr = ex.Message;
            }

            return iReturn;
        }


        /// <summary>
        /// Returns the per-login stored answer from MESSAGE_SETTING when there is one. Otherwise it
        /// shows the relationship dialog and returns 1 for OK and 0 for anything else, or -1 if an
        /// exception occurs before an answer is set.
        /// </summary>
        public int Prompt(DataTable oDt)
        {
            int iReturn = -1;
            int i = -1;
            string[] sQry = new string[1];
            DataSet oDs = new DataSet();
            string[] sINSERT = new string[1];
            string sErrInsert = string.Empty;
            string sErr = string.Empty;
            try
            {
                // The login name passes through CompileSQL before it is placed in the N'' literal,
                // and it is matched with LIKE.
                sQry[0] = "*,SELECT TASK_RELATIONSHIP_WARNING FROM MESSAGE_SETTING WHERE LOGIN_NAME LIKE " + "  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                i = oTools.GetData(oTools.Native, sQry, ref oDs, ref sErr);
                if (i == 1)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        if (oDs.Tables[0].Rows[0]["TASK_RELATIONSHIP_WARNING"] != null && Convert.ToString(oDs.Tables[0].Rows[0]["TASK_RELATIONSHIP_WARNING"]).Trim().Length > 0)
                        {
                            // int.TryParse writes 0 when it fails. A stored non-numeric value
                            // therefore becomes 0, which skips the dialog and means "do not
                            // continue".
                            int.TryParse(Convert.ToString(oDs.Tables[0].Rows[0]["TASK_RELATIONSHIP_WARNING"]), out iReturn);
                        }
                    }
                }

                // iReturn is still -1 only when the query failed, returned no row, or the stored
                // value was blank.
                if (iReturn == -1)
                {
                    frmMessageDetails frm = new frmMessageDetails(System.Windows.Forms.MessageBoxIcon.Question, ref oTools);
                    frm.UIFrom = "TASK_RELATIONSHIP";
                    frm.sShowMessage = MsgManager.GetMessage("M_9004");
                    frm.TaskRelations = oDt;
                    frm.ShowDialog();

                    // frmMessageDetails exposes DialogResult as a string, and only "OK" counts as
                    // consent.
                    if (frm.DialogResult == "OK")
                        iReturn = 1;
                    else
                        iReturn = 0;

                    if (frm.iDontShow == 1)
                    {
                        // One batch updates the login's row if it exists and inserts one
                        // otherwise. This way a login keeps a single stored answer.
                        sQry[0] = "IF EXISTS(SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME " +
                            "  LIKE " + "  N'" + oTools.CompileSQL(oTools.LoginName) + "') " +
                            " BEGIN " +
                            " UPDATE MESSAGE_SETTING SET TASK_RELATIONSHIP_WARNING" +
                            " =  N'" + iReturn.ToString() + "' WHERE LOGIN_NAME LIKE " +
                            "  N'" + oTools.CompileSQL(oTools.LoginName) + "' END " +
                            " ELSE " +
                            " BEGIN " +
                            " INSERT INTO MESSAGE_SETTING(LOGIN_NAME, TASK_RELATIONSHIP_WARNING) VALUES (" +
                            " N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
                            ", N'" + iReturn.ToString() + "')" +
                            " END ";
                             i = oTools.ExecuteSQL(oTools.Native, sQry, ref sINSERT, ref sErr);
                        if (i != 1)
                        {
                            // A failed save is logged by the catch below. The user's answer
                            // already in iReturn is still returned.
                            throw new Exception(sErr);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "Prompt", "cWorkFlow", "Workflow");
                }
                catch { }
            }

            return iReturn;
        }

        /// <summary>
        /// Returns true and the TASK_ID when the document is associated with a task that has a
        /// WF_RUN row of type 'TSK' with STATUS '0'. Only the first matching row is used. When
        /// there is no match or an error occurs, it returns false with iTaskId at -1.
        /// </summary>
        public bool HasLinkedTask(int iDoc_id, out int iTaskId)
        {

            bool isLinkedTask = false;
            string[] sQry = new string[1];
            string sErr = string.Empty;
            DataSet oDs = new DataSet();
            int iReturn = 0;
            iTaskId = -1;

            try
            {
                sQry[0] = "*, SELECT WO.TASK_ID FROM ALRARO_OBJECTS WO INNER JOIN WF_RUN WR ON WO.TASK_ID = WR.OBJECT_ID " +
                            " WHERE WO.LINK_TYPE = " + ((int)Shared.Enumerators.ALRARO.LinkingType.ASSOCIATED).ToString() + " " +
                            " AND WO.OBJECT_TYPE = " + ((int)Shared.Enumerators.ALRARO.LinkingObjectType.DOCUMENT).ToString() + " " +
                            " AND WO.OBJECT_ID = " + iDoc_id.ToString() + " " +
                            " AND  WR.OBJECT_TYPE = 'TSK' AND WR.STATUS = '0'";

                iReturn = oTools.GetData(oTools.Native, sQry, ref oDs, ref sErr);
                if (iReturn == 1)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        isLinkedTask = true;
                        // If TASK_ID cannot be parsed, iTaskId becomes 0 even though the method
                        // returns true.
                        int.TryParse(Convert.ToString(oDs.Tables[0].Rows[0]["TASK_ID"]), out iTaskId);
                    }
                }
            }
            catch (Exception ex)
            {
                isLinkedTask = false;
            }
            return isLinkedTask;
        }
        #endregion
    }
}
