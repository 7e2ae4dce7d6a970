using System;
using System.Data;
using Shared;

namespace WBizLogics
{
    /// <summary>Mail of the business-logic layer: messages into the suite's mail box (MAIL_BOX), one per recipient.</summary>
    public class CUtilities_Mail
    {
        private Tools oTools;

        public CUtilities_Mail(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Sends each row of oDsUsers (LOGIN_NAME, SUBJECT, MESSAGE) from sFrom about the object, the mail kind
        /// eTemplate as its operation. riTotalUsers gets the number sent. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int SendMail(DataSet oDsUsers, ref int riTotalUsers, string sFrom, string sObjectType, int iObjectId,
            Enumerators.Mail.ExternalMailList eTemplate, ref string rsErr)
        {
            riTotalUsers = 0;
            try
            {
                if (oDsUsers == null || oDsUsers.Tables.Count == 0) return 1;
                foreach (DataRow oRow in oDsUsers.Tables[0].Rows)
                {
                    if (oRow.RowState == DataRowState.Deleted || oRow["LOGIN_NAME"].ToString().Length == 0) continue;
                    oTools.Execute("INSERT INTO MAIL_BOX (FROM_USER, TO_USER, SUBJECT, MESSAGE, OBJECT_TYPE, OBJECT_ID, OPERATION_ID, MAIL_DATE) "
                        + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, LOCALTIMESTAMP)", sFrom, oRow["LOGIN_NAME"].ToString(),
                        oRow["SUBJECT"].ToString(), oRow["MESSAGE"].ToString(), sObjectType, iObjectId, (int)eTemplate);
                    riTotalUsers++;
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "SendMail", "CUtilities_Mail", "WBizLogics");
                return -1;
            }
        }
    }
}
