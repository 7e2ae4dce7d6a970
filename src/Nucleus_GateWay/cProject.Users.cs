using System;
using System.Data;
using Shared;
using ReturnCode_Nucleus = Shared.NucleusEnumerators.ReturnCode_Nucleus;

namespace Nucleus_GateWay
{
    /// <summary>The project roles of a user: the groups a project resource acts in on a project (ORDER_RES_GROUP).</summary>
    public partial class cProject
    {
        /// <summary>Section USER_ROLE: ADD_USER_ROLE and REMOVE_USER_ROLE (PROCESS_ID, LOGIN_NAME, USER_GROUP_ID).</summary>
        private static void AddUserRoleSchema(DataSet roDs, int[] iSectionIds)
        {
            if (Array.IndexOf(iSectionIds, (int)NucleusEnumerators.ProjectSectionIds.USER_ROLE) < 0) return;
            foreach (string sName in new[] { "ADD_USER_ROLE", "REMOVE_USER_ROLE" })
            {
                DataTable oDt = roDs.Tables.Add(sName);
                oDt.Columns.Add("PROCESS_ID", typeof(int));
                oDt.Columns.Add("LOGIN_NAME", typeof(string));
                oDt.Columns.Add("USER_GROUP_ID", typeof(int));
            }
        }

        /// <summary>Section ORDER_RESOURCES: REMOVE_ORDER_RESOURCES (PROCESS_ID, LOGIN_NAME), users taken off the project.</summary>
        private static void AddResourceSchema(DataSet roDs, int[] iSectionIds)
        {
            if (Array.IndexOf(iSectionIds, (int)NucleusEnumerators.ProjectSectionIds.ORDER_RESOURCES) < 0) return;
            DataTable oDt = roDs.Tables.Add("REMOVE_ORDER_RESOURCES");
            oDt.Columns.Add("PROCESS_ID", typeof(int));
            oDt.Columns.Add("LOGIN_NAME", typeof(string));
        }

        /// <summary>Takes the users of REMOVE_ORDER_RESOURCES off the project, with their roles there.</summary>
        private void RemoveResources(DataSet roDs, DataRow oIn, int iOrderId)
        {
            if (!roDs.Tables.Contains("REMOVE_ORDER_RESOURCES")) return;
            foreach (DataRow oRow in roDs.Tables["REMOVE_ORDER_RESOURCES"].Select("PROCESS_ID = " + oIn["PROCESS_ID"]))
            {
                oTools.Execute("DELETE FROM ORDER_RES_GROUP WHERE ORDER_ID = @p0 AND LOGIN_NAME = @p1", iOrderId, oRow["LOGIN_NAME"]);
                oTools.Execute("DELETE FROM ORDER_RESOURCES WHERE ORDER_ID = @p0 AND LOGIN_NAME = @p1", iOrderId, oRow["LOGIN_NAME"]);
            }
        }

        /// <summary>Gives the user the roles of ADD_USER_ROLE on the project and takes those of REMOVE_USER_ROLE away.</summary>
        private void UpdateUserRoles(DataSet roDs, DataRow oIn, int iOrderId)
        {
            if (roDs.Tables.Contains("ADD_USER_ROLE"))
                foreach (DataRow oRow in roDs.Tables["ADD_USER_ROLE"].Select("PROCESS_ID = " + oIn["PROCESS_ID"]))
                    oTools.Execute("INSERT INTO ORDER_RES_GROUP (ORDER_ID, USER_GROUP_ID, LOGIN_NAME) VALUES (@p0, @p1, @p2) ON CONFLICT DO NOTHING",
                        iOrderId, oRow["USER_GROUP_ID"], oRow["LOGIN_NAME"]);
            if (roDs.Tables.Contains("REMOVE_USER_ROLE"))
                foreach (DataRow oRow in roDs.Tables["REMOVE_USER_ROLE"].Select("PROCESS_ID = " + oIn["PROCESS_ID"]))
                    oTools.Execute("DELETE FROM ORDER_RES_GROUP WHERE ORDER_ID = @p0 AND USER_GROUP_ID = @p1 AND LOGIN_NAME = @p2",
                        iOrderId, oRow["USER_GROUP_ID"], oRow["LOGIN_NAME"]);
        }

        /// <summary>After a user's groups changed: drops the project roles of the login in groups it is no longer in.</summary>
        public ReturnCode_Nucleus ManageProjectUserGroup(string sLoginName, ref string rsErr)
        {
            try
            {
                oTools.Execute("DELETE FROM ORDER_RES_GROUP R WHERE R.LOGIN_NAME = @p0 AND NOT EXISTS "
                    + "(SELECT 1 FROM USERS_IN_GROUP G WHERE G.LOGIN_NAME = R.LOGIN_NAME AND G.GROUP_CODE = R.USER_GROUP_ID)", sLoginName);
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ManageProjectUserGroup", "cProject", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Exception;
            }
        }
    }
}
