using System;
using System.Collections.Generic;
using System.Data;
using Nucleus_GateWay.PersonalFolder;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>The endpoints of users and groups: group members (USERS_IN_GROUP) and the smart folders groups see.</summary>
    public partial class cWebAPI
    {
        private const int GROUP_USER_ADD = 0, GROUP_USER_REMOVE = 2, OBJECT_USER_GROUP = 52;

        /// <summary>
        /// Adds users to a group and takes users out of it, one process detail per group. A user is not taken out of its
        /// primary group nor out of its only group: the detail then names the users left as they were.
        /// </summary>
        private ProcessResponse Master_ManageUsersInGroup(GroupUsersRequest oRequest)
        {
            ProcessResponse oResp = new ProcessResponse();
            foreach (GroupUsersInfo oGroup in oRequest.USER_GROUP ?? new List<GroupUsersInfo>())
            {
                ProcessDetail oDetail = Succeeded();
                oDetail.ProcessId = oGroup.PROCESS_ID;
                try
                {
                    if (oTools.Query("SELECT 1 FROM USER_GROUP_MSTR WHERE GROUP_CODE = @p0", oGroup.GROUP_CODE).Rows.Count == 0)
                        throw new Exception("The user group " + oGroup.GROUP_CODE + " does not exist");
                    foreach (GroupUsers oUser in oGroup.groupUsers ?? new List<GroupUsers>())
                    {
                        DataTable oDt = oTools.Query("SELECT U.LOGIN_NAME, G.IS_PRIMARY, (SELECT COUNT(*) FROM USERS_IN_GROUP A WHERE A.LOGIN_NAME = U.LOGIN_NAME) GRP_CNT "
                            + "FROM USER_MSTR U LEFT JOIN USERS_IN_GROUP G ON G.LOGIN_NAME = U.LOGIN_NAME AND G.GROUP_CODE = @p1 WHERE U.USER_ID = @p0",
                            oUser.USER_ID, oGroup.GROUP_CODE);
                        if (oDt.Rows.Count == 0) { oDetail.ErrorDetails.Add(new ErrorDetail { ErrorMsg = "The user " + oUser.USER_ID + " does not exist" }); continue; }
                        string sLogin = Convert.ToString(oDt.Rows[0]["LOGIN_NAME"]);
                        bool bMember = oDt.Rows[0]["IS_PRIMARY"] != DBNull.Value;
                        if (oUser.OPERATION_ID == GROUP_USER_ADD && !bMember)
                            oTools.Execute("INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME, IS_PRIMARY) VALUES (@p0, @p1, @p2)",
                                oGroup.GROUP_CODE, sLogin, oTools.ConvertToInt(oDt.Rows[0]["GRP_CNT"]) == 0 ? 1 : 0);
                        else if (oUser.OPERATION_ID == GROUP_USER_REMOVE && bMember)
                        {
                            if (oTools.ConvertToInt(oDt.Rows[0]["IS_PRIMARY"]) == 1)
                                oDetail.ErrorDetails.Add(new ErrorDetail { ErrorMsg = "The group is the primary group of " + sLogin });
                            else if (oTools.ConvertToInt(oDt.Rows[0]["GRP_CNT"]) <= 1)
                                oDetail.ErrorDetails.Add(new ErrorDetail { ErrorMsg = sLogin + " belongs to this group only" });
                            else
                                oTools.Execute("DELETE FROM USERS_IN_GROUP WHERE GROUP_CODE = @p0 AND LOGIN_NAME = @p1", oGroup.GROUP_CODE, sLogin);
                        }
                    }
                    if (oDetail.ErrorDetails.Count > 0) oDetail.ProcessStatus = (int)ProcessDetail.Status.Failure;
                }
                catch (Exception ex)
                {
                    oDetail = Failed(ex.Message);
                    oDetail.ProcessId = oGroup.PROCESS_ID;
                }
                oResp.ProcessDetails.Add(oDetail);
            }
            return oResp;
        }

        /// <summary>Publishes each folder to the user groups named (PERSONAL_FOLDER_PUBLISHED_GROUP); a group has it once.</summary>
        private PersonalFolderReponse PersonalFolder_PersonalFolderPublish(PersonalFolderPublishRequest oRequest)
        {
            return EachFolder(oRequest.personalfolder, oFolder =>
            {
                int iFolderId = oFolder.personalFolderHeader.FOLDER_ID;
                if (oTools.Query("SELECT 1 FROM PERSONAL_FOLDER WHERE FOLDER_ID = @p0", iFolderId).Rows.Count == 0)
                    throw new Exception("The smart folder " + iFolderId + " does not exist");
                foreach (PersonalFolderPublish oTo in oFolder.personalFolderPublish ?? new List<PersonalFolderPublish>())
                {
                    if (oTo.OBJECT_TYPE != OBJECT_USER_GROUP) throw new Exception("A smart folder is published to user groups only");
                    oTools.Execute("INSERT INTO PERSONAL_FOLDER_PUBLISHED_GROUP (FOLDER_ID, GROUP_CODE, PUBLISHED_BY, PUBLISHED_ON) SELECT @p0, @p1, @p2, GETDATE() "
                        + "WHERE NOT EXISTS (SELECT 1 FROM PERSONAL_FOLDER_PUBLISHED_GROUP WHERE FOLDER_ID = @p0 AND GROUP_CODE = @p1)",
                        iFolderId, oTo.OBJECT_ID, oTools.LoginName);
                }
                return iFolderId;
            });
        }

        /// <summary>
        /// After users changed groups: their smart folders are worked out again. This gateway keeps no copy of them per user (they
        /// are read from PERSONAL_FOLDER and PERSONAL_FOLDER_PUBLISHED_GROUP on each call), so each user is only checked to exist.
        /// </summary>
        private PersonalFolderReponse PersonalFolder_RemovePersonalFolderUserCache(PersonalFolderUserChacheRequest oRequest)
        {
            PersonalFolderReponse oResp = new PersonalFolderReponse();
            foreach (PersonalFolderUserChache oUser in oRequest.PersonalFolderUserChache ?? new List<PersonalFolderUserChache>())
            {
                ProcessDetail oDetail = oTools.Query("SELECT 1 FROM USER_MSTR WHERE USER_ID = @p0", oUser.userId).Rows.Count > 0
                    ? Succeeded() : Failed("The user " + oUser.userId + " does not exist");
                oDetail.ProcessId = oUser.PROCESS_ID;
                oResp.ProcessDetails.Add(oDetail);
            }
            return oResp;
        }
    }
}
