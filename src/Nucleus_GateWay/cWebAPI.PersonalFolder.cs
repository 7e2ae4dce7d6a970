/*
 * Serves the smart-folder requests: it reads a folder's parts and the properties its rules can
 * test, and it validates, creates, updates, links, unlinks and bulk-imports folders. Every write
 * endpoint hands its per-folder work to EachFolder, which turns a thrown exception into that
 * folder's failed process detail so the remaining folders still run. Create and update also wrap
 * the work in InTransaction, so a folder's header and rules are committed or rolled back together.
 * CheckFolder, CheckHeader and CheckRules throw the reason a folder cannot be saved, while
 * InsertFolder and InsertRule hold the column mapping that create, update and bulk import share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Nucleus_GateWay.PersonalFolder;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The smart-folder endpoints of the gateway: PERSONAL_FOLDER (the folders of a login), PERSONAL_FOLDER_RULES (the rules
    /// that fill them), PERSONAL_FOLDER_LINKS (objects put in by hand), and the rule properties of each object type
    /// (PF_PROPERTIES: system properties of PF_PROPERTY_MSTR and the object type's custom characteristics).
    /// </summary>
    public partial class cWebAPI
    {
        /// <summary>
        /// Part codes read from PERSONAL_FOLDER_PROPERTIES; each code selects one table in the
        /// details answer, and a code not listed here adds nothing.
        /// </summary>
        private const int PF_HEADER = 3, PF_RULES = 2, PF_OBJECTS = 9;
        /// <summary>
        /// Rule OPERATION_ID values acted on by the update; CheckFolder leaves out rules marked for
        /// deletion before it checks them.
        /// </summary>
        private const int PF_RULE_ADD = 8, PF_RULE_DELETE = 9, PF_RULE_MODIFY = 11;

        /// <summary>
        /// A folder's details: FOLDER_ID, and PERSONAL_FOLDER_PROPERTIES naming the parts wanted (3 the header, 2 its rules,
        /// 9 the objects put into it by hand), one table each in the order asked.
        /// </summary>
        private DataResponse PersonalFolder_GetPersonalFolderDetails(DataRequest oRequest)
        {
            try
            {
                int iFolderId = oTools.ConvertToInt(Property(oRequest, "FOLDER_ID"));
                // Anything that is not a List<int>, a missing property included, falls back to the
                // header and the rules. An empty list is kept as it is.
                List<int> oParts = Property(oRequest, "PERSONAL_FOLDER_PROPERTIES") as List<int> ?? new List<int> { PF_HEADER, PF_RULES };
                DataResponse oResp = Answer(Succeeded());
                // A code asked for twice runs its query again and replaces the table under the
                // same key.
                foreach (int iPart in oParts)
                {
                    // Each part is one query by FOLDER_ID, so an unknown folder gives empty
                    // tables, not a failure. The header joins PF_SYSTEM_CRITERIA twice, once for
                    // the system criteria id and once for the custom one. In the rules query, the
                    // value's description comes from PF_PROPERTY_LOV only when FIELD_TYPE is 3,
                    // matching the stored text to LOV_INT_VALUE: a stored "5" shows the list value
                    // whose int is 5, and a value that matches nothing shows as stored.
                    if (iPart == PF_HEADER)
                        oResp.DataList["HEADER"] = oTools.Query("SELECT F.FOLDER_ID, F.FOLDER_NAME, F.PARENT_FOLDER_ID, F.OBJECT_TYPE, F.OBJECT_SUB_TYPE, F.VIEW_MODE, "
                            + "F.SYS_CRITERIA_ID, S.SYS_CRITERIA_NAME, F.CUST_CRITERIA_ID, C.SYS_CRITERIA_NAME AS CUST_CRITERIA_NAME, F.LOGIN_NAME FROM PERSONAL_FOLDER F "
                            + "LEFT JOIN PF_SYSTEM_CRITERIA S ON S.SYS_CRITERIA_ID = F.SYS_CRITERIA_ID LEFT JOIN PF_SYSTEM_CRITERIA C ON C.SYS_CRITERIA_ID = F.CUST_CRITERIA_ID "
                            + "WHERE F.FOLDER_ID = @p0", iFolderId);
                    else if (iPart == PF_RULES)
                        // PROPERTY_VALUE as stored (a list value's LOV_INT_VALUE), PROPERTY_VALUE_DESC as shown.
                        oResp.DataList["RULES"] = oTools.Query("SELECT R.SL_NO, R.CONDITION1, R.CONDITION2, R.PROPERTY_ID, R.OPERATOR, R.PROPERTY_VALUE, "
                            + "COALESCE(L.LOV_VALUE, R.PROPERTY_VALUE) AS PROPERTY_VALUE_DESC, R.PROPERTY_TYPE, R.CONDITION3, P.FIELD_NAME AS PROPERTY_NAME, "
                            + "P.DISPLAY_FIELD_NAME AS PROPERTY_DESCRIPTION, P.PF_PROPERTY_ID, R.PF_CRITERIA_ID, P.LOV_TYPE, P.FIELD_TYPE, P.DATA_TYPE, R.PROPERTY_KEY_VALUE "
                            + "FROM PERSONAL_FOLDER_RULES R INNER JOIN PERSONAL_FOLDER F ON F.FOLDER_ID = R.FOLDER_ID "
                            + "LEFT JOIN PF_PROPERTIES P ON P.OBJECT_TYPE = F.OBJECT_TYPE AND P.PROPERTY_ID = R.PROPERTY_ID AND P.PROPERTY_TYPE = R.PROPERTY_TYPE "
                            + "LEFT JOIN PF_PROPERTY_LOV L ON P.FIELD_TYPE = 3 AND L.PROPERTY_ID = R.PROPERTY_ID AND L.LOV_INT_VALUE::text = R.PROPERTY_VALUE "
                            + "WHERE R.FOLDER_ID = @p0 ORDER BY R.SL_NO", iFolderId);
                    else if (iPart == PF_OBJECTS)
                        oResp.DataList["OBJECTS"] = oTools.Query("SELECT OBJECT_ID FROM PERSONAL_FOLDER_LINKS WHERE FOLDER_ID = @p0", iFolderId);
                }
                // An empty part list gives a success with no tables.
                return oResp;
            }
            catch (Exception ex)
            {
                // Any query that throws turns the whole answer into a failure, with none of the
                // tables already read.
                return Answer(Failed(ex.Message));
            }
        }

        /// <summary>
        /// The properties a rule of a folder of OBJECT_TYPE can test (PF_PROPERTIES; with SYS_CRITERIA_ID also those of that
        /// system rule), and the list values of its list properties (PROPERTY_ID, LOV_VALUE, LOV_INT_VALUE).
        /// </summary>
        private DataResponse PersonalFolder_GetPersonalFolderCriteria(DataRequest oRequest)
        {
            try
            {
                int iType = oTools.ConvertToInt(Property(oRequest, "OBJECT_TYPE"));
                // Properties with no SYS_CRITERIA_ID are always listed; those bound to a system
                // criteria are listed only when that id is the one asked for.
                int iSysCriteria = oTools.ConvertToInt(Property(oRequest, "SYS_CRITERIA_ID"));
                DataResponse oResp = Answer(Succeeded(), "PROPERTIES", oTools.Query("SELECT PF_PROPERTY_ID, DISPLAY_FIELD_NAME, FIELD_NAME, TABLE_ALIAS, "
                    + "PROPERTY_ID, PROPERTY_TYPE, FIELD_TYPE, DATA_TYPE, LOV_TYPE FROM PF_PROPERTIES WHERE OBJECT_TYPE = @p0 "
                    + "AND (SYS_CRITERIA_ID IS NULL OR SYS_CRITERIA_ID = @p1) ORDER BY DISPLAY_FIELD_NAME", iType, iSysCriteria));
                // List values are returned for every PROPERTY_TYPE 1 property of the object type,
                // whatever SYS_CRITERIA_ID was given, ordered so that a client can group them by
                // PROPERTY_ID.
                oResp.DataList["PROPERTY_LOV"] = oTools.Query("SELECT L.PROPERTY_ID, L.LOV_VALUE, L.LOV_INT_VALUE FROM PF_PROPERTY_LOV L "
                    + "WHERE EXISTS (SELECT 1 FROM PF_PROPERTIES P WHERE P.OBJECT_TYPE = @p0 AND P.PROPERTY_TYPE = 1 AND P.PROPERTY_ID = L.PROPERTY_ID) "
                    + "ORDER BY L.PROPERTY_ID, L.LOV_INT_VALUE", iType);
                return oResp;
            }
            catch (Exception ex)
            {
                return Answer(Failed(ex.Message));
            }
        }

        /// <summary>Checks each folder and its rules as PersonalFolderCreate / PersonalFolderUpdate would take them; writes nothing.</summary>
        private PersonalFolderReponse PersonalFolder_ValidateMangePersonalFolderRule(PersonalFolderCreateRequest oRequest)
        {
            return EachFolder(oRequest.personalfolder, oFolder =>
            {
                // Only a header with OPERATION_ID 0 is checked as a new folder; any other header
                // is checked as an update, which needs the folder to exist. A missing header makes
                // CheckFolder throw, so FOLDER_ID is read only when a header exists.
                CheckFolder(oFolder, oFolder.personalFolderHeader != null && oFolder.personalFolderHeader.OPERATION_ID == 0);
                return oFolder.personalFolderHeader.FOLDER_ID;
            });
        }

        /// <summary>Creates each folder of the login with its rules; ObjectInfo gives the new FOLDER_IDs.</summary>
        private PersonalFolderReponse PersonalFolder_PersonalFolderCreate(PersonalFolderCreateRequest oRequest)
        {
            // Each folder gets its own transaction: a failing rule insert rolls back that folder's
            // header, while folders already committed stay.
            return EachFolder(oRequest.personalfolder, oFolder => InTransaction(() =>
            {
                // In create mode, the name must be free among the login's folders under the
                // requested PARENT_FOLDER_ID.
                CheckFolder(oFolder, true);
                // The new FOLDER_ID comes back from InsertFolder and is used both for the rules
                // and as the ObjectInfo id.
                int iId = InsertFolder(oFolder.personalFolderHeader, oFolder.personalFolderHeader.PARENT_FOLDER_ID);
                foreach (PersonalFolderRule oRule in oFolder.personalFolderRules ?? new List<PersonalFolderRule>())
                    InsertRule(iId, oRule);
                return iId;
            }));
        }

        /// <summary>
        /// Changes each folder (FOLDER_ID): its name, kind, view mode and system/custom rule, and its rules (8 added, 9 deleted,
        /// 11 changed, by PF_CRITERIA_ID).
        /// </summary>
        private PersonalFolderReponse PersonalFolder_PersonalFolderUpdate(PersonalFolderUpdateRequest oRequest)
        {
            return EachFolder(oRequest.personalfolder, oFolder => InTransaction(() =>
            {
                // In update mode, CheckHeader uses the folder's stored parent for the name check;
                // the request's PARENT_FOLDER_ID is neither checked nor written.
                CheckFolder(oFolder, false);
                PersonalFolderHeader oHead = oFolder.personalFolderHeader;
                oTools.Execute("UPDATE PERSONAL_FOLDER SET FOLDER_NAME = @p1, OBJECT_TYPE = @p2, OBJECT_SUB_TYPE = @p3, VIEW_MODE = @p4 WHERE FOLDER_ID = @p0",
                    oHead.FOLDER_ID, oHead.FOLDER_NAME.Trim(), oHead.OBJECT_TYPE, (object)oHead.OBJECT_SUB_TYPE ?? DBNull.Value, oHead.VIEW_MODE);
                // A null criteria id leaves the column as it is; 0 or a negative id clears it to
                // NULL through Criteria, and 5 stores 5.
                if (oHead.SYS_CRITERIA_ID != null)
                    oTools.Execute("UPDATE PERSONAL_FOLDER SET SYS_CRITERIA_ID = @p1 WHERE FOLDER_ID = @p0", oHead.FOLDER_ID, Criteria(oHead.SYS_CRITERIA_ID));
                if (oHead.CUST_CRITERIA_ID != null)
                    oTools.Execute("UPDATE PERSONAL_FOLDER SET CUST_CRITERIA_ID = @p1 WHERE FOLDER_ID = @p0", oHead.FOLDER_ID, Criteria(oHead.CUST_CRITERIA_ID));
                // Rules are applied in request order, and an OPERATION_ID other than 8, 9 or 11 is
                // passed over.
                foreach (PersonalFolderRule oRule in oFolder.personalFolderRules ?? new List<PersonalFolderRule>())
                {
                    // Delete and modify find the rule by FOLDER_ID and PF_CRITERIA_ID; an id that
                    // is not in this folder matches no row.
                    if (oRule.OPERATION_ID == PF_RULE_ADD)
                    {
                        InsertRule(oHead.FOLDER_ID, oRule);
                        // With EXTENT_REQUIED the added rule is also inserted into every
                        // descendant that the recursive query finds. For example, folder 10 with
                        // child 11 and grandchild 12 gets the rule in 10, 11 and 12. Delete and
                        // modify touch this folder only.
                        if (oRule.EXTENT_REQUIED)
                            foreach (DataRow oChild in oTools.Query("WITH RECURSIVE T AS (SELECT FOLDER_ID FROM PERSONAL_FOLDER WHERE PARENT_FOLDER_ID = @p0 "
                                + "UNION ALL SELECT F.FOLDER_ID FROM PERSONAL_FOLDER F INNER JOIN T ON F.PARENT_FOLDER_ID = T.FOLDER_ID) SELECT FOLDER_ID FROM T", oHead.FOLDER_ID).Rows)
                                InsertRule(oTools.ConvertToInt(oChild[0]), oRule);
                    }
                    else if (oRule.OPERATION_ID == PF_RULE_DELETE)
                        oTools.Execute("DELETE FROM PERSONAL_FOLDER_RULES WHERE FOLDER_ID = @p0 AND PF_CRITERIA_ID = @p1", oHead.FOLDER_ID, oRule.PF_CRITERIA_ID);
                    else if (oRule.OPERATION_ID == PF_RULE_MODIFY)
                        oTools.Execute("UPDATE PERSONAL_FOLDER_RULES SET SL_NO = @p2, PROPERTY_ID = @p3, PROPERTY_TYPE = @p4, PROPERTY_VALUE = @p5, PROPERTY_KEY_VALUE = @p6, "
                            + "OPERATOR = @p7, CONDITION1 = @p8, CONDITION2 = @p9, CONDITION3 = @p10, EXTENT_REQUIED = @p11 WHERE FOLDER_ID = @p0 AND PF_CRITERIA_ID = @p1",
                            oHead.FOLDER_ID, oRule.PF_CRITERIA_ID, oRule.SL_NO, oRule.PROPERTY_ID, oRule.PROPERTY_TYPE, oRule.PROPERTY_VALUE ?? string.Empty,
                            KeyValues(oRule), oRule.OPERATOR, oRule.CONDITION1 ?? string.Empty, oRule.CONDITION2 ?? string.Empty, oRule.CONDITION3 ?? string.Empty,
                            oRule.EXTENT_REQUIED ? 1 : 0);
                }
                return oHead.FOLDER_ID;
            }));
        }

        /// <summary>Puts the objects of each folder's link list into the folder (an object already there is left as it is).</summary>
        private PersonalFolderReponse PersonalFolder_PersonalFolderObjectLink(PersonalFolderCreateLinkeRequest oRequest)
        {
            // Linking runs without InTransaction, each link as its own insert; NOT EXISTS keeps
            // one row per folder and object, and LINKED_BY is the current login.
            return EachFolder(oRequest.personalfolder, oFolder =>
            {
                // A folder that does not exist fails its detail before any link is written.
                ExistingFolder(oFolder.personalFolderHeader.FOLDER_ID);
                foreach (PersonalFolderLink oLink in oFolder.personalFolderLink ?? new List<PersonalFolderLink>())
                    oTools.Execute("INSERT INTO PERSONAL_FOLDER_LINKS (FOLDER_ID, OBJECT_ID, LINKED_BY, LINKED_ON) SELECT @p0, @p1, @p2, GETDATE() "
                        + "WHERE NOT EXISTS (SELECT 1 FROM PERSONAL_FOLDER_LINKS WHERE FOLDER_ID = @p0 AND OBJECT_ID = @p1)",
                        oFolder.personalFolderHeader.FOLDER_ID, oLink.OBJECT_ID, oTools.LoginName);
                return oFolder.personalFolderHeader.FOLDER_ID;
            });
        }

        /// <summary>Takes the objects of each folder's link list out of the folder.</summary>
        private PersonalFolderReponse PersonalFolder_PersonalFolderObjectDeLink(PersonalFolderCreateLinkeRequest oRequest)
        {
            return EachFolder(oRequest.personalfolder, oFolder =>
            {
                // Unlinking checks neither the folder nor the objects; a pair that is not stored
                // deletes nothing, and the folder still succeeds.
                foreach (PersonalFolderLink oLink in oFolder.personalFolderLink ?? new List<PersonalFolderLink>())
                    oTools.Execute("DELETE FROM PERSONAL_FOLDER_LINKS WHERE FOLDER_ID = @p0 AND OBJECT_ID = @p1", oFolder.personalFolderHeader.FOLDER_ID, oLink.OBJECT_ID);
                return oFolder.personalFolderHeader.FOLDER_ID;
            });
        }

        /// <summary>
        /// Creates the folders in order: a folder's PARENT_SL_NO names an earlier folder of the same request (its SL_NO) when
        /// PARENT_FOLDER_ID is not given. A folder whose name is empty or taken fails; a folder made whose rules do not hold
        /// is kept without them and answered with a warning (2).
        /// </summary>
        private PersonalFolderReponse PersonalFolder_PersonalFolderBulkImport(PersonalFolderBulkImportRequest oRequest)
        {
            // Maps a request SL_NO to the FOLDER_ID created for it, filled in request order. For
            // example, SL_NO 1 creates id 40, and a later folder with PARENT_SL_NO 1 and no
            // PARENT_FOLDER_ID goes under 40.
            Dictionary<int, int> oBySlNo = new Dictionary<int, int>();
            PersonalFolderReponse oResp = EachFolder(oRequest.personalfolder, oFolder =>
            {
                PersonalFolderHeader oHead = oFolder.personalFolderHeader;
                int? iParent = oHead.PARENT_FOLDER_ID;
                // A PARENT_SL_NO that is not in the map (a folder that failed, comes later, or was
                // never sent) leaves the parent null, so the folder is created at the top level.
                if (iParent == null && oBySlNo.ContainsKey(oHead.PARENT_SL_NO)) iParent = oBySlNo[oHead.PARENT_SL_NO];
                // Only the header is checked in this pass; the rules are checked after all folders
                // exist.
                CheckHeader(oHead, true, iParent);
                int iId = InsertFolder(oHead, iParent);
                // A repeated SL_NO replaces the earlier mapping, so later children attach to the
                // folder created last with it.
                oBySlNo[oHead.SL_NO] = iId;
                return iId;
            });
            // The rules of each folder made, checked on their own.
            foreach (PersonalFolder.PersonalFolder oFolder in oRequest.personalfolder ?? new List<PersonalFolder.PersonalFolder>())
            {
                // The detail is matched by PROCESS_ID, the first one found if PROCESS_IDs repeat.
                ProcessDetail oDetail = oResp.ProcessDetails.FirstOrDefault(d => d.ProcessId == oFolder.PROCESS_ID);
                // Folders that failed in the first pass, or that have no rules, are passed over.
                if (oDetail == null || oDetail.ProcessStatus != (int)ProcessDetail.Status.Successful || oFolder.personalFolderRules == null) continue;
                int iId = oBySlNo[oFolder.personalFolderHeader.SL_NO];
                try
                {
                    // CheckRules runs before any insert, so a rule set that fails the check adds
                    // no rule, and the folder stays without them.
                    CheckRules(oFolder.personalFolderRules, oFolder.personalFolderHeader.OBJECT_TYPE);
                    foreach (PersonalFolderRule oRule in oFolder.personalFolderRules) InsertRule(iId, oRule);
                }
                catch (Exception ex)
                {
                    // The folder stays created and keeps its ObjectInfo entry; only its status
                    // turns to a warning, carrying the reason.
                    oDetail.ProcessStatus = (int)Shared.NucleusEnumerators.ReturnCode.WARNING;
                    oDetail.ErrorDetails.Add(new ErrorDetail { ErrorMsg = ex.Message });
                }
            }
            return oResp;
        }

        /// <summary>Runs the work for each folder of a request: one process detail each, and the ids it gave as ObjectInfo.</summary>
        private PersonalFolderReponse EachFolder(List<PersonalFolder.PersonalFolder> oFolders, Func<PersonalFolder.PersonalFolder, int> oWork)
        {
            PersonalFolderReponse oResp = new PersonalFolderReponse();
            // A null folder list gives an answer with no details.
            foreach (PersonalFolder.PersonalFolder oFolder in oFolders ?? new List<PersonalFolder.PersonalFolder>())
            {
                ProcessDetail oDetail;
                try
                {
                    // ObjectInfo is added only on success, so when a folder fails, its entries no
                    // longer line up by index with ProcessDetails.
                    int iId = oWork(oFolder);
                    oDetail = Succeeded();
                    oResp.ObjectInfo.Add(new ObjectInfo { ObjectId = iId });
                }
                catch (Exception ex)
                {
                    oDetail = Failed(ex.Message);
                }
                oDetail.ProcessId = oFolder.PROCESS_ID;
                // ObjectDesc is the name as sent, untrimmed, and empty when the folder has no
                // header.
                oDetail.ObjectDesc = oFolder.personalFolderHeader == null ? string.Empty : oFolder.personalFolderHeader.FOLDER_NAME;
                oResp.ProcessDetails.Add(oDetail);
            }
            return oResp;
        }

        /// <summary>The failed processes of an answer as OBJECTS_COMBAINED_ERRORS: PROCESS_ID, OBJECT_ID, OBJECT_NAME, ERROR_CODE, ERROR.</summary>
        public DataSet MapErrors(ProcessResponse oResponse)
        {
            DataSet oDs = new DataSet();
            DataTable oDt = oDs.Tables.Add("OBJECTS_COMBAINED_ERRORS");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("OBJECT_ID", typeof(int));
            oDt.Columns.Add("OBJECT_NAME", typeof(string));
            oDt.Columns.Add("ERROR_CODE", typeof(int));
            oDt.Columns.Add("ERROR", typeof(string));
            // Every detail that is not Successful is listed, warnings included. PROCESS_ID and
            // OBJECT_ID both take the detail's ProcessId, ERROR_CODE is its status, and ERROR
            // joins its messages one per line.
            foreach (ProcessDetail oDetail in oResponse.ProcessDetails.Where(d => d.ProcessStatus != (int)ProcessDetail.Status.Successful))
                oDt.Rows.Add(oDetail.ProcessId, oDetail.ProcessId, oDetail.ObjectDesc, oDetail.ProcessStatus,
                    string.Join(Environment.NewLine, oDetail.ErrorDetails.Select(e => e.ErrorMsg)));
            return oDs;
        }

        // Smart-folder helpers ---------------------------------------------------------------------------------
        private int InTransaction(Func<int> oWork)
        {
            string sErr = string.Empty;
            // DBTransaction is called before the work, again after the work returns, and a third
            // way when it throws; the rethrow lets EachFolder record the failure.
            oTools.DBTransaction("B", ref sErr);
            try
            {
                int iRet = oWork();
                oTools.DBTransaction("C", ref sErr);
                return iRet;
            }
            catch
            {
                oTools.DBTransaction("R", ref sErr);
                throw;
            }
        }

        private int InsertFolder(PersonalFolderHeader oHead, int? iParent)
        {
            // CREATED_USER_ID is looked up in USER_MSTR by the current login. A null parent and a
            // missing criteria are stored as NULL, and the FOLDER_ID comes from the RETURNING row.
            return oTools.ConvertToInt(oTools.Query("INSERT INTO PERSONAL_FOLDER (FOLDER_NAME, PARENT_FOLDER_ID, OBJECT_TYPE, OBJECT_SUB_TYPE, VIEW_MODE, SYS_CRITERIA_ID, "
                + "CUST_CRITERIA_ID, LOGIN_NAME, CREATED_USER_ID, CREATED_ON) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, "
                + "(SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME = @p7), GETDATE()) RETURNING FOLDER_ID",
                oHead.FOLDER_NAME.Trim(), (object)iParent ?? DBNull.Value, oHead.OBJECT_TYPE, (object)oHead.OBJECT_SUB_TYPE ?? DBNull.Value, oHead.VIEW_MODE,
                Criteria(oHead.SYS_CRITERIA_ID), Criteria(oHead.CUST_CRITERIA_ID), oTools.LoginName).Rows[0][0]);
        }

        private void InsertRule(int iFolderId, PersonalFolderRule oRule)
        {
            // Null condition and value texts are stored as empty strings, and EXTENT_REQUIED as 1
            // or 0.
            oTools.Execute("INSERT INTO PERSONAL_FOLDER_RULES (FOLDER_ID, SL_NO, PROPERTY_ID, PROPERTY_TYPE, PROPERTY_VALUE, PROPERTY_KEY_VALUE, OPERATOR, "
                + "CONDITION1, CONDITION2, CONDITION3, EXTENT_REQUIED) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                iFolderId, oRule.SL_NO, oRule.PROPERTY_ID, oRule.PROPERTY_TYPE, oRule.PROPERTY_VALUE ?? string.Empty, KeyValues(oRule), oRule.OPERATOR,
                oRule.CONDITION1 ?? string.Empty, oRule.CONDITION2 ?? string.Empty, oRule.CONDITION3 ?? string.Empty, oRule.EXTENT_REQUIED ? 1 : 0);
        }

        private static object KeyValues(PersonalFolderRule oRule)
        {
            // The key values are joined with commas, so 3 and 7 become "3,7". A null list is
            // stored as NULL, and an empty list as an empty string.
            return oRule.PROPERTY_KEY_VALUE == null ? (object)DBNull.Value : string.Join(",", oRule.PROPERTY_KEY_VALUE);
        }

        /// <summary>A criteria id to store: none (null, int.MinValue, 0 or less) is NULL.</summary>
        private static object Criteria(int? iId)
        {
            return iId == null || iId.Value <= 0 ? (object)DBNull.Value : iId.Value;
        }

        /// <summary>Throws with the reason when the folder (its header and the rules it keeps) cannot be saved.</summary>
        private void CheckFolder(PersonalFolder.PersonalFolder oFolder, bool bCreate)
        {
            PersonalFolderHeader oHead = oFolder.personalFolderHeader;
            if (oHead == null) throw new Exception("The folder has no header.");
            CheckHeader(oHead, bCreate, oHead.PARENT_FOLDER_ID);
            // The header is checked first, so a bad name is reported before any rule.
            CheckRules((oFolder.personalFolderRules ?? new List<PersonalFolderRule>()).Where(r => r.OPERATION_ID != PF_RULE_DELETE).ToList(), oHead.OBJECT_TYPE);
        }

        /// <summary>The folder's row (its PARENT_FOLDER_ID); a folder that does not exist is refused.</summary>
        private DataRow ExistingFolder(int iFolderId)
        {
            DataTable oDt = oTools.Query("SELECT PARENT_FOLDER_ID FROM PERSONAL_FOLDER WHERE FOLDER_ID = @p0", iFolderId);
            if (oDt.Rows.Count == 0) throw new Exception("The folder " + iFolderId + " does not exist.");
            return oDt.Rows[0];
        }

        /// <summary>
        /// The trimmed name must be 1 to 300 characters long and unique among the login's folders
        /// under the same parent, with the top level compared as parent 0. "Reports " therefore
        /// clashes with an existing "Reports".
        /// </summary>
        private void CheckHeader(PersonalFolderHeader oHead, bool bCreate, int? iParent)
        {
            string sName = (oHead.FOLDER_NAME ?? string.Empty).Trim();
            if (sName.Length == 0) throw new Exception("The folder name is empty.");
            if (sName.Length > 300) throw new Exception("The folder name is longer than 300 characters.");
            if (!bCreate)
            {
                object oParent = ExistingFolder(oHead.FOLDER_ID)["PARENT_FOLDER_ID"];
                iParent = oParent == DBNull.Value ? (int?)null : oTools.ConvertToInt(oParent);
            }
            // Excluding the folder's own id on update lets a folder keep its name.
            if (oTools.Query("SELECT 1 FROM PERSONAL_FOLDER WHERE FOLDER_NAME = @p0 AND COALESCE(PARENT_FOLDER_ID, 0) = @p1 AND LOGIN_NAME = @p2 AND FOLDER_ID <> @p3",
                sName, iParent ?? 0, oTools.LoginName, bCreate ? 0 : oHead.FOLDER_ID).Rows.Count > 0)
                throw new Exception("A folder named '" + sName + "' exists already.");
        }

        /// <summary>
        /// The rules, in SL_NO order, must test properties of the object type, with a known operator and a value (unless the
        /// operator is "is empty" or "is not empty"); the first rule joins with nothing (or NOT), the others with AND or OR;
        /// every bracket opened is closed.
        /// </summary>
        private void CheckRules(List<PersonalFolderRule> oRules, int iObjectType)
        {
            // iDepth counts the brackets still open across the rules, and bFirst marks the rule
            // that may not join with AND or OR.
            int iDepth = 0;
            bool bFirst = true;
            // The rules are checked in SL_NO order, not request order, so "first" means the lowest
            // SL_NO.
            foreach (PersonalFolderRule oRule in oRules.OrderBy(r => r.SL_NO))
            {
                string sRule = "Rule " + oRule.SL_NO + ": ";
                if (oTools.Query("SELECT 1 FROM PF_PROPERTIES WHERE OBJECT_TYPE = @p0 AND PROPERTY_ID = @p1 AND PROPERTY_TYPE = @p2",
                    iObjectType, oRule.PROPERTY_ID, oRule.PROPERTY_TYPE).Rows.Count == 0)
                    throw new Exception(sRule + "the property is not one of this kind of folder.");
                if (!Enum.IsDefined(typeof(Shared.eOperator), oRule.OPERATOR)) throw new Exception(sRule + "the operator is not known.");
                bool bNoValue = oRule.OPERATOR == (int)Shared.eOperator.Is_Empty || oRule.OPERATOR == (int)Shared.eOperator.Is_Not_Empty;
                // A value is either a non-blank PROPERTY_VALUE or at least one key value.
                bool bHasValue = !string.IsNullOrWhiteSpace(oRule.PROPERTY_VALUE) || (oRule.PROPERTY_KEY_VALUE != null && oRule.PROPERTY_KEY_VALUE.Count > 0);
                if (!bNoValue && !bHasValue) throw new Exception(sRule + "the value is missing.");
                string sJoin = (oRule.CONDITION1 ?? string.Empty).Trim().ToUpperInvariant();
                // The join is trimmed and upper-cased, so " and " passes. The first rule takes
                // nothing or NOT, and the others AND, OR, AND NOT or OR NOT.
                if (bFirst ? !(sJoin.Length == 0 || sJoin == "NOT") : !(sJoin == "AND" || sJoin == "OR" || sJoin == "AND NOT" || sJoin == "OR NOT"))
                    throw new Exception(sRule + (bFirst ? "the first rule joins with nothing." : "the rule joins with AND or OR."));
                // Each '(' in CONDITION2 opens a bracket and each ')' in CONDITION3 closes one.
                // For example, "((" then ")" then ")" goes 2, 1, 0.
                iDepth += (oRule.CONDITION2 ?? string.Empty).Count(c => c == '(') - (oRule.CONDITION3 ?? string.Empty).Count(c => c == ')');
                if (iDepth < 0) throw new Exception(sRule + "a bracket is closed that was not opened.");
                bFirst = false;
            }
            // An empty rule list passes, since its depth stays 0.
            if (iDepth != 0) throw new Exception("A bracket of the rules is not closed.");
        }
    }
}
