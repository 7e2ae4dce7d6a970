using System;
using System.Data;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>cWorkBreakdownStructure: the member MailTools (mail checks) calls, until the task part gives its own.</summary>
    public partial class cWorkBreakdownStructure
    {
        /// <summary>
        /// The task notifications due to the login: its open tasks (ALRARO_TASK_USERS, STATUS below closed) past their
        /// forecast finish, for ACO_Notification only those linked to an action item (ALRARO_OBJECTS type 9). roDs gets
        /// them as NOTIFICATIONS (TASK_ID, TASK_NAME, FORECAST_FINISH_DATE). Returns Successs, or Failure with rsErr set.
        /// </summary>
        public ReturnCode_Nucleus ProcessALRARONotification(string sLoginName, WorkbreakdownStructure.NotificationEvent eEvent, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT DISTINCT D.TASK_ID, D.TASK_NAME, D.FORECAST_FINISH_DATE FROM ALRARO_DETAILS D "
                    + "INNER JOIN ALRARO_TASK_USERS U ON U.TASK_ID = D.TASK_ID AND U.LOGIN_NAME = @p0 "
                    + "WHERE D.STATUS < 4 AND D.FORECAST_FINISH_DATE < GETDATE() AND (@p1 = 0 OR EXISTS (SELECT 1 FROM ALRARO_OBJECTS O "
                    + "WHERE O.TASK_ID = D.TASK_ID AND O.OBJECT_TYPE = 9)) ORDER BY D.TASK_ID", sLoginName, (int)eEvent);
                oDt.TableName = "NOTIFICATIONS";
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return ReturnCode_Nucleus.Successs;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ProcessALRARONotification", "cWorkBreakdownStructure", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }
    }
}
