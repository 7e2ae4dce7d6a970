using System;
using System.Collections.Generic;
using System.Data;
using Shared.NucleusEnumerators;

namespace WSecurity
{
    /// <summary>
    /// Object security. An object (OBJECT_TYPE, OBJECT_ID; for masters the id is the privilege number) that has no
    /// OBJECT_SECURITY rows is open to every login. One that has rows grants a right only to the groups its rows
    /// name (USERS_IN_GROUP), one row per group and right. A login with administrator access has every right.
    /// </summary>
    public class CSecurity
    {
        /// <summary>The rights; a request of several rights (a | b) is granted by any one of them.</summary>
        [Flags]
        public enum SecurityAccess : long
        {
            View = 1L << 0, VIEW = View,
            Read = 1L << 1,
            READ_ACCESS = 1L << 2,
            ReadFiles = 1L << 3,
            READ_WRITE = 1L << 4,
            Add = 1L << 5, ADD = Add,
            AddUpdate = 1L << 6,
            Update = 1L << 7,
            EDIT = 1L << 8,
            sdaEdit = 1L << 9,
            CREATE = 1L << 10,
            Delete = 1L << 11,
            Manage = 1L << 12,
            Open = 1L << 13,
            OpenCopy = 1L << 14,
            Print = 1L << 15,
            DOC_PRINT = 1L << 16,
            Approve = 1L << 17,
            Release = 1L << 18,
            Revise = 1L << 19,
            RevUpdateDocAttributesDuplicate = 1L << 20,
            EXECUTE = 1L << 21,
            Share = 1L << 22,
            Collaboration = 1L << 23,
            Adhoc_Collaboration = 1L << 24,
            Send_To_Workflow = 1L << 25,
            AddResponseForAllTasks = 1L << 26,
            DocumentListManagement = 1L << 27,
            DownloadPopulatedDatz = 1L << 28,
            ViewDocObject = 1L << 29,
            VIEWNATIVE = 1L << 30,
            CreateMarkup = 1L << 31,
            DOC_MARKUP_CREATE = 1L << 32,
            DOC_VIEW_MARKUP = 1L << 33,
            VIEW_MARKUP = 1L << 34,
            ACCESS_MARKUP = 1L << 35,
            ACCESS_ANNOTATION = 1L << 36,
            DASHBOARD_ACCESS_ATWS = 1L << 37,
            SECURITY_ACCESS_COMPLIANCE = 1L << 38,
            SECURITY_ADMINISTRATOR = 1L << 39,
            S_MD_VIEW_ASSOCIATED_MD = 1L << 40,
            S_S_IDKX_VIEW = 1L << 41
        }

        private Shared.Tools oTools;

        public CSecurity(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        public bool SM_CheckSecurity(Nucleus_Objects eObjectType, int iObjectId, string sLoginName, SecurityAccess eAccess, ref string rsErr)
        {
            return SM_CheckSecurity((int)eObjectType, iObjectId, sLoginName, eAccess, ref rsErr);
        }

        /// <summary>Whether the login has the right on the object; where not, rsErr says which right is missing.</summary>
        public bool SM_CheckSecurity(int iObjectType, int iObjectId, string sLoginName, SecurityAccess eAccess, ref string rsErr)
        {
            try
            {
                if (IsAdmin(sLoginName)) return true;
                if (HasAccess(iObjectType, iObjectId, sLoginName, eAccess)) return true;
                rsErr = "'" + sLoginName + "' does not have the " + eAccess + " right on this object.";
                return false;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "SM_CheckSecurity", "CSecurity", "WSecurity");
                return false;
            }
        }

        public bool SM_CheckSecurity(Nucleus_Objects eObjectType, ref DataSet roDs, string sLoginName, SecurityAccess eAccess)
        {
            return SM_CheckSecurity((int)eObjectType, ref roDs, sLoginName, eAccess);
        }

        /// <summary>
        /// Checks each row of roDs.Tables[0] (its object in OBJECT_ID) and marks it in OBJECT_PERMISSION (1 granted,
        /// 0 not). True where every row is granted.
        /// </summary>
        public bool SM_CheckSecurity(int iObjectType, ref DataSet roDs, string sLoginName, SecurityAccess eAccess)
        {
            try
            {
                DataTable oDt = roDs.Tables[0];
                if (!oDt.Columns.Contains("OBJECT_PERMISSION")) oDt.Columns.Add("OBJECT_PERMISSION", typeof(int));
                bool bAdmin = IsAdmin(sLoginName), bAll = true;
                foreach (DataRow oRow in oDt.Rows)
                {
                    bool bGranted = bAdmin || HasAccess(iObjectType, oTools.ConvertToInt(oRow["OBJECT_ID"]), sLoginName, eAccess);
                    oRow["OBJECT_PERMISSION"] = bGranted ? 1 : 0;
                    bAll &= bGranted;
                }
                oDt.AcceptChanges();
                return bAll;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "SM_CheckSecurity", "CSecurity", "WSecurity");
                return false;
            }
        }

        private bool IsAdmin(string sLoginName)
        {
            string sErr = string.Empty;
            int iAdmin = new Tools(ref oTools).GetAdminAccess(sLoginName, ref sErr);
            if (iAdmin == -1) throw new Exception(sErr);
            return iAdmin == 1;
        }

        private bool HasAccess(int iObjectType, int iObjectId, string sLoginName, SecurityAccess eAccess)
        {
            List<string> lsRights = new List<string>();
            foreach (SecurityAccess e in Enum.GetValues(typeof(SecurityAccess)))
                if ((e & eAccess) != 0) lsRights.Add(e.ToString());
            DataTable oDt = oTools.Query("SELECT COUNT(*) AS ROWS_ALL, COUNT(*) FILTER (WHERE OS.ACCESS_RIGHT = ANY(@p2::citext[]) AND EXISTS "
                + "(SELECT 1 FROM USERS_IN_GROUP UIG WHERE UIG.GROUP_CODE = OS.GROUP_CODE AND UIG.LOGIN_NAME = @p3)) AS ROWS_GRANTED "
                + "FROM OBJECT_SECURITY OS WHERE OS.OBJECT_TYPE = @p0 AND OS.OBJECT_ID = @p1",
                iObjectType, iObjectId, lsRights.ToArray(), sLoginName ?? string.Empty);
            return oTools.ConvertToInt(oDt.Rows[0]["ROWS_ALL"]) == 0 || oTools.ConvertToInt(oDt.Rows[0]["ROWS_GRANTED"]) > 0;
        }
    }
}
