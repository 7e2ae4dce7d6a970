/*
 * For each user in the request, looks up its login by USER_ID and then makes that login a resource
 * of each project marked 0 or removes it from each project marked 2, after checking that the
 * project exists in ORDER_MASTER. Each user gets one process detail, tied to the request by
 * PROCESS_ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Nucleus_GateWay.Masters;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>The Master/* endpoints of users: a user's projects.</summary>
    public partial class cWebAPI
    {
        /// <summary>
        /// OPERATION_ID values of a user's project entry; any other value passes the existence
        /// check and then changes nothing.
        /// </summary>
        private const int USER_PROJECT_ADD = 0, USER_PROJECT_REMOVE = 2;

        /// <summary>
        /// Makes each user a resource of the projects added (ORDER_RESOURCES) and takes it off those removed, with its roles
        /// there (ORDER_RES_GROUP). One process detail per user.
        /// </summary>
        private ProcessResponse Master_UpdateUser(UserRequest oRequest)
        {
            ProcessResponse oResp = new ProcessResponse();
            foreach (User oUser in oRequest.oUser ?? new List<User>())
            {
                ProcessDetail oDetail;
                try
                {
                    // A user without userInfo is looked up with id -1, and a lookup that finds no
                    // row fails that user's detail.
                    DataTable oDt = oTools.Query("SELECT LOGIN_NAME FROM USER_MSTR WHERE USER_ID = @p0", oUser.userInfo == null ? -1 : oUser.userInfo.USER_ID);
                    if (oDt.Rows.Count == 0) throw new Exception("The user does not exist");
                    string sLogin = Convert.ToString(oDt.Rows[0][0]);
                    // Projects are handled in request order; the first project that does not exist
                    // throws, so the user's detail fails and the later projects are not handled.
                    foreach (UserProjects oProject in oUser.userProjects ?? new List<UserProjects>())
                    {
                        if (oTools.Query("SELECT 1 FROM ORDER_MASTER WHERE ORDER_ID = @p0", oProject.ORDER_ID).Rows.Count == 0)
                            throw new Exception("The project " + oProject.ORDER_ID + " does not exist");
                        if (oProject.OPERATION_ID == USER_PROJECT_ADD)
                            oTools.Execute("INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) VALUES (@p0, @p1) ON CONFLICT DO NOTHING", oProject.ORDER_ID, sLogin);
                        else if (oProject.OPERATION_ID == USER_PROJECT_REMOVE)
                        {
                            // The login's rows in ORDER_RES_GROUP for the project are deleted
                            // before its ORDER_RESOURCES row, so no role stays behind for a login
                            // that is no longer a resource there.
                            oTools.Execute("DELETE FROM ORDER_RES_GROUP WHERE ORDER_ID = @p0 AND LOGIN_NAME = @p1", oProject.ORDER_ID, sLogin);
                            oTools.Execute("DELETE FROM ORDER_RESOURCES WHERE ORDER_ID = @p0 AND LOGIN_NAME = @p1", oProject.ORDER_ID, sLogin);
                        }
                    }
                    oDetail = Succeeded();
                }
                catch (Exception ex)
                {
                    oDetail = Failed(ex.Message);
                }
                // The detail is stamped after the try, so both success and failure carry the
                // user's PROCESS_ID.
                oDetail.ProcessId = oUser.PROCESS_ID;
                oResp.ProcessDetails.Add(oDetail);
            }
            return oResp;
        }
    }
}
