using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Nucleus_GateWay.PersonalFolder;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>The smart-folder endpoints of the gateway (PERSONAL_FOLDER, PERSONAL_FOLDER_RULES, PERSONAL_FOLDER_LINKS).</summary>
    public partial class cWebAPI
    {
        /// <summary>
        /// A folder's details: FOLDER_ID, and PERSONAL_FOLDER_PROPERTIES naming the parts wanted (0 the header, 1 its rules,
        /// 9 the objects put into it by hand). DataList holds HEADER, RULES, OBJECTS in that order, as asked.
        /// </summary>
        private DataResponse PersonalFolder_GetPersonalFolderDetails(DataRequest oRequest)
        {
            try
            {
                int iFolderId = oTools.ConvertToInt(Property(oRequest, "FOLDER_ID"));
                List<int> oParts = Property(oRequest, "PERSONAL_FOLDER_PROPERTIES") as List<int> ?? new List<int> { 0, 1 };
                DataResponse oResp = Answer(Succeeded());
                foreach (int iPart in oParts)
                {
                    if (iPart == 0)
                        oResp.DataList["HEADER"] = oTools.Query("SELECT FOLDER_ID, FOLDER_NAME, PARENT_FOLDER_ID, OBJECT_TYPE, OBJECT_SUB_TYPE, VIEW_MODE, "
                            + "SYS_CRITERIA_ID, LOGIN_NAME FROM PERSONAL_FOLDER WHERE FOLDER_ID = @p0", iFolderId);
                    else if (iPart == 1)
                        oResp.DataList["RULES"] = oTools.Query("SELECT SL_NO, PROPERTY_ID, PROPERTY_TYPE, PROPERTY_VALUE, OPERATOR, CONDITION1, CONDITION2, "
                            + "CONDITION3 FROM PERSONAL_FOLDER_RULES WHERE FOLDER_ID = @p0 ORDER BY SL_NO", iFolderId);
                    else
                        oResp.DataList["OBJECTS"] = oTools.Query("SELECT OBJECT_ID FROM PERSONAL_FOLDER_LINKS WHERE FOLDER_ID = @p0", iFolderId);
                }
                return oResp;
            }
            catch (Exception ex)
            {
                return Answer(Failed(ex.Message));
            }
        }

        /// <summary>Puts the objects of each folder's link list into the folder (an object already there is left as it is).</summary>
        private PersonalFolderReponse PersonalFolder_PersonalFolderObjectLink(PersonalFolderCreateLinkeRequest oRequest)
        {
            return EachFolder(oRequest.personalfolder, oFolder =>
            {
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
                foreach (PersonalFolderLink oLink in oFolder.personalFolderLink ?? new List<PersonalFolderLink>())
                    oTools.Execute("DELETE FROM PERSONAL_FOLDER_LINKS WHERE FOLDER_ID = @p0 AND OBJECT_ID = @p1", oFolder.personalFolderHeader.FOLDER_ID, oLink.OBJECT_ID);
                return oFolder.personalFolderHeader.FOLDER_ID;
            });
        }

        /// <summary>
        /// Creates the folders with their rules, in order: a folder's PARENT_SL_NO names an earlier folder of the same
        /// request (its SL_NO) when PARENT_FOLDER_ID is not given. A folder name taken under the same parent fails.
        /// </summary>
        private PersonalFolderReponse PersonalFolder_PersonalFolderBulkImport(PersonalFolderBulkImportRequest oRequest)
        {
            Dictionary<int, int> oBySlNo = new Dictionary<int, int>();
            return EachFolder(oRequest.personalfolder, oFolder =>
            {
                PersonalFolderHeader oHead = oFolder.personalFolderHeader;
                int? iParent = oHead.PARENT_FOLDER_ID;
                if (iParent == null && oBySlNo.ContainsKey(oHead.PARENT_SL_NO)) iParent = oBySlNo[oHead.PARENT_SL_NO];
                if (oTools.Query("SELECT 1 FROM PERSONAL_FOLDER WHERE FOLDER_NAME = @p0 AND COALESCE(PARENT_FOLDER_ID, 0) = @p1 AND LOGIN_NAME = @p2",
                    oHead.FOLDER_NAME ?? string.Empty, iParent ?? 0, oTools.LoginName).Rows.Count > 0)
                    throw new Exception("A folder named '" + oHead.FOLDER_NAME + "' exists already.");
                int iId = Convert.ToInt32(oTools.Query("INSERT INTO PERSONAL_FOLDER (FOLDER_NAME, PARENT_FOLDER_ID, OBJECT_TYPE, OBJECT_SUB_TYPE, VIEW_MODE, "
                    + "LOGIN_NAME, CREATED_ON) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, GETDATE()) RETURNING FOLDER_ID",
                    oHead.FOLDER_NAME ?? string.Empty, (object)iParent ?? DBNull.Value, oHead.OBJECT_TYPE, (object)oHead.OBJECT_SUB_TYPE ?? DBNull.Value,
                    oHead.VIEW_MODE, oTools.LoginName).Rows[0][0]);
                oBySlNo[oHead.SL_NO] = iId;
                foreach (PersonalFolderRule oRule in oFolder.personalFolderRules ?? new List<PersonalFolderRule>())
                    oTools.Execute("INSERT INTO PERSONAL_FOLDER_RULES (FOLDER_ID, SL_NO, PROPERTY_ID, PROPERTY_TYPE, PROPERTY_VALUE, PROPERTY_KEY_VALUE, OPERATOR, "
                        + "CONDITION1, CONDITION2, CONDITION3) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                        iId, oRule.SL_NO, oRule.PROPERTY_ID, oRule.PROPERTY_TYPE, oRule.PROPERTY_VALUE ?? string.Empty,
                        string.Join(",", oRule.PROPERTY_KEY_VALUE ?? new List<string>()), oRule.OPERATOR,
                        oRule.CONDITION1 ?? oRule.CONDITION ?? string.Empty, oRule.CONDITION2 ?? string.Empty, oRule.CONDITION3 ?? string.Empty);
                return iId;
            });
        }

        /// <summary>Runs the work for each folder of a request: one process detail each, and the ids it gave as ObjectInfo.</summary>
        private PersonalFolderReponse EachFolder(List<PersonalFolder.PersonalFolder> oFolders, Func<PersonalFolder.PersonalFolder, int> oWork)
        {
            PersonalFolderReponse oResp = new PersonalFolderReponse();
            foreach (PersonalFolder.PersonalFolder oFolder in oFolders ?? new List<PersonalFolder.PersonalFolder>())
            {
                ProcessDetail oDetail;
                try
                {
                    int iId = oWork(oFolder);
                    oDetail = Succeeded();
                    oResp.ObjectInfo.Add(new ObjectInfo { ObjectId = iId });
                }
                catch (Exception ex)
                {
                    oDetail = Failed(ex.Message);
                }
                oDetail.ProcessId = oFolder.PROCESS_ID;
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
            foreach (ProcessDetail oDetail in oResponse.ProcessDetails.Where(d => d.ProcessStatus != (int)ProcessDetail.Status.Successful))
                oDt.Rows.Add(oDetail.ProcessId, oDetail.ProcessId, oDetail.ObjectDesc, oDetail.ProcessStatus,
                    string.Join(Environment.NewLine, oDetail.ErrorDetails.Select(e => e.ErrorMsg)));
            return oDs;
        }
    }
}
