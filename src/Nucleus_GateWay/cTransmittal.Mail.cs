using System;
using System.Collections.Generic;
using System.Data;
using Shared.NucleusEnumerators;
using Shared.NucleusEnumerators.Transmittal;

namespace Nucleus_GateWay
{
    /// <summary>cTransmittal: the mail part (what a transmittal mail attaches).</summary>
    public partial class cTransmittal
    {
        /// <summary>
        /// The transmittal (table TRANSMITTAL: TRANS_ID, TRANS_REF_NO, TRANS_CATEGORY, TRANS_STATUS and FILE_ID, the file of
        /// the transmittal itself); with INCLUDE_ATTACHMENT also its attached files (table ATTACHMENTS: FILE_ID).
        /// Returns eSuccess, NO_DATA_FOUND for an unknown transmittal, or Failure with rsErr set.
        /// </summary>
        public ReturnCode_Nucleus GetTransmittalDetails(int iTransId, List<TransmittalProperties> lFlags, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                roDs = new DataSet();
                DataTable oDt = oTools.Query("SELECT TRANS_ID, TRANS_REF_NO, TRANS_CATEGORY, TRANS_STATUS, FILE_ID FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId);
                oDt.TableName = "TRANSMITTAL";
                roDs.Tables.Add(oDt);
                if (lFlags != null && lFlags.Contains(TransmittalProperties.INCLUDE_ATTACHMENT))
                {
                    DataTable oAttach = oTools.Query("SELECT TRANS_ID, FILE_ID FROM TRANSMITTAL_ATTACHMENT WHERE TRANS_ID = @p0 ORDER BY FILE_ID", iTransId);
                    oAttach.TableName = "ATTACHMENTS";
                    roDs.Tables.Add(oAttach);
                }
                return oDt.Rows.Count > 0 ? ReturnCode_Nucleus.eSuccess : ReturnCode_Nucleus.NO_DATA_FOUND;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetTransmittalDetails", "cTransmittal", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Failure;
            }
        }
    }
}
